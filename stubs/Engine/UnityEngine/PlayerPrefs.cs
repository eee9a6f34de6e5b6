// Stand-in for the Unity engine: PlayerPrefs, kept in one file per user under the folder of the
// setting GAME_DATA_DIR (default: a "saves" folder beside the program), named by GAME_USER_ID.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path;

        internal static string Folder => Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "saves");
        static string FilePath => Path.Combine(Folder, (Environment.GetEnvironmentVariable("GAME_USER_ID") ?? "player") + ".json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null || s_Path != FilePath)
                {
                    s_Path = FilePath;
                    s_Values = File.Exists(s_Path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_Path))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once here, while Unity holds changes in memory until
        /// Save or quitting.
        /// </summary>
        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        /// <summary>
        /// Unlike Unity, a key saved with SetFloat is read back here as its value cut to a whole
        /// number; Unity's GetInt returns the default for a float key.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
