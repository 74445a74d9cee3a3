// Stand-in for Unity's UnityEngine.PlayerPrefs: key/value pairs kept in <persistentDataPath>/PlayerPrefs.json,
// written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JValue> _values;

        /// <summary>
        /// Unity's Linux player keeps its prefs under ~/.config/unity3d, not in persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JValue> Values
        {
            get
            {
                if (_values == null)
                {
                    var path = FilePath;
                    _values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(path)) ?? new Dictionary<string, JValue>()
                        : new Dictionary<string, JValue>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;

        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var path = FilePath;
            File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(Values, Formatting.Indented));
            File.Move(path + ".tmp", path, true);
        }

        static void Set(string key, JValue value)
        {
            Values[key] = value;
            // Saves the file on every change; Unity keeps changes in memory until Save or the
            // application quits.
            Save();
        }

        internal static void ResetStandIn() => _values = null;
    }
}
