// Stand-in for Unity's SceneManagement: scenes are the build list that the host registers, each a builder in code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public int priority;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;

        public int buildIndex { get { return handle - 1; } }
        public string path { get { return SceneManager.PathOf(buildIndex); } }
        public string name { get { return Path.GetFileNameWithoutExtension(path); } }
        public bool isLoaded { get { return handle != 0 && SceneManager.activeHandle == handle; } }
        public bool IsValid() { return handle != 0; }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> buildList = new List<KeyValuePair<string, Action>>();
        internal static int activeHandle;
        static int pendingLoad = -1;
        static AsyncOperation pendingAsync;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return buildList.Count; } }

        public static Scene GetActiveScene() { return new Scene { handle = activeHandle }; }

        internal static string PathOf(int index) { return index >= 0 && index < buildList.Count ? buildList[index].Key : ""; }

        internal static Scene SceneOf(GameObject root)
        {
            return new Scene { handle = root.dontDestroyOnLoad ? -1 : root.sceneHandle };
        }

        internal static int IndexOf(string sceneName)
        {
            for (int i = 0; i < buildList.Count; i++)
            {
                string p = buildList[i].Key;
                if (p == sceneName || Path.GetFileNameWithoutExtension(p) == sceneName) return i;
            }
            return -1;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list");
                return;
            }
            pendingLoad = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = IndexOf(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build list");
            else pendingLoad = index;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list");
                return null;
            }
            pendingAsync = new AsyncOperation();
            asyncIndex = sceneBuildIndex;
            return pendingAsync;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = IndexOf(sceneName);
            return LoadSceneAsync(index);
        }

        static int asyncIndex;

        /// <summary>Called at the end of each frame: advances an async load and runs a pending load.</summary>
        internal static void EndOfFrame()
        {
            if (pendingAsync != null)
            {
                AsyncOperation op = pendingAsync;
                if (op.progress < 0.9f) op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    pendingAsync = null;
                    Load(asyncIndex);
                    op.Complete();
                }
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then runs the scene's builder.</summary>
        internal static void Load(int index)
        {
            World.UnloadScene();
            activeHandle = index + 1;
            Time.levelLoadTime = Time.time;
            World.Suspend();
            try
            {
                buildList[index].Value?.Invoke();
            }
            finally
            {
                World.Resume();
            }
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            buildList.Clear();
            activeHandle = 0;
            pendingLoad = -1;
            pendingAsync = null;
            sceneLoaded = null;
        }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            for (int i = 0; i < SceneManager.buildList.Count; i++)
            {
                if (SceneManager.buildList[i].Key == scenePath) return i;
            }
            return -1;
        }
    }
}
