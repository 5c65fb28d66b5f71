// The add-ins' list of local copies to delete (namespace Obnevio.OfficePlugin.Base.Utility, where
// Obnevio.OfficePlugin.Common and the add-ins look for it; OfficeAddinMonitor has another version).
// A downloaded copy is listed, deleted when its document closes, and whatever is left is deleted
// when the add-in shuts down.
using System;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public sealed class TempFileManager : IDisposable
    {
        private static readonly TempFileManager instance = new TempFileManager();
        // Listed path -> whether its folder goes with it.
        private readonly Dictionary<string, bool> deleteList = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        private TempFileManager()
        {
        }

        public static TempFileManager Instance
        {
            get { return instance; }
        }

        public void AddToDeleteList(string path, bool includingParent)
        {
            if (string.IsNullOrEmpty(path))
                return;
            lock (deleteList)
                deleteList[path] = includingParent;
        }

        /// <summary>
        /// Deletes the file (and its folder, if it was listed with it) when it is on the list;
        /// a file that is not listed is left alone.
        /// </summary>
        public bool DeleteFileIfInDeleteList(string path)
        {
            bool includingParent;
            lock (deleteList)
            {
                if (string.IsNullOrEmpty(path) || !deleteList.TryGetValue(path, out includingParent))
                    return false;
                deleteList.Remove(path);
            }
            return DeleteTempFile(path, includingParent);
        }

        /// <summary>
        /// Deletes the file, read-only or not, and with withFolder its folder and all in it; false
        /// when something could not be deleted.
        /// </summary>
        public bool DeleteTempFile(string path, bool withFolder)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                string folder = Path.GetDirectoryName(path);
                if (withFolder && !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    Directory.Delete(folder, true);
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

        /// <summary>
        /// Deletes every file still on the list.
        /// </summary>
        public void Dispose()
        {
            KeyValuePair<string, bool>[] left;
            lock (deleteList)
            {
                left = new KeyValuePair<string, bool>[deleteList.Count];
                ((ICollection<KeyValuePair<string, bool>>)deleteList).CopyTo(left, 0);
                deleteList.Clear();
            }
            foreach (KeyValuePair<string, bool> item in left)
                DeleteTempFile(item.Key, item.Value);
        }
    }
}
