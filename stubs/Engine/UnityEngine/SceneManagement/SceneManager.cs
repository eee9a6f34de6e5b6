// Stand-in for the Unity engine: scenes. The host registers each scene by build index and name
// with the code that builds it; loading destroys every root not kept by DontDestroyOnLoad, then
// builds the new scene. LoadScene happens on the next frame, LoadSceneAsync completes on a later one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int index) { buildIndex = index; }
        public int buildIndex { get; }
        public string name => SceneManager.NameOf(buildIndex);
        public bool isLoaded => buildIndex == SceneManager.GetActiveScene().buildIndex;
        public bool IsValid() => buildIndex >= 0;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> s_Scenes = new Dictionary<int, (string, Action)>();
        static int s_Active = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers a scene of the build with the code that makes its objects (the host).</summary>
        public static void Register(int buildIndex, string name, Action build) { s_Scenes[buildIndex] = (name, build); }
        internal static string NameOf(int index) => s_Scenes.TryGetValue(index, out var s) ? s.name : null;
        public static int sceneCountInBuildSettings => s_Scenes.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);

        static int IndexOf(string name)
        {
            foreach (var s in s_Scenes) if (s.Value.name == name) return s.Key;
            throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        /// <summary>Unloads the current scene and builds the given one now.</summary>
        public static void LoadNow(int buildIndex)
        {
            Engine.UnloadScene();
            s_Active = buildIndex;
            Engine.CurrentScene = buildIndex;
            Engine.BeginBuild();
            try { s_Scenes[buildIndex].build(); }
            finally { Engine.EndBuild(); }
            sceneLoaded?.Invoke(new Scene(buildIndex), LoadSceneMode.Single);
        }

        public static void LoadScene(int buildIndex) { Check(buildIndex); Engine.Post(() => LoadNow(buildIndex)); }
        public static void LoadScene(string name) { LoadScene(IndexOf(name)); }
        public static void LoadScene(string name, LoadSceneMode mode) { LoadScene(name); }
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(IndexOf(name));
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => LoadSceneAsync(name);
        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            Check(buildIndex);
            var op = new AsyncOperation { m_Progress = 0.9f };
            Engine.Post(() => { LoadNow(buildIndex); op.Complete(); });
            return op;
        }

        static void Check(int index)
        {
            if (!s_Scenes.ContainsKey(index))
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
        }
    }
}
