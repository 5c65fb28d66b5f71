/*
 * Keeps one shared, lock-guarded list of external processes and drops those that exited longer ago
 * than a keep time. Each process is registered with an optional property bag, and callers read a
 * snapshot through GetProcesses. PerformMaintenance first scans under an upgradeable read lock.
 * Only when some process has expired does it upgrade to a write lock to remove and dispose
 * entries. The manager has no timer of its own, so cleanup happens only when a caller invokes
 * PerformMaintenance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Collections.ObjectModel;

namespace Obnevio.Project
{
    public class ExternalProcessInfo
    {
        Process process;
        /// <summary>
        /// Stays null until Properties is first read, unless the constructor was given a
        /// dictionary, which is stored as given and not copied.
        /// </summary>
        Dictionary<string, object> properties;

        internal ExternalProcessInfo(Process process)
        {
            this.process = process;
        }

        internal ExternalProcessInfo(Process process, Dictionary<string, object> properties)
        {
            this.process = process;
            this.properties = properties;
        }

        public Process Process
        {
            get
            {
                return this.process;
            }
        }

        public Dictionary<string, object> Properties
        {
            get
            {
                // Created on first read so the getter never returns null, for example after
                // RegisterProcess(process) passed null.
                if (this.properties == null)
                {
                    this.properties = new Dictionary<string, object>();
                }
                return this.properties;
            }
        }
    }

    public class ExternalProcessManager
    {
        static ExternalProcessManager instance = new ExternalProcessManager();

        ReaderWriterLockSlim listLock = new ReaderWriterLockSlim();
        List<ExternalProcessInfo> processes = new List<ExternalProcessInfo>();
        /// <summary>
        /// Exited processes stay listed for this long past their ExitTime before maintenance
        /// removes them.
        /// </summary>
        TimeSpan keepTime = TimeSpan.FromSeconds(30);

        private ExternalProcessManager() {}

        public static ExternalProcessManager Instance
        {
            get
            {
                return instance;
            }
        }

        public TimeSpan KeepTime
        {
            get
            {
                return this.keepTime;
            }
            set
            {
                this.keepTime = value;
            }
        }

        public void RegisterProcess(Process process)
        {
            RegisterProcess(process, null);
        }

        public void RegisterProcess(Process process, Dictionary<string, object> properties)
        {
            this.listLock.EnterWriteLock();
            // The write lock keeps readers and maintenance out while the list grows.
            this.processes.Add(new ExternalProcessInfo(process, properties));
            this.listLock.ExitWriteLock();
        }

        public ReadOnlyCollection<ExternalProcessInfo> GetProcesses()
        {
            this.listLock.EnterReadLock();

            try
            {
                // This returns a wrapper over a copy of the list, taken under the read lock, so
                // later maintenance or registration does not change what the caller sees.
                return new List<ExternalProcessInfo>(this.processes).AsReadOnly();
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
        }

        public void PerformMaintenance()
        {
            // Other readers can go on during the scan, and only one thread at a time can hold this
            // lock, so the later upgrade to a write lock cannot clash with another upgrader.
            this.listLock.EnterUpgradeableReadLock();
            try
            {
                bool needToCleanUp = false;

                for (int i = 0; i < processes.Count; i++)
                {
                    // With the 30 second default, a process that exited 45 seconds ago is expired
                    // and one that exited 10 seconds ago is not; the first expired entry is enough
                    // to take the write lock.
                    if (processes[i].Process.HasExited && (DateTime.Now - processes[i].Process.ExitTime) > this.keepTime)
                    {
                        needToCleanUp = true;
                        break;
                    }
                }

                if (needToCleanUp)
                {
                    listLock.EnterWriteLock();

                    // Walking from the end keeps RemoveAt from shifting entries not yet visited.
                    for (int i = processes.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            ExternalProcessInfo procInfo = processes[i];

                            if (procInfo.Process.HasExited && (DateTime.Now - procInfo.Process.ExitTime) > this.keepTime)
                            {
                                processes.RemoveAt(i);
                                procInfo.Process.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one entry is reported and the loop goes on with the
                            // rest.
                            ExceptionHandler.DiagnosticException(ex);
                        }
                    }

                    listLock.ExitWriteLock();
                }
            }
            finally
            {
                // Releases whatever is still held, write lock before upgradeable lock, so an
                // exception in either pass still frees both.
                if (listLock.IsWriteLockHeld)
                {
                    listLock.ExitWriteLock();
                }

                if (listLock.IsUpgradeableReadLockHeld)
                {
                    listLock.ExitUpgradeableReadLock();
                }

                if (listLock.IsReadLockHeld)
                {
                    listLock.ExitReadLock();
                }
            }
        }
    }
}
