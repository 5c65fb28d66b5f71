/*
 * Builds a snapshot of one local document folder: Create reads the folder's doc-info JSON, then
 * works out the sync state, the lock status and whether the folder may be removed, and
 * DeleteLocalDirectory removes the folder by its stored path. The private helpers run in a fixed
 * order, because the lock check and the sync state are inputs to the deletability rule. Equals
 * compares every field, including the nested doc info, so two snapshots of an unchanged folder
 * compare equal.
 */
using System;
using System.IO;
using System.Threading;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    public class LocalObnevioDocumentState : IEquatable<LocalObnevioDocumentState>
    {
        public DateTime? LastWriteTime { get; set; }

        public SyncState SyncState { get; set; }

        public string DirectoryFullName { get; set; }

        public ObnevioDocInfo ObnevioDocInfo { get; set; }

        public bool IsFileLocked { get; set; }

        /// <summary>
        /// If TRUE, the local Obnevio document can be deleted safely
        /// </summary>
        public bool CanBeDeleted { get; set; }

        public bool Equals(LocalObnevioDocumentState other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Nested doc info counts as equal when both are null or ObnevioDocInfo.Equals holds;
            // LastWriteTime is a nullable comparison, so two nulls match.
            return LastWriteTime == other.LastWriteTime
                && this.SyncState == other.SyncState
                && string.Equals(DirectoryFullName, other.DirectoryFullName)
                && (ObnevioDocInfo?.Equals(other.ObnevioDocInfo) ?? other.ObnevioDocInfo == null)
                && IsFileLocked == other.IsFileLocked
                && CanBeDeleted == other.CanBeDeleted;
        }

        public static LocalObnevioDocumentState Create(ILogger logger, DocumentDirectory directory)
        {
            var result = new LocalObnevioDocumentState()
            {
                DirectoryFullName = directory.DirectoryFullName,
            };

            ObnevioDocInfo obnevioDocInfo;
            // The folder's file map is searched for the fixed doc-info file name; if it is absent,
            // the snapshot is built with null doc info.
            if (!directory.DirectoryFiles.TryGetValue(ObnevioDocInfo.ObnevioDocInfoFileName, out var obnevioDocInfoFileInfo))
            {
                obnevioDocInfo = null;
            }
            else
            {
                try
                {
                    obnevioDocInfo = ObnevioDocInfo.Load(directory.DirectoryFullName);
                }
                catch (Exception)
                {
                    // If this fails, the file may have failed to finish copying. Wait a bit and try again
                    Thread.Sleep(50);
                    // A second failure is not caught here and propagates out of Create.
                    obnevioDocInfo = ObnevioDocInfo.Load(directory.DirectoryFullName);
                }
            }

            result.ObnevioDocInfo = obnevioDocInfo;

            // Age is measured from the folder's creation time. A folder created 3 minutes ago with
            // no doc info reports Synching and is kept; one created 11 minutes ago reports
            // Disconnected and may be deleted.
            if (result.ObnevioDocInfo == null)
            {
                // The ObnevioDocInfo file has not been generated yet. Consider this as synching
                if (DateTime.UtcNow - directory.CreationTimeUtc < TimeSpan.FromMinutes(10))
                {
                    result.SyncState = SyncState.Synching;
                    result.CanBeDeleted = false;
                    return result;
                }
                else
                {
                    result.SyncState = SyncState.Disconnected;
                    result.CanBeDeleted = true;
                    return result;
                }
            }

            // The document is looked up by the file name stored in the doc info, so a renamed or
            // removed document leaves the folder Disconnected and deletable.
            if (!directory.DirectoryFiles.TryGetValue(result.ObnevioDocInfo.LocalFileName, out var localDocumentFileInfo))
            {
                //The document no longer exists in the directory
                result.SyncState = SyncState.Disconnected;
                result.CanBeDeleted = true;
                logger.LogWarning($"{nameof(LocalObnevioDocumentState)}.{nameof(Create)} Local document not found. {nameof(SyncState)} set to '{result.SyncState}'.");
            }
            else
            {
                try
                {
                    // IsFileLocked and SyncState must be set before GetCanBeDeleted, which takes
                    // both as inputs.
                    result.IsFileLocked = IsLocalDocumentLocked(localDocumentFileInfo, result.ObnevioDocInfo, directory.DirectoryFiles);
                    result.SyncState = GetSyncState(localDocumentFileInfo, result.ObnevioDocInfo, out DateTime? lastWriteTime);
                    result.LastWriteTime = lastWriteTime;
                    result.CanBeDeleted = GetCanBeDeleted(localDocumentFileInfo, result.IsFileLocked, result.SyncState, result.ObnevioDocInfo.RequiresExplicitUserCheckIn);
                }
                catch (Exception ex)
                {
                    // Any failure in the three steps above resets every derived field to the
                    // conservative case: Synching, not deletable, no write time.
                    result.IsFileLocked = false;
                    result.SyncState = SyncState.Synching;
                    result.LastWriteTime = null;
                    result.CanBeDeleted = false;
                    // Assume the document is still being copied
                    logger.LogWarning($"{nameof(LocalObnevioDocumentState)}.{nameof(Create)} error: {ex.Message}. {nameof(SyncState)} set to '{result.SyncState}'.");
                }
            }

            return result;
        }

        internal void DeleteLocalDirectory()
        {
            // Try to delete all files in the directory that can be deleted
            FileUtils.DeleteDirectory(this.DirectoryFullName);
        }

        private static bool IsLocalDocumentLocked(FileInfo localDocumentFileInfo, ObnevioDocInfo obnevioDocInfo, System.Collections.Generic.Dictionary<string, FileInfo> directoryFiles)
        {
            // Check if the local document is open, either by a file lock or by a window showing it
            bool isOpen = FileUtils.IsFileOpen(localDocumentFileInfo);
            // The window search runs only when no file lock is reported. It matches the doc info's
            // process name against the document name without its extension, and counts only a
            // process that has not exited.
            if (!isOpen)
            {
                var openProcess = FileUtils.FindWindowByProcessNameAndTitle(
                    obnevioDocInfo.ProcessName,
                    Path.GetFileNameWithoutExtension(localDocumentFileInfo.Name));
                isOpen = openProcess != null && !openProcess.HasExited;
            }
            return isOpen;
        }

        private static SyncState GetSyncState(FileInfo localDocumentFileInfo, ObnevioDocInfo obnevioDocInfo, out DateTime? lastWriteTime)
        {
            lastWriteTime = null;
            // Any one of three conditions gives Disconnected: the file is gone, its read-only
            // attribute is set, or the doc info is marked read-only. In that case lastWriteTime
            // stays null.
            if (!localDocumentFileInfo.Exists || localDocumentFileInfo.IsReadOnly || obnevioDocInfo.ReadOnly)
            {
                // This means the Obnevio document is checked in
                return SyncState.Disconnected;
            }
            if (FileUtils.IsModifiedSinceCreation(localDocumentFileInfo, obnevioDocInfo.DownloadTime))
            {
                // The local write time is reported, but the comparison below uses the UTC value.
                lastWriteTime = localDocumentFileInfo.LastWriteTime;
                // Pending applies when the document was never synced, when the last sync left a
                // non-blank error, or when the sync is older than the last write. For example,
                // synced at 10:00 UTC and written at 10:05 UTC gives pending.
                if (!obnevioDocInfo.LastSyncTime.HasValue
                    || !string.IsNullOrWhiteSpace(obnevioDocInfo.LastSyncError)
                    || obnevioDocInfo.LastSyncTime.Value.UtcDateTime < localDocumentFileInfo.LastWriteTimeUtc)
                {
                    return SyncState.Checked_Out_Modified_Sync_Pending;
                }
                else
                {
                    return SyncState.Checked_Out_Modified_Sync_Completed;
                }
            }
            else
            {
                // An unmodified document reports no last write time.
                return SyncState.Checked_Out_Not_Modified;
            }
        }
        private static bool GetCanBeDeleted(FileInfo localDocumentFileInfo, bool isFileOpen, SyncState syncState, bool requiresExplicitUserCheckIn)
        {
            if (requiresExplicitUserCheckIn)
            {
                // Can't be deleted unless user checks it in explicitly
                return false;
            }

            // A file created 5 seconds ago is kept even if it is closed and synced; at 20 seconds
            // it can be deleted if the other conditions hold.
            bool isCreatedRecently = localDocumentFileInfo.Exists && DateTime.UtcNow - localDocumentFileInfo.CreationTimeUtc < TimeSpan.FromSeconds(15);
            // A missing file allows deletion. Otherwise the file must be closed, older than 15
            // seconds, and not in the Synching or pending-sync state.
            return !localDocumentFileInfo.Exists
                || (
                !isFileOpen &&
                !isCreatedRecently &&
                syncState != SyncState.Checked_Out_Modified_Sync_Pending &&
                syncState != SyncState.Synching
                );
        }
    }
}
