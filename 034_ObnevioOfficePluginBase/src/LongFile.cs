using System;
using System.IO;

namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// File operations that also take paths longer than MAX_PATH (see LongPath).
    /// </summary>
    public static class LongFile
    {
        public static bool Exists(string path)
        {
            // A null or empty path gives false without calling ToIOPath, unlike the other methods
            // in this class.
            return !string.IsNullOrEmpty(path) && File.Exists(LongPath.ToIOPath(path));
        }

        public static FileStream OpenRead(string path)
        {
            return File.OpenRead(LongPath.ToIOPath(path));
        }

        public static FileStream Create(string path)
        {
            return File.Create(LongPath.ToIOPath(path));
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return File.Open(LongPath.ToIOPath(path), mode, access, share);
        }

        public static long GetLength(string path)
        {
            return new FileInfo(LongPath.ToIOPath(path)).Length;
        }

        public static void Delete(string path)
        {
            File.Delete(LongPath.ToIOPath(path));
        }

        /// <summary>Moves the file, as the system's MoveFile: false when it could not be moved.</summary>
        public static bool Move(string sourceFileName, string destFileName)
        {
            // Only IOException and UnauthorizedAccessException become false. Any other exception,
            // including one from ToIOPath, still propagates.
            try
            {
                // File.Move does not overwrite, so an existing destination raises IOException and
                // the method returns false.
                File.Move(LongPath.ToIOPath(sourceFileName), LongPath.ToIOPath(destFileName));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static void Copy(string sourceFileName, string destFileName)
        {
            // Without overwrite, an existing destination makes File.Copy throw IOException.
            Copy(sourceFileName, destFileName, false);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(LongPath.ToIOPath(sourceFileName), LongPath.ToIOPath(destFileName), overwrite);
        }

        public static FileAttributes GetAttributes(string path)
        {
            return File.GetAttributes(LongPath.ToIOPath(path));
        }

        public static void SetAttributes(string path, FileAttributes fileAttributes)
        {
            File.SetAttributes(LongPath.ToIOPath(path), fileAttributes);
        }

        public static bool IsReadOnly(string path)
        {
            // Tests only the ReadOnly bit; other attributes such as Hidden or System do not affect
            // the result.
            return (GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public static void SetCreationTime(string path, DateTime creationTime)
        {
            File.SetCreationTime(LongPath.ToIOPath(path), creationTime);
        }

        public static DateTime GetLastWriteTime(string path)
        {
            return File.GetLastWriteTime(LongPath.ToIOPath(path));
        }

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            // GetLastWriteTime gives local time and this one gives UTC, so compare values of the
            // same kind only.
            return File.GetLastWriteTimeUtc(LongPath.ToIOPath(path));
        }
    }
}
