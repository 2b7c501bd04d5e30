// A run of the game for one test: its own PlayerPrefs file, the game's static state as at a fresh
// start of the program, and the engine started through the player's own scene and prefab registry.
using System;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public sealed class GameRun : IDisposable
    {
        public readonly string PrefsPath;

        public GameRun(string scene)
        {
            PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
            Arena.ArenaServer.Reset();
            Restart(scene);
        }

        /// <summary>Ends the program and starts it again on the same PlayerPrefs file.</summary>
        public void Restart(string scene)
        {
            if (Engine.RootObjects().Length > 0) PlayerHost.Stop();
            PlayerHost.Prepare();
            FreshStatics(typeof(ProgressUtil).Assembly);
            Steamworks.SteamTestHooks.ForgetMicroTxnCallbacks();
            GoogleAnalyticsV3.Hits.Clear();
            PlayerHost.Begin(scene);
        }

        /// <summary>Static fields as a new process has them: cleared, then the static constructors run again.</summary>
        static void FreshStatics(Assembly assembly)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (var f in type.GetFields(flags))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            foreach (var type in assembly.GetTypes())
                if (!type.ContainsGenericParameters && type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }

        public void Frames(int count) { Engine.Step(count); }

        /// <summary>A player command, which must not fail.</summary>
        public string Do(string command)
        {
            var output = PlayerHost.Command(command);
            Assert.DoesNotContain("error:", output);
            return output;
        }

        public void Dispose()
        {
            PlayerHost.Stop();
            if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
        }
    }
}
