/*
 * Launches, watches and shuts down the local module host executables that run tasks. The
 * constructor registers one entry per executable path. Once started, a background thread loops
 * about every five seconds: it launches any entry not marked running, then probes each running one
 * and kills it and marks it not running when it has exited or cannot report its task types. Other
 * code reads this state to pick a host for a task type or to build a client for one. Stop joins
 * the thread and asks each host to shut down, killing the process if that call fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Obnevio.DistributedProcessing.Common.Admin;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Utilities;
using Obnevio.DistributedProcessing.InternalCommon;
using Obnevio.DistributedProcessing.InternalCommon.Licensing;

namespace Obnevio.DistributedProcessing.Common.ModuleHost
{
    /// <summary>
    /// Management of module processes
    /// </summary>
    public class ModuleHostProcessManager : SubService
    {
        /// <summary>
        /// Holds one entry per module host executable, keyed by its id. Entries are created in the
        /// constructor, and later code only replaces values, so the key set stays the same for the
        /// life of the manager.
        /// </summary>
        private readonly Dictionary<ModuleHostProcessId, ModuleHostProcessData> processDataCollection = new Dictionary<ModuleHostProcessId, ModuleHostProcessData>();
        private readonly ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(ModuleHostProcessManager));
        private readonly bool isScheduler;
        /// <summary>
        /// Shared with every ModuleHostClient built here, so pings, task-type queries and shutdown
        /// calls reuse the pooled channels for each address.
        /// </summary>
        private readonly ModuleHostMultiProcessClientCache moduleHostMultiProcessClientCache;
        private readonly SystemConfig systemConfig;

        private Thread manageProcessesThread;
      
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemConfig"></param>
        public ModuleHostProcessManager(ModuleHostMultiProcessClientCache moduleHostMultiProcessClientCache, SystemConfig systemConfig)
        {
            this.moduleHostMultiProcessClientCache = moduleHostMultiProcessClientCache;
            this.systemConfig = systemConfig;
            isScheduler = this.systemConfig.IsScheduler;
      
            List<string> processPaths = new List<string>();
            
            // Exactly one path is registered: the Visual Studio build output when ModuleHostPaths
            // reports such a build, otherwise the X86 host file.
            if (ModuleHostPaths.RunningVisualStudioBuild)
            {
                processPaths.Add(ModuleHostPaths.VisualStudioBuild.LfDccModuleHostFile);
            }
            else if (Environment.Is64BitOperatingSystem)
            {
                processPaths.Add(ModuleHostPaths.X86.LfDccModuleHostFile);
            }
            else
            {
                processPaths.Add(ModuleHostPaths.X86.LfDccModuleHostFile);
            }

            foreach (string processPath in processPaths)
            {
                // The id is built from the executable path, and its ExePath is what StartProcess
                // launches.
                ModuleHostProcessId processId = new ModuleHostProcessId(processPath);
                processDataCollection[processId] = new ModuleHostProcessData(processId);
            }
        }

        public WorkerLicense WorkerLicense { get; set; }

        /// <summary>
        /// Recomputed on every read from the node's policy and from whether this node is the
        /// scheduler, so a newly launched process is configured with the policy in force at that
        /// time.
        /// </summary>
        private int EffectiveMaxConcurrentTaskCount
        {
            get
            {
                return new Admin.Admin.EffectiveConcurrentTaskCount(this.systemConfig.NodeConfig.MaxConcurrentTasksCountPolicy, isScheduler).EffectiveMaxConcurrentTaskCount;
            }
        }

        /// <summary>
        /// Returns the first entry, in dictionary order, that is running and lists the task type.
        /// If none qualifies, the out value is the default address, whose IsInvalid is true, and
        /// the method returns false.
        /// </summary>
        public bool TryGetModuleHostProcessToDoTask(TaskType taskType, out ModuleHostProcessAddress moduleHostProcessAddress)
        {
            foreach (ModuleHostProcessData moduleHostProcessData in processDataCollection.Values)
            {
                if (moduleHostProcessData.CanDoTask(taskType))
                {
                    moduleHostProcessAddress = moduleHostProcessData.Address;
                    return true;
                }
            }
            moduleHostProcessAddress = ModuleHostProcessAddress.Invalid;
            return false;
        }

        public void Clear()
        {
            // The ids are copied before clearing, then a fresh entry is added for each one. This
            // leaves every entry not running, with no process and the default address, while the
            // keys stay the same. The next pass of the manage loop launches them again.
            List<ModuleHostProcessId> keys = processDataCollection.Values.Cast<ModuleHostProcessData>().Select(moduleHostProcessData => moduleHostProcessData.Id).ToList();
            processDataCollection.Clear();
            foreach (ModuleHostProcessId key in keys)
            {
                processDataCollection[key] = new ModuleHostProcessData(key);
            }
        }

        /// <summary>
        /// Unions the task types of running entries only. Those types come from the last successful
        /// query in CheckAndUpdateIfProcessStillRunning, so an empty set means no running host has
        /// reported any.
        /// </summary>
        public HashSet<TaskType> GetSupportedTaskTypes()
        {
            var supportedTaskTypes = new HashSet<TaskType>();
            foreach (ModuleHostProcessData data in processDataCollection.Values)
            {
                if (data.IsRunning)
                {
                    foreach (TaskType taskType in data.GetSupportedExecutorTaskTypes())
                    {
                        supportedTaskTypes.Add(taskType);
                    }
                }
            }
            return supportedTaskTypes;
        }

        /// <summary>
        /// These lists read the in-memory running flag, which is only as fresh as the last manage
        /// pass or explicit check.
        /// </summary>
        public List<ModuleHostProcessId> GetModuleHostIdsOfAliveProcesses()
        {
            return processDataCollection.Values.Cast<ModuleHostProcessData>().Where(data => data.IsRunning).Select(data => data.Id).ToList();
        }

        public List<ModuleHostProcessAddress> GetModuleHostAddressesOfAliveProcesses()
        {
            return processDataCollection.Values.Cast<ModuleHostProcessData>().Where(data => data.IsRunning).Select(data => data.Address).ToList();
        }

        public List<ModuleHostProcessId> GetModuleHostIdsOfDeadProcesses()
        {
            return processDataCollection.Values.Cast<ModuleHostProcessData>().Where(data => !data.IsRunning).Select(data => data.Id).ToList();
        }

        protected override void OnStart()
        {
            // The loop runs on its own thread because each launch sleeps for ten seconds and each
            // pass waits up to five seconds.
            manageProcessesThread = new Thread(ManageProcesses);
            manageProcessesThread.Name = "Obnevio.DistributedProcessing.Common.ModuleHost.ModuleHostProcessManager.ManageProcesses";
            manageProcessesThread.Start();
        }

        protected override void OnStop()
        {
            if (manageProcessesThread != null)
            {
                // Joining first ensures no pass of the loop is still starting or probing a process
                // while the shutdown requests go out.
                manageProcessesThread.Join();
                manageProcessesThread = null;
            }

            // Send a shut down request to each module host process
            foreach (ModuleHostProcessId processId in processDataCollection.Keys)
            {
                // Shutdown is sent to every entry, running or not. A failed call is logged and the
                // last launched Process is killed; any error from that kill, such as a null or
                // never-started process, is ignored.
                ModuleHostClient moduleHostClient = CreateModuleHostClient(processId);
                try
                {
                    moduleHostClient.Shutdown();
                }
                catch (Exception ex)
                {
                    logWriter.WriteGeneralException("OnStop", ex);
                    try
                    {
                        processDataCollection[processId].Process.Kill();
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// An exception escaping the loop is logged here instead of ending the whole process as an
        /// unhandled thread exception. After logging, the thread ends and no further launches or
        /// checks happen.
        /// </summary>
        private void ManageProcesses()
        {
            try
            {
                ManageProcesses_();    
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException("ManageProcesses", ex);
            }
        }

        private void ManageProcesses_()
        {
            // Each pass starts processes before monitoring them, so a process launched in this
            // pass is probed right away and gets its task types recorded. WaitOne returns as soon
            // as SubServiceStopping is signalled; otherwise passes are five seconds apart plus the
            // time each pass takes.
            while (IsSubServiceStartingOrStarted)
            {
                StartProcessesIfNecessary();
                MonitorRunningProcesses();
                SubServiceStopping.WaitOne(5000);
            }
        }

        private void StartProcessesIfNecessary()
        {
            foreach (ModuleHostProcessId processId in processDataCollection.Keys)
            {
                if (IsStartingProcessNecessary(processId))
                {
                    StartProcess(processId);
                    // Configuration runs whether or not the launch succeeded. Any failure of the
                    // remote call is logged and swallowed.
                    ConfigureNewProcess(processId);
                }
            }
        }

        private bool IsStartingProcessNecessary(ModuleHostProcessId moduleHostProcessId)
        {
            if (processDataCollection[moduleHostProcessId].IsRunning)
            {
                return false;
            }
            return true;
        }

        private void StartProcess(ModuleHostProcessId moduleHostProcessId)
        {
            bool processIsRunning = false;
            Process process = null;
            // Each launch gets a fresh suffix, and with it its own service address. The suffix is
            // passed as the command-line argument, so the new process receives the same suffix its
            // clients will use.
            string moduleHostAddressSuffix = CreateUniqueModuleHostServiceAddressSuffix();
            ModuleHostProcessAddress moduleHostProcessAddress = new ModuleHostProcessAddress(moduleHostProcessId, moduleHostAddressSuffix);
            try
            {
                process = new Process();
                process.StartInfo = new ProcessStartInfo(moduleHostProcessId.ExePath);
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Arguments = moduleHostAddressSuffix;
                process.Start();
                processIsRunning = true;
                // This fixed ten-second pause blocks the manage thread after a successful start,
                // before the entry is marked running and configured.
                Thread.Sleep(10000);

                string msg = String.Format("Worker started a module process at \"{0}\" started with uri suffix \"{1}\".", moduleHostProcessId.ExePath, moduleHostAddressSuffix);
                logWriter.WriteModuleHostEvent("StartProcess", EventOutcome.Success, msg, EventLevel.Information, moduleHostProcessId);
            }
            catch (Exception ex)
            {
                string msg = String.Format("Worker failed to start a module process at \"{0}\" started with uri suffix \"{1}\".", moduleHostProcessId.ExePath, moduleHostAddressSuffix);
                logWriter.WriteModuleHostException("StartProcess", ex, msg, moduleHostProcessId);
            }

            // The entry is updated even when Start threw. Process is then an unstarted object, or
            // null if constructing it failed; IsRunning is false; and the address holds the new
            // suffix. The next pass therefore tries again with yet another suffix.
            processDataCollection[moduleHostProcessId].Process = process;
            processDataCollection[moduleHostProcessId].IsRunning = processIsRunning;
            processDataCollection[moduleHostProcessId].Address = moduleHostProcessAddress;
        }

        private void ConfigureNewProcess(ModuleHostProcessId moduleHostProcessId)
        {
            var moduleHostClient = CreateModuleHostClient(moduleHostProcessId);
            try
            {
                moduleHostClient.SetMaxConcurrentTaskCount(EffectiveMaxConcurrentTaskCount);
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException("ConfigureNewProcess", ex);
            }
        }

        private void MonitorRunningProcesses()
        {
            foreach (ModuleHostProcessId processId in processDataCollection.Keys)
            {
                CheckAndUpdateIfProcessStillRunning(processId);
            }
        }

        /// <summary>
        /// Public so callers can force a check of one entry. An entry already marked not running is
        /// left alone, because the next manage pass relaunches it.
        /// </summary>
        public void CheckAndUpdateIfProcessStillRunning(ModuleHostProcessId moduleHostProcessId)
        {
            ModuleHostProcessData moduleHostProcessData = processDataCollection[moduleHostProcessId];
            if (!moduleHostProcessData.IsRunning)
            {
                return;
            }

            Process process = moduleHostProcessData.Process;
            List<TaskType> supportedExecutorTaskTypes;

            bool processIsAlive = IsProcessAlive(process);
            // This query doubles as the reachability probe: a failed WCF call counts the process
            // as down, and a successful one supplies the fresh task-type set.
            bool gotSupportedTaskTypes = TryGetSupportedExecutorTaskTypes(moduleHostProcessData.Address, out supportedExecutorTaskTypes);
            bool isHealthy = IsProcessHealthy(process);

            // All three checks must hold. For example, if the process is alive and healthy but the
            // query threw, this gives false, so the process is killed and the entry marked not
            // running, to be relaunched on the next pass. The old task-type set stays, but
            // CanDoTask and GetSupportedTaskTypes ignore it while the entry is not running.
            bool isRunning = processIsAlive && gotSupportedTaskTypes && isHealthy;

            if (isRunning)
            {
                moduleHostProcessData.SetSupportedExecutorTaskTypes(supportedExecutorTaskTypes);
            }
            else
            {
                KillProcess(process);
                moduleHostProcessData.IsRunning = false;

                var details = new StringBuilder();
                details.AppendFormat("Module process, {0}, set as not running in module host process manager's data structures, as it it seems to not be operational.", moduleHostProcessId);
                details.AppendLine();
                details.AppendFormat("Process alive: {0}", processIsAlive);
                details.AppendLine();
                details.AppendFormat("Process reachable: {0}", gotSupportedTaskTypes);
                details.AppendLine();
                details.AppendFormat("Process healthy: {0}", isHealthy);
                details.AppendLine();
                
                logWriter.WriteModuleHostEvent("CheckAndUpdateIfProcessStillRunning", EventOutcome.Failure, details.ToString(), EventLevel.Warning, moduleHostProcessId);
            }
        }

        /// <summary>
        /// Refresh drops cached process info so HasExited reflects the present state. An exception,
        /// for instance from a Process that was never started, is logged and treated as not alive.
        /// </summary>
        private bool IsProcessAlive(Process process)
        {
            if (process == null)
            {
                return false;
            }

            try
            {
                process.Refresh();
                return (!process.HasExited);
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException("IsProcessAlive", ex);
            }
            return false;
        }

        private bool IsProcessReachable(ModuleHostProcessAddress moduleHostProcessAddress)
        {
            var moduleHostClient = new ModuleHostClient(moduleHostMultiProcessClientCache, moduleHostProcessAddress);
            try
            {
                moduleHostClient.Ping();
                return true;
            }
            catch (Exception ex)
            {
                logWriter.WriteModuleHostException("IsProcessReachable", ex, null, moduleHostProcessAddress.Id);
            }
            return false;
        }

        private bool IsProcessHealthy(Process process)
        {
            return true;
        }

        /// <summary>
        /// Kill is skipped for a null or already exited process. Any other failure is logged rather
        /// than thrown, so the monitor pass carries on.
        /// </summary>
        private void KillProcess(Process process)
        {
            if (process == null)
            {
                return;
            }

            try
            {
                if (process.HasExited)
                {
                    return;
                }
                process.Kill();
            }
            catch (Exception ex)
            {
                logWriter.WriteGeneralException("KillProcess", ex);
            }
        }

        private List<TaskType> GetSupportedExecutorTaskTypes(ModuleHostProcessAddress moduleHostProcessAddress)
        {
            var moduleHostClient = new ModuleHostClient(moduleHostMultiProcessClientCache, moduleHostProcessAddress);
            try
            {
                return moduleHostClient.GetSupportedExecutorTaskTypes();
            }
            catch (Exception ex)
            {
                logWriter.WriteModuleHostException("GetSupportedExecutorTaskTypes", ex, null, moduleHostProcessAddress.Id);
            }
            return new List<TaskType>();
        }

        private bool TryGetSupportedExecutorTaskTypes(ModuleHostProcessAddress moduleHostProcessAddress, out List<TaskType> executorTaskTypes)
        {
            var moduleHostClient = new ModuleHostClient(moduleHostMultiProcessClientCache, moduleHostProcessAddress);
            try
            {
                executorTaskTypes = moduleHostClient.GetSupportedExecutorTaskTypes();
                return true;
            }
            catch (Exception ex)
            {
                logWriter.WriteModuleHostException("TryGetSupportedExecutorTaskTypes", ex, null, moduleHostProcessAddress.Id);
            }
            executorTaskTypes = new List<TaskType>();
            return false;
        }

        /// <summary>
        /// Throws ArgumentException for an id the manager does not know. For a known id, the client
        /// targets the entry's current address, which is the default address until the first
        /// launch.
        /// </summary>
        public ModuleHostClient CreateModuleHostClient(ModuleHostProcessId moduleHostProcessId)
        {
            if (!processDataCollection.ContainsKey(moduleHostProcessId))
            {
                throw new ArgumentException(String.Format("ModuleHostProcessManager does not have an entry for given process ID, {0}", moduleHostProcessId));
            }
            return new ModuleHostClient(this.moduleHostMultiProcessClientCache, processDataCollection[moduleHostProcessId].Address);
        }

        private string CreateUniqueModuleHostServiceAddressSuffix()
        {
            // A GUID's text form is 32 hex digits separated by hyphens. Keeping only letters and
            // digits yields a 32-character suffix with no separators.
            var generatedId = Guid.NewGuid();
            var filteredId = new StringBuilder();
            foreach (char c in generatedId.ToString())
            {
                if (Char.IsLetterOrDigit(c))
                {
                    filteredId.Append(c);
                }
            }
            return filteredId.ToString();
        }
    }
}
