/*
 * Polls the host every 500 ms for the active document's path and file state, and turns changes
 * into the AfterSaveAs, AfterSave and Schedule events. Two ChecksumProvider stores keyed by
 * document identity remember what was last seen. One holds the lowercased path, which detects
 * save-as; the other holds last write time plus length, which detects a save. A tick checks for a
 * new path first, then, for files on the local application data drive, for a changed file or a
 * pending save flag, and then raises Schedule. SilentMode skips ticks, and ResetMonitorChecksum
 * takes the current file as the new baseline.
 */
namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    using Base;
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// The class define file-based monitor info.
    /// </summary>
    public class MonitorInfo
    {
        /// <summary>Gets or sets document identity.</summary>
        public DocIdentity DocumentId { get; set; }

        /// <summary>Gets or sets local full path.</summary>
        public string FullPath { get; set; }
    }

    /// <summary>
    /// The monitor supplier.
    /// </summary>
    public sealed class DocumentMonitorProvider : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread's message loop rather than on a
        /// pool thread.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Per-document baseline of last write time and length; a differing value means the file
        /// was written in place.
        /// </summary>
        private ChecksumProvider saveProvider = new ChecksumProvider();

        /// <summary>
        /// Per-document baseline of the lowercased path; a differing value means the document now
        /// lives at another path.
        /// </summary>
        private ChecksumProvider saveAsProvider = new ChecksumProvider();

        private IMonitorHost host;

        /// <summary>
        /// Set for the duration of a tick, so a tick that arrives while one is still running
        /// returns at once. This can happen if a handler pumps messages.
        /// </summary>
        private bool runningFlag;

        /// <summary>
        /// When false, baselines are still updated, so changes seen meanwhile are absorbed rather
        /// than reported later; only the change-driven AfterSaveAs and AfterSave are held back.
        /// </summary>
        private bool dispatchMsg = true;

        /// <summary>
        /// When true, ticks return before the host is queried, so no baseline moves and no event
        /// fires.
        /// </summary>
        private bool silentMode;

        public event MonitorHandler AfterSave;

        public event MonitorHandler AfterSaveAs;

        public event MonitorHandler Schedule;

        public bool DispatchMessages
        {
            get
            {
                return this.dispatchMsg;
            }

            set
            {
                this.dispatchMsg = value;
            }
        }

        public bool SilentMode
        {
            get
            {
                return this.silentMode;
            }

            set
            {
                this.silentMode = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentMonitorProvider"/> class.
        /// </summary>
        /// <param name="host">Monitor Host service.</param>
        public DocumentMonitorProvider(IMonitorHost host)
        {
            this.host = host;
            this.timer = new Timer();
            // A save is noticed up to one interval after the file changes.
            this.timer.Interval = 500; // 500 miliseconds
            this.timer.Tick += this.Timer_Tick;
            this.timer.Start();
        }

        /// <summary>
        /// Returns empty for null info, an empty path, a missing file or any exception, and the
        /// tick reads empty as nothing to compare. Casing is dropped, so "C:\Doc.docx" and
        /// "c:\doc.docx" count as the same path and raise no save-as.
        /// </summary>
        private static string GetSaveAsChecksum(MonitorInfo monitorInfo)
        {
            try
            {
                if (monitorInfo == null)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(monitorInfo.FullPath))
                {
                    return string.Empty;
                }

                if (!LongFile.Exists(monitorInfo.FullPath))
                {
                    return string.Empty;
                }

                return monitorInfo.FullPath.ToLowerInvariant();
            }
            catch
            {
            }

            return string.Empty;
        }

        private static string GetSaveChecksum(MonitorInfo monitorInfo)
        {
            var sb = new StringBuilder();
            try
            {
                if (monitorInfo == null)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(monitorInfo.FullPath))
                {
                    return string.Empty;
                }

                if (!LongFile.Exists(monitorInfo.FullPath))
                {
                    return string.Empty;
                }

                // Digits of the UTC file time followed by digits of the length, e.g. file time
                // 1000 and length 20 give "100020"; a write that changes either one changes the
                // string. If the length call throws after the time is appended, the partial string
                // is returned.
                sb.Append(LongFile.GetLastWriteTimeUtc(monitorInfo.FullPath).ToFileTimeUtc());
                sb.Append(LongFile.GetLength(monitorInfo.FullPath));
            }
            catch
            {
            }

            return sb.ToString();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (this.SilentMode || this.runningFlag || this.host == null)
            {
                return;
            }

            this.runningFlag = true;

            try
            {
                var monitorInfo = this.host.GetMonitorInfo();
                var isOpTrackedFile = IsOpTrackedFile(monitorInfo);
                var saveAsChecksum = GetSaveAsChecksum(monitorInfo);
                var saveChecksum = GetSaveChecksum(monitorInfo);

                // An empty save-as value means no file on disk; it skips save-as detection, and
                // through the condition further down it skips save detection too.
                if (!string.IsNullOrEmpty(saveAsChecksum))
                {
                    // Update's result is read as the change flag, and the new path is recorded
                    // even when dispatch is off.
                    var isSaveAsChanged = this.saveAsProvider.Update(monitorInfo.DocumentId, saveAsChecksum);

                    if (isSaveAsChanged && this.dispatchMsg)
                    {
                        Base.Utility.EventLogger.LogInformation("Timer_Tick: START SaveAs ${0}", monitorInfo.FullPath);
                        monitorInfo.DocumentId.PendingSave = false;
                        this.AfterSaveAs(monitorInfo.DocumentId, monitorInfo.FullPath);
                        // Records the file's current state under the new path, so the same write
                        // is not reported again as a plain save on the next tick.
                        this.saveProvider.Update(monitorInfo.DocumentId, saveChecksum);
                        // Returning here skips AfterSave and Schedule for this tick.
                        return;
                    }
                }

                // Just handle OP tracked file
                if (!isOpTrackedFile)
                {
                    return;
                }

                // Short-circuits when no file is on disk, leaving the save baseline untouched.
                var isChanged = !string.IsNullOrEmpty(saveAsChecksum) && this.saveProvider.Update(monitorInfo.DocumentId, saveChecksum);

                if (isChanged && this.dispatchMsg)
                {
                    Base.Utility.EventLogger.LogInformation("Timer_Tick: START upload to Obnevio. ${0}", monitorInfo.FullPath);
                    monitorInfo.DocumentId.PendingSave = false;
                    this.AfterSave(monitorInfo.DocumentId, monitorInfo.FullPath);
                }
                else if (monitorInfo.DocumentId.PendingSave)
                {
                    Base.Utility.EventLogger.LogInformation("{0}: START Save. ${1}: ${2} ${3}", "Timer_Tick", nameof(DocIdentity.HasChangesFromLastSuccessSave), monitorInfo.DocumentId.HasChangesFromLastSuccessSave, monitorInfo.FullPath);
                    monitorInfo.DocumentId.PendingSave = false;
                    if (monitorInfo.DocumentId.HasChangesFromLastSuccessSave)
                    {
                        this.AfterSave(monitorInfo.DocumentId, monitorInfo.FullPath);
                    }
                }

                // Reached only for tracked files that did not just go through save-as, on every
                // such tick, whether or not a save was raised.
                this.Schedule?.Invoke(monitorInfo.DocumentId, monitorInfo.FullPath);
            }
            catch (Exception ex)
            {
                // Exceptions from the host or from handlers are logged and end the tick; the
                // finally block releases the guard so polling goes on.
                Base.Utility.EventLogger.LogException(ex);
            }
            finally
            {
                this.runningFlag = false;
            }
        }

        private static bool IsOpTrackedFile(MonitorInfo monitorInfo)
        {
            // A string that parses as an absolute non-file URI, such as an http address, is
            // rejected. A local path parses as a file URI and passes, and a relative path fails to
            // parse and also passes on.
            var isUriValid = Uri.TryCreate(monitorInfo?.FullPath, UriKind.Absolute, out Uri file);
            var isInvalidInput = string.IsNullOrWhiteSpace(monitorInfo?.FullPath) || (isUriValid && !file.IsFile);
            if (isInvalidInput)
            {
                return false;
            }

            // The first three characters of the local application data folder, e.g. "c:\", so only
            // files on that drive count as tracked.
            var newLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString().ToLowerInvariant().Substring(0, 3);
            var localDriver = newLocal;

            try
            {
                // FileInfo resolves the full path; a path it cannot handle throws and is logged as
                // not tracked.
                var isInBaseDrive = new FileInfo(monitorInfo.FullPath).FullName.ToLowerInvariant().StartsWith(localDriver);
                return isInBaseDrive;
            }
            catch (Exception ex)
            {
                Base.Utility.EventLogger.LogWarning("IsOpTrackedFile error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Refresh checksum for the document.
        /// </summary>
        /// <param name="monitorInfo">Monitor info.</param>
        public void ResetMonitorChecksum(MonitorInfo monitorInfo)
        {
            if (monitorInfo == null)
            {
                return;
            }

            // Accepts the file's current state as the baseline, so the next tick reports nothing
            // for it.
            this.saveProvider.Update(monitorInfo.DocumentId, GetSaveChecksum(monitorInfo));
            this.saveAsProvider.Update(monitorInfo.DocumentId, GetSaveAsChecksum(monitorInfo));
        }

        /// <inheritDoc />
        public void Dispose()
        {
            if (this.timer != null)
            {
                // Stopping the timer ends polling, so no event is raised after Dispose.
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}
