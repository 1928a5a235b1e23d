// Stand-in for Unity's UnityEngine.SceneManagement (UnityEngine.CoreModule): empty named scenes, LoadScene completing at the end of the frame, sceneLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal int handle;
        public string name { get { return SceneManager.NameOf(handle); } }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        internal static int activeHandle = 1;
        static int lastHandle = 1;
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 1, FirstSceneName }, { Lifecycle.DontDestroyScene, "DontDestroyOnLoad" } };
        static readonly Dictionary<string, int> buildIndexes = new Dictionary<string, int> { { FirstSceneName, 0 } };
        internal static string pendingLoad;
        public const string FirstSceneName = "Splash";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return new Scene { handle = activeHandle }; }
        public static void LoadScene(string sceneName) { pendingLoad = sceneName; }

        internal static string NameOf(int handle) { string n; return names.TryGetValue(handle, out n) ? n : null; }

        // Ends the current scene and makes the pending one active (called by EngineLoop at the end of the frame).
        internal static void CompletePendingLoad()
        {
            var sceneName = pendingLoad;
            if (sceneName == null) return;
            pendingLoad = null;
            var old = GetActiveScene();
            Lifecycle.UnloadScene();
            names.Remove(old.handle);
            sceneUnloaded?.Invoke(old);
            activeHandle = ++lastHandle;
            names[activeHandle] = sceneName;
            // Any scene name is accepted and given the next build index. Unity refuses to load a
            // scene that is not in the build settings.
            if (!buildIndexes.ContainsKey(sceneName)) buildIndexes[sceneName] = buildIndexes.Count;
            Time.levelLoadTime = Time.timeNow;
            System.Console.WriteLine("Loaded scene " + sceneName);
            var handlers = sceneLoaded;
            if (handlers == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try { h(GetActiveScene(), LoadSceneMode.Single); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            pendingLoad = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            names.Clear();
            names[1] = FirstSceneName;
            names[Lifecycle.DontDestroyScene] = "DontDestroyOnLoad";
            buildIndexes.Clear();
            buildIndexes[FirstSceneName] = 0;
            activeHandle = lastHandle = 1;
        }
    }
}
