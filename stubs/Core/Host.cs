// Stand-in only, not part of Unity: the handle by which the host's part (example/ and the tests) plays Unity's
// role - runs frames, registers the build's scenes, makes prefab assets and clears the world between tests.
// Its input half (keys, axes, pads, mouse, persistentDataPath) is in Services/HostInput.cs.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
        public static void Frame(float seconds = 1f / 60f) { World.Frame(seconds); }

        /// <summary>Runs frames at 60 a second.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) World.Frame(1f / 60f);
        }

        /// <summary>Runs frames at 60 a second for the given time.</summary>
        public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds * 60f - 0.001f)); }

        /// <summary>Adds a scene to the build list: its path and the code that builds its objects.</summary>
        public static void RegisterScene(string path, Action builder)
        {
            SceneManager.buildList.Add(new KeyValuePair<string, Action>(path, builder));
        }

        /// <summary>Loads a scene at once, as the player does for scene 0 at launch.</summary>
        public static void LoadScene(int buildIndex) { SceneManager.Load(buildIndex); }

        /// <summary>Makes a GameObject a prefab asset: out of the scene, never woken, only copied by Instantiate.
        /// Build it inactive so that none of its components wake before this.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.isAsset = true;
            go.SetActiveRaw(true);
            return go;
        }

        /// <summary>Builds objects as a scene builder does: their Awake and OnEnable run once all are built.</summary>
        public static void Build(Action builder)
        {
            World.Suspend();
            try { builder(); } finally { World.Resume(); }
        }

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }

        /// <summary>The exceptions that messages, coroutines and listeners threw since the last Reset.</summary>
        public static IList<Exception> Exceptions { get { return World.exceptions; } }

        /// <summary>Clears the world, time, scenes, input, physics contacts and cached prefs.</summary>
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            SceneManager.Reset();
            Input.EngineReset();
            Physics.EngineReset();
            PlayerPrefs.EngineReset();
            Cursor.EngineReset();
            Application.EngineReset();
            EventSystems.EventSystem.EngineReset();
        }
    }
}
