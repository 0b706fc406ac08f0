// Plain stand-in for Unity's PlayerPrefs: int, float and string values by key, kept in
// "PlayerPrefs.json" beside Application.dataPath (written on every change, so a second run reads
// them back). Without a dataPath they live in memory only.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Every call goes through Current, which loads the JSON file again whenever
    /// Application.dataPath points at another file, so a change of dataPath switches to another set
    /// of values. Each setter first removes the key from all three tables, so a key holds one type
    /// at a time, and then writes the whole store back.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static Store _store;
        static string _storePath;

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Current.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.Ints[key] = value;
            Write();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Current.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Current.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Current.Strings[key] = value;
            Write();
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Write();
        }

        public static void DeleteAll()
        {
            _store = new Store();
            Write();
        }

        public static void Save()
        {
            Write();
        }

        // The file for the current dataPath; null when there is no dataPath.
        internal static string FilePath
        {
            get
            {
                string dataPath = Application.dataPath;
                if (string.IsNullOrEmpty(dataPath))
                {
                    return null;
                }
                string folder = Path.GetDirectoryName(Path.GetFullPath(dataPath).TrimEnd('/', '\\'));
                return Path.Combine(folder ?? "", "PlayerPrefs.json");
            }
        }

        // Forgets the values in memory; the next call reads the file of the current dataPath.
        internal static void EngineReset()
        {
            _store = null;
            _storePath = null;
        }

        static Store Current
        {
            get
            {
                string path = FilePath;
                if (_store == null || _storePath != path)
                {
                    _storePath = path;
                    _store = path != null && File.Exists(path)
                        ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store()
                        : new Store();
                }
                return _store;
            }
        }

        static void Remove(string key)
        {
            Store s = Current;
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
        }

        static void Write()
        {
            Store s = Current;
            if (_storePath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_storePath));
                File.WriteAllText(_storePath, JsonConvert.SerializeObject(s, Formatting.Indented));
            }
        }
    }
}
