// Stand-in for the Unity engine's Screen: the size of the player's window (1280 by 720 unless the host sets it).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }

        static Screen() { Reset(); }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            fullScreen = false;
        }

        /// <summary>The host's side: sets the window size that the scripts and cameras read.</summary>
        public static void SetSize(int w, int h)
        {
            width = w > 0 ? w : 1;
            height = h > 0 ? h : 1;
        }

        public static void SetResolution(int w, int h, bool full)
        {
            SetSize(w, h);
            fullScreen = full;
        }

        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }
}
