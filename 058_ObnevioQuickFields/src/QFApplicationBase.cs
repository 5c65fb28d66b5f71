using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Globalization;
using System.Threading;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Fixes the order of start-up and shutdown steps; derived applications hook in through
    /// OnInitializeApplication and OnShutdownApplication.
    /// </summary>
    public abstract class QFApplicationBase : BPApplication
    {
        private CommandLineArgs commandLineArgs;

        public CommandLineArgs CommandLine
        {
            get { return commandLineArgs;  }
        }

        /// <summary>
        /// Create new instance of the QuickFields engine.
        /// </summary>
        /// <returns>The newly created instance of the engine.</returns>
        public static QFApplicationBase Create()
        {
            QFApplicationBase application;

            application = BPApplication.CreateInstance(typeof(QFApplication), new QFApplicationInfo()) as QFApplication;

            return application;
        }

        /// <summary>
        /// Creates new instance of the QuickFields engine trusting the command line arguments to initialize properly.
        /// </summary>
        /// <param name="args">The command line parameters.</param>
        /// <returns>The newly created instance of the engine.</returns>
        public static QFApplicationBase Create(CommandLineArgs args)
        {
            QFApplicationBase application = null;

            // Scheduled storing and unattended processing both select the unattended engine type;
            // every other run gets the interactive one.
            if (args.ScheduledStoring || args.UnattendedProcessing)
            {
                application = (BPApplication.CreateInstance(typeof(QFApplicationUnattended), new QFApplicationInfo()) as QFApplicationBase);
            }
            else
            {
                application = BPApplication.CreateInstance(typeof(QFApplication), new QFApplicationInfo()) as QFApplication;
            }

            // CommandLine is only set on this path; instances from the parameterless Create leave
            // it null, and InitializeCulture would then fail on it.
            application.commandLineArgs = args;

            if (!string.IsNullOrWhiteSpace(args.DataDirectory))
            {
                // Any non-blank data directory switches the application to test mode.
                application.IsTest = true;
            }

            return application;
        }

        protected sealed override bool OnInitialize(ReadOnlyCollection<string> commandLine)
        {

            // Culture is applied before options load so that error messages shown while loading
            // already use the requested language.
            InitializeCulture();

            LoadOptions();

            // The derived initialization runs first, and if it returns false the base
            // initialization is skipped by short-circuit evaluation.
            return OnInitializeApplication() && base.OnInitialize(commandLine);
        }

        protected sealed override void OnShutdown()
        {
            // Options are saved while the engine and managers still exist, before anything is
            // disposed.
            try
            {
                SaveOptions();
            }
            catch
            {
            }

            // Give our derived classes a chance to shut down as well... make sure it's first
            // so that it can finish working with the engine etc and we can delete all of these
            // useful objects... This, however, is a big problem - the shutdownApp needs
            // this to be done first if we want to do any meanginful work... So we put this
            // in a try/catch and forget about it if it fails.
            try
            {
                // This must run before the engine and managers are disposed, because derived
                // shutdown work may still use them.
                OnShutdownApplication();
            }
            catch
            {
                // we catch all because we hope that the deriving knows what it is doing
                // and will cause no harm.
            }

            // The engine is disposed before the managers because it is reached through the session
            // that DisposeManagers tears down.
            DisposeEngine();
            DisposeManagers();

            base.OnShutdown();
        }

        protected virtual void DisposeManagers()
        {
            // Each teardown step has its own try block, so one failure does not stop the remaining
            // steps from running.
            try
            {
                var sessionProcessor = (QFSessionProcessor)BPManager.Instance.SessionProcessor;

                if (sessionProcessor != null && sessionProcessor.SessionLock != null)
                {
                    QFLock.DestroyLock(sessionProcessor.SessionLock);
                }
            }
            catch
            {
            }

            try
            {
                QFSessionManager.Instance.Dispose();
            }
            catch
            {
            }

            try
            {
                BatchProcessor.ConnectionManager.ShutDown();
            }
            catch
            {
            }
        }

        protected virtual void DisposeEngine()
        {
            try
            {
                if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
                {
                    // Assume we are being used by qfe... In all cases this fails in qfe...
                    BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.Dispose();
                }
            }
            catch
            {
            }
        }

        protected virtual void OnShutdownApplication()
        {
        }

        protected virtual bool OnInitializeApplication()
        {
            return true;
        }

        protected virtual void LoadOptions()
        {
            string commonOptionsFile = AppInfo.CommonOptionsFilePath;

            BPManager.Instance.Settings.CommonOptionsFile = commonOptionsFile;

            try
            {
                // Reading the property only forces the common options file to load now, so a load
                // error is reported at start-up.
                var abc = QFSettings.Current.CommonOptions;
            }
            catch (Exception exC)
            {
                BaseProject.ShowErrorMessage(exC, true);
            }

            string optionsFile = AppInfo.OptionsFilePath; 

            try
            {
                if (!string.IsNullOrEmpty(optionsFile))
                {
                    // FileShare.ReadWrite lets the file be read while another process has it open
                    // for writing.
                    using (FileStream stream = new FileStream(optionsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (XmlTextReader reader = new XmlTextReader(stream))
                        {
                            reader.WhitespaceHandling = WhitespaceHandling.None;

                            // Skips the declaration and comments so the reader sits on the root
                            // element when settings are read.
                            while (reader.NodeType != XmlNodeType.Element)
                            {
                                reader.Read();
                            }

                            QFSettings.Current.LoadApplicationSettings(reader, new Version());
                        }
                    }
                }
                else
                {
                    // With no options file path, defaults are applied instead; a path that names a
                    // missing file throws and is reported.
                    QFSettings.Current.ApplyDefaultSettings();
                }

                // Skipped if loading throws, so BPManager keeps whatever options it had before.
                BPManager.Instance.Options = QFSettings.Current;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
            }
        }

        protected virtual void SaveOptions()
        {
            try
            {
                // Silent runs never write the user options file.
                if (!this.IsSilent)
                {
                    using (XmlTextWriter writer = new XmlTextWriter(BPApplication.Instance.AppInfo.UserOptionsFilePath, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = System.Xml.Formatting.Indented;
                        QFSettings.Current.SaveApplicationSettings(writer);
                    }
                }
            }
            catch
            {
            }

            // Outside the try block, so a failure saving common settings propagates to the
            // caller.
            BPManager.Instance.Settings.SaveCommonSettings();
        }

        // set the user interface language and thread culture
        protected virtual void InitializeCulture()
        {
            if (!string.IsNullOrEmpty(CommandLine.CultureInfo))
            {
                try
                {
                    // An unknown culture name throws and is reported; the thread then keeps its
                    // current UI culture.
                    CultureInfo info = new CultureInfo(CommandLine.CultureInfo);
                    
                    // Only the UI culture changes; number and date formatting still follow the
                    // thread's current culture.
                    Thread.CurrentThread.CurrentUICulture = info;
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                }
            }
        }
    }
}
