/*
 * Validates a session by launching the QuickFields executable with command-line switches and
 * blocking until that process exits. Initialize must run before Start because Start passes the
 * result file path as the -avl switch. Status moves from NotStarted to Running once the process
 * starts, then to Finished when it exits. It becomes Canceled when Stop is called while the
 * process is still alive. Because Start waits on the process, Stop is only useful from another
 * thread. Stop, Close and Dispose kill the process if it is still running and dispose it, logging
 * any error instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Services;

namespace Obnevio.QuickFields.Agent.Runtime
{
    public class SessionValidator : IDisposable, IAsyncOperationExecutor
    {
        AsyncOperationStatus status;
        int progress;
        int totalProgress;
        string transferId;
        SessionReference reference;
        Exception operationError;
        string resultFile;
        Process validationProcess;
        Dictionary<int, string> longErrors = new Dictionary<int, string>();

        /// <summary>
        /// A progress value of -1 stays in place unless a caller sets one, because nothing in this
        /// class updates progress.
        /// </summary>
        public SessionValidator(SessionReference reference)
        {
            this.reference = reference;
            this.status = AsyncOperationStatus.NotStarted;
            this.progress = -1;
            this.totalProgress = -1;
        }
        public AsyncOperationStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
        public string Code
        {
            get
            {
                return (".svx");
            }
        }
        public string TransferId
        {
            get
            {
                return (transferId);
            }
            set
            {
                transferId = value;
            }
        }
        public int Progress
        {
            get
            {
                return (progress);
            }
            set
            {
                progress = value;
            }
        }
        public Exception OperationError
        {
            get
            {
                return (operationError);
            }
        }
        public int TotalProgress
        {
            get
            {
                return (totalProgress);
            }
            set
            {
                totalProgress = value;
            }
        }
        /// <summary>
        /// Refresh updates the cached process state before HasExited is read. Kill runs only for a
        /// live process, and errors are logged rather than rethrown.
        /// </summary>
        public void Close()
        {
            try
            {
                if (validationProcess != null)
                {
                    validationProcess.Refresh();

                    if (!validationProcess.HasExited)
                    {
                        validationProcess.Kill();
                    }

                    validationProcess.Dispose();
                }
            }
            catch (Exception exception)
            {
                AgentLogger.WriteDiagnosticError(exception);
            }
        }
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// The service provider argument is not used. Only the result file and transfer id are
        /// stored.
        /// </summary>
        public void Initialize(string transferId, string resultFile, IServiceProvider provider)
        {
            this.resultFile = resultFile;
            this.transferId = transferId;
        }
        /// <summary>
        /// Builds one argument string of the form -key "value" for each key with a value and a bare
        /// -key for each key without one, then adds the quoted session file path. For example, with
        /// no password the string contains bare -u and -av switches and -avl "result path".
        /// </summary>
        public void Start()
        {
            try
            {

                ProcessStartInfo procStartInfo = new ProcessStartInfo(AgentApplication.Instance.QuickFieldsFilePath);
                Dictionary<string, string> arguements = new Dictionary<string, string>();
                arguements["ci"] = AgentApplication.Instance.CultureName;
                arguements["u"] = string.Empty;
                arguements["av"] = string.Empty;
                arguements["avl"] = this.resultFile;

                // With a password, the decrypted session password is wrapped in
                // Obnevio.SecureString, its Cipher replaces the empty -u value, and -e is added as
                // a bare switch.
                if (this.reference.SessionPassword != null)
                {
                    Obnevio.SecureString ss = new Obnevio.SecureString(this.reference.SessionPassword.Decrypt(), false, "{00000000-0000-0000-0000-000000000000}");
                    arguements["u"] = ss.Cipher;
                    arguements["e"] = string.Empty;
                }
                StringBuilder cmdBuilder = new StringBuilder();
                foreach (string arg in arguements.Keys)
                {
                    string t = arguements[arg];
                    if (string.IsNullOrEmpty(t))
                    {
                        cmdBuilder.AppendFormat("-{0} ", arg);
                    }
                    else
                    {
                        cmdBuilder.AppendFormat("-{0} \"{1}\" ", arg, t);
                    }
                }
                cmdBuilder.AppendFormat("\"{0}\"", this.reference.SessionFilePath);
                procStartInfo.CreateNoWindow = true;
                procStartInfo.Arguments = cmdBuilder.ToString();
                this.validationProcess = new Process();
                this.validationProcess.StartInfo = procStartInfo;
                this.validationProcess.Start();
                this.status = AsyncOperationStatus.Running;
                // This blocks the calling thread until the validation process exits or is killed
                // by Stop or Close on another thread.
                this.validationProcess.WaitForExit();
                // If Stop already set the status to Canceled, that status is kept rather than
                // being overwritten with Finished.
                if (this.status == AsyncOperationStatus.Running)
                {
                    this.status = AsyncOperationStatus.Finished;
                }
            }
            catch (Exception exception)
            {
                // A failure after the process started is stored as a ServiceFault in
                // OperationError. A failure before it started is only logged, and the status stays
                // NotStarted.
                if (this.status == AsyncOperationStatus.Running)
                {
                    this.operationError = ServiceFault.Generate(ServiceFaultCode.GenericServiceError, string.Empty, exception);
                }
                else
                {
                    AgentLogger.WriteDiagnosticError(exception);
                }
            }

        }

        /// <summary>
        /// Records Finished if the process has already exited and Canceled if it is still running,
        /// then kills it through Close. If no process was started, the status is left unchanged.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (validationProcess != null)
                {
                    validationProcess.Refresh();

                    if (validationProcess.HasExited)
                    {
                        this.status = AsyncOperationStatus.Finished;
                    }
                    else
                    {
                        this.status = AsyncOperationStatus.Canceled;
                    }
                }
            }
            catch (Exception exception)
            {
                AgentLogger.WriteDiagnosticError(exception);
            }

            Close();
        }
    }
}
