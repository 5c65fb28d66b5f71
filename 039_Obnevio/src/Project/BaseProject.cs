using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Project
{
    /// <summary>
    /// The application-wide objects of the running program: its name, command manager,
    /// menus, settings, resources, the active form, the status bar message and the error report.
    /// </summary>
    public static partial class BaseProject
    {
        private static readonly CommandManager commandManager = new CommandManager();
        private static readonly LfMenuSystem menuSystem = new LfMenuSystem();
        private static readonly SettingsManager settings = new SettingsManager();
        private static readonly LfToolbarSystem toolbarSystem = new LfToolbarSystem();
        private static readonly List<IBackend> formManager = new List<IBackend>();
        private static ProjectResourceManager resourceManager;
        private static ImageList smallImageList;
        private static ImageList largeImageList;
        private static string name = Application.ProductName;
        private static string applicationDataDirectory;
        private static Form activeForm;

        /// <summary>
        /// Raised with the new text whenever the status bar message changes.
        /// </summary>
        public static event EventHandler<EventArgs<string>> ApplicationStatusMessageChanged;

        /// <summary>
        /// The name of the application, used as the caption of its message boxes.
        /// </summary>
        public static string Name
        {
            get { return name; }
            set { name = value; }
        }

        public static CommandManager CommandManager
        {
            get { return commandManager; }
        }

        public static LfMenuSystem MenuSystem
        {
            get { return menuSystem; }
        }

        public static SettingsManager Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// The toolbars of the frames and their idle update.
        /// </summary>
        public static LfToolbarSystem ToolbarSystem
        {
            get { return toolbarSystem; }
        }

        /// <summary>
        /// The windows of the application that host backend items.
        /// </summary>
        public static List<IBackend> FormManager
        {
            get { return formManager; }
        }

        /// <summary>
        /// The resources (strings, icons, files) of the application and its add-ons.
        /// </summary>
        public static ProjectResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ProjectResourceManager();
                }
                return resourceManager;
            }
            set { resourceManager = value; }
        }

        public static ImageList SmallImageList
        {
            get
            {
                if (smallImageList == null)
                {
                    smallImageList = new ImageList();
                    smallImageList.ColorDepth = ColorDepth.Depth32Bit;
                    smallImageList.ImageSize = new System.Drawing.Size(16, 16);
                }
                return smallImageList;
            }
        }

        public static ImageList LargeImageList
        {
            get
            {
                if (largeImageList == null)
                {
                    largeImageList = new ImageList();
                    largeImageList.ColorDepth = ColorDepth.Depth32Bit;
                    largeImageList.ImageSize = new System.Drawing.Size(32, 32);
                }
                return largeImageList;
            }
        }

        /// <summary>
        /// The folder of the user's files of the application (menus, settings); created on
        /// first use under the roaming application data folder.
        /// </summary>
        public static string ApplicationDataDirectory
        {
            get
            {
                if (applicationDataDirectory == null)
                {
                    applicationDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(Application.CompanyName, name ?? string.Empty));
                }
                if (!Directory.Exists(applicationDataDirectory))
                {
                    Directory.CreateDirectory(applicationDataDirectory);
                }
                return applicationDataDirectory;
            }
            set { applicationDataDirectory = value; }
        }

        /// <summary>
        /// Whether a modal window (a dialog of the engine or of a job) is showing.
        /// </summary>
        public static bool ModalWindowDisplaying { get; set; }

        /// <summary>
        /// The form that was activated last.
        /// </summary>
        public static Form ActiveForm
        {
            get { return activeForm; }
        }

        /// <summary>
        /// Records the form that has just been activated (or deactivated).
        /// </summary>
        public static void SetActiveForm(Form form, bool modal, bool active)
        {
            if (active)
            {
                activeForm = form;
            }
            else if (activeForm == form)
            {
                activeForm = null;
            }
        }

        /// <summary>
        /// Reports the error: it is written to the trace and shown in the status bar, and with
        /// showInDialog also in a message box over the active form.
        /// </summary>
        public static void ShowErrorMessage(Exception error, bool showInDialog = false)
        {
            if (error == null)
            {
                return;
            }
            ShowErrorMessage(error.Message, error, showInDialog);
        }

        /// <summary>
        /// Reports the error as <see cref="ShowErrorMessage(Exception, bool)"/> does, shown in a
        /// message box unless showInDialog is off; with showTechnicalDetails the box also holds
        /// the exception's type and stack trace.
        /// </summary>
        public static void ShowErrorMessage(Exception error, bool showTechnicalDetails, bool showInDialog = true)
        {
            if (error == null)
            {
                return;
            }
            if (!showTechnicalDetails)
            {
                ShowErrorMessage(error.Message, error, showInDialog);
                return;
            }
            ShowErrorMessage(error.Message, error, false);
            if (showInDialog)
            {
                RtlMessageBox.ShowError(activeForm, error.Message + Environment.NewLine + Environment.NewLine + error.ToString(), name);
            }
        }

        /// <summary>
        /// Reports the error in the status bar with the message (the error's own when null), for
        /// a caller that shows its own message box; with isLogError it is also written to the
        /// trace and handed to the ShowError handlers.
        /// </summary>
        public static void ShowErrorMessage(Exception error, bool isLogError, string message = null)
        {
            if (error == null)
            {
                return;
            }
            ShowErrorMessage(message ?? error.Message, isLogError ? error : null, false);
        }

        /// <summary>
        /// Shows the error text in the status bar, and with showInDialog in a message box.
        /// </summary>
        public static void ShowErrorMessage(string message, bool showInDialog = false)
        {
            ShowErrorMessage(message, null, showInDialog);
        }

        /// <summary>
        /// Reports the error with the message that explains it.
        /// </summary>
        public static void ShowErrorMessage(string message, Exception error, bool showInDialog = false)
        {
            if (error != null)
            {
                TraceDebugError(error);
            }
            RaiseShowError(message, error);
            SetStatusMessage(null, message);
            if (showInDialog)
            {
                RtlMessageBox.ShowError(activeForm, message, name);
            }
        }

        /// <summary>
        /// Writes the error and its stack to the trace listeners.
        /// </summary>
        public static void TraceDebugError(Exception error)
        {
            Trace.WriteLine(error.ToString());
        }

        /// <summary>
        /// Clears the status bar message.
        /// </summary>
        public static void SetStatusMessage()
        {
            SetStatusMessage(null, string.Empty);
        }

        /// <summary>
        /// Shows the message in the status bar.
        /// </summary>
        public static void SetStatusMessage(object sender, string message)
        {
            EventHandler<EventArgs<string>> handler = ApplicationStatusMessageChanged;
            if (handler != null)
            {
                handler(sender, new EventArgs<string>(message ?? string.Empty));
            }
        }
    }
}
