using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents a QF instance session lock file.
    /// </summary>
    public class QFLock : IDisposable
    {
        /// <summary>
        /// Represents whether it's silent scan.
        /// </summary>
        private bool isSilentScan;

        /// <summary>
        /// Represents whether it's silent store.
        /// </summary>
        private bool isSilentStore;

        /// <summary>
        /// Represents the user.
        /// </summary>
        private string user;

        /// <summary>
        /// Represents the process ID.
        /// </summary>
        private int processId;

        /// <summary>
        /// Represents the session name.
        /// </summary>
        private string sessionName;

        /// <summary>
        /// Represents the lock file.
        /// </summary>
        private FileInfo file;

        /// <summary>
        /// Represents the session id.
        /// </summary>
        private string sessionId;

        /// <summary>
        /// Represents the start time.
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// Gets a value indicating whether it is silent scan.
        /// </summary>
        public bool IsSilentScan
        {
            get { return this.isSilentScan; }
        }

        /// <summary>
        /// Gets a value indicating whether it is silent store.
        /// </summary>
        public bool IsSilentStore
        {
            get { return this.isSilentStore; }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        public string User
        {
            get { return this.user; }
        }

        /// <summary>
        /// Clean up resources.
        /// </summary>
        public void Dispose()
        {
            // Deletes the lock file only if Save recorded one for this instance.
            QFLock.DestroyLock(this);
        }

        /// <summary>
        /// Writes the lock to XML.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Lock");

            XmlUtility.WriteElementString(writer, "IsSilentScan", this.isSilentScan);
            XmlUtility.WriteElementString(writer, "IsSilentStore", this.isSilentStore);
            writer.WriteElementString("User", this.user);
            XmlUtility.WriteElementString(writer, "PID", this.processId);
            writer.WriteElementString("Session", this.sessionId);
            writer.WriteElementString("SessionName", this.sessionName);
            XmlUtility.WriteElementString(writer, "Date", this.startTime);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the lock from XML.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="version">The XML version.</param>
        /// <param name="provider">The service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Elements are read in sequence, so their order must match WriteXml exactly.
            if (reader.Name == "Lock")
            {
                reader.Read();

                this.isSilentScan = reader.ReadElementContentAsBoolean();
                this.isSilentStore = reader.ReadElementContentAsBoolean();
                this.user = reader.ReadElementContentAsString();
                this.processId = reader.ReadElementContentAsInt();
                this.sessionId = reader.ReadElementContentAsString();
                this.sessionName = reader.ReadElementContentAsString();

                // An unparsable date leaves startTime at DateTime.MinValue, which the timeout
                // fallback treats as expired.
                DateTime.TryParse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal, out this.startTime);

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Create a new QF license lock based on the current QF instance and the provided active session.
        /// </summary>
        /// <param name="session">The session opened by the QF instance.</param>
        /// <returns>The QF instance lock information.</returns>
        public static QFLock Create(ISession session)
        {
            Process process = Process.GetCurrentProcess();

            // create a lock based on the information we have
            QFLock sessionLock = new QFLock();
            sessionLock.user = Environment.UserName;

            // Silent flags are set only for silent runs. Interactive locks have both false.
            if (BPManager.Application.IsSilent)
            {
                sessionLock.isSilentScan = ((QFApplicationBase)BPManager.Application).CommandLine.UnattendedProcessing;
                sessionLock.isSilentStore = ((QFApplicationBase)BPManager.Application).CommandLine.ScheduledStoring;
            }

            // Stored in UTC to match the DateTime.UtcNow comparison in IsLockExpired.
            sessionLock.startTime = process.StartTime.ToUniversalTime();
            sessionLock.processId = process.Id;

            // A null session leaves sessionId null, which widens the file match in LoadAllLocks.
            if (session != null)
            {
                sessionLock.sessionName = session.Name;
                sessionLock.sessionId = session.SessionId.ToString();
            }

            return sessionLock;
        }

        /// <summary>
        /// Saves the QF instance lock.
        /// </summary>
        /// <param name="saveLock">The QF instance lock to save.</param>
        public static void Save(QFLock saveLock)
        {
            string commonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            commonAppPath = Path.Combine(commonAppPath, "Obnevio/Quick Fields/Locks");
            if (!Directory.Exists(commonAppPath))
            {
                try
                {
                    Directory.CreateDirectory(commonAppPath);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }

            try
            {
                // The name has the form user_sessionId(pid).xml, e.g. user_42(1234).xml, unique
                // per process.
                FileInfo file = new FileInfo(Path.Combine(commonAppPath,
                    string.Format("{0}_{1}({2}).xml", saveLock.user, saveLock.sessionId, saveLock.processId)));

                using (FileStream fileStream = file.Create())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(fileStream, System.Text.Encoding.UTF8))
                    {
                        xmlWriter.Formatting = Formatting.Indented;

                        saveLock.WriteXml(xmlWriter, null);
                        // Set only when WriteXml did not throw, so DestroyLock deletes only a file
                        // this instance wrote.
                        saveLock.file = file; // store the filename we saved the file as.
                    }
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
            }
        }

        /// <summary>
        /// Check all locks to determine if it is safe to open.
        /// </summary>
        /// <param name="lockToCheck">The lock that we check.</param>
        /// <param name="conflictingLock">The lock that conflicts with the checked lock.</param>
        /// <returns>A value indicating whether it is safe to open.</returns>
        public static bool IsSafeToOpen(QFLock lockToCheck, out QFLock conflictingLock)
        {
            // initialize
            conflictingLock = null;

            // determine the file name that we need to we need to check on. This includes the session ID
            // but it doesn't include the process id; it checks process id through processes.
            String userName = Environment.UserName;

            // load all locks that match the same session
            IEnumerable<QFLock> locks = LoadAllLocks(lockToCheck);

            // check if there are incompatible locks
            foreach (QFLock foundLock in locks)
            {
                // The first matching lock decides the result, so the order of the checks below
                // matters.
                if (lockToCheck.sessionId == foundLock.sessionId)
                {
                    // A silent scan may run beside another silent scan. conflictingLock is still
                    // set, though the result is true.
                    if (lockToCheck.IsSilentScan && foundLock.IsSilentScan)
                    {
                        // we'll let people run multiple silent scans on the same session.
                        conflictingLock = foundLock;
                        return true;
                    }

                    if (lockToCheck.IsSilentStore && foundLock.IsSilentStore)
                    {
                        // we won't let people run multiple silent stores on the same session.
                        conflictingLock = foundLock;
                        return false;
                    }

                    // Any silent instance on the session blocks everything else that reached this
                    // point.
                    if (foundLock.IsSilentScan || foundLock.IsSilentStore)
                    {
                        // we won't let people open scan/sessions while a silent instance is active
                        conflictingLock = foundLock;
                        return false;
                    }

                    // Reached only for a non-silent found lock, so this returns false for another
                    // user's interactive lock.
                    if (!string.Equals(userName, foundLock.user, StringComparison.OrdinalIgnoreCase))
                    {
                        // we won't let multiple users run instances while another user has already locked a session (for any reason).
                        conflictingLock = foundLock;
                        return foundLock.IsSilentScan || foundLock.IsSilentStore;
                    }
                }
            }

            // Locks are not filtered for expiry here. Callers must handle stale locks.
            return true;
        }

        /// <summary>
        /// Gets a value that indicates if a lock has expired.
        /// </summary>
        /// <param name="lockToCheck">The lock to check.</param>
        /// <param name="timeout">The amount of time to check.</param>
        /// <returns>A value indicating whether the lock has expired.</returns>
        public static bool IsLockExpired(QFLock lockToCheck, TimeSpan? timeout = null)
        {
            if (lockToCheck != null)
            {
                bool expired = true;
                try
                {
                    Process.GetCurrentProcess();

                    // first see if the process exists.
                    Process p = Process.GetProcessById(lockToCheck.processId);
                    // GetProcessById throws ArgumentException when no such process runs, which
                    // counts as expired.
                    if (p != null)
                    {
                        expired = p.HasExited;
                    }
                }
                catch (ArgumentException)
                {
                    // ignore - this means we could not find the process and the
                    // lock is considered expired.
                    expired = true;
                }
                catch (Exception ex)
                {
                    // an error occurred while trying to check the process info; log it
                    BaseProject.ShowErrorMessage(ex, true);

                    // default back to timeout
                    TimeSpan checkTime = (DateTime.UtcNow - lockToCheck.startTime);
                    // The four-hour default applies only when the process check itself failed for
                    // another reason.
                    expired = checkTime > (timeout ?? TimeSpan.FromHours(4));
                }

                return expired;
            }

            // A null lock counts as expired.
            return true;
        }

        /// <summary>
        /// Destroy a lock by deleting the file.
        /// </summary>
        /// <param name="lockToDestroy">The lock to destroy.</param>
        public static void DestroyLock(QFLock lockToDestroy)
        {
            if (lockToDestroy != null && lockToDestroy.file != null)
            {
                try
                {
                    lockToDestroy.file.Delete();
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }
        }

        /// <summary>
        /// Load all locks, reading from the given file location.
        /// </summary>
        /// <param name="lockToCheck">The lock to check for.</param>
        public static IEnumerable<QFLock> LoadAllLocks(QFLock lockToCheck)
        {
            string commonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            commonAppPath = Path.Combine(commonAppPath, "Obnevio/Quick Fields/Locks");
            if (!Directory.Exists(commonAppPath))
            {
                try
                {
                    Directory.CreateDirectory(commonAppPath);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }

            DirectoryInfo directory = new DirectoryInfo(commonAppPath);
            // The wildcard can match files whose session id merely contains this one, hence the
            // exact id check in IsSafeToOpen.
            FileInfo[] locks = directory.GetFiles(string.Format("*{0}*.xml", lockToCheck.sessionId),
                SearchOption.TopDirectoryOnly);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;

            List<QFLock> loadedLocks = new List<QFLock>(locks.Length);

            foreach (FileInfo lockfile in locks)
            {
                try
                {
                    // Sharing ReadWrite and Delete means reading here never blocks the owning
                    // process from rewriting or deleting its lock.
                    using (FileStream fileStream = new FileStream(lockfile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        using (XmlReader xmlReader = XmlReader.Create(fileStream, settings))
                        {
                            if (xmlReader.ReadToFollowing("Lock"))
                            {
                                QFLock loadedLock = new QFLock();
                                loadedLock.ReadXml(xmlReader, null, null);
                                loadedLock.file = lockfile;
                                loadedLocks.Add(loadedLock);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unreadable lock files are skipped. The error is shown only in interactive
                    // runs.
                    if (!BPManager.Application.IsSilent)
                    {
                        BaseProject.ShowErrorMessage(ex, true);
                    }
                }
            }

            return loadedLocks;
        }
    }
}
