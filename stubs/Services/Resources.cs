// Stand-in for Unity's Resources: Load reads the files shipped in the "Resources" folder next to
// the program (AppContext.BaseDirectory). The path is relative to that folder, without extension,
// as in Unity; a file comes back as a TextAsset named after the file.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            string file = Find(path);
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        private static string Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string relative = path.Replace('\\', '/').TrimStart('/');
            string full = Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir))
            {
                string fileName = Path.GetFileName(f);
                if (fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.Ordinal)
                    || string.Equals(fileName, name, StringComparison.Ordinal))
                    return f;
            }
            return null;
        }
    }
}
