// Stand-in for Unity's Resources: Load reads the files shipped in the "Resources" folder next to
// the program (AppContext.BaseDirectory). The path is relative to that folder, without extension,
// as in Unity; a file comes back as a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Null when no file has that path.
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == name)
                    return new TextAsset(File.ReadAllText(file));
            }
            return null;
        }
    }
}
