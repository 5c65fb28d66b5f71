/*
 * Starts the application and chooses a path from the parsed command line: license deactivation, an
 * agent license check that only sets the exit code, or running an application object either
 * unattended or behind the hidden client window. The interactive path cancels when another
 * instance's client window exists, when the named mutex already exists, or when the process count
 * exceeds the licensed number. It also shows an error instead of running when a window of class
 * QFContainerClass is found. Errors pass through WriteErrorMessage, which writes them to files and
 * the event log, or to the agent error logger while an application runs with an error file named.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.Properties;
using System.Runtime.CompilerServices;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Entry point class
    /// </summary>
    static class Program
    {

        #region Fields: Private

        /// <summary>
        /// Set once in Main. HandleAgentActivate and WriteErrorMessage read it, so they depend on
        /// Main having parsed the command line.
        /// </summary>
        private static CommandLineArgs commandLineArgs;

        #endregion

        #region Main

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SetShutdownPriority();
            AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
            // Makes relative paths used later resolve against the executable's folder instead of
            // the folder the process was started from.
            Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                // Collects every reason to cancel the interactive launch. Each check ORs into it,
                // so once it is set it stays set.
                bool isLaunchingCancelled = false;
                // Declared outside the inner try so that its finally disposes the mutex on every
                // path, including the early returns and exceptions.
                Mutex processCountMutex = null;
                try
				{
                    // Parses the command line args
                    commandLineArgs = new CommandLineParser().ParseCommandLine();

                    // Deactivation writes any failure through WriteErrorMessage (a null result
                    // writes nothing) and ends Main without starting anything. This return, like
                    // the agent one, skips AgentErrorLogger.CloseLog.
                    if (commandLineArgs.DeactivateLicense)
                    {
                        Exception exception = QFLicenseManager.DeactivateLicense();

                        WriteErrorMessage(null, exception);
                        return;
                    }

                    if (commandLineArgs.AgentActivate)
                    {
                        // The agent check reports only through the exit code, the error file and
                        // the event log.
                        HandleAgentActivate();
                        return;
                    }

                    // Unattended processing and scheduled storing skip the client window, the
                    // mutex and the process-count check.
                    if (commandLineArgs.UnattendedProcessing ||
                        commandLineArgs.ScheduledStoring)
                    {
                        QFApplicationBase app = null;

                        // Registered before Create, so the closure sees app as null until Create
                        // returns, and errors raised before then take the file path in
                        // WriteErrorMessage. A missing exception is replaced by one built from the
                        // message text.
                        BaseProject.ShowError +=
                            (source, errorArgs) =>
                            {
                                if (errorArgs.Exception == null)
                                    errorArgs.Exception =
                                        new Exception(errorArgs.Message);
                                WriteErrorMessage(app, errorArgs.Exception);
                            };

                        // A license failure is recorded, but the run still goes ahead.
                        Exception exception = QFLicenseManager.ValidateLicense();
                        if (exception != null)
                            WriteErrorMessage(null, exception);

                        app = QFApplicationBase.Create(commandLineArgs);
                        if (app != null)
                            app.Run();
                    }
                    else
                    {
                        using (QFClientWindow clientWindow = new QFClientWindow())
                        {
                            // True when a window with this client window's caption already exists;
                            // that window has then been sent an activate message and the first
                            // command-line argument, and this launch cancels.
                            isLaunchingCancelled |=
                                clientWindow.TestForOtherWindow(true);

                            if (!isLaunchingCancelled)
                            {
                                bool createdNew;

                                // Requests initial ownership of the named mutex. createdNew is
                                // false when another process already created it, which also
                                // cancels the launch. The mutex is only created when no other
                                // window was found.
                                processCountMutex =
                                    new Mutex(
                                        true,
                                        "QuickFields8{BB96D22F-01FB-465a-A42B-C2E45B577662}",
                                        out createdNew);

                                isLaunchingCancelled |= !createdNew;
                            }

                            // Validated even when the launch is already cancelled, so a license
                            // failure is still written.
                            Exception exception = QFLicenseManager.ValidateLicense();
                            if (exception != null)
                                WriteErrorMessage(null, exception);

                            // Returns the flag unchanged when the launch is already cancelled;
                            // otherwise it may cancel and show the limit error.
                            isLaunchingCancelled |=
                                CheckProcessCountLimit(isLaunchingCancelled, false);

                            if (!isLaunchingCancelled)
                            {
                                clientWindow.Show();

                                QFApplicationBase app =
                                    QFApplicationBase.Create(commandLineArgs);
                                
                                // Activate messages from other instances are acted on only from
                                // this point, once the application object exists.
                                clientWindow.CheckForActivates = true;

                                // Registered after Create, so only errors raised through ShowError
                                // from now on reach WriteErrorMessage with this app.
                                BaseProject.ShowError +=
                                    (source, errorArgs) =>
                                    {
                                        if (errorArgs.Exception == null)
                                            errorArgs.Exception =
                                                new Exception(
                                                    errorArgs.Message);
                                        WriteErrorMessage(
                                            app, errorArgs.Exception);
                                    };

                                // When the QFContainerClass window exists, the application object
                                // is created but never run. The message appears in a box, or is
                                // written as an error when the app is silent.
                                if (QF7IsRunning() && (app != null))
                                {
                                    if (!app.IsSilent)
                                        BPManager.ShowErrorBox(Errors.OldQFRunning);
                                    else
                                        WriteErrorMessage(app,
                                            new Exception(Errors.OldQFRunning));
                                }
                                else
                                {
                                    // Release the mutex so new instances can be created
                                    // It will be disposed of in later during the finally block
                                    ((IDisposable)processCountMutex)?.Dispose();
                                    processCountMutex = null;

                                    if (app != null)
                                        app.Run();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    ((IDisposable)processCountMutex)?.Dispose();
                    processCountMutex = null;
                }
            }
            catch (Exception ex)
            {
                // Anything thrown on the launch paths, including by the mutex or the client
                // window, is written without an application, so it goes to the error file.
                WriteErrorMessage(null, ex);
            }
            AgentErrorLogger.CloseLog();
        }
        #endregion
        #region Private

        /// <summary>
        /// Reports the license state for the agent through Environment.ExitCode. A failed
        /// validation gives -2, with details also written to the named error file and to the event
        /// log, each step ignoring its own failure. A license without the agent feature gives -1.
        /// Otherwise the code comes from the stored license state.
        /// </summary>
        private static void HandleAgentActivate()
        {
            Exception exception = QFLicenseManager.ValidateLicense();

            if (exception != null)
            {
                if (commandLineArgs.ErrorFile != null)
                {
                    StringBuilder errorMessage = new StringBuilder();

                    errorMessage.AppendLine(exception.Message);
                    errorMessage.AppendLine("DETAILS----->");
                    errorMessage.Append(exception.ToString());

                    try
                    {
                        File.WriteAllText(commandLineArgs.ErrorFile,
                                          errorMessage.ToString());
                    }
                    catch
                    {
                    }
                }

                try
                {
                    System.Diagnostics.EventLog.WriteEntry(
                        "Quick Fields Agent", exception.ToString());
                }
                catch
                {
                }

                Environment.ExitCode = -2;
            }
            else if (!QFLicenseManager.HasFeature("Quick Fields Agent"))
            {
                Environment.ExitCode = -1;
            }
            else
            {
                QFLicenseInformation licenseInfo = QFLicenseManager.GetLicenseStateFromConfiguration();
                int exitCode = 0;
                switch (licenseInfo.LicenseState)
                {
                    case QFLicenseState.InvalidLicenseAndNoSuccessfulInspectionOccurredWithinTheLastSyncGracePeriod:
                        {
                            exitCode = -3;
                            break;
                        }
                    case QFLicenseState.InvalidLicenseAndSuccessfulInspectionOccurredWithinTheLastSyncGracePeriod:
                        {
                            exitCode = -4;
                            break;
                        }
                    case QFLicenseState.InspectionIsOverdue:
                        {
                            exitCode = -5;
                            break;
                        }
                    case QFLicenseState.InspectionIsOverdueAndWithinTheDaysOfGrace:
                        {
                            // A positive value counts the grace days left, including the current
                            // one: with 30 days of grace and 28 days in, the exit code is 3.
                            exitCode = licenseInfo.TotalDaysOfGrace - licenseInfo.DaysIntoGrace + 1;
                            break;
                        }
                    case QFLicenseState.BuildExpiredAndWithinTheDaysOfGrace:
                        {
                            exitCode = -7;
                            break;
                        }
                    //The cases below can safely exit with a code of 0 to indicate no problems found. The others use
                    //exit codes there are specifically defined for the Quick Fields Agent
                    case QFLicenseState.DaysUsedNonconsecutive:
                    case QFLicenseState.ValidLicense:
                    // Any state not listed, like the valid ones, leaves the exit code at 0.
                    default:
                        break;
                }

                Environment.ExitCode = exitCode;
            }
        }
        /// <summary>
        /// Level 1023 (0x3FF) is the top of the application range, so Windows shuts this process
        /// down before applications with lower levels; 0 passes no flags. Any exception from the
        /// call is ignored.
        /// </summary>
        private static void SetShutdownPriority()
        {
            try
            {
                WinAPI.SetProcessShutdownParameters(1023, 0);
            }
            catch
            { }
        }
        /// <summary>
        /// True when any top-level window has the class name QFContainerClass; the window title is
        /// not checked.
        /// </summary>
        private static bool QF7IsRunning()
        {
            if (WinAPI.FindWindow("QFContainerClass", null) != IntPtr.Zero)
                return true;

            return false;
        }
        #endregion
        #region Check Process Count Limit

        /// <summary>
        /// Returns cancelLaunch unchanged when it is already true, and returns false without
        /// counting when unattended or when the license has the agent feature. Otherwise the limit
        /// is 1, or with the Terminal Server feature it is license.Databases, or int.MaxValue when
        /// that has no value. Example: a limit of 3 with 4 running processes named after the entry
        /// assembly cancels the launch.
        /// </summary>
        private static bool CheckProcessCountLimit(bool cancelLaunch, bool unattended)
        {
            if (!cancelLaunch)
            {
                // If the number of Quick Fields Windows is greater than the number of
                // instances licensed, such as only once instance is licensed but there
                // are already more than on Quick Fields Window, we will cancel launch.
                IApplicationLicense license = LicenseManager.License;

                // Skip this process on an unattended session.
                if (unattended || (license != null && license.Features.Contains("Quick Fields Agent")))
                    return false;

                uint hostInstancesLicensed = 1;

                bool isTestingLicenseRestrictions = false;

                if (license != null && license.Features.Contains("Terminal Server"))
                    hostInstancesLicensed =
                        (uint)(license.Databases != null ? license.Databases.Value : int.MaxValue);

                if (isTestingLicenseRestrictions ||
                    LicenseManager.GetProcessCount(
                    Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location))
                    > hostInstancesLicensed)
                {
                    cancelLaunch = true;
                    // The message is built from ErrorType.Security and code 900, formatted with
                    // the limit. It goes to BaseProject.ShowErrorMessage and, for attended
                    // launches, also to a message box.
                    Exception exp = new InvalidOperationException(ER.FormatErrorMessage(
                        (int)ER.ErrorType.Security, ER.TooManyProcesses,
                        hostInstancesLicensed));
                    BaseProject.ShowErrorMessage(exp, true);
                    if (!unattended)
                        RtlMessageBox.ShowError(
                             null, exp.Message, "Obnevio Quick Fields");
                }
            }
            return cancelLaunch;
        }
        #endregion

        private static void CurrentDomain_AssemblyLoad(object sender,
            AssemblyLoadEventArgs args)
        {
        }
        #region SetCulture
        private static void SetCulture()
        {
        }
        #endregion
        /// <summary>
        /// Returns at once on a null error. With no application, a splash screen showing, the app
        /// not running, or a session dialog open, the error goes to a new file and to the event
        /// log. Otherwise it goes to the agent error logger only when an error file was named on
        /// the command line, and in other cases nothing is written.
        /// </summary>
        private static void WriteErrorMessage(BPApplication app, Exception error)
        {
            if (error == null)
                return;

            // We will use Common App Data Errors folder on ALL operating systems.
            string errorFolderName = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData),
                @"Obnevio/Quick Fields/Errors/");

            if ((app == null) || app.SplashScreenShowing || !app.IsRunning ||
                QFManager.Instance.CurrentSessionDialog != null)
            {
                bool stageTwoException = false;

                try
                {
                    if (!Directory.Exists(errorFolderName))
                        Directory.CreateDirectory(errorFolderName);

                    // Named by DateTime.Now.Ticks, so errors written at different moments get
                    // separate files.
                    string fileName = string.Format(
                        "{0}{1}.Txt", errorFolderName, DateTime.Now.Ticks);

                    StringBuilder sb = new StringBuilder();

                    sb.AppendLine(error.Message);
                    sb.AppendLine();
                    sb.AppendLine(error.StackTrace);

                    // Appends each inner exception in full with its own stack trace, outermost
                    // first.
                    for (Exception ex = error.InnerException;
                         ex != null;
                         ex = ex.InnerException)
                    {
                        sb.AppendLine();
                        sb.AppendLine(ex.ToString());
                    }

                    System.IO.File.WriteAllText(fileName, sb.ToString());
                    // Marks the file as written, so a later failure writing the event log does not
                    // trigger the fallback file.
                    stageTwoException = true;

                    System.Diagnostics.EventLog.WriteEntry("Quick Fields", sb.ToString(), System.Diagnostics.EventLogEntryType.Error);
                }
                catch (Exception ex)
                {
                    // Runs only when the main file could not be written. The original error and
                    // the failure are written to QFErrors.txt in the temp folder, replacing any
                    // earlier copy; an exception here leaves WriteErrorMessage.
                    if (!stageTwoException)
                    {
                        string fileName = Path.Combine(Path.GetTempPath(), "QFErrors.txt");

                        File.WriteAllText(fileName, error.ToString());
                        File.AppendAllText(fileName, ex.ToString());
                    }
                }
            }
            else if (app != null && !String.IsNullOrEmpty(commandLineArgs.ErrorFile) && error != null)
            {
                AgentErrorLogger.WriteError(error);
            }
        }
    }
}
