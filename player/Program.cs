// The console player: it stands in for the engine's built player. It starts the game at the boot
// scene (or the scene named on the command line), reads one command a line from standard input,
// plays one frame after each, and ends at `quit` or the end of input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerHost.Start(args.Length > 0 ? args[0] : null);
            string line;
            while (!PlayerHost.Ended && (line = Console.ReadLine()) != null)
            {
                var output = PlayerHost.Command(line);
                if (!string.IsNullOrEmpty(output)) Console.Out.Write(output);
                Console.Out.Flush();
            }
            PlayerHost.Stop();
            return 0;
        }
    }
}
