using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime;
using Obnevio.QuickFields.Agent.Runtime.Windows;
using Obnevio.QuickFields.Agent.Services;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// The agent: hosts its WCF services, queues the schedules that the task scheduler starts, runs them with
    /// its processors (one Quick Fields process each) and watches them. The Quick Fields licence must allow the
    /// agent (QuickFields.exe -agentActivate); otherwise the agent reports the licence fault and runs nothing.
    /// </summary>
    public class AgentApplication : IServiceProvider
    {
        static AgentApplication instance;

        /// <summary>
        /// queueLock guards queue; the processors list is locked on itself.
        /// </summary>
        readonly object queueLock = new object();
        readonly List<ScheduleInstance> queue = new List<ScheduleInstance>();
        readonly List<IAgentProcessor> processors = new List<IAgentProcessor>();
        readonly List<IAgentCommunicationService> communicationServices = new List<IAgentCommunicationService>();
        readonly AgentFactoryBase factory = new AgentFactory();
        Settings currentSettings;
        ServiceFault startupFault;
        Timer refreshTimer;
        bool isPaused;
        int refreshing;

        public static AgentApplication Instance
        {
            get { return instance; }
        }

        public static AgentApplication CreateAgentApplicationInstance()
        {
            // Each call replaces the static instance.
            instance = new AgentApplication();
            return instance;
        }

        public Settings CurrentSettings
        {
            get { return this.currentSettings; }
        }

        /// <summary>
        /// Why the agent may not run schedules (licence state, Quick Fields missing); null when it may.
        /// </summary>
        public ServiceFault StartupFault
        {
            get { return this.startupFault; }
        }

        public bool IsPaused
        {
            get { return this.isPaused; }
        }

        public string CultureName
        {
            get
            {
                string culture = this.currentSettings == null ? null : this.currentSettings.CultureSetting;
                // An empty or missing setting falls back to the current UI culture.
                return string.IsNullOrEmpty(culture) ? CultureInfo.CurrentUICulture.Name : culture;
            }
        }

        /// <summary>
        /// The Quick Fields program that runs the sessions: appSetting "QuickFieldsPath", else QuickFields.exe beside the agent.
        /// </summary>
        public string QuickFieldsFilePath
        {
            get { return ProgramPath("QuickFieldsPath", "QuickFields.exe"); }
        }

        /// <summary>
        /// The program that scheduled tasks start to queue their schedule (AgentMonitorUtil.exe beside the agent).
        /// </summary>
        public string MonitorFilePath
        {
            get { return ProgramPath("MonitorPath", "AgentMonitorUtil.exe"); }
        }

        static string ProgramPath(string setting, string fileName)
        {
            string configured = ConfigurationManager.AppSettings[setting];
            // A rooted path in the setting is used as it stands, because Path.Combine discards the
            // program directory when its second argument is rooted.
            return Path.Combine(AppInfo.ProgramDirectory, string.IsNullOrEmpty(configured) ? fileName : configured);
        }

        public object GetService(Type serviceType)
        {
            // Only the factory and the application itself are served; any other type gets null.
            if (serviceType == typeof(AgentFactoryBase))
            {
                return this.factory;
            }
            if (serviceType == typeof(AgentApplication))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Loads the settings (writing them on first start), sets up logging and processors, and checks the licence.
        /// Console mode passes no args and logs to the console; the service passes its start arguments and logs to
        /// the event log (Environment.UserInteractive can't tell them apart: Mono always has it false).
        /// </summary>
        public void Initialize(object args)
        {
            AgentLogger.ClearLoggers();
            AgentLogger.AddLogger(args == null ? (IAgentLogger)new ConsoleLogger() : new EventLogLogger());
            AgentLogger.AddLogger(new ErrorsDirectoryLogger());

            // When no stored settings exist, the defaults are written so the next start loads
            // them.
            this.currentSettings = Runtime.SettingsProvider.Load();
            if (this.currentSettings == null)
            {
                this.currentSettings = new Settings();
                this.currentSettings.Save();
            }
            this.ApplySettings();

            // A licence fault does not stop start-up: the services are still hosted so the console
            // can show the fault, but QueueSchedule refuses every schedule.
            this.startupFault = this.CheckLicense();
            if (this.startupFault != null)
            {
                AgentLogger.Write(LoggingMessageType.Error, Resources.ServiceIsNotLicensed + " " + this.startupFault.FaultCode);
            }

            this.communicationServices.Clear();
            this.communicationServices.Add(new AgentServiceHost());
            this.communicationServices.Add(new AgentService2Host());
            this.communicationServices.Add(new RemoteAgentServiceHost());
            ScheduledTasks.MissingProgramHandler = this.RunMonitor;
        }

        void ApplySettings()
        {
            AgentLogger.LoggingLevel = (int)this.currentSettings.Logging;
            this.UpdateThreadCulture();
            lock (this.processors)
            {
                // At least one processor is kept even when NumberOfAgents is zero or negative. New
                // processors are named by position: "1", "2", and so on.
                int wanted = Math.Max(1, this.currentSettings.NumberOfAgents);
                while (this.processors.Count < wanted)
                {
                    this.processors.Add(this.factory.CreateProcessor((this.processors.Count + 1).ToString(CultureInfo.InvariantCulture)));
                }
                // Surplus processors are not removed here, so a running instance can finish;
                // Refresh drops each one once it is idle. Going from 3 processors to 1 flags
                // processors 2 and 3.
                for (int i = wanted; i < this.processors.Count; i++)
                {
                    this.processors[i].PendingDestruction = true;
                }
            }
        }

        /// <summary>
        /// Runs "QuickFields.exe -agentActivate" and maps its exit code: 0 licensed, above 0 days of grace left,
        /// -1 no agent feature, -2 invalid, -3 invalid past the sync grace, -4 invalid within it, -5 inspection
        /// overdue, -7 build expired within grace.
        /// </summary>
        ServiceFault CheckLicense()
        {
            string quickFields = this.QuickFieldsFilePath;
            if (!File.Exists(quickFields))
            {
                return new ServiceFault(ServiceFaultCode.QuickFieldsNotFound, quickFields);
            }
            int exitCode;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(quickFields, "-agentActivate");
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                using (Process process = Process.Start(startInfo))
                {
                    // Waits two minutes (120000 ms). On timeout the process is killed and the
                    // licence state is reported as unknown.
                    if (!process.WaitForExit(120000))
                    {
                        process.Kill();
                        return new ServiceFault(ServiceFaultCode.LicenseUnknown, quickFields);
                    }
                    exitCode = process.ExitCode;
                    // a Unix exit status holds one byte: -1 arrives as 255
                    if (Path.DirectorySeparatorChar == '/')
                        exitCode = (sbyte)exitCode;
                }
            }
            catch (Exception ex)
            {
                AgentLogger.WriteException(ex);
                return new ServiceFault(ServiceFaultCode.LicenseNotInitialized, ex.Message);
            }
            return LicenseFault(exitCode);
        }

        internal static ServiceFault LicenseFault(int exitCode)
        {
            if (exitCode == 0)
            {
                return null;
            }
            if (exitCode > 0)
            {
                // Within the days of grace the agent runs; the console shows the days left.
                AgentLogger.WriteWarning("{0} {1}", ServiceFaultCode.LicenseGracePeriod, exitCode);
                return null;
            }
            switch (exitCode)
            {
                case -1: return new ServiceFault(ServiceFaultCode.NotLicensed);
                case -2: return new ServiceFault(ServiceFaultCode.LicenseInvalid);
                case -3: return new ServiceFault(ServiceFaultCode.LicenseExpired);
                case -4: return new ServiceFault(ServiceFaultCode.LicenseGracePeriod);
                case -5: return new ServiceFault(ServiceFaultCode.LicenseExpired);
                case -7: return new ServiceFault(ServiceFaultCode.LicenseGracePeriod);
                // Codes not listed above, such as -6, are reported with the code as invariant
                // text.
                default: return new ServiceFault(ServiceFaultCode.LicenseUnknownCode, exitCode.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Opens the services and starts the timer that runs due tasks and dispatches queued schedules.
        /// </summary>
        public void Start()
        {
            foreach (IAgentCommunicationService service in this.communicationServices)
            {
                try
                {
                    service.Start(this, this);
                }
                catch (Exception ex)
                {
                    // A host that fails to open is logged and the remaining hosts are still
                    // started.
                    AgentLogger.WriteCriticalException(ex);
                }
            }
            // The first tick comes one second after start, then every three seconds.
            this.refreshTimer = new Timer(this.Refresh, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
        }

        public void Stop(object args)
        {
            if (this.refreshTimer != null)
            {
                // The timer is stopped before the services close so nothing new is dispatched
                // while they shut down.
                this.refreshTimer.Dispose();
                this.refreshTimer = null;
            }
            foreach (IAgentCommunicationService service in this.communicationServices)
            {
                try
                {
                    service.Stop(this, this);
                }
                catch (Exception ex)
                {
                    AgentLogger.WriteDiagnosticError(ex);
                }
            }
        }

        public void Dipose()
        {
            ScheduledTasks.MissingProgramHandler = null;
            // The static instance is cleared only when it is this one.
            if (instance == this)
            {
                instance = null;
            }
        }

        public void Pause(object args)
        {
            // Pausing only holds back dispatch; schedules already running are not stopped.
            this.isPaused = true;
            AgentLogger.WriteInformation(Resources.ServiceIsPaused);
        }

        public void Continue(object args)
        {
            this.isPaused = false;
        }

        public void UpdateThreadCulture()
        {
            try
            {
                // An unknown culture name leaves the thread culture unchanged. Only the calling
                // thread is affected.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(this.CultureName);
            }
            catch (CultureNotFoundException)
            {
            }
        }

        /// <summary>
        /// Saves and applies settings from the console, restarting the remote service.
        /// </summary>
        public void ApplyNewSettings(Settings settings)
        {
            AgentLogger.WriteInformation(Resources.NewSettingsApplying);
            settings.Save();
            // Settings are saved before they are applied; if Save throws, the current settings
            // stay in force.
            this.currentSettings = settings;
            this.ApplySettings();
            foreach (IAgentCommunicationService service in this.communicationServices)
            {
                RemoteAgentServiceHost remote = service as RemoteAgentServiceHost;
                if (remote != null)
                {
                    // Only the remote service host is restarted; the other hosts keep running with
                    // their existing state.
                    remote.Restart(this, this);
                }
            }
            AgentLogger.WriteInformation(Resources.NewSettingsApplied);
        }

        /// <summary>
        /// The queued and running instances (with the processors' finished ones when <paramref name="includeFinished"/>).
        /// </summary>
        public ScheduleInstance[] GetScheduleInstances(bool includeFinished)
        {
            List<ScheduleInstance> instances = new List<ScheduleInstance>();
            lock (this.processors)
            {
                foreach (IAgentProcessor processor in this.processors)
                {
                    // A processor gives its running instance when it has one; its last finished
                    // instance is added only when it is idle and finished ones are wanted.
                    if (processor.CurrentInstance != null)
                    {
                        instances.Add(processor.CurrentInstance);
                    }
                    else if (includeFinished && processor.LastInstance != null)
                    {
                        instances.Add(processor.LastInstance);
                    }
                }
            }
            lock (this.queueLock)
            {
                instances.AddRange(this.queue);
            }
            return instances.ToArray();
        }

        /// <summary>
        /// A queued or running instance; with <paramref name="activeOnly"/> false also one a processor has finished.
        /// </summary>
        public ScheduleInstance GetScheduleInstance(string instanceId, bool activeOnly)
        {
            foreach (ScheduleInstance scheduleInstance in this.GetScheduleInstances(false))
            {
                // Instance ids are compared ordinally and case-sensitively, unlike schedule names.
                if (string.Equals(scheduleInstance.InstanceId, instanceId))
                {
                    return scheduleInstance;
                }
            }
            if (!activeOnly)
            {
                lock (this.processors)
                {
                    foreach (IAgentProcessor processor in this.processors)
                    {
                        ScheduleInstance found = processor.GetInstance(instanceId);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

        public bool IsScheduleQueued(Schedule schedule)
        {
            lock (this.queueLock)
            {
                return this.queue.Exists(i => string.Equals(i.ScheduleName, schedule.Name, StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool IsScheduleRunning(Schedule schedule)
        {
            lock (this.processors)
            {
                return this.processors.Exists(p => p.CurrentInstance != null && string.Equals(p.CurrentInstance.ScheduleName, schedule.Name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Queues a run of the schedule; null when the licence does not allow the agent to run, or the schedule is
        /// already queued or running.
        /// </summary>
        public ScheduleInstance QueueSchedule(Schedule schedule, SessionReference sessionReference, string instanceId)
        {
            if (this.startupFault != null)
            {
                AgentLogger.Write(LoggingMessageType.Error, Resources.ServiceIsNotLicensed + " " + this.startupFault.FaultCode);
                return null;
            }
            // Schedules are matched by name, ignoring case, so one schedule has at most one queued
            // or running instance.
            if (this.IsScheduleQueued(schedule) || this.IsScheduleRunning(schedule))
            {
                AgentLogger.WriteWarning(Resources.SessionIsAlreadyRunning, schedule.Name);
                return null;
            }
            ScheduleInstance scheduleInstance = new ScheduleInstance(schedule, sessionReference, instanceId);
            lock (this.queueLock)
            {
                // Higher priority first; equal priorities keep their order.
                int index = this.queue.FindIndex(i => i.Schedule.Priority < schedule.Priority);
                // Inserts before the first entry with a lower priority. With queued priorities 5,
                // 5, 3, a new 5 gets index 2 and lands after both 5s. When no entry is lower,
                // FindIndex returns -1 and the instance is appended.
                this.queue.Insert(index < 0 ? this.queue.Count : index, scheduleInstance);
            }
            AgentLogger.WriteInformation(Resources.ProcAdded, schedule.Name, scheduleInstance.InstanceId);
            return scheduleInstance;
        }

        /// <summary>
        /// What the monitor program does when its task starts it: reads sc:"schedule" and i:[instance id] from the
        /// task's parameters and queues the schedule.
        /// </summary>
        void RunMonitor(Task task)
        {
            try
            {
                // The schedule name is the quoted text after sc: and cannot contain a quote. For
                // example, parameters sc:"Nightly" i:42 give schedule Nightly and instance id 42.
                Match scheduleName = Regex.Match(task.Parameters ?? string.Empty, "sc:\"([^\"]*)\"");
                // The word boundary stops a match inside a longer token such as "xi:5". The id
                // runs up to the next whitespace; without it, null is passed as the instance id.
                Match instanceId = Regex.Match(task.Parameters ?? string.Empty, @"\bi:(\S+)");
                Schedule schedule = scheduleName.Success ? ScheduleProvider.GetSchedule(scheduleName.Groups[1].Value, false) : null;
                if (schedule == null)
                {
                    AgentLogger.Write(LoggingMessageType.Error, Errors.MonitorUsageError);
                    return;
                }
                SessionReference sessionReference = SessionReferenceProvider.GetReference(schedule.SessionReferenceName);
                // Without a session reference nothing is queued, and nothing is logged here.
                if (sessionReference != null)
                {
                    this.QueueSchedule(schedule, sessionReference, instanceId.Success ? instanceId.Groups[1].Value : null);
                }
            }
            catch (Exception ex)
            {
                AgentLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Runs a console action on a schedule and returns its new snapshot.
        /// </summary>
        public CurrentScheduleSnapshot PerformScheduleAction(string scheduleName, CurrentScheduleAction action)
        {
            Schedule schedule = ScheduleProvider.GetSchedule(scheduleName, true);
            switch (action)
            {
                case CurrentScheduleAction.Disable:
                    schedule.Disable();
                    break;
                case CurrentScheduleAction.Enable:
                    schedule.Enable();
                    break;
                case CurrentScheduleAction.Execute:
                    schedule.Execute();
                    break;
                case CurrentScheduleAction.Terminate:
                // Terminate and Stop act the same way: they stop every running instance of the
                // schedule and drop its queued ones.
                case CurrentScheduleAction.Stop:
                    lock (this.processors)
                    {
                        foreach (IAgentProcessor processor in this.processors)
                        {
                            if (processor.CurrentInstance != null && string.Equals(processor.CurrentInstance.ScheduleName, scheduleName, StringComparison.OrdinalIgnoreCase))
                            {
                                processor.CurrentInstance.Stop();
                            }
                        }
                    }
                    this.RemoveFromQueue(scheduleName);
                    break;
                case CurrentScheduleAction.RemoveFromQueue:
                    this.RemoveFromQueue(scheduleName);
                    break;
                case CurrentScheduleAction.MoveUp:
                case CurrentScheduleAction.MoveDown:
                    lock (this.queueLock)
                    {
                        int index = this.queue.FindIndex(i => string.Equals(i.ScheduleName, scheduleName, StringComparison.OrdinalIgnoreCase));
                        // Moving up brings the instance closer to dispatch. An unknown name or a
                        // move past either end leaves the queue unchanged. Manual moves can put a
                        // lower priority ahead of a higher one.
                        int target = action == CurrentScheduleAction.MoveUp ? index - 1 : index + 1;
                        if (index >= 0 && target >= 0 && target < this.queue.Count)
                        {
                            ScheduleInstance moved = this.queue[index];
                            this.queue.RemoveAt(index);
                            this.queue.Insert(target, moved);
                        }
                    }
                    break;
            }
            return schedule.TakeCurrentSnapshot();
        }

        void RemoveFromQueue(string scheduleName)
        {
            lock (this.queueLock)
            {
                this.queue.RemoveAll(i => string.Equals(i.ScheduleName, scheduleName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The timer: starts due tasks, refreshes the processors and hands queued schedules to idle ones (not while paused).
        /// </summary>
        void Refresh(object state)
        {
            // The timer fires every 3 seconds whether or not the last tick has finished; the
            // exchange lets only one Refresh run at a time, and a tick that finds the flag set
            // returns at once. The finally block clears the flag, including on the early return
            // when paused.
            if (Interlocked.Exchange(ref this.refreshing, 1) == 1)
            {
                return;
            }
            try
            {
                using (ScheduledTasks tasks = new ScheduledTasks())
                {
                    tasks.RunDueTasks(DateTime.Now);
                }
                // Inactivity is set in minutes.
                TimeSpan inactivity = TimeSpan.FromMinutes(this.currentSettings.Inactivity);
                lock (this.processors)
                {
                    foreach (IAgentProcessor processor in this.processors)
                    {
                        processor.Refresh(inactivity);
                    }
                    // Runs after the processors are refreshed, so a flagged processor whose
                    // instance has just ended is dropped on the same tick.
                    this.processors.RemoveAll(p => p.PendingDestruction && p.Status == ProcessorStatus.Idle);
                    // While paused, due tasks still run and processors are still refreshed, so
                    // schedules keep queueing; only handing them to processors is skipped.
                    if (this.isPaused)
                    {
                        return;
                    }
                    foreach (IAgentProcessor processor in this.processors)
                    {
                        // Flagged processors are never given new work, even while they are idle.
                        if (processor.Status != ProcessorStatus.Idle || processor.PendingDestruction)
                        {
                            continue;
                        }
                        ScheduleInstance next = null;
                        // The queue lock is taken while the processors lock is held, so the order
                        // is processors first, then queueLock; nested locking elsewhere must keep
                        // that order or two threads can deadlock.
                        lock (this.queueLock)
                        {
                            if (this.queue.Count > 0)
                            {
                                next = this.queue[0];
                                this.queue.RemoveAt(0);
                            }
                        }
                        if (next == null)
                        {
                            // An empty queue ends dispatch for this tick; the remaining idle
                            // processors wait for the next one.
                            break;
                        }
                        // The Quick Fields path is assigned before every run.
                        processor.ApplicationPath = this.QuickFieldsFilePath;
                        processor.RunInstance(next);
                    }
                }
            }
            catch (Exception ex)
            {
                AgentLogger.WriteCriticalException(ex);
            }
            finally
            {
                Interlocked.Exchange(ref this.refreshing, 0);
            }
        }
    }
}
