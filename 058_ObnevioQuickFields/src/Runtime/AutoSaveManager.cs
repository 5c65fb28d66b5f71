using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Used to manage autosaving <see cref="QFSession"/> objects at regular intervals. 
    /// For Runtime use only.
    /// </summary>
    public class AutoSaveManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Created only in Initialize, so Enabled and Frequency throw until Initialize has run and
        /// again after Dispose.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Shared by the timer-started worker thread and the ShowError handler; it is cleared at
        /// the start of each run, so it only holds the errors of the latest autosave.
        /// </summary>
        private List<Exception> autoSaveErrors = new List<Exception>();
        /// <summary>
        /// Holds -1 whenever no autosave is running, so the ShowError handler ignores errors raised
        /// on other threads.
        /// </summary>
        private int autosaveThreadId = -1;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see langword="class" />.
        /// </summary>
        public AutoSaveManager()
        {
            // Reads the application settings path when constructed, so the application instance
            // must already be set up.
            directory = Path.Combine(BPApplication.Instance.AppInfo.SettingsPath, "Autosave");
        }

        #endregion

        #region Events
        /// <summary>
        /// Event is raised when the autosave thread is invoked. If true is returned (subscriber is canceled) the autosave thread will not execute.
        /// </summary>
        [Category("Action"), Description("Raised when the autosave thread is invoked.")]
        public event System.ComponentModel.CancelEventHandler AutoSaveRunning;

        /// <summary>
        /// Event is raised after the autosave thread has finished its execution.
        /// </summary>
        [Category("Action"), Description("Raised after the auto save thread has finished its execution.")]
        public event EventHandler AutoSaveFinished;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the session currently being saved.
        /// </summary>
        public virtual ISession SessionToSave
        {
            get { return sessionToSave; }
            set 
            { 
                sessionToSave = value;
                // Clearing the cached path makes AutosavePath generate a new one for the new
                // session on its next read.
                path = null;
            }
        }

        /// <summary>
        /// Gets or sets the directory where the files are saved.
        /// </summary>
        public virtual string AutoSaveDirectory
        {
            get { return directory; }
            set { directory = value; }
        }

        /// <summary>
        /// Gets or sets if the <see cref="AutoSaveManager"/> is currently running.
        /// </summary>
        public virtual bool Enabled
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; }
        }

        /// <summary>
        /// Gets if the AutoSaveManager is currently saving its sessions.
        /// </summary>
        public virtual bool IsRunning
        {
            get { return worker.IsBusy; }
        }

        /// <summary>
        /// The autosave thread Id.
        /// </summary>
        public int AutosaveThreadId
        {
            get { return autosaveThreadId; }
        }

        /// <summary>
        /// Gets or sets the frequency, in minutes, to autosave the file.
        /// </summary>
        public virtual int Frequency
        {
            // The interval is stored in milliseconds and rounded to whole minutes, for example
            // 90000 ms becomes 1.5 and rounds to 2.
            get { return (int)Math.Round(timer.Interval / 60000f); }
            set
            {
                if (Frequency != value)
                {
                    // Minutes to milliseconds, for example 5 becomes 300000. Zero or a negative
                    // value is rejected by the timer, and values above 35791 overflow int.
                    timer.Interval = value * 1000 * 60;
                }
            }
        }

        /// <summary>
        /// Gets or sets the file path that will be used for the <see cref="QFSession"/>.
        /// </summary>
        protected internal virtual string AutosavePath
        {
            get
            {
                // An empty string from GenerateAutosavePath is not cached, so generation is tried
                // again on every read until it succeeds.
                if (string.IsNullOrEmpty(path))
                {
                    path = GenerateAutosavePath();
                }

                return path;
            }
            set
            {
                if (path != value)
                {
                    // Renames an existing autosave file to the new path so the saved data follows
                    // the path. Setting null only drops the cached value and leaves the file in
                    // place.
                    if (path != null && value != null && File.Exists(path))
                    {
                        File.Move(path, value);
                    }
                    path = value;
                }
            }
        }

        protected virtual bool IsDisposed
        {
            get { return isDisposed; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Release References
        /// </summary>
        public void Dispose()
        {
            // Set here and not in Dispose(bool), so a derived Dispose(bool) that runs on its own
            // leaves the flag unset.
            isDisposed = true;
            Dispose(true);
        }

        /// <summary>
        /// Instantiates objects required for autosaving sessions.
        /// </summary>
        public virtual void Initialize()
        {
            // Initialize can be called again after Dispose to build a new timer and worker.
            // Calling it twice without Dispose leaves the first timer undisposed.
            isDisposed = false;
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(HandleAutoSaveTimerTick);

            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(RunAutoSaveThread);
        }

        /// <summary>
        /// Gets the first autosaved file.
        /// </summary>
        public virtual AutoSaveFile? FirstAutoSaveFile
        {
            get
            {
                DirectoryInfo autoSaveDirectoryInfo = new DirectoryInfo(AutoSaveDirectory);
                if (autoSaveDirectoryInfo.Exists)
                {
                    // Subfolders are visited in the order the file system returns them, so "first"
                    // means the first match in that order, not the newest.
                    DirectoryInfo[] autoSaveSubDirectories = autoSaveDirectoryInfo.GetDirectories();

                    foreach (DirectoryInfo subDirectoryInfo in autoSaveSubDirectories)
                    {
                        Guid sessionId = Guid.Empty;
                        // Check to if the subfolder name is a valid guid
                        if (Obnevio.ComponentModel.GuidConverter.TryParseGuid(subDirectoryInfo.Name, out sessionId))
                        {
                            FileInfo[] autoSaveFiles = subDirectoryInfo.GetFiles("*" + Resources.QuickFieldsExtension, SearchOption.TopDirectoryOnly);
                            if (autoSaveFiles.Length > 0)
                            {
                                // Only the first matching file in the first session folder with a
                                // valid GUID name is returned. Folders with no GUID name or no
                                // matching file are skipped.
                                return new AutoSaveFile(autoSaveFiles[0].FullName, sessionId);
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Delete all autosaves contained in the specified session's autosave folder.
        /// </summary>
        /// <param name="session">The session to delete autosaves for. If <see langword="null" /> all autosaves will be deleted.</param>
        public void DeleteAutoSaveFiles(ISession session)
        {
            string path = AutoSaveDirectory;
            if (session != null)
            {
                // With a session, only that session's GUID folder is cleared. With null,
                // everything under the autosave root is cleared, but the root folder itself is
                // kept.
                path = Path.Combine(path, session.SessionId.ToString());
            }

            DirectoryInfo autoSaveDirectory = new DirectoryInfo(path);
            if (autoSaveDirectory.Exists)
            {
                // delete all the files
                foreach (FileInfo file in autoSaveDirectory.GetFiles())
                {
                    Delete(file);
                }

                // delete the sub folders
                foreach (DirectoryInfo directory in autoSaveDirectory.GetDirectories())
                {
                    // DirectoryInfo.Delete without recursion fails on a folder that is not empty.
                    // That error is reported by Delete and the loop goes on.
                    Delete(directory);
                }

                // if we deleted a specific session, remove that session's autosave folder
                if (session != null) { Delete(autoSaveDirectory); }
            }
        }

        /// <summary>
        /// Attempt to delete the file or folder.
        /// </summary>
        /// <param name="file"></param>
        private void Delete(FileSystemInfo file)
        {
            try
            {
                file.Delete();
            }
            catch(Exception e)
            {
                // Each failure is reported and skipped, so one locked file does not stop the rest
                // from being deleted.
                BaseProject.ShowErrorMessage(e, true);
            }
        }

        #region Protected Methods
        /// <summary>
        /// Save's the session
        /// </summary>
        /// <param name="state">Parameter to be passed. Not used but requried by event.</param>
        /// <param name="result"></param>
        protected virtual bool TryRunAutosave(object state, out object result)
        {
            // This runs on the worker thread. RunAutoSaveThread has already cleared the list, so
            // this second clear also drops any ShowError entries gathered since then.
            autoSaveErrors.Clear();
            result = null;
            try
            {
                if (sessionToSave != null)
                {
                    // Each session is saved in its own folder named by its SessionId, the same
                    // GUID naming that FirstAutoSaveFile and DeleteAutoSaveFiles depend on.
                    string savePath = Path.Combine(AutoSaveDirectory, sessionToSave.SessionId.ToString());
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                    // The file name comes straight from the session name, so a name with
                    // characters not allowed in paths makes the save throw. That is recorded as an
                    // error.
                    savePath = savePath + @"/" + sessionToSave.Name + Resources.QuickFieldsExtension;
                    
                    ((QFSession)sessionToSave).AutoSavePath = sessionToSave.Path;

                    QFSaveSessionOptions options = new QFSaveSessionOptions(QFSaveSessionOptions.SaveType.AutoSave);

                    // Runs on the BackgroundWorker thread, not the UI thread.
                    BPManager.Instance.SaveSession(sessionToSave, savePath, options, false);
                }
            }
            catch (Exception e)
            {
                autoSaveErrors.Add(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles the timer tick event of the autosave thread.
        /// This attempts to run the autosave worker thread with no arguments.
        /// </summary>
        protected virtual void OnAutoSaveTimerTick()
        {
            // A tick that comes while a save is still running is skipped, not queued, so saves
            // never overlap.
            if (!isDisposed && !worker.IsBusy)
            {
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Ensures that the autosave directory is created if it does not already exist.
        /// </summary>
        /// <returns>True if the directory is ready and false otherwise.</returns>
        protected virtual bool EnsureDirectoryAvailable()
        {
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            catch (IOException)
            {
                // Only IOException is caught. Errors such as UnauthorizedAccessException still
                // reach the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates an autosave file path for the given QFSession
        /// </summary>
        /// <returns>The generated autosave file path.</returns>
        protected virtual string GenerateAutosavePath()
        {
            if (!EnsureDirectoryAvailable() || sessionToSave == null)
            {
                return string.Empty;
            }
            
            string originalPath = sessionToSave.Path;
            
            string path = string.Empty;

            string tempMarker = Resources.TempFileIdentifier;
            string qfExtension = Resources.QuickFieldsExtension;
            string autosaveMarker = " ({0})";

            string filename = tempMarker;
            if (originalPath != null)
            {
                filename += Path.GetFileName(originalPath);
            }
            else
            {
                // A session that has never been saved has no path, so a random name is made and
                // the extension added. A saved session keeps its own file name and extension.
                filename = filename + Path.GetRandomFileName() + qfExtension;
            }

            path = Path.Combine(directory, filename);

            // Make sure that we do not choose the same autosaved file again
            if (this.path == path.Replace(tempMarker + tempMarker, tempMarker))
            {
                return path;
            }

            int counter = 2;
            // Adds " (2)", " (3)" and so on until the name is free. Each pass first removes the
            // number from the last pass, so "a (2)" becomes "a (3)", not "a (2) (3)".
            while (File.Exists(path))
            {
                string tempFileName = Path.GetFileNameWithoutExtension(path);
                if (counter > 2)
                {
                    string remove = string.Format(autosaveMarker, counter - 1);
                    int index = tempFileName.LastIndexOf(remove);
                    tempFileName = tempFileName.Remove(index, remove.Length);
                }

                tempFileName = tempFileName + string.Format(autosaveMarker, counter) + qfExtension;
                path = Path.Combine(Path.GetDirectoryName(path), tempFileName);

                ++counter; // make sure we increment the counter
            }

            return path;
        }

        /// <summary>
        /// Releases resources before the controller is destroyed.
        /// </summary>
        /// <param name="disposing">If false, don't touch any managed resource</param>
        protected virtual void Dispose(bool disposing)
        {
            if (timer != null)
            {
                // Disposing the timer stops further ticks. A save already running on the worker is
                // not stopped.
                timer.Dispose();
            }
            if (worker != null)
            {
                worker.Dispose();
            }

            // drop all references - they will be re-referenced in initialization
            timer = null;
            worker = null;
            // Clearing the session means a worker that is still running and reads sessionToSave
            // after this point skips the save.
            sessionToSave = null;
            path = null;
        }

        /// <summary>
        /// Raises the AutoSaveRunning event
        /// </summary>
        protected virtual bool OnAutoSaveRunning()
        {
            // Defaults to not cancelled, so with no subscribers the autosave always runs.
            CancelEventArgs e = new CancelEventArgs(false);
            if (AutoSaveRunning != null)
            {
                AutoSaveRunning(this, e);
            }

            // if subscriber cancels, then we do not run the thread
            return !(e.Cancel);
        }

        /// <summary>
        /// Raises the AutoSaveFinished event.
        /// </summary>
        protected virtual void OnAutoSaveFinished()
        {
            if (AutoSaveFinished != null)
            {
                AutoSaveFinished(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region Variables


        private BackgroundWorker worker;

        private string path;
        private string directory;
        private bool isDisposed = false;
        private bool showErrorSubscribed = false;
        private ISession sessionToSave;
        #endregion

        #region Methods_Events

        /// <summary>
        /// Runs the autosave thread. In this case, sets the flag to signal for a saving operation.
        /// </summary>
        /// <param name="sender">The background worker who is invoking this method</param>
        /// <param name="e"><see cref="DoWorkEventArgs"/> that contains event's data</param>
        private void RunAutoSaveThread(object sender, DoWorkEventArgs e)
        {
            if (OnAutoSaveRunning())
            {
                // Recorded before the ShowError subscription so the handler can tell errors from
                // this thread apart from errors on other threads.
                autosaveThreadId = Thread.CurrentThread.ManagedThreadId;
                
                autoSaveErrors.Clear();
                
                // Save a list of all errors that occured during autosave.
                try
                {
                    // One handler is added per manager on the static event. It holds the manager
                    // only weakly and only records errors while the thread id matches.
                    if (!showErrorSubscribed)
                    {
                        showErrorSubscribed = true;
                        WeakReference owner = new WeakReference(this);
                        BaseProject.ShowError += (source, args) =>
                            {
                                AutoSaveManager manager = owner.Target as AutoSaveManager;
                                if (manager != null && Thread.CurrentThread.ManagedThreadId == manager.autosaveThreadId)
                                {
                                    manager.autoSaveErrors.Add(args.Exception);
                                }
                            };
                    }

                    object result = null;
                    // A failed save is marked by e.Cancel, not by an exception, so
                    // RunWorkerCompleted sees it as cancelled.
                    e.Cancel = !TryRunAutosave(e.Argument, out result);
                    e.Result = result;
                }
                catch (Exception thrownException)
                {
                    autoSaveErrors.Add(thrownException);
                }

                // Raised on the worker thread, so UI subscribers must marshal back to the UI
                // thread.
                OnAutoSaveFinished();

                // Reset only after the finished event has run, so errors shown by its subscribers
                // are still recorded.
                autosaveThreadId = -1;
            }

        }

        /// <summary>
        /// Handles autoSaveTimer's ticking event. Runs the autosave thread
        /// </summary>
        /// <param name="sender">The object that is invoking this method</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event's data.</param>
        private void HandleAutoSaveTimerTick(object sender, EventArgs e)
        {
            OnAutoSaveTimerTick();
        }
        #endregion
    }
}
