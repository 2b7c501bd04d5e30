// The player's host side: it fills the engine's scene and prefab registry, starts the first scene,
// turns commands into engine input and frames, and prints the screen and the saved prefs.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    public static class PlayerHost
    {
        /// <summary>The scene that the built game starts with.</summary>
        public const string BootScene = "Loading";

        public static bool Ended { get; private set; }

        /// <summary>Starts a fresh engine with the game's scenes and prefabs at the given scene (the boot scene by default).</summary>
        public static void Start(string scene)
        {
            Prepare();
            Begin(scene);
        }

        /// <summary>A fresh engine with the game's scenes and prefabs registered.</summary>
        public static void Prepare()
        {
            Ended = false;
            Engine.Reset();
            Arena.ArenaServer.Register();
            Scenes.Register();
            Prefabs.Register();
        }

        /// <summary>Loads the first scene.</summary>
        public static void Begin(string scene)
        {
            Engine.LoadScene(string.IsNullOrEmpty(scene) ? BootScene : scene);
        }

        public static void Stop()
        {
            Engine.Shutdown();
            Ended = true;
        }

        /// <summary>Runs one command and plays one frame after it; returns what it prints.</summary>
        public static string Command(string line)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { Engine.Step(); return ""; }
            string output = "";
            try
            {
                switch (words[0])
                {
                    case "quit":
                        Ended = true;
                        return "";
                    case "frames":
                        Need(words, 2);
                        Engine.Step(Math.Max(0, Int(words[1])) - 1);
                        break;
                    case "click": Need(words, 2); UICamera.HostClick(Find(Path(words, words.Length - 1))); break;
                    case "press": Need(words, 2); UICamera.HostPress(Find(Path(words, words.Length - 1))); break;
                    case "release": Need(words, 2); UICamera.HostRelease(Find(Path(words, words.Length - 1))); break;
                    case "drag":
                        Need(words, 4);
                        UICamera.HostDrag(Find(Path(words, words.Length - 3)), new Vector2(Float(words[words.Length - 2]), Float(words[words.Length - 1])));
                        break;
                    case "mouse":
                        Need(words, 4);
                        Input.SetMousePosition(new Vector3(Float(words[1]), Float(words[2]), 0f));
                        if (words[3] == "down") Input.SetMouseButton(0, true);
                        else if (words[3] == "up") Input.SetMouseButton(0, false);
                        else if (words[3] != "move") throw new ArgumentException("mouse takes down, up or move, not " + words[3]);
                        break;
                    case "scroll": Need(words, 2); Input.SetScroll(Float(words[1])); break;
                    case "key":
                        Need(words, 2);
                        KeyCode key;
                        if (!Enum.TryParse(words[1], true, out key)) throw new ArgumentException("no such key: " + words[1]);
                        Input.SetKey(key, true);
                        Engine.Step();
                        Input.SetKey(key, false);
                        return "";
                    case "pinch":
                        Need(words, 2);
                        float d = Float(words[1]);
                        // Two fingers either side of the screen's centre move apart by D pixels (together when negative), for one frame.
                        var mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
                        Input.SetTouches(new Touch { fingerId = 0, position = mid - new Vector2(100f + d / 2f, 0f), deltaPosition = new Vector2(-d / 2f, 0f), phase = TouchPhase.Moved },
                            new Touch { fingerId = 1, position = mid + new Vector2(100f + d / 2f, 0f), deltaPosition = new Vector2(d / 2f, 0f), phase = TouchPhase.Moved });
                        Engine.Step();
                        Input.SetTouches();
                        return "";
                    case "show":
                        output = Show(words.Length > 1 ? Find(Path(words, words.Length - 1)) : null);
                        break;
                    case "prefs":
                        output = string.Concat(PlayerPrefs.All().Select(kv => kv.Key + " = " + kv.Value + "\n"));
                        break;
                    default:
                        throw new ArgumentException("unknown command: " + words[0]);
                }
            }
            catch (ArgumentException e)
            {
                return "error: " + e.Message + "\n";
            }
            Engine.Step();
            if (Engine.QuitRequested) Ended = true;
            return output;
        }

        static void Need(string[] words, int count)
        {
            if (words.Length < count) throw new ArgumentException(words[0] + " needs " + (count - 1) + " argument(s)");
        }

        /// <summary>The PATH of a command: the given number of words after the command's name, so that names may hold spaces.</summary>
        static string Path(string[] words, int count)
        {
            return string.Join(" ", words, 1, count);
        }

        static int Int(string s)
        {
            int v;
            if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) throw new ArgumentException("bad number: " + s);
            return v;
        }

        static float Float(string s)
        {
            float v;
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new ArgumentException("bad number: " + s);
            return v;
        }

        /// <summary>An active object by name, or by a path from a root ("Root/Child/Grandchild").</summary>
        public static GameObject Find(string path)
        {
            var found = GameObject.Find(path);
            if (found == null) throw new ArgumentException("no such object: " + path);
            return found;
        }

        /// <summary>The active hierarchy below an object (or every root) with positions and widget state.</summary>
        public static string Show(GameObject from)
        {
            var sb = new StringBuilder();
            sb.Append("scene " + Application.loadedLevelName + "\n");
            if (from != null) Show(from.transform, 0, sb);
            else foreach (var root in Engine.RootObjects()) Show(root.transform, 0, sb);
            return sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var p = t.localPosition;
            sb.Append(new string(' ', depth * 2)).Append(t.name)
              .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
            foreach (var c in t.GetComponents<Component>())
            {
                var state = WidgetState.Describe(c);
                if (!string.IsNullOrEmpty(state)) sb.Append(" ").Append(state);
            }
            sb.Append("\n");
            foreach (Transform child in t) Show(child, depth + 1, sb);
        }
    }
}
