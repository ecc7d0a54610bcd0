// Stand-in for the game engine's player preferences (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in a JSON file: { "key": ["i"|"f"|"s", "value"], ... }, written on every change.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string filePath;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string FilePath
        {
            get
            {
                // Unity keeps player preferences in a per-platform store such as the registry or a
                // property list. This stub instead reads and writes the JSON file named by
                // UNITY_PLAYERPREFS, or PlayerPrefs.json under persistentDataPath when that
                // variable is unset or empty.
                string path = System.Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json") : path;
            }
        }

        public static void Reload()
        {
            lock (gate)
            {
                filePath = FilePath;
                values = new Dictionary<string, object>();
                if (!File.Exists(filePath)) return;
                try
                {
                    var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(filePath));
                    if (stored == null) return;
                    foreach (var pair in stored)
                    {
                        string[] entry = pair.Value;
                        if (entry == null || entry.Length != 2) continue;
                        if (entry[0] == "i") values[pair.Key] = int.Parse(entry[1], CultureInfo.InvariantCulture);
                        else if (entry[0] == "f") values[pair.Key] = float.Parse(entry[1], CultureInfo.InvariantCulture);
                        else values[pair.Key] = entry[1] ?? string.Empty;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayerPrefs: could not read " + filePath + ": " + e.Message);
                }
            }
        }

        static Dictionary<string, object> Values
        {
            get { if (values == null) Reload(); return values; }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                object value;
                return key != null && Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            // Rewrites the whole file on every change, while Unity keeps changes in memory until
            // Save is called or the application quits. DeleteKey and DeleteAll below write at once
            // in the same way.
            lock (gate) { Values[key] = value; Write(); }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static bool HasKey(string key)
        {
            lock (gate) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) { if (key != null && Values.Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { Values.Clear(); Write(); }
        }

        public static void Save()
        {
            lock (gate) Write();
        }

        static void Write()
        {
            var stored = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
            foreach (var pair in Values)
            {
                object v = pair.Value;
                if (v is int) stored[pair.Key] = new[] { "i", ((int)v).ToString(CultureInfo.InvariantCulture) };
                else if (v is float) stored[pair.Key] = new[] { "f", ((float)v).ToString("R", CultureInfo.InvariantCulture) };
                else stored[pair.Key] = new[] { "s", (string)v };
            }
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
                Directory.CreateDirectory(dir);
                string temp = filePath + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(stored, options));
                File.Move(temp, filePath, true);
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: could not write " + filePath + ": " + e.Message);
            }
        }
    }
}
