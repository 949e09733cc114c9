// Stand-in for UnityEngine.SceneManagement.SceneManager and LoadSceneMode (Unity engine): scenes are builders the host
// registers by name; a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        internal static string building;

        public static string CurrentScene { get; private set; }

        public static void RegisterBuilder(string sceneName, Action build) => builders[sceneName] = build;
        internal static bool HasBuilder(string sceneName) => sceneName != null && builders.ContainsKey(Name(sceneName));

        // A scene path "Assets/Scenes/X.unity" names scene "X", as in Unity.
        static string Name(string scene) => Path.GetFileNameWithoutExtension(scene);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((Name(sceneName), mode));

        /// <summary>
        /// Returns void here where Unity returns an AsyncOperation, and only root objects not
        /// marked kept are passed to Destroy.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            sceneName = Name(sceneName);
            foreach (var go in Engine.objects.ToArray())
                if (go.transform.parent == null && go.sceneName == sceneName && !go.kept) Object.Destroy(go);
        }

        public static void LoadSceneNow(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            sceneName = Name(sceneName);
            if (!HasBuilder(sceneName))
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded: no builder registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.objects.ToArray())
                    if (go.transform.parent == null && !go.kept) go.Kill();
                CurrentScene = sceneName;
            }
            building = sceneName;
            try { builders[sceneName](); }
            finally { building = null; }
        }

        internal static void EndFrame()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode) in loads) LoadSceneNow(name, mode);
        }

        internal static void Reset()
        {
            pending.Clear();
            CurrentScene = null;
        }
    }
}
