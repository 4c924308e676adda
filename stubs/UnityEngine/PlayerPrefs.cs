// Stand-in for the Unity engine: PlayerPrefs kept in a small JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return store;
            }
        }

        internal static void Clear() { store = null; }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }

        /// <summary>
        /// Every set and DeleteAll writes the whole JSON file at once here, while Unity keeps
        /// changes in memory until PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Data.floats[key] = value; Save(); }
        public static float GetFloat(string key) { float v; return Data.floats.TryGetValue(key, out v) ? v : 0f; }
        public static void DeleteAll() { Data.ints.Clear(); Data.floats.Clear(); Save(); }
    }
}
