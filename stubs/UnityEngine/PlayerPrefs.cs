// Stand-in for the Unity engine's PlayerPrefs: kept in a file, written by Save and when the game
// quits (as Unity does), so progress lasts between runs. The file is named by the environment variable PLAYERPREFS_PATH, or lies in the user's local data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps prefs in one JSON dictionary of values. The dictionary is read from FilePath by the
    /// first call that needs it, or by Reload, and Save writes it back whole and indented. Each
    /// value is stored as a JSON element, so a getter gives its default when the stored kind
    /// differs, as with GetString on a number, or GetInt on a number that is not a whole 32-bit
    /// value.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
        static string _loadedFrom;

        /// <summary>The file the prefs are kept in.</summary>
        public static string FilePath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player-standin", "PlayerPrefs.json");
            }
        }

        /// <summary>Reads the prefs file again, as a fresh start of the program does.</summary>
        public static void Reload()
        {
            _loadedFrom = FilePath;
            _values = new Dictionary<string, JsonElement>();
            if (!File.Exists(_loadedFrom)) return;
            try { _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_loadedFrom)) ?? _values; }
            catch (JsonException) { Debug.LogWarning("PlayerPrefs file is not readable: " + _loadedFrom); }
        }

        static void Ensure() { if (_loadedFrom == null) Reload(); }

        /// <summary>Every key with its value, for the player's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All()
        {
            Ensure();
            var list = new List<KeyValuePair<string, string>>();
            foreach (var kv in _values) list.Add(new KeyValuePair<string, string>(kv.Key, kv.Value.ToString()));
            list.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
            return list;
        }

        static void Set(string key, object value)
        {
            Ensure();
            _values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            Ensure();
            JsonElement e;
            int i;
            return _values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out i) ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            Ensure();
            JsonElement e;
            return _values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            Ensure();
            JsonElement e;
            return _values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { Ensure(); return _values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Ensure();
            _values.Remove(key);
        }

        public static void DeleteAll()
        {
            _values.Clear();
        }

        public static void Save()
        {
            Ensure();
            var dir = Path.GetDirectoryName(_loadedFrom);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
