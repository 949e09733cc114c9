// Stand-in for UnityEngine's platform services (Application, Screen, Input, Debug, PlayerPrefs, JsonUtility): values the host sets, prefs in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "blocksmash");
        /// <summary>Host-settable; default env GAME_DATA_DIR, else &lt;temp&gt;/blocksmash. Created on use, as Unity's is always there.</summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set { dataPath = value; } }
        public static bool isEditor;
        public static string identifier = "com.example.blocksmash";
        /// <summary>Host side: every URL the game asked to open.</summary>
        public static List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) => OpenedURLs.Add(url);
        public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.HasBuilder(levelName);
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static Resolution currentResolution = new Resolution { width = 1080, height = 1920 };
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        /// <summary>Host side: the key counts as pressed this frame, until EndFrame.</summary>
        public static void SetKeyDown(KeyCode key) => down.Add(key);
        internal static void EndFrame() => down.Clear();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static bool isDebugBuild;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.json under persistentDataPath, read back on first use.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();

        public static void SetInt(string key, int value) => S.ints[key] = value;
        public static void SetFloat(string key, float value) => S.floats[key] = value;
        public static void SetString(string key, string value) => S.strings[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void DeleteAll() => store = new Store();
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
        /// <summary>Engine.Reset: drops the memory copy; the next use reads the file again.</summary>
        internal static void Forget() => store = null;
    }

    /// <summary>JSON over public fields only (not properties), as Unity's serializer sees a class.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { ti => { for (int i = ti.Properties.Count - 1; i >= 0; i--) if (!(ti.Properties[i].AttributeProvider is FieldInfo)) ti.Properties.RemoveAt(i); } }
            }
        };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        /// <summary>Null or empty text gives null, as in Unity.</summary>
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }
}
