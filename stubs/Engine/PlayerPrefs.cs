// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value pairs kept in a JSON file in the persistent
// data path, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static string _loadedPath;
        private static Store _store;

        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        public static int GetInt(string key)
        {
            return Current.Ints.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(Current.Ints, key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Current.Floats.GetValueOrDefault(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(Current.Floats, key, value);
        }

        public static string GetString(string key)
        {
            return Current.Strings.GetValueOrDefault(key, string.Empty);
        }

        public static void SetString(string key, string value)
        {
            Set(Current.Strings, key, value);
        }

        public static bool HasKey(string key)
        {
            var store = Current;
            return store.Ints.ContainsKey(key) || store.Floats.ContainsKey(key) || store.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            var json = JsonConvert.SerializeObject(Current, Formatting.Indented);
            File.WriteAllText(_loadedPath, json);
        }

        /// <summary>Stores the value under the key (in place of a value of another type) and writes the file.</summary>
        private static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Remove(key);
            values[key] = value;
            Save();
        }

        private static bool Remove(string key)
        {
            var store = Current;
            return store.Ints.Remove(key) | store.Floats.Remove(key) | store.Strings.Remove(key);
        }

        /// <summary>The values of the current persistent data path, read again when that path changes.</summary>
        private static Store Current
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, FileName);
                if (_store == null || _loadedPath != path)
                {
                    _store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                    _loadedPath = path;
                }
                return _store;
            }
        }

        /// <summary>Forgets the loaded values; the next access reads the file again (Engine.Reset).</summary>
        internal static void Unload()
        {
            _store = null;
            _loadedPath = null;
        }
    }
}
