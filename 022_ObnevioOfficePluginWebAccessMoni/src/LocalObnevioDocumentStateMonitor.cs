/*
 * Keeps a map of per-document subdirectories of the local documents folder, filled by a full
 * rescan and kept current by a FileSystemWatcher. Watcher events are marshalled onto the main
 * form's thread, where they update the map, record a last-modified time and enable a WinForms
 * timer. Each timer tick rebuilds a sorted list of document states, but only after the folder has
 * been quiet for one second. Directories whose state cannot be built, or that report they can be
 * deleted, are deleted from disk. When the rebuilt list differs from the previous one, the
 * callback runs on the form's thread. The watcher only raises events once
 * RefreshDocumentDirectories has run (the constructor does this through Start with forceRefresh),
 * and Dispose stops both the timer and the watcher.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
  public class LocalObnevioDocumentStateMonitor : ILocalObnevioDocumentStateMonitor, IDisposable
  {
    /// <summary>
    /// The document directories we are currently monitoring. The key of the dictionary is the full directory name of the root
    /// directory for a document, a direct subdirectory of LocalUserDocumentsFolderPath.
    /// </summary>
    private readonly Dictionary<string, DocumentDirectory> _DocumentDirectories = new Dictionary<string, DocumentDirectory>();

    /// <summary>
    /// Local folder holding the document directories
    /// </summary>
    public static readonly string LocalUserDocumentsFolderPath = ObnevioDocInfo.GetLocalDocumentsFolderPath();
    /// <summary>
    /// The main Obnevio Office form
    /// </summary>
    private readonly MainForm _mainForm;
    /// <summary>
    /// Taken from the main form; the constructor throws if the form has none.
    /// </summary>
    private ILogger Logger;
    /// <summary>
    /// A System.Windows.Forms timer ticking every second; it is enabled whenever the map changes or
    /// a retry is needed, and turned off by a rebuild that has nothing left to wait for.
    /// </summary>
    private readonly Timer _UpdateLocalObnevioDocumentsStateTimer;
    /// <summary>
    /// While false, ticks only keep the timer alive and never rebuild the state list.
    /// </summary>
    private bool _UpdatingLocalObnevioDocumentsState_Enabled;
    /// <summary>
    /// Created with events off; only RefreshDocumentDirectories turns them on.
    /// </summary>
    private readonly FileSystemWatcher _watcher;
    /// <summary>
    /// Updated at every map change; a rebuild waits until a full quiesce period has passed since
    /// this time.
    /// </summary>
    private DateTime _DocumentDirectoriesLastModifiedUtc;
    /// <summary>
    /// After the state list changes, the timer keeps ticking for this long even without file
    /// events, so that states which become deletable over time are still picked up.
    /// </summary>
    private readonly TimeSpan _MonitoringForCanBeDeletedChangesPeriod = TimeSpan.FromSeconds(20.0);
    /// <summary>
    /// Time of the last rebuild whose list differed from the previous one; it starts the 20-second
    /// follow-up window.
    /// </summary>
    private DateTime _DocumentsStateLastChangedUtc;
    /// <summary>
    /// Also used as the timer interval, so a tick one second after a single change normally passes
    /// the quiet check.
    /// </summary>
    private readonly TimeSpan _DocumentDirectoriesLastModifiedQuiescePeriod = TimeSpan.FromMilliseconds(1000.0);

    /// <summary>
    /// Last published, sorted state list; searched by FindLocalObnevioDocumentState and compared
    /// against each rebuild.
    /// </summary>
    private IList<LocalObnevioDocumentState> _LocalObnevioDocumentsState = new List<LocalObnevioDocumentState>();
    /// <summary>
    /// Set once by Dispose(bool); the update, change-notification and last-modified paths all
    /// return early once it is set.
    /// </summary>
    private bool _isDisposed = false;
    /// <summary>
    /// Handle document changes function
    /// </summary>
    private Action<IList<LocalObnevioDocumentState>> _HandleLocalDocumentsStateChangeFunc;

    /// <summary>
    /// Instantiates the local Obnevio document monitor
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    public LocalObnevioDocumentStateMonitor(
      MainForm mainForm,
      Action<IList<LocalObnevioDocumentState>> handleLocalDocumentsStateChangeFunc)
    {
      this._mainForm = mainForm ?? throw new ArgumentNullException(nameof (mainForm));
      this._HandleLocalDocumentsStateChangeFunc = handleLocalDocumentsStateChangeFunc ?? throw new ArgumentNullException("_HandleLocalDocumentsStateChangeFunc");
      this.Logger = mainForm.Logger ?? throw new ArgumentNullException(nameof (Logger));
      // The folder must exist before it is assigned to the watcher's Path, which rejects a
      // directory that does not exist.
      this.EnsureDirectoryExists();
      // IncludeSubdirectories is needed because the files live inside per-document directories one
      // level below the watched folder.
      this._watcher = new FileSystemWatcher()
      {
        Path = LocalObnevioDocumentStateMonitor.LocalUserDocumentsFolderPath,
        NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess,
        EnableRaisingEvents = false,
        IncludeSubdirectories = true
      };
      // Created, Changed, Deleted and Renamed all go to one handler that branches on ChangeType.
      this._watcher.Created += new FileSystemEventHandler(this.HandleFileSystemChanges);
      this._watcher.Changed += new FileSystemEventHandler(this.HandleFileSystemChanges);
      this._watcher.Deleted += new FileSystemEventHandler(this.HandleFileSystemChanges);
      this._watcher.Renamed += new RenamedEventHandler(this.HandleFileSystemChanges);
      // Watcher errors lead to a full rescan.
      this._watcher.Error += new ErrorEventHandler(this.OnWatcher_Error);
      this._UpdateLocalObnevioDocumentsStateTimer = new Timer()
      {
        Interval = (int) this._DocumentDirectoriesLastModifiedQuiescePeriod.TotalMilliseconds
      };
      // Tick is raised on the thread running the form's message loop, the same thread that watcher
      // events are marshalled to.
      this._UpdateLocalObnevioDocumentsStateTimer.Tick += (s, e) => this.UpdateLocalObnevioDocumentsState("Timer");
      // Scans the folder and enables watcher events before the first update.
      this.Start_UpdatingLocalObnevioDocumentsState(true);
    }

    private void EnsureDirectoryExists()
    {
      if (Directory.Exists(LocalObnevioDocumentStateMonitor.LocalUserDocumentsFolderPath))
        return;
      Directory.CreateDirectory(LocalObnevioDocumentStateMonitor.LocalUserDocumentsFolderPath);
    }

    /// <summary>
    /// Starts the process of updating the local Obnevio document state
    /// </summary>
    public void Start_UpdatingLocalObnevioDocumentsState(bool forceRefresh)
    {
      // With forceRefresh the map is rebuilt from disk and watcher events are enabled; without it,
      // only updating is re-enabled and the existing map is kept.
      if (forceRefresh)
        this.RefreshDocumentDirectories();
      this._UpdatingLocalObnevioDocumentsState_Enabled = true;
      // Right after a refresh this call usually lands in the wait branch, because the refresh has
      // just stamped the last-modified time; the first real rebuild then comes from a tick about
      // one second later.
      this.UpdateLocalObnevioDocumentsState("Start_UpdatingLocalObnevioDocumentsState");
    }

    /// <summary>
    /// Stops the process of updating the local Obnevio document state
    /// </summary>
    public void Stop_UpdatingLocalObnevioDocumentsState()
    {
      // The timer keeps running; ticks fall into the wait branch and re-enable it, so no rebuild
      // happens until Start is called again.
      this._UpdatingLocalObnevioDocumentsState_Enabled = false;
    }


    /// <summary>Finds a local Obnevio document state by entry id, read only, version and office integration service url.</summary>
    public LocalObnevioDocumentState FindLocalObnevioDocumentState(
      int entryId,
      string officeIntegrationServiceUrl,
      bool readOnly,
      int version)
    {
      // All four values must match, with the URL compared case-insensitively; states without
      // ObnevioDocInfo are skipped, and null is returned when nothing matches.
      return this._LocalObnevioDocumentsState.FirstOrDefault<LocalObnevioDocumentState>(r => r.ObnevioDocInfo != null && r.ObnevioDocInfo.EntryId == entryId && r.ObnevioDocInfo.ReadOnly == readOnly && r.ObnevioDocInfo.Version == version && string.Equals(r.ObnevioDocInfo.OfficeIntegrationServiceUrl, officeIntegrationServiceUrl, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Performs update for Obnevio document state
    /// </summary>
    private void UpdateLocalObnevioDocumentsState(string reason)
    {
      if (this._isDisposed)
        return;
      // Decides in the finally block whether the timer stays enabled for another try.
      bool restartTimer = false;
      try
      {
        // Example: a last change 0.4 s ago gives 400 ms, which is under 1000 ms, so the method
        // waits; before any change the stamp is DateTime.MinValue and the span is huge.
        TimeSpan timeSpan = DateTime.UtcNow - this._DocumentDirectoriesLastModifiedUtc;
        // If the folder changed within the last second or updating is stopped, nothing is rebuilt;
        // restartTimer keeps the timer running so it tries again later.
        if (timeSpan < this._DocumentDirectoriesLastModifiedQuiescePeriod || !this._UpdatingLocalObnevioDocumentsState_Enabled)
        {
          restartTimer = true;
          this.Logger.LogDebug(string.Format("{0}({1}) - {2} {3}", nameof (UpdateLocalObnevioDocumentsState), reason, "waitForFilesystemToStabilize", timeSpan));
        }
        else
        {
          // The timer is turned off before the rebuild; the finally block turns it back on only if
          // a retry or the follow-up window needs it.
          this._UpdateLocalObnevioDocumentsStateTimer.Enabled = false;
          List<LocalObnevioDocumentState> documentStates = new List<LocalObnevioDocumentState>();
          foreach (DocumentDirectory documentDirectory in this._DocumentDirectories.Values)
          {
            LocalObnevioDocumentState obnevioDocumentState;
            try
            {
              // Builds the state from the directory's cached file list; a throw here marks the
              // directory as broken.
              obnevioDocumentState = LocalObnevioDocumentState.Create(this.Logger, documentDirectory);
            }
            catch (Exception ex)
            {
              restartTimer = true;
              try
              {
                // The map entry stays in place here; Delete removes it when the watcher reports
                // that the directory is gone.
                FileUtils.DeleteDirectory(documentDirectory.DirectoryFullName);
                this.Logger.LogError("[UpdateLocalObnevioDocumentsState] Error creating LocalObnevioDocumentState: " + ex.Message + " Deleted directory '" + documentDirectory.DirectoryFullName + "'. ");
              }
              catch (Exception ex2)
              {
                this.Logger.LogError("[UpdateLocalObnevioDocumentsState] Error creating LocalObnevioDocumentState: " + ex.Message + " - " + ex2.Message);
              }
              // A directory that failed is left out of the new list whether or not its deletion
              // succeeded.
              continue;
            }
            if (obnevioDocumentState.CanBeDeleted)
            {
              try
              {
                // On success, the directory is left out of the published list.
                FileUtils.DeleteDirectory(documentDirectory.DirectoryFullName);
                this.Logger.LogInfo(string.Format("[{0}] Deleted directory '{1}'. {2}: {3}.", nameof (UpdateLocalObnevioDocumentsState), documentDirectory.DirectoryFullName, "SyncState", obnevioDocumentState.SyncState));
                continue;
              }
              catch (Exception ex)
              {
                // Deletion can fail, for instance when DeleteDirectory finds a file still open;
                // the state is then kept with the error text in Comment, and a retry is scheduled.
                restartTimer = true;
                if (obnevioDocumentState.ObnevioDocInfo != null)
                  obnevioDocumentState.ObnevioDocInfo.Comment = ex.Message;
                this.Logger.LogError(string.Format("[{0}] {1} {2}: {3}.", nameof (UpdateLocalObnevioDocumentsState), ex.Message, "SyncState", obnevioDocumentState.SyncState));
              }
            }
            documentStates.Add(obnevioDocumentState);
          }
          // The sort key is the document name followed by the directory path, and a null name
          // contributes nothing; this gives the callback a stable order between rebuilds.
          List<LocalObnevioDocumentState> sortedStates = documentStates.OrderBy<LocalObnevioDocumentState, string>(r =>
          {
            return r.ObnevioDocInfo?.Name + r.DirectoryFullName;
          }).ToList<LocalObnevioDocumentState>();
          // Only a real difference stamps the change time and notifies the callback.
          if (!this.AreEquals(this._LocalObnevioDocumentsState, sortedStates))
          {
            this._DocumentsStateLastChangedUtc = DateTime.UtcNow;
            this.HandleLocalDocumentsStateChange(sortedStates);
          }
          // Stored even when nothing changed, so later lookups see the newest state objects.
          this._LocalObnevioDocumentsState = sortedStates;
        }
      }
      catch (Exception ex)
      {
        this.Logger.LogError("UpdateLocalObnevioDocumentsState Error: " + ex.Message);
        // An unexpected failure cancels the retry, although the finally block can still restart
        // the timer within the follow-up window.
        restartTimer = false;
      }
      finally
      {
        // Example: with a non-empty list last changed 5 s ago, 5 is less than 20, so the timer
        // ticks again; once 20 s pass without a change or a retry, it stays off until the next
        // file event.
        if (this._LocalObnevioDocumentsState.Count > 0 && DateTime.UtcNow - this._DocumentsStateLastChangedUtc < this._MonitoringForCanBeDeletedChangesPeriod)
          restartTimer = true;
        if (restartTimer && !this._isDisposed)
          this._UpdateLocalObnevioDocumentsStateTimer.Enabled = true;
      }
    }

    /// <summary>
    /// Matches entries by DirectoryFullName, so list order does not matter; a matched pair counts
    /// as changed when the state's Equals returns false, and every added, changed or removed entry
    /// is logged.
    /// </summary>
    private bool AreEquals(
      IList<LocalObnevioDocumentState> previous,
      IList<LocalObnevioDocumentState> current)
    {
      string logPrefix = " >> DocumentState: ";
      // A differing count alone makes the lists unequal, but both loops still run so every
      // difference is logged.
      bool areEqual = previous.Count == current.Count;
      foreach (LocalObnevioDocumentState currentDocState in current)
      {
        // Linear search for each current entry, so the cost grows with the product of the two list
        // sizes.
        LocalObnevioDocumentState docState = previous.FirstOrDefault<LocalObnevioDocumentState>(r => r.DirectoryFullName == currentDocState.DirectoryFullName);
        if (docState == null)
        {
          this.Logger.LogInfo(string.Format("{0} Added [{1}] {2}", logPrefix, currentDocState.ObnevioDocInfo?.EntryId, currentDocState.SyncState));
          areEqual = false;
        }
        else if (!docState.Equals(currentDocState))
        {
          this.Logger.LogInfo(string.Format("{0} Changed [{1}] {2} --> {3}", logPrefix, currentDocState.ObnevioDocInfo?.EntryId, docState.SyncState, currentDocState.SyncState));
          areEqual = false;
        }
      }
      // Logs directories that were present before and are gone now.
      foreach (LocalObnevioDocumentState prevDocState in previous)
      {
        if (current.FirstOrDefault<LocalObnevioDocumentState>(r => r.DirectoryFullName == prevDocState.DirectoryFullName) == null)
        {
          this.Logger.LogInfo(string.Format("{0}: Removed [{1}] {2}", logPrefix, prevDocState.ObnevioDocInfo?.EntryId, prevDocState.SyncState));
          areEqual = false;
        }
      }
      if (areEqual)
        this.Logger.LogInfo(logPrefix + " No Changes <<");
      return areEqual;
    }

    private void HandleLocalDocumentsStateChange(
      IList<LocalObnevioDocumentState> localObnevioDocumentsState)
    {
      if (this._isDisposed)
        return;
      // Invoke is synchronous, so the rebuild waits until the callback has run on the form's
      // thread, where this method calls itself again.
      if (this._mainForm.InvokeRequired)
      {
        this._mainForm.Invoke((Delegate) new Action(() => this.HandleLocalDocumentsStateChange(localObnevioDocumentsState)));
      }
      else
      {
        try
        {
          // Copied to a local variable because Dispose sets the field to null.
          Action<IList<LocalObnevioDocumentState>> changeFunc = this._HandleLocalDocumentsStateChangeFunc;
          changeFunc?.Invoke(localObnevioDocumentsState);
        }
        catch (Exception ex)
        {
          // A failing callback is only logged, so the caller still stores the new list.
          this.Logger.LogError("HandleLocalDocumentsStateChange Error: " + ex.Message);
        }
      }
    }

    #region Event Handling Methods to Create/Delete Document States

    /// <summary>
    /// Rebuilds the whole map from disk; it also serves as the recovery path after watcher errors
    /// and after handler exceptions.
    /// </summary>
    public void RefreshDocumentDirectories()
    {
      try
      {
        // Enable FileSystemWatcher events
        this._watcher.EnableRaisingEvents = true;

        // Events are turned on before the scan, so changes made during the scan still arrive
        // later; AddOrUpdate accepts a path that is already present.
        DirectoryInfo di = new DirectoryInfo(LocalObnevioDocumentStateMonitor.LocalUserDocumentsFolderPath);
        // Only files are listed, so an empty document directory gets no map entry here, and files
        // nested more than one level deep are rejected by AddDocumentDirectory.
        FileInfo[] files = di.GetFiles("*", SearchOption.AllDirectories);
        // The map is cleared only after the listing succeeds, so a failed listing leaves the old
        // map intact.
        this._DocumentDirectories.Clear();
        foreach (FileInfo info in files)
        {
          bool isDirectory;
          this.AddOrUpdate(info.FullName, out isDirectory);
        }
        // Stamps the change time so the rebuild waits out the quiet period.
        this.HandleDocumentDirectoriesLastModified();
      }
      catch (Exception ex)
      {
        this.Logger.LogError("RefreshDocumentDirectories Error: " + ex.Message);
      }
    }
    #endregion

    #region Event Handling Methods to Monitor and Record the Document Directories

    /// <summary>
    /// Ensures document state matches directory state
    /// </summary>
    private void HandleFileSystemChanges(object sender, FileSystemEventArgs e)
    {
      // Watcher events arrive on a background thread; BeginInvoke queues the work on the form's
      // thread without blocking the watcher.
      if (this._mainForm.InvokeRequired)
      {
        this._mainForm.BeginInvoke((Delegate) new Action(() => this.HandleFileSystemChanges(sender, e)));
      }
      else
      {
        Action<LogLevel, string> action = (level, message) => this.Logger.Log(level, "HandleFileSystemChanges [" + e?.ChangeType.ToString() + "] " + message);
        try
        {
          switch (e.ChangeType)
          {
            // For a directory path, AddOrUpdate only makes sure the map has an entry for it.
            case WatcherChangeTypes.Created:
            case WatcherChangeTypes.Changed:
              bool isDirectory1;
              this.AddOrUpdate(e.FullPath, out isDirectory1);
              break;
            case WatcherChangeTypes.Deleted:
              bool isDirectory2;
              this.Delete(e.FullPath, out isDirectory2);
              break;
            case WatcherChangeTypes.Renamed:
              // A rename is handled as a delete of the old path followed by an add of the new one;
              // for example, renaming a\x.tmp to a\x.docx removes the x.tmp entry and adds x.docx.
              if (!(e is RenamedEventArgs renamedEventArgs) || renamedEventArgs.OldFullPath == null)
              {
                action(LogLevel.WARN, "Event was ignored.");
                break;
              }
              bool isDirectory3;
              this.Delete(renamedEventArgs.OldFullPath, out isDirectory3);
              bool isDirectory4;
              this.AddOrUpdate(renamedEventArgs.FullPath, out isDirectory4);
              break;
            default:
              action(LogLevel.WARN, "Event was ignored.");
              break;
          }
          // Reached for every event that did not throw, including ignored ones, so any event
          // restarts the quiet period.
          this.HandleDocumentDirectoriesLastModified();
        }
        catch (Exception)
        {
          action(LogLevel.ERROR, "Event was ignored.");
          // Any failure while applying an event falls back to a full rescan.
          this.RefreshDocumentDirectories();
        }
      }
    }

    private void OnWatcher_Error(object sender, ErrorEventArgs e)
    {
      if (this._mainForm.InvokeRequired)
      {
        this._mainForm.BeginInvoke((Delegate) new Action(() => this.OnWatcher_Error(sender, e)));
      }
      else
      {
        this.Logger.LogWarning("LocalObnevioDocumentStateMonitor.OnWatcher_Error: " + e?.GetException()?.Message);
        // Events may have been lost, for example through a watcher buffer overflow, so the map is
        // rebuilt from disk.
        this.RefreshDocumentDirectories();
      }
    }

    #endregion

    /// <summary>
    /// Each call pushes back the next rebuild; example: with events at 0.0, 0.5 and 0.9 s, a tick
    /// at 1.0 s sees 0.1 s and waits, and the first tick after 1.9 s rebuilds.
    /// </summary>
    private void HandleDocumentDirectoriesLastModified()
    {
      if (this._isDisposed)
        return;
      this._DocumentDirectoriesLastModifiedUtc = DateTime.UtcNow;
      this._UpdateLocalObnevioDocumentsStateTimer.Enabled = true;
    }

    #region Methods to Add, Update, and Delete Document Directory


    /// <summary>
    /// Returns true only when a new file entry is added; a directory path only ensures its map
    /// entry, and paths outside the first-level document directories are ignored.
    /// </summary>
    private bool AddOrUpdate(string fullPath, out bool isFolderPath)
    {
      DocumentDirectory directoryInfo = this.AddDocumentDirectory(fullPath, out bool _, out isFolderPath);
      if (!isFolderPath && directoryInfo != null)
      {
        string fileName = Path.GetFileName(fullPath);
        FileInfo file;
        bool added;
        // Files are keyed by file name alone within their document directory.
        if (!directoryInfo.DirectoryFiles.TryGetValue(fileName, out file))
        {
          file = new FileInfo(fullPath);
          directoryInfo.DirectoryFiles.Add(file.Name, file);
          this.Logger.LogDebug("DocumentDirectory - Added file '" + fullPath + "'");
          added = true;
        }
        else
        {
          this.Logger.LogDebug("DocumentDirectory - Updated file '" + fullPath + "'");
          // An existing entry is refreshed in place so its metadata reflects the latest write.
          file.Refresh();
          added = false;
        }
        // Stamped on both add and update, giving LocalObnevioDocumentState a per-directory change
        // time.
        directoryInfo.DirectoryFilesLastUpdatedUtc = DateTime.UtcNow;
        return added;
      }
      return false;
    }

    /// <summary>
    /// First tries the path as a directory key (an exact string match) and otherwise as a file
    /// inside a tracked directory; it returns true only for a removed file, so removing a whole
    /// directory returns false with isFolderPath set to true.
    /// </summary>
    private bool Delete(string fullPath, out bool isFolderPath)
    {
      isFolderPath = this._DocumentDirectories.Remove(fullPath);
      if (isFolderPath)
      {
        this.Logger.LogDebug("DocumentDirectory - Deleted directory '" + fullPath + "'");
      }
      else
      {
        string directoryName = Path.GetDirectoryName(fullPath);
        DocumentDirectory directoryInfo;
        if (this._DocumentDirectories.TryGetValue(directoryName, out directoryInfo))
        {
          string fileName = Path.GetFileName(fullPath);
          if (directoryInfo.DirectoryFiles.Remove(fileName))
          {
            this.Logger.LogDebug("DocumentDirectory - Deleted file '" + fullPath + "'");
            directoryInfo.DirectoryFilesLastUpdatedUtc = DateTime.UtcNow;
            return true;
          }
        }
      }
      return false;
    }

    private DocumentDirectory AddDocumentDirectory(
      string fileOrDirectoryFullPath,
      out bool added,
      out bool isFolderPath)
    {
      // A path that exists as a directory is its own key; anything else, such as a file or a path
      // that is already gone, is keyed by its parent directory.
      DirectoryInfo directoryInfo = new DirectoryInfo(fileOrDirectoryFullPath);
      string key;
      if (directoryInfo.Exists)
      {
        key = directoryInfo.FullName;
        isFolderPath = true;
      }
      else
      {
        key = Path.GetDirectoryName(fileOrDirectoryFullPath);
        directoryInfo = new DirectoryInfo(key);
        isFolderPath = false;
      }
      // Example with the folder C:\Docs: C:\Docs\123\a.docx gives key C:\Docs\123, whose parent is
      // the folder, so it is accepted; C:\Docs\123\sub\b.docx gives key C:\Docs\123\sub and is
      // rejected, as is a file placed directly in C:\Docs.
      if (!directoryInfo.Exists || !(Path.GetDirectoryName(key) == LocalObnevioDocumentStateMonitor.LocalUserDocumentsFolderPath))
      {
        added = false;
        return (DocumentDirectory) null;
      }
      DocumentDirectory directoryInfo1;
      // An existing entry is reused unchanged.
      if (this._DocumentDirectories.TryGetValue(key, out directoryInfo1))
      {
        added = false;
      }
      else
      {
        // A new entry starts with an empty file list; DirectoryFilesLastUpdatedUtc keeps its
        // default value until a file is added.
        directoryInfo1 = new DocumentDirectory()
        {
          DirectoryFullName = directoryInfo.FullName,
          CreationTimeUtc = directoryInfo.CreationTimeUtc,
          DirectoryFiles = new Dictionary<string, FileInfo>()
        };
        this._DocumentDirectories.Add(key, directoryInfo1);
        this.Logger.LogDebug("DocumentDirectory - Added directory '" + fileOrDirectoryFullPath + "'");
        added = true;
      }
      return directoryInfo1;
    }
    #endregion

    /// <summary>
    /// Dispose method.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls do nothing.
      if (this._isDisposed)
        return;
      if (disposing)
      {
        // The timer is stopped and the callback cleared before the watcher is shut down, so no
        // further notifications go out.
        this._UpdateLocalObnevioDocumentsStateTimer.Stop();
        this._HandleLocalDocumentsStateChangeFunc = null;
        this._watcher.EnableRaisingEvents = false;
        this._watcher.Created -= new FileSystemEventHandler(this.HandleFileSystemChanges);
        this._watcher.Changed -= new FileSystemEventHandler(this.HandleFileSystemChanges);
        this._watcher.Deleted -= new FileSystemEventHandler(this.HandleFileSystemChanges);
        this._watcher.Renamed -= new RenamedEventHandler(this.HandleFileSystemChanges);
        this._watcher.Error -= new ErrorEventHandler(this.OnWatcher_Error);
        this._watcher.Dispose();
        this._UpdateLocalObnevioDocumentsStateTimer.Dispose();
      }
      // Set even when disposing is false, so later ticks and change notifications return early.
      this._isDisposed = true;
    }
  }
}
