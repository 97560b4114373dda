// Stand-in for Unity's UnityEngine.PlayerPrefs: keys and values kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Store s_store;
        private static string s_loadedFrom;

        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        /// <summary>
        /// Unity does not keep these under persistentDataPath but in platform storage, such as the
        /// registry on Windows or a plist on macOS.
        /// </summary>
        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        /// <summary>The stored values, read from the file the first time (again if persistentDataPath changed).</summary>
        private static Store Values
        {
            get
            {
                string path = FilePath;
                if (s_store == null || s_loadedFrom != path)
                {
                    s_store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                    s_loadedFrom = path;
                }
                return s_store;
            }
        }

        public static bool HasKey(string key)
        {
            Store v = Values;
            return v.ints.ContainsKey(key) || v.floats.ContainsKey(key) || v.strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Values.ints[key] = value;
            // Each Set here writes the whole file at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Values.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Values.strings[key] = value;
            Save();
        }

        /// <summary>Writes the file (each Set does too, so nothing is lost when the program ends).</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        private static void Remove(string key)
        {
            Store v = Values;
            v.ints.Remove(key);
            v.floats.Remove(key);
            v.strings.Remove(key);
        }

        /// <summary>Drops the cache; the next read loads the file again.</summary>
        internal static void Reset()
        {
            s_store = null;
            s_loadedFrom = null;
        }
    }
}
