using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.Tests
{
    public class LocalDocumentStateTests : IDisposable
    {
        /// <summary>
        /// Each log line is recorded as "LEVEL: message", so a test can look for a warning by its
        /// prefix. OnLog is never raised.
        /// </summary>
        class ListLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();
            public event OnLogEventHandler OnLog;
            public void LogDebug(string message) => Log(LogLevel.DEBUG, message);
            public void LogInfo(string message) => Log(LogLevel.INFO, message);
            public void LogWarning(string message) => Log(LogLevel.WARN, message);
            public void LogError(string message) => Log(LogLevel.ERROR, message);
            public void Log(LogLevel level, string message) => Lines.Add(level + ": " + message);
        }

        readonly ListLogger _logger = new ListLogger();
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own repository id and local
        /// folder.
        /// </summary>
        readonly string _repositoryId = "Test" + Guid.NewGuid().ToString("N");
        readonly List<string> _folders = new List<string>();

        /// <summary>
        /// A local copy as the monitor leaves it after a download: document and info in the
        /// document's folder, times set to the moment of the download.
        /// </summary>
        ObnevioDocInfo Download(bool requiresExplicitUserCheckIn = false)
        {
            var info = new ObnevioDocInfo("http://127.0.0.1:18081/WebAccess/OfficeIntegrationService.svc?repo=" + _repositoryId, _repositoryId,
                "server", "Repository", null, "Report", 12, @"\Reports\Report", "Document", true, "my change",
                "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", 0, "key", false, requiresExplicitUserCheckIn)
            { ProcessName = "editor" };
            // The folder is recorded before anything is written, so Dispose removes it even if a
            // later step throws.
            _folders.Add(info.LocalFolderPath);
            Directory.CreateDirectory(info.LocalFolderPath);
            string path = info.GetLocalDocumentFullPath();
            File.WriteAllText(path, "version 1");
            // The download times lie 5 minutes back and an edit writes 2 minutes ahead, so an edit
            // is always 7 minutes after the download.
            var downloaded = DateTime.UtcNow.AddMinutes(-5);
            File.SetLastWriteTimeUtc(path, downloaded);
            File.SetLastAccessTimeUtc(path, downloaded);
            File.SetCreationTimeUtc(path, downloaded);
            info.Save();
            return info;
        }

        /// <summary>
        /// This builds the folder as the monitor's scan sees it. folderCreatedUtc lets a test make
        /// the folder look new or old.
        /// </summary>
        LocalObnevioDocumentState StateOf(string folder, DateTime? folderCreatedUtc = null)
        {
            var directory = new DocumentDirectory
            {
                DirectoryFullName = folder,
                CreationTimeUtc = folderCreatedUtc ?? Directory.GetCreationTimeUtc(folder),
                DirectoryFiles = new DirectoryInfo(folder).GetFiles().ToDictionary(f => f.Name, f => f),
            };
            return LocalObnevioDocumentState.Create(_logger, directory);
        }

        /// <summary>
        /// An editor's save: the document is written after its download. The write time is set
        /// explicitly because Mono on Linux has no creation time of its own (it reports the older
        /// of change and write time).
        /// </summary>
        static DateTime Edit(ObnevioDocInfo info)
        {
            string path = info.GetLocalDocumentFullPath();
            File.AppendAllText(path, " edited");
            var written = DateTime.UtcNow.AddMinutes(2);
            File.SetLastWriteTimeUtc(path, written);
            return written;
        }

        [Fact]
        public void LocalCopyGoesFromCheckedOutToModifiedToSaved()
        {
            var info = Download();
            var state = StateOf(info.LocalFolderPath);
            // An untouched download has no write time to report and may be deleted.
            Assert.Equal(SyncState.Checked_Out_Not_Modified, state.SyncState);
            Assert.Null(state.LastWriteTime);
            Assert.True(state.CanBeDeleted);
            Assert.Equal(12, state.ObnevioDocInfo.EntryId);
            Assert.Equal("key", state.ObnevioDocInfo.SharingKey);

            DateTime written = Edit(info);
            state = StateOf(info.LocalFolderPath);
            Assert.Equal(SyncState.Checked_Out_Modified_Sync_Pending, state.SyncState);
            Assert.NotNull(state.LastWriteTime);
            Assert.False(state.CanBeDeleted);

            // A sync time one second after the write, with no error, counts as completed.
            info.UpdateSyncInfoAndSave(written.AddSeconds(1), null);
            Assert.Equal(SyncState.Checked_Out_Modified_Sync_Completed, StateOf(info.LocalFolderPath).SyncState);

            // Once marked for deletion, a copy is Disconnected regardless of its sync info.
            info.MarkForDeletionAndSave();
            Assert.Equal(SyncState.Disconnected, StateOf(info.LocalFolderPath).SyncState);
        }

        [Fact]
        public void FailedOrOlderSaveStaysPendingAndExplicitCheckInKeepsTheCopy()
        {
            var info = Download(requiresExplicitUserCheckIn: true);
            // With explicit check-in required, even an unmodified copy is kept.
            Assert.False(StateOf(info.LocalFolderPath).CanBeDeleted);

            DateTime written = Edit(info);
            // A sync with an error stays pending, even though its time is after the write.
            info.UpdateSyncInfoAndSave(written.AddSeconds(1), "Connection refused");
            Assert.Equal(SyncState.Checked_Out_Modified_Sync_Pending, StateOf(info.LocalFolderPath).SyncState);

            // A sync older than the last write stays pending.
            info.UpdateSyncInfoAndSave(written.AddSeconds(-1), null);
            Assert.Equal(SyncState.Checked_Out_Modified_Sync_Pending, StateOf(info.LocalFolderPath).SyncState);
        }

        [Fact]
        public void FoldersWithoutInfoOrDocument()
        {
            var info = Download();
            File.Delete(Path.Combine(info.LocalFolderPath, ObnevioDocInfo.ObnevioDocInfoFileName));
            // A just-created folder without info may still be downloading, so it is kept.
            var state = StateOf(info.LocalFolderPath, DateTime.UtcNow);
            Assert.Equal(SyncState.Synching, state.SyncState);
            Assert.False(state.CanBeDeleted);

            // The same folder, 11 minutes old, is given up and may be deleted.
            state = StateOf(info.LocalFolderPath, DateTime.UtcNow.AddMinutes(-11));
            Assert.Equal(SyncState.Disconnected, state.SyncState);
            Assert.True(state.CanBeDeleted);

            // Info without its document is Disconnected and deletable, and a warning is logged.
            info.Save();
            File.Delete(info.GetLocalDocumentFullPath());
            state = StateOf(info.LocalFolderPath);
            Assert.Equal(SyncState.Disconnected, state.SyncState);
            Assert.True(state.CanBeDeleted);
            Assert.Contains(_logger.Lines, l => l.StartsWith("WARN: ") && l.Contains("Local document not found"));
        }

        public void Dispose()
        {
            foreach (var folder in _folders)
            {
                FileUtils.DeleteDirectory(folder);
            }
        }
    }
}
