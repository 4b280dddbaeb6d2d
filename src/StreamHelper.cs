using System.IO;

/// <summary>
/// Reads and writes text files. The scripts build Windows paths such as
/// persistentDataPath + "\Save\Game_SaveFile_0.dat"; every '\' and '/' becomes this system's
/// separator, so the file lands in persistentDataPath's Save folder.
/// </summary>
public static class StreamHelper
{
    public static bool FileExist(string path)
    {
        return !string.IsNullOrEmpty(path) && File.Exists(LocalPath(path));
    }

    /// <summary>
    /// Returns the file's text, or an empty string when it doesn't exist.
    /// </summary>
    public static string ReadFile(string path)
    {
        if (!FileExist(path))
        {
            return string.Empty;
        }
        return File.ReadAllText(LocalPath(path));
    }

    /// <summary>
    /// Writes (or overwrites) the file, creating its folder when missing.
    /// </summary>
    public static void WriteFile(string path, string content)
    {
        string localPath = LocalPath(path);
        string folder = Path.GetDirectoryName(localPath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(localPath, content ?? string.Empty);
    }

    private static string LocalPath(string path)
    {
        return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
    }
}
