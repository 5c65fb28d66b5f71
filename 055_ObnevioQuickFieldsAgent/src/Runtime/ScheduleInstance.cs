using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Obnevio.QuickFields.Agent.ComponentModel;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// One run of a schedule: the unattended Quick Fields process (QuickFields.exe -u) that runs the schedule's
    /// session, writing its log parts to SessionLogs\[schedule]\[instance].* and its results to
    /// SessionResults\[schedule]\[instance].xml.
    /// </summary>
    public class ScheduleInstance
    {
        readonly Schedule schedule;
        readonly SessionReference sessionReference;
        readonly string instanceId;
        InstanceStatus status = InstanceStatus.Active;
        Process process;
        DateTime queuedTime = DateTime.UtcNow;
        DateTime? startTime;
        DateTime? endTime;
        DateTime lastActivity;
        bool terminated;
        bool inactive;

        public ScheduleInstance(Schedule schedule, SessionReference sessionReference, string instanceId)
        {
            this.schedule = schedule;
            this.sessionReference = sessionReference;
            // A null or empty id gets a new GUID, so every run has its own file names.
            this.instanceId = string.IsNullOrEmpty(instanceId) ? Guid.NewGuid().ToString() : instanceId;
        }

        public Schedule Schedule { get { return this.schedule; } }
        public string ScheduleName { get { return this.schedule.Name; } }
        public string InstanceId { get { return this.instanceId; } }
        public InstanceStatus Status { get { return this.status; } }
        public Process Process { get { return this.process; } }
        public int ExitCode { get; private set; }

        /// <summary>
        /// Time since the run started (or was queued, while it waits).
        /// </summary>
        public TimeSpan Duration
        {
            // For example, queued at 10:00, started at 10:05 and ended at 10:20 gives 15 minutes.
            get { return (this.endTime ?? DateTime.UtcNow) - (this.startTime ?? this.queuedTime); }
        }

        string LogFile(OutputLogPart part)
        {
            return OutputLogReferenceProvider.GetOutputLogFile(this.ScheduleName, this.instanceId, part).FullName;
        }

        /// <summary>
        /// Starts Quick Fields unattended on the session: -ci culture, -u [password cipher] -e, the output log (-o),
        /// summary, error and results files, then the session file.
        /// </summary>
        public void Start(string executablePath)
        {
            this.startTime = DateTime.UtcNow;
            this.lastActivity = DateTime.UtcNow;
            // Both folders must exist before the process writes to them; CreateDirectory leaves
            // existing folders as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile(OutputLogPart.Complete)));
            string resultsFile = ResultsProvider.GetResultsFile(this.ScheduleName, this.instanceId).FullName;
            Directory.CreateDirectory(Path.GetDirectoryName(resultsFile));

            StringBuilder arguments = new StringBuilder();
            arguments.AppendFormat("-ci \"{0}\" ", AgentApplication.Instance.CultureName);
            // With a password, its cipher follows -u, then -e. Without one, -u stands alone. The
            // session file always comes last.
            if (this.sessionReference.SessionPassword != null)
            {
                arguments.AppendFormat("-u \"{0}\" -e ", this.sessionReference.SessionPassword.Cipher);
            }
            else
            {
                arguments.Append("-u ");
            }
            arguments.AppendFormat("-o \"{0}\" ", LogFile(OutputLogPart.Complete));
            arguments.AppendFormat("-summaryFile \"{0}\" ", LogFile(OutputLogPart.Summary));
            arguments.AppendFormat("-errorFile \"{0}\" ", LogFile(OutputLogPart.Error));
            arguments.AppendFormat("-os \"{0}\" ", resultsFile);
            arguments.AppendFormat("\"{0}\"", this.sessionReference.SessionFilePath);

            AgentLogger.WriteInformation(Resources.StartingSchedule, this.ScheduleName, this.instanceId);
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(executablePath, arguments.ToString());
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.WorkingDirectory = AppInfo.ProgramDirectory;
                this.process = Process.Start(startInfo);
                AgentLogger.WriteInformation(Resources.StartedSchedule, this.ScheduleName, this.instanceId);
            }
            catch (Exception ex)
            {
                // The program could not be started (e.g. QuickFields.exe is missing): the run fails.
                AgentLogger.WriteException(ex);
                this.process = null;
                this.status = InstanceStatus.Failed;
                // With no process, Refresh does nothing and the status stays Failed. The error
                // part records the reason, so the run shows HasError.
                File.WriteAllText(LogFile(OutputLogPart.Error), ex.Message + Environment.NewLine);
            }
        }

        /// <summary>
        /// Updates the status from the process; a run whose log has not grown for <paramref name="inactivityTimer"/>
        /// is killed as inactive.
        /// </summary>
        public void Refresh(TimeSpan inactivityTimer)
        {
            if (this.process == null)
            {
                return;
            }
            if (this.process.HasExited)
            {
                this.ExitCode = this.process.ExitCode;
                // Once the process has exited, a run the agent ended counts as Failed even with
                // exit code 0. This replaces the Cancelled that Stop set.
                this.status = this.ExitCode == 0 && !this.terminated ? InstanceStatus.Succeeded : InstanceStatus.Failed;
                return;
            }
            FileInfo log = new FileInfo(LogFile(OutputLogPart.Complete));
            // lastActivity only moves forward, starting at Start. A log that never appears counts
            // as no activity since the start.
            if (log.Exists && log.LastWriteTimeUtc > this.lastActivity)
            {
                this.lastActivity = log.LastWriteTimeUtc;
            }
            // A zero or negative timer turns the check off. For example, with 60 minutes and a
            // last write at 10:00, the run is killed after 11:00.
            if (inactivityTimer > TimeSpan.Zero && DateTime.UtcNow - this.lastActivity > inactivityTimer)
            {
                AgentLogger.WriteWarning(Resources.SessionInactive, this.ScheduleName, this.instanceId);
                this.inactive = true;
                this.Stop();
            }
        }

        /// <summary>
        /// Kills the running process (terminate from the console, or inactivity).
        /// </summary>
        public void Stop()
        {
            // The flags are set before the kill, so Cleanup records a termination even if the
            // process ends by itself meanwhile. Kill on a process that has just exited throws
            // InvalidOperationException, which is ignored.
            this.terminated = true;
            this.status = InstanceStatus.Cancelled;
            try
            {
                if (this.process != null && !this.process.HasExited)
                {
                    AgentLogger.WriteInformation(Resources.SessionTerminateAttempt, this.ScheduleName, this.instanceId);
                    this.process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// After the run: writes the monitor part ("Terminated:[killed]" when the agent ended it) and the
        /// schedule's last-run data.
        /// </summary>
        public void Cleanup()
        {
            this.endTime = DateTime.UtcNow;
            if (this.process != null && this.process.HasExited)
            {
                this.ExitCode = this.process.ExitCode;
                // Only a run still Active takes its status from the exit code; Failed or Cancelled
                // stay.
                if (this.status == InstanceStatus.Active)
                {
                    this.status = this.ExitCode == 0 ? InstanceStatus.Succeeded : InstanceStatus.Failed;
                }
            }
            // "Terminated:True" means killed from the console, "Terminated:False" means inactive.
            // Otherwise the exit code is written, for example "Finished:0".
            string monitor = this.terminated
                ? string.Format("Terminated:{0}", !this.inactive)
                : string.Format("Finished:{0}", this.ExitCode);
            File.WriteAllText(LogFile(OutputLogPart.Monitor), monitor + Environment.NewLine);

            LastRunData lastRun = new LastRunData();
            lastRun.InstanceId = this.instanceId;
            lastRun.ExitCode = this.ExitCode;
            if (this.terminated)
            {
                lastRun.StatusCode = this.inactive ? LastRunStatusCode.Inactive : LastRunStatusCode.Killed;
            }
            else
            {
                lastRun.StatusCode = this.status == InstanceStatus.Succeeded ? LastRunStatusCode.Success : LastRunStatusCode.Error;
            }
            LastRunProvider.SaveLastRun(this.ScheduleName, lastRun);
            if (this.process != null)
            {
                // Disposed last, since ExitCode and HasExited are read above.
                this.process.Dispose();
            }
        }
    }
}
