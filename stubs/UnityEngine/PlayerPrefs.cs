// Stand-in for UnityEngine.PlayerPrefs: a JSON file "PlayerPrefs.json" under Engine.dataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Engine.dataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                // Unity keeps prefs in a platform store; here they live under Engine.dataPath, and
                // a changed path switches to that folder's file.
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.dataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
