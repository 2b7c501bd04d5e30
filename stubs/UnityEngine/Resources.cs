// Stand-in for the Unity engine's Resources: prefabs from the player's registry of prefab factories,
// text assets from the files under the resources folder.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Load first asks Engine.LoadResource, then looks for a file under RootPath with each listed
    /// extension in turn, the last of which is empty. The first file found is wrapped as a
    /// TextAsset. The typed overloads give a component of a loaded GameObject, or null when the
    /// type does not match.
    /// </summary>
    public static class Resources
    {
        static readonly string[] _textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", "" };

        /// <summary>The folder that text assets are read from; the player's Resources folder by default.</summary>
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            var obj = Engine.LoadResource(path);
            if (obj != null) return obj;
            foreach (var ext in _textExtensions)
            {
                var file = Path.Combine(RootPath, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var obj = Load(path);
            var go = obj as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        readonly byte[] _bytes;

        public TextAsset() : this("", new byte[0]) { }

        public TextAsset(string text) : this(text, System.Text.Encoding.UTF8.GetBytes(text)) { }

        internal TextAsset(string text, byte[] bytes) { _text = text; _bytes = bytes; }

        public string text { get { return _text; } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return _text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
