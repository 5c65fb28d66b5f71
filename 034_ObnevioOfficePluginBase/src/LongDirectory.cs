using System.IO;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// Folder operations that also take paths longer than MAX_PATH (see LongPath).
    /// </summary>
    public static class LongDirectory
    {
        public static bool Exists(string path)
        {
            // A null or empty path gives false without calling ToIOPath. The other methods here
            // pass every path to ToIOPath unchecked.
            return !string.IsNullOrEmpty(path) && Directory.Exists(LongPath.ToIOPath(path));
        }

        public static DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(LongPath.ToIOPath(path));
        }

        public static string[] GetFiles(string path)
        {
            return Directory.GetFiles(LongPath.ToIOPath(path));
        }

        public static string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(LongPath.ToIOPath(path));
        }

        public static void Delete(string path, bool recursive)
        {
            Directory.Delete(LongPath.ToIOPath(path), recursive);
        }
    }
}
