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
            Save();
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Current.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Current.Floats[key] = value;
            Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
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
            Save();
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
