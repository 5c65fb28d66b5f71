using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using LFSystem = Obnevio.OfficePlugin.Base.Utility.SystemMethod;
using LFEventLog = Obnevio.OfficePlugin.Base.Utility.EventLogger;
using Regex = System.Text.RegularExpressions.Regex;
using System.IO;
using LfLongFileAPI = Obnevio.OfficePlugin.Base.LongFile;
using LfLongPathAPI = Obnevio.OfficePlugin.Base.LongPath;
using DPath = System.IO.Path;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.WebAccess.Monitor;
using LfCommunication = Obnevio.OfficePlugin.Connector;

namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// A base class for document saver operations.
    /// </summary>
    public abstract class SellaDexBase : ISellaDexBridge
    {
        #region IDTExtensibility2 Members
        /// <summary>
        /// Runs once when the host loads the add-in. The communication app is started before the
        /// precondition check, so it runs even when the check fails, and OnDisconnection always
        /// calls Exit on it.
        /// </summary>
        public void OnConnection(object application)
        {
            // The OR keeps any protocols already enabled and adds TLS 1.2 for outgoing web
            // requests of this process.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            // initialize the application
            string mutexName = string.Format("{0}_{1}", this.ApplicationCaption, this.ApplicationVersion);
            // The name is caption and version joined by an underscore; with the default properties
            // it is "Unknown_Unknown".
            LfCommunication.App.Instance.Start(mutexName);

            // Perform pre-condition checks.
            if (!PreConditionCheck())
            {
                // Leaving here skips logger setup and StartAddIn, so StartedInUI stays false and
                // StopAddIn later does nothing.
                return;
            }

            // init Event Logger
            LFEventLog.Initialize();

            StartAddIn(application, mutexName);
        }

        /// <summary>
        /// Shutdown errors are swallowed so that Exit on the communication app always runs.
        /// </summary>
        public void OnDisconnection()
        {
            try
            {
                StopAddIn();
            }
            catch { /* Don't crash here */ }

            LfCommunication.App.Instance.Exit();
        }

        public void OnAddInsUpdate()
        {
        }

        public void OnStartupComplete()
        {
        }

        public void OnBeginShutdown()
           
        {
        }
        #endregion

        #region Extensions
        private object _applicationObject = null;

        /// <summary>
        /// Mutex for the monitor process
        /// </summary>
        private const string MonitorMutexName = "LfOfficeMonitor";

        /// <summary>
        /// Started by the host application?
        /// </summary>
        protected bool StartedInUI { get; private set; }

        /// <summary>
        /// Retrieve current ribbon.
        /// </summary>
        /// <returns>The current ribbon.</returns>
        /// <remarks>
        /// The customized ribbon can be called by host application.
        /// </remarks>
        public abstract ISellaDexRibbon GetRibbons();

        /// <summary>
        /// Establish the custom UI.
        /// </summary>
        /// <param name="RibbonID">RibbonID</param>
        /// <returns></returns>
        /// <remarks>
        /// The customized UI can be called by host application.
        /// This function should call GetResourceText to define the custom UI.
        /// </remarks>
        public abstract string GetCustomUI(string RibbonID);

        /// <summary>
        /// Is called by Microsoft Office when the ribbon is loaded,
        /// </summary>
        /// <param name="ribbon">the object that represents the customized ribbon, must not be null</param>
        /// <remarks>
        /// This usually used to specify the customized item to the object that passed
        /// in by the Office system.
        /// </remarks>
        public abstract void ObnevioRibbon_Load(object ribbon);

        /// <summary>
        /// Perform pre-condition checks.
        /// </summary>
        /// <returns>Should we continue with the startup process?</returns>
        protected abstract bool PreConditionCheck();

        /// <summary>
        /// Application name.
        /// </summary>
        protected virtual string ApplicationCaption { get { return @"Unknown"; } }

        /// <summary>
        /// Application version.
        /// </summary>
        protected virtual string ApplicationVersion { get { return @"Unknown"; } }

        /// <summary>
        /// Startup logic that will be called by host application
        /// </summary>
        /// <param name="application">the host COM application</param>
        protected abstract void Startup(object application);

        /// <summary>
        /// Startup logic that will be called by host application after all the other startup
        /// logic have been called.
        /// </summary>
        protected abstract void StartupComplete();

        /// <summary>
        /// Shutdown logic that will be called by host application
        /// </summary>
        protected abstract void Shutdown();

        /// <summary>
        /// Shutdown logic that will be called by host application after all the other shutdown
        /// logic have been called.
        /// </summary>
        protected abstract void ShutdownComplete();

        /// <summary>
        /// Two separate try blocks: a failure while starting the monitor or setting the culture is
        /// only logged and does not keep Startup from running.
        /// </summary>
        private void StartAddIn(object application, string applicationName)
        {
            try {
                const System.Security.AccessControl.MutexRights MutexRightsAll =
                    System.Security.AccessControl.MutexRights.Modify | System.Security.AccessControl.MutexRights.Synchronize;

                // A failing OpenExisting means no process holds the monitor mutex, so the monitor
                // is started from the folder of this assembly. Any error while starting it is
                // ignored.
                try {
                    // try to open existing mutex, an exception will be thrown if it doesn't exists
                    using (System.Threading.Mutex mutex = System.Threading.Mutex.OpenExisting(MonitorMutexName, MutexRightsAll)) { /* Nothing to do*/ }
                }
                catch (System.Exception) {
                    try {
                        string monitorPath = DPath.Combine(LongPath.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Obnevio.OfficeMonitor.exe");
                        System.Diagnostics.Process.Start(monitorPath);
                    }
                    catch { /* Nothing to do*/ }
                }

                // For localization, one can set the registry 'LanguageISO' via LF.RegistryManager.exe
                Thread currThread = Thread.CurrentThread;
                bool isLocaleSpecific = false;
                // isLocaleSpecific is true only when a LanguageISO value is set; otherwise the
                // thread cultures are left untouched.
                string pluginCulture = OperationUtil.GetPluginCulture(ref isLocaleSpecific);
                if (isLocaleSpecific) {
                    // A name with no matching culture throws here; the outer catch logs it and
                    // both cultures stay as they were.
                    CultureInfo culture = new CultureInfo(pluginCulture);
                    // Keep the old locale date and numeric format
                    culture.DateTimeFormat = currThread.CurrentCulture.DateTimeFormat;
                    culture.NumberFormat = currThread.CurrentCulture.NumberFormat;

                    // Text and resource lookups change, while dates and numbers still format as in
                    // the user's original locale.
                    currThread.CurrentCulture = culture;
                    currThread.CurrentUICulture = culture;
                }
            }
            catch (Exception e) { LFEventLog.TraceDebug(e); }

            // StartedInUI is set before Startup, so StopAddIn runs Shutdown even when Startup
            // threw part way.
            try {
                // Host application is always an COM application
                this.StartedInUI = true;

                // cache the application object.
                this._applicationObject = application;

                LFEventLog.LogInformation("Start to load Obnevio Office Integration for '{0} {1}'.", this.ApplicationCaption, this.ApplicationVersion);

                // Perform the startup logic
                this.Startup(this._applicationObject);

                // Perform post startup logic
                StartupComplete();

                LFEventLog.LogInformation("Obnevio Office Integration for '{0} {1}' is loaded.", this.ApplicationCaption, this.ApplicationVersion);
            } catch (Exception e) { LFEventLog.TraceDebug(e); }
        }

        /// <summary>
        /// Runs the shutdown steps only after StartAddIn reached its second block. StartedInUI is
        /// reset only when both steps succeed, so a failed shutdown is tried again on the next
        /// call.
        /// </summary>
        private void StopAddIn()
        {
            if (this.StartedInUI)
            {
                try
                {
                    LFEventLog.LogInformation("Start to unload Obnevio Office Integration for '{0} {1}'.", this.ApplicationCaption, this.ApplicationVersion);

                    // Perform the shutdown logic
                    this.Shutdown();

                    // Perform post shutdown logic
                    ShutdownComplete();

                    LFEventLog.LogInformation("Obnevio Office Integration for '{0} {1}' is unloaded.", this.ApplicationCaption, this.ApplicationVersion);

                    // Reset the start options
                    this.StartedInUI = false;
                } catch (Exception e) { LFEventLog.TraceDebug(e); }
            }
        }

        /// <summary>
        /// Matches the signature of ProcessWebAccessUrl.
        /// </summary>
        public delegate string ProcessWebAccessUrlDelegate(string url);

        /// <summary>
        /// Returns a status line for a document checked out from the web client, or null when the
        /// doc info cannot be loaded, no saver is available or processing fails. Errors are logged,
        /// never thrown.
        /// </summary>
        public string ProcessWebAccessUrl(string docPath)
        {
            Process proc = Process.GetCurrentProcess();
            string myName = String.Format("Office Plugin {0} - Process [{1}] {2}",
                "ProcessWebAccessUrl", proc.Id, proc.ProcessName);

            // Logs whether the caller runs on a different thread than the one that owns the
            // communication form.
            LFEventLog.LogInformation(string.Format("{0} - {1}: {2}", 
                myName, "InvokeRequired", LfCommunication.App.Instance.FakeForm.InvokeRequired));
 
            ObnevioDocInfo info;
            try {
                // A missing or unreadable doc info for docPath arrives here as an exception.
                info = ObnevioDocInfo.Load(docPath);
            } catch (Exception ex) {
                string msg = myName + " - ObnevioDocInfo not found, " +
                    "document was not checked out from web client. Operation aborted. " +
                    ex.Message;
                Trace.WriteLine(msg);                
                LFEventLog.LogInformation(msg);
                return null;
            }

            ILfDocumentSaver saver = null;
            try {
                saver = this.GetSaverProxy();
                if (saver == null)
                {
                    string msg = myName + " - SaverProxy is null. Operation aborted.";
                    Trace.WriteLine(msg);
                    LFEventLog.LogInformation(msg);
                    return null;
                }

                try
                {
                    // Silent mode is left in the finally block, also on the return with the status
                    // line.
                    saver.EnterSilentMode();
                    saver.GetSupportedFilter();
                    LFSystem.OPWindowOwner wOwner = new LFSystem.OPWindowOwner(proc.MainWindowHandle);

                    // Only whether a checkout comment exists is logged, not its text.
                    string opStatus = string.Format("{0} - OpenDocument [{1}], {2}: {3}, Has checkout comment: {4}",
                        myName, DPath.GetFileName(info.LocalFolderPath), "ReadOnly", info.ReadOnly, !string.IsNullOrWhiteSpace(info.Comment));
                    Trace.WriteLine(opStatus);
                    LFEventLog.LogInformation(opStatus);
                    return opStatus;

                } finally
                {
                    saver.LeaveSilentMode();
                }
            } catch (Exception ex) {
                string msg = string.Format("{0} - Error processing ObnevioDocInfo for entry {1}: {2}",
                    myName, info.EntryId, ex);
                Trace.WriteLine(msg);
                LFEventLog.LogWarning(msg);
                return null;
            }
        }

        protected abstract Obnevio.OfficePlugin.ILfDocumentSaver GetSaverProxy();

        #endregion
    }
}
