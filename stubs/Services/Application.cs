// Stand-in for Unity's Application: persistentDataPath (one folder for the game, kept between runs:
// ~/.config/unity3d/DefaultCompany/TwoHeroes, or under $XDG_CONFIG_HOME when set, as Unity's on
// Linux, made when missing, unless the host sets one) and Quit (only recorded).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentPath;

        // Set when a script calls Quit; nothing else happens (the host decides what to do).
        internal static bool quitRequested;

        // As in Unity, the folder exists and the path uses forward slashes and no trailing slash.
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    SetPersistentDataPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "DefaultCompany", "TwoHeroes"));
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        public static void Quit() { quitRequested = true; }

        internal static void SetPersistentDataPath(string path)
        {
            persistentPath = Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/');
            PlayerPrefs.EngineReset();
        }

        // Clears quitRequested; the persistentDataPath is kept.
        internal static void EngineReset() { quitRequested = false; }
    }
}
