/*
 * Base class for a COM add-in loaded by an Office host. OnConnection starts the shared App with a
 * caption_version tag. Only if the subclass's PreConditionCheck passes does it initialise logging
 * and run StartAddIn. StartAddIn launches the monitor executable when its mutex cannot be opened,
 * adjusts the thread cultures, then calls Startup followed by StartupComplete. OnDisconnection
 * runs Shutdown and ShutdownComplete while the started flag is set, then exits the App. Process
 * turns a web-access URL into an artifact on the App's FakeForm thread and opens it in silent mode
 * through the subclass's saver proxy.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using Extensibility;

using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Operation.Utility;

namespace Obnevio.OfficePlugin.Operation.ComponentModel
{
    /// <summary>
    /// Exposes no class interface to COM, only the implemented IDTExtensibility2 and
    /// IWebAccessUrlProcessor, under a fixed GUID.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("392DD1C3-5A3F-3BD6-8CF3-89F6BF94743E")]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public abstract class IDTExtensibility2Base : IDTExtensibility2, IWebAccessUrlProcessor
    {
        /// <summary>
        /// Named mutex whose existence StartAddIn takes as a sign that the monitor process is
        /// running; when it cannot be opened, the monitor executable is launched.
        /// </summary>
        private const string MonitorMutexName = "LfOfficeMonitor";

        /// <summary>
        /// StopAddIn does nothing while this is false.
        /// </summary>
        private bool started = false;
        private object applicationObject = null;
        private object addInInstance = null;

        public delegate string ProcessItem(string url);
        /// <summary>
        /// Points at Process, so the method can be re-run on the FakeForm thread through
        /// Control.Invoke.
        /// </summary>
        public ProcessItem mydelegate;

        /// <summary>
        /// Hooks run in this order: PreConditionCheck on connection, Startup then StartupComplete
        /// on load, Shutdown then ShutdownComplete on unload.
        /// </summary>
        protected abstract bool PreConditionCheck();
        protected abstract void Startup(object application, object addInInst);
        protected abstract void StartupComplete();
        protected abstract void Shutdown();
        protected abstract void ShutdownComplete();

        /// <summary>
        /// May return null, in which case Process returns null without opening anything.
        /// </summary>
        protected abstract ISaverProxy GetSaverProxy();

        protected bool StartedInUI
        {
            get { return this.started; }
        }

        protected virtual string ApplicationCaption
        {
            get { return "Unknown"; }
        }

        protected virtual string ApplicationVersion
        {
            get { return "Unknown"; }
        }

        public IDTExtensibility2Base()
        {
            mydelegate = new ProcessItem(this.Process);
        }

        private void StartAddIn(object application, object addInInst, string applicationName)
        {
            try
            {
                Mutex glabalMutex;
                try
                {
                    // Check whether the monitor is running.
                    glabalMutex = Mutex.OpenExisting(MonitorMutexName, MutexRights.Modify | MutexRights.Synchronize);
                    // Only the mutex's existence matters, so the handle is released at once.
                    glabalMutex.Dispose();
                }
                catch (Exception)
                {
                    try
                    {
                        // Launches the monitor from the folder that holds this assembly; a failed
                        // launch is ignored and loading continues.
                        string dir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        System.Diagnostics.Process.Start(System.IO.Path.Combine(dir, "Obnevio.OfficeMonitor.exe"));
                    }
                    catch
                    {
                    }
                }

                Thread currentThread = Thread.CurrentThread;
                bool fromSDK = false;
                // The thread cultures are replaced only when fromSDK comes back true.
                string pluginCulture = OperationUtil.GetPluginCulture(ref fromSDK);
                if (fromSDK)
                {
                    CultureInfo ci = new CultureInfo(pluginCulture);

                    // The current date and number formats are kept, so only UI text follows the
                    // plugin culture: a plugin culture of de-DE on an en-US system gives German UI
                    // text with US dates and numbers.
                    ci.DateTimeFormat = currentThread.CurrentCulture.DateTimeFormat;

                    ci.NumberFormat = currentThread.CurrentCulture.NumberFormat;

                    currentThread.CurrentCulture = ci;
                    currentThread.CurrentUICulture = ci;
                }
            }
            catch (Exception ex)
            {
                // Monitor and culture failures are only traced; the add-in still starts in the
                // block below.
                EventLogger.TraceDebug(ex);
            }

            try
            {
                // Set before Startup runs, so a Startup that throws still leads to Shutdown being
                // called on disconnection.
                this.started = true;
                this.applicationObject = application;
                this.addInInstance = addInInst;

                EventLogger.LogInformation("Start to load Obnevio Office Integration for '{0} {1}'.",
                    this.ApplicationCaption, this.ApplicationVersion);

                this.Startup(this.applicationObject, this.addInInstance);
                this.StartupComplete();

                EventLogger.LogInformation("Obnevio Office Integration for '{0} {1}' is loaded.",
                                this.ApplicationCaption, this.ApplicationVersion);
            }
            catch (Exception ex)
            {
                EventLogger.TraceDebug(ex);
            }
        }

        private void StopAddIn()
        {
            if (this.started)
            {
                try
                {
                    EventLogger.LogInformation("Start to unload Obnevio Office Integration for '{0} {1}'.",
                                    this.ApplicationCaption, this.ApplicationVersion);

                    this.Shutdown();
                    this.ShutdownComplete();

                    EventLogger.LogInformation("Obnevio Office Integration for '{0} {1}' is unloaded.",
                            this.ApplicationCaption, this.ApplicationVersion);

                    // Cleared only after both hooks return, so a Shutdown that throws leaves the
                    // flag set.
                    this.started = false;
                }
                catch (Exception ex)
                {
                    EventLogger.TraceDebug(ex);
                }
            }
        }

        void IDTExtensibility2.OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                // With the default captions this gives "Unknown_Unknown".
                string appInfo = string.Format("{0}_{1}", this.ApplicationCaption, this.ApplicationVersion);
                App.Instance.Start(appInfo);

                // When the check fails, nothing else runs, started stays false and disconnection
                // skips the shutdown hooks; any exception here is swallowed, so the host never
                // sees a failed connection.
                if (this.PreConditionCheck())
                {
                    EventLogger.Initialize();
                    this.StartAddIn(application, addInInst, appInfo);
                }
            }
            catch (Exception)
            {
            }
        }

        void IDTExtensibility2.OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                this.StopAddIn();
            }
            catch
            {
            }

            // Runs even when StopAddIn throws; an exception from Exit itself is not caught here.
            App.Instance.Exit();
        }

        /// <summary>
        /// Empty handlers required by the interface; this base does no work at these events.
        /// </summary>
        void IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        void IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
        }

        void IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
        }

        public string Process(string url)
        {
            // Off the FakeForm's thread, the call re-enters this method synchronously on that
            // thread, and the caller always gets an empty string back.
            if (App.Instance.FakeForm.InvokeRequired)
            {
                string message = App.Instance.FakeForm.Invoke(this.mydelegate, url) as string;

                ISaverProxy proxy = this.GetSaverProxy();
                // A null or empty result, such as the null returned for an unparsable URL, makes
                // an existing proxy try to close the host application.
                if (proxy != null && string.IsNullOrEmpty(message))
                {
                    proxy.TryCloseApplication();
                }
                return string.Empty;
            }

            // A null parse result ends processing with null, before any proxy call.
            WebServiceArguments webAccessUrlArgument = WebServiceArguments.ProcessUrl(url);
            if (webAccessUrlArgument == null)
            {
                return null;
            }

            ISaverProxy saverProxy = this.GetSaverProxy();
            if (saverProxy == null)
            {
                return null;
            }

            try
            {
                // Silent mode brackets the whole open; the finally block leaves it even when the
                // factory or OpenDocument throws.
                saverProxy.EnterSilentMode();

                string supportedFilter = saverProxy.GetSupportedFilter();

                // Brings the host's main window forward and wraps its handle as the owner passed
                // to the artifact factory.
                IntPtr mainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                SystemMethod.ShowWindowAsync(mainWindowHandle, 3);
                SystemMethod.SetForegroundWindow(mainWindowHandle);
                SystemMethod.OPWindowOwner wnd = new SystemMethod.OPWindowOwner(mainWindowHandle);

                string artifact = OPArtifactFactory.FromURL(wnd, webAccessUrlArgument, supportedFilter);
                return saverProxy.OpenDocument(artifact, true);
            }
            finally
            {
                saverProxy.LeaveSilentMode();
            }
        }
    }
}
