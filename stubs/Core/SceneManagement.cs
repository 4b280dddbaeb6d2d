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
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        public int buildIndex { get { return handle - 1; } }
        public string path { get { return SceneManager.PathOf(buildIndex); } }
        public string name { get { return Path.GetFileNameWithoutExtension(path); } }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> buildList = new List<KeyValuePair<string, Action>>();
        internal static int activeHandle;
        static int pendingLoad = -1;
        static AsyncOperation pendingAsync;

        public static int sceneCountInBuildSettings { get { return buildList.Count; } }

        public static Scene GetActiveScene() { return new Scene { handle = activeHandle }; }

        internal static string PathOf(int index) { return index >= 0 && index < buildList.Count ? buildList[index].Key : ""; }

        internal static int IndexOf(string sceneName)
        {
            for (int i = 0; i < buildList.Count; i++)
            {
                string p = buildList[i].Key;
                if (p == sceneName || Path.GetFileNameWithoutExtension(p) == sceneName) return i;
            }
            return -1;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list");
                return;
            }
            pendingLoad = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build list");
            else pendingLoad = index;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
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

        static int asyncIndex;

        /// <summary>Called at the end of each frame: advances an async load and runs a pending load.</summary>
        internal static void EndOfFrame()
        {
            if (pendingAsync != null)
            {
                AsyncOperation op = pendingAsync;
                // Progress rises by a fixed 0.3 each frame: 0.3, 0.6, then 0.9, where it waits
                // until allowSceneActivation is true. Unity's progress follows the real loading
                // work.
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
            World.Suspend();
            try
            {
                buildList[index].Value?.Invoke();
            }
            finally
            {
                World.Resume();
            }
        }

        internal static void Reset()
        {
            buildList.Clear();
            activeHandle = 0;
            pendingLoad = -1;
            pendingAsync = null;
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
