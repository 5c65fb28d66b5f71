/*
 * Runs one scheduled instance at a time and keeps a short history of finished ones. RunInstance
 * marks the processor busy and starts the instance with the configured executable path. Periodic
 * Refresh calls detect when the instance's process has exited, or its status has reached Failed or
 * Succeeded, and then hand over to CleanupCurrentRun. That method moves the instance into
 * LastInstance, keeps up to five finished instances for lookup by GetInstance, and may send an
 * email report. The status, running instance and history are plain fields shared by these methods
 * with no locking.
 */
using Obnevio.QuickFields.Agent.Runtime;
using System.Collections.Generic;
using Obnevio.QuickFields.Agent.Runtime.Email;
using Obnevio.QuickFields.Agent;
using System;

namespace Obnevio.QuickFields.Agent.Runtime
{
    public class AgentProcessor : IAgentProcessor
    {
        #region Members

        /// <summary>
        /// The instance now executing, or null when idle. RunInstance sets it and CleanupCurrentRun
        /// clears it.
        /// </summary>
        ScheduleInstance runningInstance = null;
        /// <summary>
        /// The most recent finished instance. It stays set after cleanup and is also the newest
        /// entry in previousInstances.
        /// </summary>
        ScheduleInstance lastInstance = null;
        ProcessorStatus processorStatus = ProcessorStatus.Idle;
        /// <summary>
        /// Finished instances, oldest first, held to at most five by CleanupCurrentRun.
        /// </summary>
        Queue<ScheduleInstance> previousInstances = new Queue<ScheduleInstance>();
        /// <summary>
        /// Passed to ScheduleInstance.Start. It is empty until ApplicationPath is assigned.
        /// </summary>
        string executablePath = string.Empty;
        string id;
        bool pendingDestruction;
        #endregion

        #region Constructors

        public AgentProcessor(string id)
        {
            this.id = id;
        }

        #endregion

        #region Methods

        public bool PendingDestruction
        {
            get { return pendingDestruction; }
            set { pendingDestruction = value; }
        }

        public ProcessorStatus Status
        {
            get
            {
                return processorStatus;
            }
        }

        public string Id
        {
            get { return id; }
        }

        public ScheduleInstance CurrentInstance
        {
            get { return runningInstance; }
        }

        public ScheduleInstance LastInstance
        {
            get { return lastInstance; }
        }

        /// <summary>
        /// Looks in the running instance, then the last instance, then the history, and returns the
        /// first whose InstanceId matches by ordinal comparison; otherwise it returns null. The
        /// last instance is also in the history, so it can appear twice, and the first match wins.
        /// Each field is read once into a local, so the null check and the Add use the same
        /// reference.
        /// </summary>
        public ScheduleInstance GetInstance(string instanceId)
        {
            List<ScheduleInstance> instances = new List<ScheduleInstance>();

            var current = this.runningInstance;
            var last = this.lastInstance;

            if (current != null)
            {
                instances.Add(current);
            }
            if (last != null)
            {
                instances.Add(last);
            }

            // The queue is copied into a list before it is enumerated.
            var prevInstances = new List<ScheduleInstance>(this.previousInstances);

            instances.AddRange(prevInstances);

            foreach (ScheduleInstance instance in instances)
            {
                if (string.Equals(instance.InstanceId, instanceId))
                {
                    return instance;
                }
            }

            return null;
        }

        public string ApplicationPath
        {
            get
            {
                return this.executablePath;
            }
            set
            {
                this.executablePath = value;
            }
        }

        /// <summary>
        /// Starts the instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public virtual void RunInstance(ScheduleInstance instance)
        {
            // A null instance is ignored and leaves the status unchanged.
            if (instance != null)
            {
                // The status and the instance are stored before Start. If Start throws, they are
                // still set, and Refresh examines them later.
                this.processorStatus = ProcessorStatus.RunningProcess;
                this.runningInstance = instance;
                this.runningInstance.Start(this.executablePath);
            }
        }

        /// <summary>
        /// Refreshes the Instance.
        /// </summary>
        /// <param name="inactivityTimer">The minutes that we wait until we consider terminating Quickfields.</param>
        public virtual void Refresh(TimeSpan inactivityTimer)
        {
            // Refresh ends in CleanupCurrentRun in each of these cases: the process is gone or has
            // exited, the status is Failed or Succeeded, or the instance's Refresh throws. In
            // every other case the instance stays running.
            if (this.runningInstance != null)
            {
                try
                {
                    this.runningInstance.Refresh(inactivityTimer);
                    // the instance has quit
                    if (this.runningInstance.Process == null || this.runningInstance.Process.HasExited)
                    {
                        this.CleanupCurrentRun();
                    }
                    else if (this.runningInstance.Status == InstanceStatus.Failed || this.runningInstance.Status == InstanceStatus.Succeeded)
                    {
                        // the instance has finished but its process is still alive.
                        try
                        {
                            // The logging is wrapped in its own try block, so a logging failure
                            // cannot skip the cleanup that follows.
                            AgentLogger.WriteDiagnostic("Process status is set to '{0}' but the processor is not being reset. {1}|{2}|{3}", this.runningInstance.Status, this.runningInstance.ScheduleName,
                                this.runningInstance.Process != null, this.runningInstance.Process != null && this.runningInstance.Process.HasExited);
                        }
                        catch
                        {
                        }
                        this.CleanupCurrentRun();
                    }
                }
                catch (InvalidOperationException)
                {
                    // Both catch blocks do the same cleanup, so any exception from the checks
                    // above releases the processor.
                    this.CleanupCurrentRun();
                }
                catch 
                {
                    this.CleanupCurrentRun();
                }
            }
            else if (this.Status == ProcessorStatus.RunningProcess)
            {
                processorStatus = ProcessorStatus.Idle;
                try
                {
                    AgentLogger.WriteDiagnostic("Processor status is set to 'RunningProcess' but there is no process detected.");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The instance is stored as lastInstance and its name and id are read before
        /// runningInstance is cleared, so ReportResults still gets them. The status becomes Idle
        /// before Cleanup runs, so a Cleanup that throws still leaves the processor free. In that
        /// case the enqueue inside the same try block is skipped.
        /// </summary>
        void CleanupCurrentRun()
        {
            string name = string.Empty;
            string quickFieldsInstanceId = string.Empty;

            // keep the finished instance as the last instance.
            if (this.runningInstance != null)
            {
                lastInstance = this.runningInstance;
                name = this.runningInstance.ScheduleName;
                quickFieldsInstanceId = this.runningInstance.InstanceId;
            }

            this.runningInstance = null;
            this.processorStatus = ProcessorStatus.Idle;

            try
            {
                if (this.lastInstance != null)
                {
                    this.lastInstance.Cleanup();
                }
                // only save a fixed amount of instances
                if (this.previousInstances.Count == 5)
                {
                    this.previousInstances.Dequeue();
                }
                if (this.lastInstance != null)
                {
                    this.previousInstances.Enqueue(this.lastInstance);
                }
            }
            catch
            {
            }

            // Called outside the try block, so the report is attempted even when cleanup failed.
            this.ReportResults(quickFieldsInstanceId, name);
        }


        /// <summary>
        /// Reports the results.
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        /// <param name="scheduleName">Name of the schedule.</param>
        private void ReportResults(string instanceId, string scheduleName)
        {
            try
            {
                // Mail is sent only when the settings have EmailProperties and the schedule has
                // both Enabled and RunOnSessionEnd set. Any exception is logged as critical
                // instead of reaching Refresh.
                EmailProperties emailProperties = AgentApplication.Instance.CurrentSettings.EmailProperties;
                if (emailProperties == null)
                {
                    return;
                }

                if (emailProperties.Schedule.Enabled == false || emailProperties.Schedule.RunOnSessionEnd == false)
                {
                    return;
                }

                EmailNotifier notifier = new EmailNotifier(instanceId, scheduleName, emailProperties);
                notifier.Notify();
            }
            catch (Exception e)
            {
                AgentLogger.WriteCriticalException(e);
            }
        }
        #endregion
    }
}
