// A run of the game for one test: its own PlayerPrefs file, the game's static state as at a fresh
// start of the program, and the engine started through the player's own scene and prefab registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public sealed class GameRun : IDisposable
    {
        public readonly string PrefsPath;

        /// <summary>Whether the named object is in the scene and shown.</summary>
        internal static bool Shown(string name) { var go = GameObject.Find(name); return go != null && go.activeInHierarchy; }

        /// <summary>The text of the label at that path.</summary>
        internal static string Text(string path) { return PlayerHost.Find(path).GetComponent<UILabel>().text; }

        public GameRun(string scene) : this(scene, false) { }

        /// <summary>firstVisit: a new player, whom the tutorials guide; any other run is of a player who has done them.</summary>
        public GameRun(string scene, bool firstVisit)
        {
            _tutorialsDone = !firstVisit;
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
            UnityEngine.Random.InitState(1); // the same random draws in every run, so a test sees what it saw before
            if (_tutorialsDone) TutorialsDone();
            PlayerHost.Begin(scene);
        }

        bool _tutorialsDone;

        /// <summary>Saves the guided tutorials done (those of the first levels too; the menu cats' tips are not
        /// tutorials of stages), as the game saves them.</summary>
        void TutorialsDone()
        {
            _tutorialsDone = false;
            foreach (var key in ProgressUtil.Instance.GetAllTutorialsKeys())
                if (!key.StartsWith("cat_")) ProgressUtil.Instance.SetFUICompleted(key, true);
            ProgressUtil.Instance.SetLevelFUICompleted(new Level(1, 1), true);
            ProgressUtil.Instance.SetLevelFUICompleted(new Level(1, 2), true);
            FreshStatics(typeof(ProgressUtil).Assembly);
        }

        static Dictionary<FieldInfo, object> _initial;

        /// <summary>Static fields as a new process has them: each takes again the value that its initializer gave
        /// (a collection or array as a fresh copy); any other object is null, made again on first use as the game's
        /// singletons are. (The runtime runs a static constructor once only: invoking it again does nothing.)</summary>
        static void FreshStatics(Assembly assembly)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            if (_initial == null)
            {
                // Reading a static field runs its class's initializers: this takes the values that they give.
                _initial = new Dictionary<FieldInfo, object>();
                foreach (var type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters) continue;
                    foreach (var f in type.GetFields(flags))
                        if (!f.IsLiteral && !f.IsInitOnly) _initial[f] = f.GetValue(null);
                }
                // Those initializers may have made objects (SoundUtil's music player): the engine starts afresh.
                PlayerHost.Prepare();
            }
            foreach (var kv in _initial) kv.Key.SetValue(null, Fresh(kv.Value));
        }

        static object Fresh(object value)
        {
            if (value == null || value is string || value is Regex || value.GetType().IsValueType) return value;
            var array = value as Array;
            if (array != null) return array.Clone();
            var type = value.GetType();
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic") return Activator.CreateInstance(type, value);
            return null;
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
