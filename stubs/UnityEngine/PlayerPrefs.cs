// Stand-in for Unity's API: UnityEngine.PlayerPrefs, persisted as JSON in <persistentDataPath>/PlayerPrefs.json
// (written at each Set/Delete and on Save; read again by Driver.Start).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get { if (s_Values == null) Reload(); return s_Values; }
        }

        internal static void Reload()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            try
            {
                var obj = JObject.Parse(File.ReadAllText(FilePath));
                foreach (var p in obj.Properties())
                {
                    switch (p.Value.Type)
                    {
                        case JTokenType.Integer: s_Values[p.Name] = p.Value.Value<int>(); break;
                        case JTokenType.Float: s_Values[p.Name] = p.Value.Value<float>(); break;
                        default: s_Values[p.Name] = p.Value.Value<string>(); break;
                    }
                }
            }
            catch (JsonException e) { Debug.LogWarning("PlayerPrefs: " + FilePath + " is not valid JSON: " + e.Message); }
        }

        static void Write()
        {
            var obj = new JObject();
            foreach (var kv in s_Values)
            {
                switch (kv.Value)
                {
                    case int i: obj[kv.Key] = i; break;
                    // A float always keeps a decimal point so that it reads back as a float.
                    case float f: obj[kv.Key] = new JValue(float.IsNaN(f) || float.IsInfinity(f) ? f : (double)(decimal)f); break;
                    default: obj[kv.Key] = (string)kv.Value; break;
                }
            }
            File.WriteAllText(FilePath, obj.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Unity keeps Set and Delete changes in memory until Save or the application quits, while
        /// this stub rewrites the whole JSON file at each SetInt, SetFloat, SetString, DeleteKey
        /// and DeleteAll.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Write(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }
}
