/*
 * Drives the local editing cycle for repository documents: it checks the entry's security flags,
 * picks an allowed desktop editor, checks out or locks the entry and downloads it into a local
 * folder, then uploads edits and releases the locks again. The download path runs security,
 * program lookup, document info, the replace prompt, then checkout and export, then saving the
 * info, then launching the editor. The check-in and undo paths read the current flags first and
 * release only the checkout or lock they find set. The saved document info is shared state: its
 * download time decides later whether a local copy counts as modified, and its sync fields record
 * each upload's outcome.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl;
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    static class DocumentOperations
    {
        /// <summary>
        /// Builds the document info from the entry, the client's endpoint and its last
        /// authentication result. The copy becomes read-only when the caller asks for it, when that
        /// authentication result is read-only, or when another user holds a lock or checkout. For
        /// example, an editable request on an entry checked out by someone else yields a read-only
        /// info. A null checkout comment falls back to the entry's own comment.
        /// </summary>
        public static ObnevioDocInfo CreateObnevioDocInfo(string sharingKey, OPEntry opEntry, OPEntrySecurity opEntrySecurity, int version, bool readOnly, string userCheckoutComment, bool requiresExplicitUserCheckIn, OfficeIntegrationServiceClient officeIntegrationServiceClient)
        {
            var lr = officeIntegrationServiceClient.LastSuccessfulAuthenticationResult;

            readOnly = readOnly || lr.ReadOnly || IsEntryLockedByAnotherUser(opEntrySecurity);

            return new ObnevioDocInfo(officeIntegrationServiceClient.OfficeIntegrationServiceUrl, officeIntegrationServiceClient.RepositoryId,
                lr.ServerName, lr.RepositoryDisplayName, lr.AccountId,
                opEntry.Name, opEntry.Id, opEntry.Path, opEntry.EntryType.ToString(), opEntry.IsVersioned, userCheckoutComment ?? opEntry.Comment,
                opEntry.Extension, opEntry.MimeType, version, sharingKey, readOnly, requiresExplicitUserCheckIn);
        }

        public static async Task DownloadObnevioDocumentAndOpenWithAppAsync(ILogger logger, OfficeIntegrationServiceClient officeIntegrationServiceClient, string sharingKey, OPEntry opEntry, int version, bool readOnly, string userCheckoutComment, bool requiresExplicitUserCheckIn,
            Action<int> handleProgressPercentUpdated, CancellationToken cancel)
        {
            // Both checks below fail before any local folder is touched or any lock is taken.
            var opEntrySecurity = await officeIntegrationServiceClient.RetrieveEntrySecurityAsync(opEntry.Id);
            if (!opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsElectDocument))
            {
                throw new InvalidOperationException(string.Format(Resources.ObnevioDocument_0_HasNoElectronicFile, opEntry.Name));
            }

            // The entry's extension must map to an allowed registered program; otherwise the
            // document cannot be opened and nothing is downloaded.
            ProgramForExtension program = RegistryUtils.GetWhiteListedProgramForExtension(opEntry.Extension);
            if (program == null)
            {
                throw new InvalidOperationException(string.Format(Resources.NoSuitableAppFoundToOpendocuments_0_, "'" + opEntry.Name + "." + opEntry.Extension.ToUpperInvariant() + "'"));
            }

            var newObnevioDocInfo = CreateObnevioDocInfo(sharingKey, opEntry, opEntrySecurity, version, readOnly, userCheckoutComment, requiresExplicitUserCheckIn, officeIntegrationServiceClient);
            // Set here because the info is saved on both paths below.
            newObnevioDocInfo.ProcessName = program.OpenCommandFileName;

            // Besides asking, this call can copy the check-in flag and comment from the old info
            // into the new one, so it must run before the info is saved.
            if (AskUserIfExistingDownloadedDocumentShouldBeReplaced(newObnevioDocInfo))
            {
                // The folder is emptied before the download so no stale files or old info remain
                // beside the new copy.
                FileUtils.DeleteDirectory(newObnevioDocInfo.LocalFolderPath);
                Directory.CreateDirectory(newObnevioDocInfo.LocalFolderPath);
                try
                {
                    await CheckOutAndDownloadObnevioDocumentAsync(newObnevioDocInfo, opEntrySecurity, officeIntegrationServiceClient, handleProgressPercentUpdated, cancel);
                    // Recorded only after a successful export; the replace prompt later compares
                    // the file's write time against it.
                    newObnevioDocInfo.DownloadTime = DateTimeOffset.UtcNow;
                }
                catch
                {
                    // On failure the half-filled folder is removed, so no info file is left
                    // pointing at a missing or partial document.
                    FileUtils.DeleteDirectory(newObnevioDocInfo.LocalFolderPath);
                    throw;
                }
                newObnevioDocInfo.Save();
            }
            else // nothing was downloaded again: The downloaded copy is kept.
            {
                // Keeping the old download time means a copy the user has already edited still
                // counts as modified at the next prompt; with no old info it stays null.
                newObnevioDocInfo.DownloadTime = ObnevioDocInfo.Exists(newObnevioDocInfo.LocalFolderPath) ? ObnevioDocInfo.Load(newObnevioDocInfo.LocalFolderPath).DownloadTime : null;
                newObnevioDocInfo.Save();
                // The kept copy is locked again even though no checkout happens, so the server
                // shows the document as in use while it is edited; as on the download path, no
                // lock is taken for a read-only info or an old version.
                if (!newObnevioDocInfo.ReadOnly && !(newObnevioDocInfo.IsVersioned && newObnevioDocInfo.Version != 0))
                {
                    await officeIntegrationServiceClient.PersistentLockAsync(newObnevioDocInfo.EntryId, newObnevioDocInfo.Comment);
                }
            }

            // Runs on both paths, so the editor opens the fresh download or the kept copy.
            StartEditorApp(logger, program, newObnevioDocInfo.GetLocalDocumentFullPath());
        }

        /// <summary>
        /// Each release is decided by the server's current flags rather than the local info, so a
        /// copy whose checkout or lock is already gone causes no call. The checkout is undone
        /// before the lock is released.
        /// </summary>
        public static async Task UndoCheckOutAsync(ILogger logger, OfficeIntegrationServiceClient officeIntegrationServiceClient, ObnevioDocInfo obnevioDocInfo)
        {
            var opEntry = await officeIntegrationServiceClient.GetEntryByIdAsync(obnevioDocInfo.EntryId);
            var opEntrySecurity = await officeIntegrationServiceClient.RetrieveEntrySecurityAsync(obnevioDocInfo.EntryId);
            bool isCheckedOut = opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsCheckedOut);
            bool isPermanentLocked = opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsPlocked);

            if (isCheckedOut)
            {
                await officeIntegrationServiceClient.UndoCheckoutAsync(obnevioDocInfo.EntryId);
            }

            if (isPermanentLocked)
            {
                await officeIntegrationServiceClient.PersistentUnlockAsync(obnevioDocInfo.EntryId, false);
            }
        }

        /// <summary>
        /// Uploads the local file first; if that throws, no checkout or lock is released and the
        /// copy is not marked for deletion. The flags used below come from the security snapshot
        /// taken just before the upload. A checked-out versioned entry is checked in with the saved
        /// comment, then unlocked with false. In every other case a persistent lock is released
        /// with true. Marking for deletion always comes last.
        /// </summary>
        public static async Task CheckInObnevioAndDeleteLocalCopyAsync(ILogger logger, OfficeIntegrationServiceClient officeIntegrationServiceClient, LocalObnevioDocumentState localObnevioDocumentState, OPEntry opEntry, Action<int> handleProgressPercentUpdated, CancellationToken cancel)
        {
            var obnevioDocInfo = localObnevioDocumentState.ObnevioDocInfo;
            var opEntrySecurity = await ImportElectDocumentAsync(logger, officeIntegrationServiceClient, obnevioDocInfo, handleProgressPercentUpdated, cancel);
            bool isCheckedOut = opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsCheckedOut);
            bool isPermanentLocked = opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsPlocked);
            if (isCheckedOut)
            {
                if (opEntry.IsVersioned)
                {
                    await officeIntegrationServiceClient.CheckInAsync(obnevioDocInfo.EntryId, new OPNewVersionOptions() { Comment = obnevioDocInfo.Comment });
                    if (isPermanentLocked)
                    {
                        await officeIntegrationServiceClient.PersistentUnlockAsync(obnevioDocInfo.EntryId, false);
                    }
                }
                else
                {
                    if (isPermanentLocked)
                    {
                        await officeIntegrationServiceClient.PersistentUnlockAsync(obnevioDocInfo.EntryId, true);
                    }
                }
            }
            else
            {
                if (isPermanentLocked)
                {
                    await officeIntegrationServiceClient.PersistentUnlockAsync(obnevioDocInfo.EntryId, true);
                }
            }

            obnevioDocInfo.MarkForDeletionAndSave();
        }

        /// <summary>
        /// Returns the entry's security as read before the upload, so callers can decide what to
        /// release.
        /// </summary>
        public static async Task<OPEntrySecurity> ImportElectDocumentAsync(ILogger logger, OfficeIntegrationServiceClient officeIntegrationServiceClient, ObnevioDocInfo obnevioDocInfo, Action<int> handleProgressPercentUpdated, CancellationToken cancel)
        {
            try
            {
                // The upload reads a copy under a random name, so the editor can keep the original
                // file open while it is sent.
                // The original's write time, read before the copy: a copy's time may be set less exactly (Mono: to the microsecond).
                DateTime tmpLastWriteTimeUtc = File.GetLastWriteTimeUtc(obnevioDocInfo.GetLocalDocumentFullPath());
                var tempFileToImport = FileUtils.CopyFileToRandomFileName(obnevioDocInfo.GetLocalDocumentFullPath());
                OPEntrySecurity opEntrySecurity = await officeIntegrationServiceClient.RetrieveEntrySecurityAsync(obnevioDocInfo.EntryId);
                // A lock or checkout held by another user stops the upload; the catch below
                // records this like any other failure.
                if (IsEntryLockedByAnotherUser(opEntrySecurity))
                {
                    throw new Exception(Resources.EntryIsLockedByAnotherUser);
                }

                await officeIntegrationServiceClient.ImportElectDocumentAsync(obnevioDocInfo.EntryId, tempFileToImport.FullName, obnevioDocInfo.Extension, false, handleProgressPercentUpdated, cancel);
                // The write time read above is recorded as the time of the last sync.
                tempFileToImport.Delete();
                obnevioDocInfo.UpdateSyncInfoAndSave(tmpLastWriteTimeUtc, null);

                return opEntrySecurity;
            }
            catch (Exception e)
            {
                // Every failure, including that lock check, is stored in the sync info with the
                // current UTC time and the error text, then rethrown for the caller.
                obnevioDocInfo.UpdateSyncInfoAndSave(DateTime.UtcNow, e.Message);
                logger.LogError("ImportElectDocumentAsync error: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Checks three lock kinds in turn: persistent lock, temporary lock and checkout. Each
        /// counts only when it is set and its matching by-me flag is clear. For example,
        /// IsCheckedOut with IsCheckedOutByMe gives false, while IsPlocked without IsPlockedByMe
        /// gives true.
        /// </summary>
        private static bool IsEntryLockedByAnotherUser(OPEntrySecurity opEntrySecurity)
        {
            var mask = OPEntrySecurityFlags.IsPlocked;
            if (opEntrySecurity.HasFlag(mask) && !opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsPlockedByMe))
            {
                return true;
            }

            mask = OPEntrySecurityFlags.IsTempLocked;
            if (opEntrySecurity.HasFlag(mask) && !opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsTempLockedByMe))
            {
                return true;
            }

            mask = OPEntrySecurityFlags.IsCheckedOut;
            if (opEntrySecurity.HasFlag(mask) && !opEntrySecurity.HasFlag(OPEntrySecurityFlags.IsCheckedOutByMe))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the local copy should be downloaded again. With no file, or a file
        /// unchanged since the recorded download time, it replaces without asking; only a modified
        /// file brings up the Yes/No dialog. Either way, settings are carried over from the old
        /// info as described below.
        /// </summary>
        public static bool AskUserIfExistingDownloadedDocumentShouldBeReplaced(ObnevioDocInfo newObnevioDocInfo)
        {
            bool doReplaceLocalFile;

            string localDocumentFullPath = newObnevioDocInfo.GetLocalDocumentFullPath();
            string localFolderPath = newObnevioDocInfo.LocalFolderPath;
            // A file counts as existing only when both its folder and the file are present.
            FileInfo existingDownloadedFile = Directory.Exists(localFolderPath) && File.Exists(localDocumentFullPath)
                            ? new FileInfo(localDocumentFullPath) : null;
            ObnevioDocInfo oldObnevioDocInfo = ObnevioDocInfo.Exists(localFolderPath) ? ObnevioDocInfo.Load(localFolderPath) : null;
            if (existingDownloadedFile == null)
            {
                doReplaceLocalFile = true;
            }
            else
            {
                if (!FileUtils.IsModifiedSinceCreation(existingDownloadedFile, oldObnevioDocInfo?.DownloadTime))
                {
                    // We ALWAYS replace the local copy with the actual copy without asking the user if the the local
                    // copy is still in the same state as when it was downloaded. 
                    // Reason: Restore both the local file AND the local document info file to the AL record attributes,
                    // just in case something is different now for whatever reason.
                    doReplaceLocalFile = true;
                }
                else
                {
                    // The dialog shows the file's creation time as its download time, next to its
                    // last write time.
                    var messageText = string.Format(Resources.Replace_local_file_0_downloaded_on_1_and_modified_on_2,
                        newObnevioDocInfo.Name + "." + newObnevioDocInfo.Extension, existingDownloadedFile.CreationTime, existingDownloadedFile.LastWriteTime);

                    doReplaceLocalFile = MsgBoxForm.ShowYesNoModal(
                        messageText, yesButtonCaption: Resources.Button_ReplaceLocalFile, noButtonCaption: Resources.Button_KeepLocalFile
                        ) == DialogResult.Yes;
                }
            }

            // info.CheckInComment shall be the same as before
            // info.RequiresExplicitUserCheckIn shall be the same as before
            if (oldObnevioDocInfo != null && oldObnevioDocInfo.RequiresExplicitUserCheckIn && !newObnevioDocInfo.RequiresExplicitUserCheckIn)
            {
                newObnevioDocInfo.RequiresExplicitUserCheckIn = oldObnevioDocInfo.RequiresExplicitUserCheckIn;
                newObnevioDocInfo.Comment = string.IsNullOrWhiteSpace(oldObnevioDocInfo.Comment) ? newObnevioDocInfo.Comment : oldObnevioDocInfo.Comment;
            }

            return doReplaceLocalFile;
        }

        /// <summary>
        /// Picks one of three cases. A versioned entry with a nonzero version exports that version
        /// without any lock, and so does a read-only info. Otherwise the entry is checked out if
        /// versioned, always persistently locked, then exported. For example, version 3 of a
        /// versioned entry takes the first branch even when not read-only, while version 0 means
        /// the current version. Returns the local file path.
        /// </summary>
        public static async Task<string> CheckOutAndDownloadObnevioDocumentAsync(ObnevioDocInfo obnevioDocInfo, OPEntrySecurity opEntrySecurity, OfficeIntegrationServiceClient officeIntegrationServiceClient, Action<int> handleProgressPercentUpdated, CancellationToken cancel)
        {
            string filePath = Path.Combine(obnevioDocInfo.LocalFolderPath, obnevioDocInfo.LocalFileName);

            if (obnevioDocInfo.IsVersioned && obnevioDocInfo.Version != 0)
            {
                await officeIntegrationServiceClient.ExportDocumentVersionAsync(obnevioDocInfo.EntryId, obnevioDocInfo.Version, null, filePath, true, handleProgressPercentUpdated, cancel);
            }
            else if (obnevioDocInfo.ReadOnly)
            {
                await officeIntegrationServiceClient.ExportDocumentAsync(obnevioDocInfo.EntryId, null, filePath, true, handleProgressPercentUpdated, cancel);
            }
            else
            {
                if (obnevioDocInfo.IsVersioned)
                {
                    await officeIntegrationServiceClient.CheckOutAsync(obnevioDocInfo.EntryId);
                }

                // Taken before the export, so the file is never written locally unless the lock
                // was granted.
                await officeIntegrationServiceClient.PersistentLockAsync(obnevioDocInfo.EntryId, obnevioDocInfo.Comment);

                try
                {
                    // If the export fails, the checkout and lock just taken are released; the argument depends
                    // on whether the entry is versioned, matching the check-in path.
                    await officeIntegrationServiceClient.ExportDocumentAsync(obnevioDocInfo.EntryId, null, filePath, false, handleProgressPercentUpdated, cancel);
                }
                catch (Exception)
                {
                    if (obnevioDocInfo.IsVersioned)
                    {
                        await officeIntegrationServiceClient.UndoCheckoutAsync(obnevioDocInfo.EntryId);
                    }
                    // Passes true for an unversioned entry and false for a versioned one, the same
                    // arguments the check-in path uses.
                    await officeIntegrationServiceClient.PersistentUnlockAsync(obnevioDocInfo.EntryId, !obnevioDocInfo.IsVersioned);
                    throw;
                }
            }

            return filePath;
        }

        /// <summary>
        /// Looks the program up again from the saved extension; when no allowed program is found,
        /// nothing starts and no error is raised.
        /// </summary>
        public static void StartEditorApp(ILogger logger, ObnevioDocInfo obnevioDocInfo)
        {
            ProgramForExtension program = RegistryUtils.GetWhiteListedProgramForExtension(obnevioDocInfo.Extension);
            if (program != null)
            {
                StartEditorApp(logger, program, obnevioDocInfo.GetLocalDocumentFullPath());
            }
        }

        /// <summary>
        /// Fills the program's argument template with the file path and starts the program through
        /// the shell. A failure to start is only logged as a warning, so callers are never told
        /// that no editor opened.
        /// </summary>
        public static void StartEditorApp(ILogger logger, ProgramForExtension programForExtension, string filePath)
        {
            try
            {
                string args = programForExtension.GetOpenCommandArguments(filePath);

                // Disposing the Process object only frees its handle; the started editor keeps
                // running.
                using (var proc = new Process())
                {
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.FileName = programForExtension.OpenCommandFileName;
                    proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    proc.StartInfo.Arguments = args;
                    proc.Start();
                    logger.LogInfo("StartEditorApp started process: " + programForExtension.OpenCommandLineRaw + ".");
                }
            }
            catch (Exception exc)
            {
                logger.LogWarning($"StartEditorApp({programForExtension.OpenCommandLineRaw}) error: " + exc.Message);
            }
        }
    }
}
