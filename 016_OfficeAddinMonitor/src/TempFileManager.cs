/*
 * Keeps an in-memory list of temporary files, mirrors each one to the registry through TempFile,
 * and runs a background thread that re-saves them every second. Add registers a file and saves it
 * as InUse, and Delete(path) marks the first case-insensitive match as Deleted. Each sweep saves
 * every entry and then drops the Deleted ones from the list. Dispose marks all entries Deleted and
 * runs a final sweep on the calling thread, which also ends the background loop. The static
 * helpers remove a file, or a file's folder tree, from disk and report success as a bool.
 */
using Obnevio.OfficePlugin.Base;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

#pragma warning disable CS1591

namespace OfficeAddinMonitor
{
    public sealed class TempFileManager
    {
        #region fields

        private static TempFileManager manager = null;
        /// <summary>
        /// Holds entries until a sweep finds them Deleted. The list is also the lock object for
        /// every access to it.
        /// </summary>
        private List<TempFile> deleteBeforeCloseFiles = new List<TempFile>();
        /// <summary>
        /// Dispose clears this flag, and the sweep loop checks it only after each pass.
        /// </summary>
        private bool runningFlag = true;

        #endregion fields

        #region ctor

        private TempFileManager()
        {
            // Because the thread starts here, the first access to Instance launches the sweep.
            Thread thread = new Thread(this.ClearLocalFilesThread);
            thread.Start();
        }

        #endregion ctor

        #region public properties

        public static TempFileManager Instance
        {
            get
            {
                if (manager == null)
                {
                    manager = new TempFileManager();
                }
                return manager;
            }
        }

        #endregion public properties

        #region public methods

        public void Dispose()
        {
            lock (deleteBeforeCloseFiles)
            {
                foreach (var item in deleteBeforeCloseFiles)
                {
                    item.Status = TempFileStatus.Deleted;
                }
            }
            // The call below sleeps one second, then saves every entry with Deleted status and
            // removes it. After Dispose the list is empty and each registry entry records Deleted.
            this.runningFlag = false;
            this.ClearLocalFilesThread();
        }

        public void Add(string path)
        {
            this.Add(path, false);
        }

        public void Add(string path, bool includingParent)
        {
            lock (deleteBeforeCloseFiles)
            {
                var tempFile = new TempFile(path, includingParent);
                tempFile.Save();
                // Saved before it joins the list, so the registry entry exists even if no sweep
                // has run yet.
                deleteBeforeCloseFiles.Add(tempFile);
            }
        }

        public void Delete(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            lock (deleteBeforeCloseFiles)
            {
                TempFile item = deleteBeforeCloseFiles.Find(delegate (TempFile rule)
                {
                    // The comparison ignores case, and Find returns only the first match, so a
                    // path added twice needs two calls.
                    return string.Compare(rule.Path, path, true) == 0;
                });
                if (item != null)
                {
                    item.Status = TempFileStatus.Deleted;
                    // Saved at once, while the entry stays in the list until the next sweep.
                    item.Save();
                }
            }
        }

        private void ClearLocalFilesThread()
        {
            // The do-while runs at least one pass even when runningFlag is already false, and
            // Dispose relies on that pass.
            do
            {
                Thread.Sleep(1000);
                lock (deleteBeforeCloseFiles)
                {
                    // Iterates backwards so RemoveAt does not shift items not yet visited. Each
                    // item is saved before removal, so its final Deleted status reaches the
                    // registry.
                    for (int i = deleteBeforeCloseFiles.Count - 1; i >= 0; i--)
                    {
                        var item = deleteBeforeCloseFiles[i];
                        item.Save();
                        if (item.Status == TempFileStatus.Deleted)
                        {
                            deleteBeforeCloseFiles.RemoveAt(i);
                        }
                    }
                }
            }
            while (this.runningFlag);
        }

        public static bool DeleteTempFile(string fileName)
        {
            // A missing file counts as already deleted and returns true.
            if (LongFile.Exists(fileName))
            {
                try
                {
                    // Resets attributes such as read-only that would block deletion. A failure
                    // here is ignored and left for Delete to report.
                    LongFile.SetAttributes(fileName, FileAttributes.Normal);
                }
                catch { }
                try
                {
                    LongFile.Delete(fileName);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            else
                return true;
        }

        public static bool DeleteTempFileWithFolder(string fileName)
        {
            string path = null;
            try
            {
                // For example, C:\tmp\a\x.docx gives C:\tmp\a, which is then removed with all its
                // contents.
                path = LongPath.GetDirectoryName(fileName);
            }
            catch (IOException)
            {
                // Falls back to splitting on the last backslash. An index of 0 or -1 means there
                // is no folder part, which counts as success.
                int index = fileName.LastIndexOf('\\');
                if (index <= 0)
                    return true;
                path = fileName.Substring(0, index);
            }
            catch
            {
                return false;
            }
            return DeleteDirectory(path);
        }

        private static bool DeleteDirectory(string dirPath)
        {
            if (!LongDirectory.Exists(dirPath))
                return true;
            try
            {
                string[] files = LongDirectory.GetFiles(dirPath);
                string[] dirs = LongDirectory.GetDirectories(dirPath);

                foreach (string file in files)
                {
                    // Results for each file and subdirectory are ignored. Anything left behind
                    // makes the final non-recursive Delete throw, which returns false.
                    DeleteTempFile(file);
                }
                foreach (string d in dirs)
                {
                    DeleteDirectory(d);
                }
                // Windows will not remove a directory that is the process's current directory, so
                // the current directory is moved to the drive root first.
                if (string.Compare(Directory.GetCurrentDirectory(), dirPath, true) == 0)
                {
                    Directory.SetCurrentDirectory(Directory.GetDirectoryRoot(dirPath));
                }
                LongDirectory.Delete(dirPath, false);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion public methods
    }

    #region public enums

    public enum TempFileStatus
    {
        InUse,
        Deleted
    }

    #endregion public enums
}
