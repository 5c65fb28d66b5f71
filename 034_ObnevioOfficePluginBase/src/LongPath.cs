using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// Path helpers that also take paths longer than MAX_PATH (260). On Windows such a path is
    /// handed to the file system with the \\?\ (or \\?\UNC\) prefix.
    /// </summary>
    public static class LongPath
    {
        internal const int MAX_PATH = 260;
        private const string LongPathPrefix = @"\\?\";
        private const string LongUncPrefix = @"\\?\UNC\";

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, uint cchBuffer);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, uint cchBuffer);

        private static bool IsWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        /// <summary>
        /// The form handed to the file system: unchanged when short enough or not on Windows,
        /// else prefixed with \\?\ (\\server\share becomes \\?\UNC\server\share).
        /// </summary>
        internal static string ToIOPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !IsWindows || path.Length < MAX_PATH || path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
            {
                return path;
            }
            if (path.StartsWith(@"\\", StringComparison.Ordinal))
            {
                return LongUncPrefix + path.Substring(2);
            }
            return LongPathPrefix + path;
        }

        /// <summary>
        /// The path without a \\?\ or \\?\UNC\ prefix.
        /// </summary>
        private static string RemovePrefix(string path)
        {
            if (path.StartsWith(LongUncPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return @"\\" + path.Substring(LongUncPrefix.Length);
            }
            if (path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
            {
                return path.Substring(LongPathPrefix.Length);
            }
            return path;
        }

        private static int LastSeparator(string path)
        {
            return path.LastIndexOfAny(new char[] { '\\', '/', ':' });
        }

        /// <summary>
        /// The extension with its dot (".docx"), empty when the file name has none, null for null.
        /// Works on the text alone, so neither length nor odd characters make it throw.
        /// </summary>
        public static string GetExtension(string path)
        {
            if (path == null)
            {
                return null;
            }
            int dot = path.LastIndexOf('.');
            if (dot > LastSeparator(path) && dot < path.Length - 1)
            {
                return path.Substring(dot);
            }
            return string.Empty;
        }

        /// <summary>
        /// The folder part of the path; null for null or a root; empty when there is
        /// no folder part. Works on the text alone, so length does not make it throw.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (path == null)
            {
                return null;
            }
            string plain = RemovePrefix(path);
            int root = RootLength(plain);
            if (plain.Length <= root && root > 0)
            {
                // a root ("C:\", "/") has no folder above it
                return null;
            }
            int sep = plain.LastIndexOfAny(new char[] { '\\', '/' });
            if (sep < 0)
            {
                return string.Empty;
            }
            int end = sep;
            while (end > root && (plain[end - 1] == '\\' || plain[end - 1] == '/'))
            {
                end--;
            }
            // keep the separator of a root, as in "C:\" or "/"
            return plain.Substring(0, Math.Max(end, root));
        }

        private static int RootLength(string path)
        {
            if (path.Length >= 3 && path[1] == ':' && (path[2] == '\\' || path[2] == '/'))
            {
                return 3;
            }
            if (path.Length >= 1 && (path[0] == '\\' || path[0] == '/'))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The 8.3 form of an existing path, for hosts that open only MAX_PATH paths. Where the
        /// system gives none, the path comes back as it is.
        /// </summary>
        public static string ToShortPathName(string path)
        {
            return CallPathApi(path, true);
        }

        /// <summary>
        /// The full form of a path that may hold 8.3 names; unchanged where the system gives none.
        /// </summary>
        public static string ToLongPathName(string path)
        {
            return CallPathApi(path, false);
        }

        private static string CallPathApi(string path, bool toShort)
        {
            if (string.IsNullOrEmpty(path) || !IsWindows)
            {
                return path;
            }
            try
            {
                string ioPath = ToIOPath(path);
                StringBuilder buffer = new StringBuilder(ioPath.Length + 1);
                uint length = toShort ? GetShortPathName(ioPath, buffer, (uint)buffer.Capacity) : GetLongPathName(ioPath, buffer, (uint)buffer.Capacity);
                if (length > buffer.Capacity)
                {
                    buffer = new StringBuilder((int)length);
                    length = toShort ? GetShortPathName(ioPath, buffer, (uint)buffer.Capacity) : GetLongPathName(ioPath, buffer, (uint)buffer.Capacity);
                }
                return length == 0 ? path : RemovePrefix(buffer.ToString());
            }
            catch (Exception)
            {
                return path;
            }
        }

        /// <summary>
        /// True when both name the same file: full paths compared after short names are
        /// expanded, trailing separators dropped and, on Windows, letter case ignored.
        /// </summary>
        public static bool AreTheSamePath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
            {
                return false;
            }
            return string.Equals(Normalize(path1), Normalize(path2), IsWindows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string Normalize(string path)
        {
            string full = RemovePrefix(ToLongPathName(RemovePrefix(path)));
            try
            {
                full = Path.GetFullPath(full);
            }
            catch (Exception)
            {
                // not a valid path: compare the text as it is
            }
            return full.Length > RootLength(full) ? full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : full;
        }
    }
}
