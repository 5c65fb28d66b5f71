namespace Obnevio.QuickFields
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using Obnevio.BatchProcessor.Runtime;
    using Obnevio.BatchProcessor.UI;
    using Obnevio.Collections;
    using Obnevio.ComponentModel;
    using Obnevio.Project;
    using Obnevio.QuickFields.Connection;
    using Obnevio.QuickFields.ComponentModel;
    using Obnevio.QuickFields.Scripting;
    using Obnevio.UI;
    using Obnevio.UI.Viewer;
    using MemberAttributes = System.CodeDom.MemberAttributes;

    /// <summary>
    /// Provides access to the global (and session) settings.
    /// </summary>
    public class QFSettings : IBPOptions, IBPOptionsEx
    {
        private static QFSettings currentInstance;
        /// <summary>
        /// These UI settings are held under the name "Settings", with QFUISettings.Default used as
        /// the starting value.
        /// </summary>
        private readonly UISetting<QFUISettings> uiSettings = new UISetting<QFUISettings>("Settings", QFUISettings.Default);
        /// <summary>
        /// The key map is filled once in the constructor and only read afterwards.
        /// </summary>
        private Dictionary<OutputMessageType, string> outputColorKeys = new Dictionary<OutputMessageType, string>();
        private QFSSecuritySettings qfsSecuritySettings = new QFSSecuritySettings();

        /// <summary>
        /// Initializes a new instance of the QFSettings class.
        /// </summary>
        public QFSettings()
        {
            // The instance subscribes to the project-wide SettingChanged event for its whole
            // lifetime and never unsubscribes. Each new QFSettings therefore adds one more
            // handler. Current creates one shared instance on first use.
            BaseProject.Settings.SettingChanged += this.HandleSettingChanged;
            foreach (OutputMessageType val in Enum.GetValues(typeof(OutputMessageType)))
            {
                // This builds the storage key for each message type, for example Error becomes
                // "OutputErrorColor". It uses the invariant culture so the key does not change
                // with the UI culture. The color properties and ApplyOutputPaneSettings look up
                // their keys only through this map. Every OutputMessageType value gets an entry,
                // so those lookups cannot miss.
                this.outputColorKeys[val] = string.Format(CultureInfo.InvariantCulture, "Output{0}Color", val.ToString());
            }
        }

        /// <summary>
        /// Specifies the image to be displayed when a tree item is selected.
        /// </summary>
        public enum ImageToDisplaySetting
        {
            /// <summary>
            /// Display the image of the selected tree item.
            /// </summary>
            SelectedTreeItem,

            /// <summary>
            /// When the selected tree item is being scanned, display the image being scanned.
            /// When the session is not being scanned, the image of the selected tree item will be displayed.
            /// </summary>
            BeingScanned,

            /// <summary>
            /// When the selected tree item is being processed, display the image being processed.
            /// When the session is not being processed, the image of the selected tree item will be displayed.
            /// </summary>
            BeingProcessed,

            /// <summary>
            /// No image is refreshed while the session is processed.
            /// </summary>
            None,
        }

        /// <summary>
        /// Specifies the right's of an operator using the scanning station to control a session.
        /// </summary>
        [Flags]
        public enum OperatorRightsSetting
        {
            /// <summary>
            /// The operator has no rights.
            /// </summary>
            None = 0,

            /// <summary>
            /// The operator has rights to change scan settings.
            /// </summary>
            ScanSettings = 0x1,

            /// <summary>
            /// The operator has rights to change scheduling options.
            /// </summary>
            SchedulingOptions = 0x2,

            /// <summary>
            /// The operator has rights to manage personal scan profiles and option sets.
            /// </summary>
            ManagePersonalProfiles = 0x10,

            /// <summary>
            /// The operator has rights to manage public scan profiles and option sets.
            /// </summary>
            ManagePublicProfiles = 0x20,

            /// <summary>
            /// The operator cannot select a process.
            /// </summary>
            ExecuteProcessProfile = 0x40,

            /// <summary>
            /// The operator can select a process but cannot change its configuration.
            /// </summary>
            RunProcesses = 0x80,

            /// <summary>
            /// Operators are allowed to delete pages from documents.
            /// </summary>
            DeletePages = 0x10000,

            /// <summary>
            /// Operators are allowed to delete documents from containers.
            /// </summary>
            DeleteDocuments = 0x20000,

            /// <summary>
            /// Operators are allowed to delete containers that are not session containers.
            /// </summary>
            DeleteContainers = 0x40000,

            /// <summary>
            /// Operators are allowed to change metadata provided the associated document class allows it.
            /// </summary>
            ManageMetadata = 0x100000,

            /// <summary>
            /// Operators are allowed to move documents between containers.
            /// </summary>
            OrganizeDocuments = 0x200000,

            /// <summary>
            /// Operators are allowed to send scanned documents to Obnevio.
            /// </summary>
            AssignDocuments = 0x400000,

            /// <summary>
            /// The rights to delete operators have.
            /// </summary>
            DefaultDelete = DeletePages | DeleteDocuments | DeleteContainers,

            /// <summary>
            /// The default operator rights.
            /// </summary>
            Default = ScanSettings | DefaultDelete,
        }

        /// <summary>
        /// Specifies when a scan session will send scanned documents and containers to Obnevio.
        /// </summary>
        public enum SendDocumentsSetting
        {
            /// <summary>
            /// Indicates that an operator must manually send scanned documents and containers.
            /// </summary>
            [SRDisplayNameAttribute("StoreDocuments_Manual")]
            Manual,

            /// <summary>
            /// Indicates that scanned documents and containers will be automatically sent to
            /// Obnevio when they are closed or processed.
            /// </summary>
            [SRDisplayNameAttribute("StoreDocuments_Immediate")]
            Immediate,

            /// <summary>
            /// Indicates that a session will send scanned documents and containers
            /// to Obnevio during one or more specified periods of time.
            /// </summary>
            [SRDisplayNameAttribute("StoreDocuments_Scheduled")]
            Scheduled,
        }

        /// <summary>
        /// Specifies the action to take at the end of a slide show.
        /// </summary>
        public enum SlideShowEndOption
        {
            /// <summary>
            /// Advance to the first document in the next container when the last selected document is viewed.
            /// </summary>
            NextDocument,

            /// <summary>
            /// Loops back to the first document in the current container when the last selected document is viewed.
            /// </summary>
            Loop,

            /// <summary>
            /// Stops at the last document in the container when that document is viewed.
            /// </summary>
            Stop,
        }

        /// <summary>
        /// Gets the current QFSettings instance, this property cannot be set.
        /// </summary>
        public static QFSettings Current
        {
            get
            {
                // The instance is created lazily on first access. There is no lock, so this getter
                // is meant to be reached from one thread. Two threads arriving at once could each
                // construct an instance, and both would subscribe to SettingChanged.
                if (currentInstance == null)
                {
                    currentInstance = new QFSettings();
                }

                return currentInstance;
            }
        }

        /// <summary>
        /// Gets the application options.
        /// </summary>
        public Settings Options => BPManager.Instance.Settings.ApplicationOptions;

        /// <summary>
        /// Gets the common options.
        /// </summary>
        public Settings CommonOptions => BPManager.Instance.Settings.CommonOptions;

        /// <summary>
        /// Gets the prompts.
        /// </summary>
        public Settings Prompts => BPManager.Instance.Settings.Prompts;

        /// <summary>
        /// Gets the current session.
        /// </summary>
        public QFSession Session => QFManager.CurrentSession;

        /// <summary>
        /// Gets the session settings.
        /// </summary>
        public Settings SessionSettings => BPManager.Instance.Settings.Content;

        /// <summary>
        /// Gets or sets a value indicating whether the toolbars should be initialized with the
        /// drop-down menu of engine profiles and session profiles.
        /// </summary>
        public bool InitializeEngineToolbar
        {
            get
            {
                return this.Options.GetSetting("InitializeEngineToolbar", true);
            }

            set
            {
                this.Options.SetSetting("InitializeEngineToolbar", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the output pane should be shown when a warning is thrown.
        /// </summary>
        public bool ShowOutputPaneOnWarning
        {
            get
            {
                return this.Options.GetSetting("ShowOutputPaneOnWarning", true);
            }

            set
            {
                this.Options.SetSetting("ShowOutputPaneOnWarning", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the output pane should be shown when a session is scanned.
        /// </summary>
        public bool ShowOutputPaneOnSummary
        {
            get
            {
                return this.Options.GetSetting("ShowOutputPaneOnSummary", true);
            }

            set
            {
                this.Options.SetSetting("ShowOutputPaneOnSummary", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the selected annotation, when more than one is selected.
        /// </summary>
        public bool AutoScrollToSelectedAnnotation
        {
            get
            {
                return this.Options.GetSetting("AutoScrollToSelectedAnnotation", true);
            }

            set
            {
                this.Options.SetSetting("AutoScrollToSelectedAnnotation", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use zoom selection rectangle consistent to viewer.
        /// </summary>
        public bool ImageDisplayStandardZoomSelect
        {
            get
            {
                return this.Options.GetSetting("ImageDisplayStandardZoomSelect", true);
            }

            set
            {
                this.Options.SetSetting("ImageDisplayStandardZoomSelect", value);
                // The viewer service is looked up on each set. When the panel does not offer
                // IImageViewerEx, the value is stored but not applied until the next set.
                IImageViewerEx viewerEx = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
                if (viewerEx != null)
                {
                    viewerEx.UseStandardZoomSelect = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to confirm deletion of items.
        /// </summary>
        public bool ConfirmDelete
        {
            get
            {
                return this.Options.GetSetting("ConfirmDelete", true);
            }

            set
            {
                this.Options.SetSetting("ConfirmDelete", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to open sessions as an administrator.
        /// </summary>
        public bool OpenSessionsAsAdmin
        {
            get
            {
                return this.Options.GetSetting("OpenSessionsAsAdmin", true);
            }

            set
            {
                this.Options.SetSetting("OpenSessionsAsAdmin", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use large icons for toolbars.
        /// </summary>
        public bool LargeToolbarIcons
        {
            get
            {
                return this.Options.GetSetting("LargeToolbarIcons", true);
            }

            set
            {
                this.Options.SetSetting("LargeToolbarIcons", value);
                // This static affects toolbars loaded after this point. Toolbars that already
                // exist are updated through the change event, which runs ApplyToolbarSettings.
                QFToolbar.LoadingLargeIcons = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show labels for toolbar items.
        /// </summary>
        public bool ShowToolbarText
        {
            get
            {
                return this.Options.GetSetting("ShowToolbarText", false);
            }

            set
            {
                this.Options.SetSetting("ShowToolbarText", value);
                // As with the icon size, the static covers toolbars loaded later, while the change
                // event updates the existing ones.
                QFToolbar.LoadingShowText = value;
            }
        }

        /// <summary>
        /// Gets or sets the directory used to store output files.
        /// </summary>
        public string OutputDirectory
        {
            get
            {
                // The default expression is evaluated on every read, even when a value is stored.
                // So each read resolves the fallback folder and may create it on disk. A stored
                // value is returned as saved, without being checked again.
                return this.Options.GetSetting("OutputDirectory", this.ValidateOutputDirectory(string.Empty));
            }

            set
            {
                // The value is validated before it is stored. An empty value is stored as the
                // fallback folder, and the target folder is created if it is missing. The change
                // event for "OutputDirectory" then runs ApplyOutputDirectory.
                this.Options.SetSetting("OutputDirectory", this.ValidateOutputDirectory(value));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to collapse document classes in the document class manager when opened.
        /// </summary>
        public bool CollapseDocumentClasses
        {
            get
            {
                // The storage key ends in "OnLoad" and differs from the property name. Saved files
                // use this key.
                return this.Options.GetSetting("CollapseDocumentClassesOnLoad", true);
            }

            set
            {
                this.Options.SetSetting("CollapseDocumentClassesOnLoad", value);
            }
        }

        /// <summary>
        /// Gets or sets the mode of which an image is displayed when a tree item is selected in the Revision Pane.
        /// </summary>
        public ImageToDisplaySetting ImageToDisplay
        {
            get
            {
                return this.Options.GetSetting("ImageToDisplay", ImageToDisplaySetting.BeingScanned);
            }

            set
            {
                this.Options.SetSetting("ImageToDisplay", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to load a session when started without a command line argument.
        /// </summary>
        public bool LoadDefaultSession
        {
            get
            {
                return this.Options.GetSetting("LoadDefaultSession", false);
            }

            set
            {
                this.Options.SetSetting("LoadDefaultSession", value);
            }
        }

        /// <summary>
        /// Gets or sets the default session information, which is loaded only if <see cref="LoadDefaultSession"/> is equal to true.
        /// </summary>
        public RecentSessionInformation DefaultSession
        {
            get
            {
                // Null is the default, meaning no default session is stored. It is read only when
                // LoadDefaultSession is true.
                return this.Options.GetSetting("RecentSessionInformation", (RecentSessionInformation)null);
            }

            set
            {
                this.Options.SetSetting("RecentSessionInformation", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically save the current session.
        /// </summary>
        public bool AutoSaveEnabled
        {
            get
            {
                return this.Options.GetSetting("AutoSaveEnabled", true);
            }

            set
            {
                this.Options.SetSetting("AutoSaveEnabled", value);
            }
        }

        /// <summary>
        /// Gets or sets the interval (in minutes) between automatically saving the current session.
        /// </summary>
        public int AutoSaveFrequency
        {
            get
            {
                return this.Options.GetSetting("AutoSaveFrequency", 5);
            }

            set
            {
                this.Options.SetSetting("AutoSaveFrequency", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the output pane when an error is thrown.
        /// </summary>
        public bool ShowOutputPaneOnError
        {
            get
            {
                return this.Options.GetSetting("ShowOutputPaneOnError", true);
            }

            set
            {
                this.Options.SetSetting("ShowOutputPaneOnError", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the revision pane when creating a new session.
        /// </summary>
        public bool ShowRevisionPaneOnNew
        {
            get
            {
                return this.Options.GetSetting("ShowRevisionPaneOnNew", false);
            }

            set
            {
                this.Options.SetSetting("ShowRevisionPaneOnNew", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use an expanded version of the processing summary.
        /// </summary>
        public bool UseDetailedProcessingSummary
        {
            get
            {
                return this.Options.GetSetting("UseDetailedProcessingSummary", true);
            }

            set
            {
                this.Options.SetSetting("UseDetailedProcessingSummary", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable the token text box features
        /// such as token highlighting and selecting the whole token when selected.
        /// </summary>
        public bool EnableTokenTextBoxFeatures
        {
            get
            {
                return this.Options.GetSetting("EnableTokenTextBoxFeatures", true);
            }

            set
            {
                this.Options.SetSetting("EnableTokenTextBoxFeatures", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to underline invalid tokens in the token text box.
        /// </summary>
        public bool UnderlineInvalidTokens
        {
            get
            {
                return this.Options.GetSetting("UnderlineInvalidTokens", true);
            }

            set
            {
                this.Options.SetSetting("UnderlineInvalidTokens", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to underline valid tokens in the token text box.
        /// </summary>
        public bool UnderlineValidTokens
        {
            get
            {
                return this.Options.GetSetting("UnderlineValidTokens", false);
            }

            set
            {
                this.Options.SetSetting("UnderlineValidTokens", value);
            }
        }

        /// <summary>
        /// Gets or sets the default <see cref="ScriptLanguage" /> for custom script commands.
        /// </summary>
        public ScriptLanguage? DefaultScriptLanguage
        {
            get
            {
                // A null value means no default script language has been chosen.
                return this.Options.GetSetting("DefaultScriptLanguage", (ScriptLanguage?)null);
            }

            set
            {
                this.Options.SetSetting("DefaultScriptLanguage", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to limit the number of global transactions.
        /// </summary>
        public bool LimitGlobalTransactions
        {
            get
            {
                return this.Options.GetSetting("LimitGlobalTransactions", false);
            }

            set
            {
                this.Options.SetSetting("LimitGlobalTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to limit the number of item transactions.
        /// </summary>
        public bool LimitItemTransactions
        {
            get
            {
                return this.Options.GetSetting("LimitItemTransactions", false);
            }

            set
            {
                this.Options.SetSetting("LimitItemTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of global transactions stored in the global transaction list.
        /// </summary>
        public int MaximumGlobalTransactions
        {
            get
            {
                return this.Options.GetSetting("MaximumGlobalTransactions", 10);
            }

            set
            {
                this.Options.SetSetting("MaximumGlobalTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of item transactions stored in each item's transaction list.
        /// </summary>
        public int MaximumItemTransactions
        {
            get
            {
                return this.Options.GetSetting("MaximumItemTransactions", 5);
            }

            set
            {
                this.Options.SetSetting("MaximumItemTransactions", value);
            }
        }

        /// <summary>
        /// Gets or sets the default number of results that will be retrieved for a
        /// Obnevio Connector query.
        /// </summary>
        public int SELDEVEXQueueLimit
        {
            get
            {
                // Zero is the default result count. The old "QueueLimit" key, when present, is
                // copied here by HandleSettingChanged.
                return this.Options.GetSetting("SELDEVEXQueueLimit", 0);
            }

            set
            {
                this.Options.SetSetting("SELDEVEXQueueLimit", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a confirmation prompt should be shown when a user
        /// attempts to disconnect from an Obnevio Connector query after changes have been made.
        /// </summary>
        public bool ConfirmDisardSELDEVEXChanges
        {
            get
            {
                // Prompt flags are stored in Prompts, not Options, so they are kept and reset
                // separately from the application options.
                return this.Prompts.GetSetting("ConfirmDisardSELDEVEXChanges", true);
            }

            set
            {
                this.Prompts.SetSetting("ConfirmDisardSELDEVEXChanges", value);
            }
        }

        /// <summary>
        /// Gets or sets the default number of results that will be retrieved for an
        /// Obnevio User Collection query.
        /// </summary>
        public int UCQueueLimit
        {
            get
            {
                // This shares the same default and migration as SELDEVEXQueueLimit.
                return this.Options.GetSetting("UCQueueLimit", 0);
            }

            set
            {
                this.Options.SetSetting("UCQueueLimit", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use JPEG compression on TIFF image files.
        /// </summary>
        public bool UseJPEGCompression
        {
            get
            {
                return this.Options.GetSetting("UseJPEGCompression", false);
            }

            set
            {
                this.Options.SetSetting("UseJPEGCompression", value);
            }
        }

        /// <summary>
        /// Gets or sets the JPEG quality used to save TIFF image files when <see cref="UseJPEGCompression"/> is set to true. The quality must be between 1 and 100.
        /// </summary>
        public int JPGQuality
        {
            get
            {
                // The default, 100, is the top of the 1 to 100 range given in the summary. The
                // setter stores any int without checking that range.
                return this.Options.GetSetting("JPGQuality", 100);
            }

            set
            {
                this.Options.SetSetting("JPGQuality", value);
            }
        }

        /// <summary>
        /// Gets or sets the address of the Obnevio Quick Fields Server.
        /// </summary>
        public string QFSOServer
        {
            get
            {
                return this.CommonOptions.GetSetting("QFSOServer", string.Empty);
            }

            set
            {
                this.CommonOptions.SetSetting("QFSOServer", value);
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the Obnevio Quick Fields Server setting has been set.
        /// </summary>
        public bool IsQFSOServerSet
        {
            get
            {
                return this.CommonOptions.GetSetting("IsQFSOServerSet", false);
            }

            set
            {
                this.CommonOptions.SetSetting("IsQFSOServerSet", value);
            }
        }

        /// <summary>
        /// Gets the Security Settings for communication with QFSO.
        /// </summary>
        public QFSSecuritySettings QFSOSecuritySetting
        {
            get
            {
                // One security settings object is created with this instance and handed out by
                // reference, so callers share and change the same object.
                return this.qfsSecuritySettings;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add errors to the <see cref="ProcessResultsPane"/> after executing a process action.
        /// </summary>
        public bool LogErrorsToProcessResults
        {
            get
            {
                // The storage keys use the "ProcessResultsAdd" prefix rather than the property
                // names.
                return this.Options.GetSetting("ProcessResultsAddErrors", true);
            }

            set
            {
                this.Options.SetSetting("ProcessResultsAddErrors", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add warnings to the <see cref="ProcessResultsPane"/> after executing a process action.
        /// </summary>
        public bool LogWarningsToProcessResults
        {
            get
            {
                return this.Options.GetSetting("ProcessResultsAddWarnings", true);
            }

            set
            {
                this.Options.SetSetting("ProcessResultsAddWarnings", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add messages to the <see cref="ProcessResultsPane"/> after executing a process action.
        /// </summary>
        public bool LogMessagesToProcessResults
        {
            get
            {
                return this.Options.GetSetting("ProcessResultsAddMessages", true);
            }

            set
            {
                this.Options.SetSetting("ProcessResultsAddMessages", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the process results pane when an error is thrown.
        /// </summary>
        public bool ShowProcessResultsPaneOnError
        {
            get
            {
                return this.Options.GetSetting("ShowProcessResultsPaneOnError", true);
            }

            set
            {
                this.Options.SetSetting("ShowProcessResultsPaneOnError", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the process results pane when a warning is thrown.
        /// </summary>
        public bool ShowProcessResultsPaneOnWarning
        {
            get
            {
                return this.Options.GetSetting("ShowProcessResultsPaneOnWarning", true);
            }

            set
            {
                this.Options.SetSetting("ShowProcessResultsPaneOnWarning", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the process results pane when an message is thrown.
        /// </summary>
        public bool ShowProcessResultsPaneOnMessage
        {
            get
            {
                return this.Options.GetSetting("ShowProcessResultsPaneOnMessage", true);
            }

            set
            {
                this.Options.SetSetting("ShowProcessResultsPaneOnMessage", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically clear the process results pane when a session is scanned.
        /// </summary>
        public bool AutoClearExistingProcessResults
        {
            get
            {
                return this.Options.GetSetting("AutoClearExistingProcessResults", false);
            }

            set
            {
                this.Options.SetSetting("AutoClearExistingProcessResults", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically clear the output pane when a session is scanned.
        /// </summary>
        public bool AutoClearExistingOutput
        {
            get
            {
                return this.Options.GetSetting("AutoClearExistingOutput", false);
            }

            set
            {
                this.Options.SetSetting("AutoClearExistingOutput", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable ability to add new values to a metadata field's
        /// assigned fixed list's selectable values.
        /// </summary>
        public bool AllowListFieldEdit
        {
            get
            {
                return this.Options.GetSetting("AllowListFieldEdit", true);
            }

            set
            {
                this.Options.SetSetting("AllowListFieldEdit", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to disable editing metadata fields when a scan session is active.
        /// </summary>
        public bool ReadOnlyWhileScanning
        {
            get
            {
                return this.Options.GetSetting("ReadOnlyWhileScanning", true);
            }

            set
            {
                this.Options.SetSetting("ReadOnlyWhileScanning", value);
            }
        }

        /// <summary>
        /// Gets or sets the help provider method to use.
        /// </summary>
        public HelpProviderMethod HelpMethod
        {
            get
            {
                return HelpProviderMethod.WebBrowser;
            }

            set
            {
                this.SetOption("HelpMethod", value);
                DordaRio.ProviderMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the help provider localization method to use.
        /// </summary>
        public HelpProviderLocalization HelpLocalizationMethod
        {
            get
            {
                // The value is stored through SetOption, which writes to Options like the other
                // properties.
                return this.GetOption("HelpLocalizationMethod", HelpProviderLocalization.CultureInfo);
            }

            set
            {
                this.SetOption("HelpLocalizationMethod", value);
                DordaRio.LocalizationMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom help file URL.
        /// </summary>
        public string CustomHelpUrl
        {
            get
            {
                return this.GetOption("CustomHelpUrl", string.Empty);
            }

            set
            {
                this.SetOption("CustomHelpUrl", value);
                DordaRio.CustomUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ping the help URL.
        /// </summary>
        public bool CanCheckForInternetHelpPing
        {
            get
            {
                return false;
            }

            set
            {
                this.SetOption("CanCheckForInternet", value);
                DordaRio.CanCheckForInternet = value;
            }
        }

        /// <summary>
        /// Gets or sets the timeout (in milliseconds) for pinging the help URL when choosing which help file to use.
        /// </summary>
        public int CanCheckForInternetHelpPingTimeout
        {
            get
            {
                // The default timeout is 1000, meaning one second if the value is in milliseconds
                // as the summary says.
                return this.GetOption("CanCheckForInternetHelpPingTimeout", 1000);
            }

            set
            {
                this.SetOption("CanCheckForInternetHelpPingTimeout", value);
                DordaRio.OnlineHelpTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to disable system tips.
        /// </summary>
        public bool DisableTips
        {
            get
            {
                return this.GetOption("DisableTips", false);
            }

            set
            {
                this.SetOption("DisableTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the activation bar from users.
        /// </summary>
        public bool HideActivationBar
        {
            get
            {
                return this.GetOption("HideActivationBar", false);
            }

            set
            {
                this.SetOption("HideActivationBar", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the running process wizard when starting a session.
        /// </summary>
        public bool ShowProcessWizardInitial
        {
            get
            {
                return this.Options.GetSetting("ShowProcessWizardInitial", true);
            }

            set
            {
                this.Options.SetSetting("ShowProcessWizardInitial", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the running process wizard anytime importing a file.
        /// </summary>
        public bool ShowProcessWizardAlways
        {
            get
            {
                return this.Options.GetSetting("ShowProcessWizardAlways", false);
            }

            set
            {
                this.Options.SetSetting("ShowProcessWizardAlways", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to disable the tool tips that provide a description of the selected process in the process list control.
        /// </summary>
        public bool DisableProcessToolTips
        {
            get
            {
                return this.Options.GetSetting("DisableProcessToolTips", false);
            }

            set
            {
                this.Options.SetSetting("DisableProcessToolTips", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show all categories in the process list control and use a common
        /// master category name for non-custom categories.
        /// </summary>
        public bool UseProcessListMasterCategory
        {
            get
            {
                return this.Options.GetSetting("UseProcessListMasterCategory", false);
            }

            set
            {
                this.Options.SetSetting("UseProcessListMasterCategory", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the thumbnails and images side by side.
        /// </summary>
        public bool HorizontalViewerPanelLayout
        {
            get
            {
                return this.Options.GetSetting("HorizontalViewerPanelLayout", true);
            }

            set
            {
                this.Options.SetSetting("HorizontalViewerPanelLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the thumbnails above the images.
        /// </summary>
        public bool InvertedViewerPanelLayout
        {
            get
            {
                return this.Options.GetSetting("InvertedViewerPanelLayout", false);
            }

            set
            {
                this.Options.SetSetting("InvertedViewerPanelLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically test process if selected process interval is 10 seconds or less.
        /// </summary>
        public bool AutoTestProcess
        {
            get
            {
                return this.Options.GetSetting("AutoTestProcess", false);
            }

            set
            {
                this.Options.SetSetting("AutoTestProcess", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically test process zone if zones used at least once.
        /// </summary>
        public bool AutoTestProcessZone
        {
            get
            {
                return this.Options.GetSetting("AutoTestProcessZone", false);
            }

            set
            {
                this.Options.SetSetting("AutoTestProcessZone", value);
            }
        }

        /// <summary>
        /// Gets or sets the default zone unit.
        /// </summary>
        public Interop.BPINTERFACES10Lib.ZoneExUnitEnum DefaultZoneUnit
        {
            get
            {
                return this.GetOption("DefaultZoneUnit", Interop.BPINTERFACES10Lib.ZoneExUnitEnum.ZoneUnitPercent);
            }

            set
            {
                this.Options.SetSetting("DefaultZoneUnit", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to select the document name of a selected document.
        /// </summary>
        public bool SelectDocumentName
        {
            get
            {
                return this.Options.GetSetting("SelectDocumentName", false);
            }

            set
            {
                this.Options.SetSetting("SelectDocumentName", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to select the tree item of a previously selected annotation,
        /// when annotations have been re-organized.
        /// </summary>
        public bool SelectDocumentTreeItem
        {
            get
            {
                return this.Options.GetSetting("SelectDocumentTreeItem", true);
            }

            set
            {
                this.Options.SetSetting("SelectDocumentTreeItem", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to select the main item property group when selecting a tree item.
        /// </summary>
        public bool SelectDefaultField
        {
            get
            {
                return this.Options.GetSetting("SelectDefaultField", true);
            }

            set
            {
                this.Options.SetSetting("SelectDefaultField", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to select the fields tab when selecting a tree item.
        /// </summary>
        public bool ShowFieldsTab
        {
            get
            {
                return this.Options.GetSetting("ShowFieldsTab", false);
            }

            set
            {
                this.Options.SetSetting("ShowFieldsTab", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to load large thumbnails when the user scrolls the thumbnail
        /// bar faster then a specified speed.
        /// </summary>
        public bool FastNavigation
        {
            get
            {
                return this.Options.GetSetting("FastNavigation", false);
            }

            set
            {
                this.Options.SetSetting("FastNavigation", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the thumbnail in checkbox list mode when displaying trees.
        /// </summary>
        public bool ShowThumbnailsAsList
        {
            get
            {
                return this.Options.GetSetting("ShowThumbnailsAsList", false);
            }

            set
            {
                this.Options.SetSetting("ShowThumbnailsAsList", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether fields, container types and document classes will
        /// be selected when selecting them in the properties list.
        /// </summary>
        public bool SelectPropertiesOnSelect
        {
            get
            {
                return this.Options.GetSetting("SelectPropertiesOnSelect", false);
            }

            set
            {
                this.Options.SetSetting("SelectPropertiesOnSelect", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether token will go back to "&lt;type name&gt;-&lt;index&gt;-&lt;field token name&gt;" when item is changed.
        /// </summary>
        public bool LegacyFieldTokenBehavior
        {
            get
            {
                return this.Options.GetSetting("LegacyFieldTokenBehavior", false);
            }

            set
            {
                this.Options.SetSetting("LegacyFieldTokenBehavior", value);
            }
        }

        /// <summary>
        /// Gets or sets the image zoom setting.
        /// </summary>
        public Pair<ImageZoomOption.ZoomMethod, int> Zoom
        {
            get
            {
                return this.Options.GetSetting("Zoom", new Pair<ImageZoomOption.ZoomMethod, int>(ImageZoomOption.ZoomMethod.FitToPage, 100));
            }

            set
            {
                this.Options.SetSetting("Zoom", value);
                // The zoom is pushed straight away because "Zoom" has no case in
                // HandleSettingChanged.
                this.ApplyImageViewerSettings();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to fade the properties when showing a property group.
        /// </summary>
        public bool FadeProperties
        {
            get
            {
                return this.Options.GetSetting("FadeProperties", false);
            }

            set
            {
                this.Options.SetSetting("FadeProperties", value);
            }
        }

        /// <summary>
        /// Gets or sets the verbosity of the output pane data. Values include minimum, high or debugging.
        /// </summary>
        public OutputVerbosity OutputPaneVerbosity
        {
            get
            {
                return this.Options.GetSetting("OutputPaneVerbosity", OutputVerbosity.High);
            }

            set
            {
                this.Options.SetSetting("OutputPaneVerbosity", value);
            }
        }

        /// <summary>
        /// Gets or sets the color of error messages in the output pane.
        /// </summary>
        public Color OutputErrorColor
        {
            get
            {
                // The default comes from the built-in theme, so an unset color follows the theme's
                // error color.
                return this.Options.GetSetting<Color>(this.outputColorKeys[OutputMessageType.Error], ((IOutputViewTheme)BPTheme.Default).ErrorMessageColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.Error], value);
            }
        }

        /// <summary>
        /// Gets or sets the color of warning messages in the output pane.
        /// </summary>
        public Color OutputWarningColor
        {
            get
            {
                return this.Options.GetSetting<Color>(this.outputColorKeys[OutputMessageType.Warning], ((IOutputViewTheme)BPTheme.Default).WarningMessageColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.Warning], value);
            }
        }

        /// <summary>
        /// Gets or sets the color of regular messages in the output pane.
        /// </summary>
        public Color OutputInformationColor
        {
            get
            {
                return this.Options.GetSetting(this.outputColorKeys[OutputMessageType.Information], ((IOutputViewTheme)BPTheme.Default).InformationMessageColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.Information], value);
            }
        }

        /// <summary>
        /// Gets or sets the color of token messages in the output pane.
        /// </summary>
        public Color OutputTokenColor
        {
            get
            {
                return this.Options.GetSetting<Color>(this.outputColorKeys[OutputMessageType.Token], ((IOutputViewTheme)BPTheme.Default).TokenMessageColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.Token], value);
            }
        }

        /// <summary>
        /// Gets or sets the color of processing summary messages in the output pane.
        /// </summary>
        public Color OutputProcessingSummaryColor
        {
            get
            {
                return this.Options.GetSetting(this.outputColorKeys[OutputMessageType.ProcessingSummary], ((IOutputViewTheme)BPTheme.Default).ProcessingSummaryColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.ProcessingSummary], value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the process name in the output pane.
        /// </summary>
        public Color OutputProcessNameColor
        {
            get
            {
                return this.Options.GetSetting<Color>(this.outputColorKeys[OutputMessageType.ProcessName], ((IOutputViewTheme)BPTheme.Default).ProcessNameColor);
            }

            set
            {
                this.Options.SetSetting(this.outputColorKeys[OutputMessageType.ProcessName], value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the font style of all text in the Output Pane.
        /// </summary>
        public Font OutputPaneFont
        {
            get
            {
                // When nothing is stored, the system default font is returned.
                return this.Options.GetSetting("OutputPaneFont", SystemFonts.DefaultFont);
            }

            set
            {
                this.Options.SetSetting("OutputPaneFont", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable automatic saving of the Output Pane text.
        /// </summary>
        public bool AutoSaveOutputPane
        {
            get
            {
                return this.Options.GetSetting("AutoSaveOutputPane", false);
            }

            set
            {
                this.Options.SetSetting("AutoSaveOutputPane", value);
            }
        }

        /// <summary>
        /// Gets or sets an interval value indicating how often to save the Output Pane text.
        /// </summary>
        public int AutoSaveOutputPaneFrequency
        {
            get
            {
                // The default, 300000, is passed unchanged to the output control's
                // AutoSaveFrequency. In milliseconds that is 5 minutes (300000 / 60000).
                return this.Options.GetSetting("AutoSaveOutputPaneFrequency", 300000);
            }

            set
            {
                this.Options.SetSetting("AutoSaveOutputPaneFrequency", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a confirmation prompt when a command conflict has been detected.
        /// </summary>
        public bool ShortcutKeyDialogConfirmConflicts
        {
            get
            {
                // The key carries the dialog name as a prefix, so each dialog's prompts are
                // grouped under that name.
                return this.Prompts.GetSetting("ShortcutKeyDialog.ConfirmConflicts", true);
            }

            set
            {
                this.Prompts.SetSetting("ShortcutKeyDialog.ConfirmConflicts", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a confirmation prompt when the command key settings are about to be reset.
        /// </summary>
        public bool ShortcutKeyDialogConfirmReset
        {
            get
            {
                return this.Prompts.GetSetting("ShortcutKeyDialog.ConfirmReset", true);
            }

            set
            {
                this.Prompts.SetSetting("ShortcutKeyDialog.ConfirmReset", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a confirmation prompt when migrating old profiles.
        /// </summary>
        public bool ConnectionProfileConfirmMigrate
        {
            get
            {
                // The key keeps the document class settings dialog prefix even though the property
                // name refers to connection profiles. Renaming the key would orphan values already
                // saved under it.
                return this.Prompts.GetSetting("DocumentClassSettingsDialog.ConfirmMigrate", true);
            }

            set
            {
                this.Prompts.SetSetting("DocumentClassSettingsDialog.ConfirmMigrate", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide metadata when the operator does not have rights to manage metadata in configuration mode.
        /// Note that metadata is visible in configuration mode regardless of rights when accessing process properties from the Process Editor.
        /// </summary>
        public bool HideMetadataFromAdminInConfiguration
        {
            get
            {
                return this.Options.GetSetting("HideMetadataFromAdminInConfiguration", false);
            }

            set
            {
                this.Options.SetSetting("HideMetadataFromAdminInConfiguration", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide metadata when the operator does not have rights to manage metadata in revision mode.
        /// </summary>
        public bool HideMetadataFromAdminInRevision
        {
            get
            {
                return this.Options.GetSetting("HideMetadataFromAdminInRevision", false);
            }

            set
            {
                this.Options.SetSetting("HideMetadataFromAdminInRevision", value);
            }
        }

        /// <summary>
        /// Gets or sets the selection after a new document is created during a scan session.
        /// </summary>
        public SelectionAfterCreation SelectNewDocumentOnCreate
        {
            get
            {
                return this.Options.GetSetting("SelectNewDocumentOnCreate", SelectionAfterCreation.Stay);
            }

            set
            {
                this.Options.SetSetting("SelectNewDocumentOnCreate", value);
            }
        }

        /// <summary>
        /// Gets or sets the selection after a document is split.
        /// </summary>
        public SelectionAfterSplit SelectNewDocumentOnSplit
        {
            get
            {
                return this.Options.GetSetting("SelectNewDocumentOnSplit", SelectionAfterSplit.Stay);
            }

            set
            {
                this.Options.SetSetting("SelectNewDocumentOnSplit", value);
            }
        }

        /// <summary>
        /// Gets or sets the selection after a document is moved to a new folder.
        /// </summary>
        public SelectionAfterFolderMove SelectDocumentOnMoveToNewFolder
        {
            get
            {
                return this.Options.GetSetting("SelectDocumentOnMoveToNewFolder", SelectionAfterFolderMove.MoveToNew);
            }

            set
            {
                this.Options.SetSetting("SelectDocumentOnMoveToNewFolder", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether export the toolbar layout when you save the application settings.
        /// </summary>
        public bool ExportToolbars
        {
            get
            {
                // The storage key is "ExportToolbarLayout", not the property name.
                return this.Options.GetSetting("ExportToolbarLayout", true);
            }

            set
            {
                this.Options.SetSetting("ExportToolbarLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether export the pane layout when you save the application settings.
        /// </summary>
        public bool ExportPanes
        {
            get
            {
                return this.Options.GetSetting("ExportPaneLayout", true);
            }

            set
            {
                this.Options.SetSetting("ExportPaneLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether export the shortcut key configuration when you save the application settings.
        /// </summary>
        public bool ExportShortcuts
        {
            get
            {
                return this.Options.GetSetting("ExportShortcutKeys", true);
            }

            set
            {
                this.Options.SetSetting("ExportShortcutKeys", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether export the global settings when you save the application settings.
        /// </summary>
        public bool ExportGlobals
        {
            get
            {
                return this.Options.GetSetting("ExportGlobalSettings", true);
            }

            set
            {
                this.Options.SetSetting("ExportGlobalSettings", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether import the toolbar layout when you load the application settings.
        /// </summary>
        public bool ImportToolbars
        {
            get
            {
                return this.Options.GetSetting("ImportToolbarLayout", true);
            }

            set
            {
                this.Options.SetSetting("ImportToolbarLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether import the pane layout when you load the application settings.
        /// </summary>
        public bool ImportPanes
        {
            get
            {
                return this.Options.GetSetting("ImportPaneLayout", true);
            }

            set
            {
                this.Options.SetSetting("ImportPaneLayout", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether import the shortcut key configuration when you load the application settings.
        /// </summary>
        public bool ImportShortcuts
        {
            get
            {
                return this.Options.GetSetting("ImportShortcutKeys", true);
            }

            set
            {
                this.Options.SetSetting("ImportShortcutKeys", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether import the global settings when you load the application settings.
        /// </summary>
        public bool ImportGlobals
        {
            get
            {
                return this.Options.GetSetting("ImportGlobalSettings", true);
            }

            set
            {
                this.Options.SetSetting("ImportGlobalSettings", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the report summaries after exiting a document class settings dialog.
        /// </summary>
        public bool ShowDocumentClassSummaries
        {
            get
            {
                return this.Options.GetSetting("ShowDocumentClassSummaries", false);
            }

            set
            {
                this.Options.SetSetting("ShowDocumentClassSummaries", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to confirm deleting Sample Pages.
        /// </summary>
        public bool ConfirmDeleteSamplePage
        {
            get
            {
                return this.Prompts.GetSetting("ConfirmDeleteSamplePage", true);
            }

            set
            {
                this.Prompts.SetSetting("ConfirmDeleteSamplePage", value);
            }
        }

        /// <summary>
        /// Gets the session options that can be configured for each session.
        /// </summary>
        public SessionGeneralSettings SessionOptions
        {
            get
            {
                // Every session-backed property returns null when no session is open. Callers must
                // check for null before reading members.
                if (QFManager.CurrentSession != null)
                {
                    return QFManager.CurrentSession.GeneralSettings;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the session security settings.
        /// </summary>
        public SessionSecuritySettings SessionSecurity
        {
            get
            {
                if (QFManager.CurrentSession != null)
                {
                    return QFManager.CurrentSession.SecuritySettings;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the session's unidentified documents container settings.
        /// </summary>
        public SessionUnidentifiedDocumentsSettings SessionUnidentifiedDocuments
        {
            get
            {
                if (QFManager.CurrentSession != null)
                {
                    return QFManager.CurrentSession.UnidentifiedDocumentsSettings;
                }

                return null;
            }

            set
            {
                // With no open session the assignment is silently dropped.
                if (QFManager.CurrentSession != null)
                {
                    QFManager.CurrentSession.UnidentifiedDocumentsSettings = value;
                }
            }
        }

        /// <summary>
        /// Gets the SlideShow options.
        /// </summary>
        public SessionSlideShowSettings SlideShow
        {
            get
            {
                if (QFManager.CurrentSession != null)
                {
                    return QFManager.CurrentSession.SlideShowSettings;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the session scheduling options.
        /// </summary>
        public SessionScheduleSettings Schedule
        {
            get
            {
                if (QFManager.CurrentSession != null)
                {
                    return QFManager.CurrentSession.ScheduleSettings;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the value of an option variable with a given name.
        /// </summary>
        /// <typeparam name="T">The type of the setting.</typeparam>
        /// <param name="name">The name of the setting.</param>
        /// <returns>The value of the setting (null if the setting does not exist).</returns>
        public T GetOption<T>(string name)
        {
            // This overload has no default, so the result for a missing key depends on the Options
            // store.
            return this.Options.GetSetting<T>(name);
        }

        /// <summary>
        /// Returns the value of an option variable with a given name.
        /// </summary>
        /// <typeparam name="T">The type of the setting.</typeparam>
        /// <param name="name">The name of the setting.</param>
        /// <param name="defaultValue">The default value of the setting.</param>
        /// <returns>The value of the setting.</returns>
        public T GetOption<T>(string name, T defaultValue)
        {
            return this.Options.GetSetting(name, defaultValue);
        }

        /// <summary>
        /// Sets the value of an option variable with a given name.
        /// </summary>
        /// <param name="name">The name of the setting.</param>
        /// <param name="value">The object.</param>
        public void SetOption(string name, object value)
        {
            // The value is stored under the given name in Options. The store's change event then
            // drives HandleSettingChanged with that name.
            this.Options.SetSetting(name, value);
        }

        /// <summary>
        /// Applies the program options to the specified object.
        /// </summary>
        /// <param name="item">The destination object.</param>
        public void ApplySettings(object item)
        {
            // The item is matched by reference against the four shared controls. Any other object,
            // or null, is ignored.
            if (item == BPManager.Instance.OutputViewer)
            {
                this.ApplyOutputPaneSettings(null);
            }
            else if (item == BPManager.Instance.ThumbnailViewer)
            {
                this.ApplyThumbnailViewerOptions();
            }
            else if (item == BPManager.Instance.ItemViewer)
            {
                this.ApplyViewerPanelOptions();
            }
            else if (item == BPManager.Instance.PropertyViewer)
            {
                this.ApplyPropertyViewerProperties();
            }
        }

        /// <inheritdoc />
        public void LoadApplicationSettings(System.Xml.XmlReader reader, System.Version version)
        {
            try
            {
                // Application options are cleared before loading, so keys absent from the file do
                // not survive from the previous state. The reader is then consumed, and the loaded
                // values are pushed to the controls. Any failure is shown to the user instead of
                // being rethrown. In that case the options may be left cleared or only partly
                // loaded.
                BPManager.Instance.Settings.ApplicationOptions.ClearSettings(false);
                BPManager.Instance.Settings.LoadApplicationSettings(reader, version, BPManager.Instance);
                // This calls the parameterless overload, which pushes every group of settings to
                // the open controls and the session.
                this.ApplySettings();
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <inheritdoc />
        public void SaveApplicationSettings(System.Xml.XmlWriter writer)
        {
            BPManager.Instance.Settings.SaveApplicationSettings(writer, BPManager.Instance);
        }

        /// <inheritdoc />
        public void LoadSessionSettings(System.Xml.XmlReader reader, System.Version version, IServiceProvider provider)
        {
            // Session settings are cleared with true before loading, whereas application options
            // use false. Unlike the application load, failures here are not caught and propagate
            // to the caller.
            BPManager.Instance.Settings.Content.ClearSettings(true);
            BPManager.Instance.Settings.LoadContentSettings(reader, version, provider);
        }

        /// <inheritdoc />
        public void SaveSessionSettings(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            BPManager.Instance.Settings.SaveContentSettings(writer, provider);
        }

        /// <summary>
        /// Sets all the global options.
        /// </summary>
        public virtual void ApplySettings()
        {
            // The toolbars, output directory and autosave are applied first. The viewers and panes
            // come next, then help, then the undo limits.
            this.ApplyToolbarSettings();
            this.ApplyOutputDirectory();
            this.ApplyAutoSave();

            this.ApplyPropertyViewerProperties();
            // ApplyViewerPanelOptions already calls ApplyImageViewerSettings, so the explicit call
            // further down applies the zoom a second time. Both calls only assign the same default
            // zoom.
            this.ApplyViewerPanelOptions();
            this.ApplyThumbnailViewerOptions();
            this.ApplyOutputPaneSettings(null);
            this.ApplyTokenTextBoxSettings();
            this.ApplyImageViewerSettings();

            this.ApplyHelpSettings();

            this.ApplyMiscSettings();
        }

        /// <summary>
        /// Sets all the global defaults.
        /// </summary>
        public virtual void ApplyDefaultSettings()
        {
            // This repeats ApplySettings except for the token text box settings, which this method
            // does not push.
            this.ApplyToolbarSettings();
            this.ApplyOutputDirectory();
            this.ApplyAutoSave();

            this.ApplyPropertyViewerProperties();
            this.ApplyViewerPanelOptions();
            this.ApplyThumbnailViewerOptions();
            this.ApplyOutputPaneSettings(null);
            this.ApplyImageViewerSettings();

            this.ApplyHelpSettings();

            this.ApplyMiscSettings();
        }

        /// <summary>
        /// Handles changes to global variables in a Settings object.
        /// </summary>
        /// <param name="sender">The object generating the event.</param>
        /// <param name="e">Data about the event.</param>
        protected virtual void HandleSettingChanged(object sender, StringArgs e)
        {
            // Only the keys listed here push values out. Any other key changes storage only, and
            // its effect waits for the next full ApplySettings. Property setters that push their
            // own value, such as the toolbar, help and zoom setters, work apart from this switch.
            switch (e.StringData)
            {
                // Both toolbar keys re-apply size and text together, so changing either one
                // rewrites both values on every following toolbar.
                case "LargeToolbarIcons":
                case "ShowToolbarText":
                    this.ApplyToolbarSettings();
                    break;

                case "OutputDirectory":
                    this.ApplyOutputDirectory();
                    break;

                case "AutoSaveEnabled":
                case "AutoSaveFrequency":
                    this.ApplyAutoSave();
                    break;

                // ShowDocumentClassSummaries is not itself set on the property viewer. It reaches
                // it only through the refresh of the document class options property done in
                // ApplyPropertyViewerProperties.
                case "DisableProcessToolTips":
                case "FadeProperties":
                case "ShowDocumentClassSummaries":
                case "UseProcessListMasterCategory":
                    this.ApplyPropertyViewerProperties();
                    break;

                case "HorizontalViewerPanelLayout":
                case "InvertedViewerPanelLayout":
                    this.ApplyViewerPanelOptions();
                    break;

                case "FastNavigation":
                    this.ApplyThumbnailViewerOptions();
                    break;

                case "OutputErrorColor":
                case "OutputWarningColor":
                case "OutputInformationColor":
                case "OutputTokenColor":
                case "OutputProcessingSummaryColor":
                case "OutputProcessNameColor":
                    this.ApplyOutputPaneSettings(e.StringData);
                    break;

                case "OutputPaneFont":
                case "AutoSaveOutputPane":
                case "AutoSaveOutputPaneFrequency":
                case "AutoSaveOutputPanePath":
                    this.ApplyOutputPaneSettings(null);
                    break;

                case "EnableTokenTextBoxFeatures":
                case "UnderlineInvalidTokens":
                case "UnderlineValidTokens":
                    this.ApplyTokenTextBoxSettings();
                    break;

                // The undo limits and the other keys here share one handler. A change to any of
                // them re-applies both undo limits to the current session.
                case "MaximumGlobalTransactions":
                case "LimitGlobalTransactions":
                case "MaximumItemTransactions":
                case "LimitItemTransactions":
                case "UseJPEGCompression":
                case "ShowProcessProfileCommands":
                    this.ApplyMiscSettings();
                    break;

                case "QFSOServer":
                    // An empty or null server address clears the connection instead of building
                    // one. A non-empty value that is not an absolute URI makes the Uri constructor
                    // throw UriFormatException from inside this handler. The server address is
                    // kept in CommonOptions, not Options.
                    QFManager.Instance.Connection = string.IsNullOrEmpty(this.QFSOServer) ? null : new HttpConnector(new Uri(this.QFSOServer), true, true, false);
                    break;

                // The old single "QueueLimit" key is moved onto the two newer keys. Its value is
                // copied to both "UCQueueLimit" and "SELDEVEXQueueLimit", and the old key is then
                // removed. The ContainsSetting guard matters because removing the key may itself
                // raise this event again for "QueueLimit". On that second pass the key is gone, so
                // nothing is copied twice.
                case "QueueLimit":
                    if (this.Options.ContainsSetting("QueueLimit"))
                    {
                        // The stored value is unboxed straight to int, so it must have been saved
                        // as an int. Any other stored type throws InvalidCastException here,
                        // inside the event handler.
                        int queueLimit = (int)this.Options["QueueLimit"];
                        // The old key is removed before the new keys are written. This way a
                        // repeat of this event for "QueueLimit" finds no key and exits. Each
                        // SetSetting below can still raise its own change event for the new key
                        // names.
                        this.Options.Remove("QueueLimit");
                        this.Options.SetSetting("UCQueueLimit", queueLimit);
                        this.Options.SetSetting("SELDEVEXQueueLimit", queueLimit);
                    }

                    break;
            }
        }

        /// <summary>
        /// Applies token text box settings.
        /// </summary>
        protected virtual void ApplyTokenTextBoxSettings()
        {
            TokenTextBoxBase.DisableAllFeatures = !this.EnableTokenTextBoxFeatures;
            TokenTextBoxBase.EnableInvalidTokenUnderlining = this.UnderlineInvalidTokens;
            TokenTextBoxBase.EnableValidTokenUnderlining = this.UnderlineValidTokens;
        }

        /// <summary>
        /// Applies the output pane settings to the global output control.
        /// </summary>
        /// <param name="setting">The setting to apply (null to apply all).</param>
        protected virtual void ApplyOutputPaneSettings(string setting)
        {
            // The output viewer may not implement IOutputViewControl, or may not exist yet. In
            // that case nothing is applied, and the stored values are left alone.
            IOutputViewControl outputControl = BPManager.Instance.OutputViewer as IOutputViewControl;
            if (outputControl != null)
            {
                // Null and the empty string both mean "apply everything".
                bool applyAll = string.IsNullOrEmpty(setting);
                // Each branch compares the incoming key with the key built in the constructor. For
                // example, OutputMessageType.Warning maps to "OutputWarningColor". A single
                // changed color therefore updates one property, while a null or empty setting
                // updates all six.
                if (applyAll || setting == this.outputColorKeys[OutputMessageType.Error])
                {
                    outputControl.ErrorColor = this.OutputErrorColor;
                }

                if (applyAll || setting == this.outputColorKeys[OutputMessageType.Warning])
                {
                    outputControl.WarningColor = this.OutputWarningColor;
                }

                if (applyAll || setting == this.outputColorKeys[OutputMessageType.Information])
                {
                    outputControl.InformationColor = this.OutputInformationColor;
                }

                if (applyAll || setting == this.outputColorKeys[OutputMessageType.Token])
                {
                    outputControl.TokenColor = this.OutputTokenColor;
                }

                if (applyAll || setting == this.outputColorKeys[OutputMessageType.ProcessingSummary])
                {
                    outputControl.ProcessingSummaryColor = this.OutputProcessingSummaryColor;
                }

                if (applyAll || setting == this.outputColorKeys[OutputMessageType.ProcessName])
                {
                    outputControl.ProcessNameColor = this.OutputProcessNameColor;
                }

                // Font and the two autosave values have no per-key branch. They are pushed only
                // when every setting is applied, that is, when setting is null or empty.
                if (applyAll)
                {
                    outputControl.Font = this.OutputPaneFont;
                    outputControl.AutoSave = this.AutoSaveOutputPane;
                    outputControl.AutoSaveFrequency = this.AutoSaveOutputPaneFrequency;
                }
            }
        }

        /// <summary>
        /// Applies the thumbnail viewer options to the global control.
        /// </summary>
        protected virtual void ApplyThumbnailViewerOptions()
        {
            ThumbnailsDisplay bscControl = BPManager.Instance.ThumbnailViewer as ThumbnailsDisplay;
            if (bscControl != null)
            {
                bscControl.FastNavigation = this.FastNavigation;
                bscControl.ListMode = this.ShowThumbnailsAsList;
            }
        }

        /// <summary>
        /// Applies the viewer panel options to the global control.
        /// </summary>
        protected virtual void ApplyViewerPanelOptions()
        {
            // The item viewer is cast to IViewerLayoutDesign without a check. A viewer that does
            // not implement it throws InvalidCastException. A null viewer skips the layout change
            // only, and the zoom is still passed on below.
            if (BPManager.Instance.ItemViewer != null)
            {
                ((IViewerLayoutDesign)BPManager.Instance.ItemViewer).HorizontalLayout = this.HorizontalViewerPanelLayout;
                ((IViewerLayoutDesign)BPManager.Instance.ItemViewer).InvertPanels = this.InvertedViewerPanelLayout;
            }

            // The zoom is re-applied after the layout change.
            this.ApplyImageViewerSettings();
        }

        /// <summary>
        /// Applies the image viewer options to the global control.
        /// </summary>
        protected virtual void ApplyImageViewerSettings()
        {
            if (BPManager.Instance.ItemViewer != null)
            {
                // The image tools service may not be offered by the current viewer panel. Without
                // it the zoom is simply not applied.
                IImageViewerToolsEx imageTools = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerToolsEx>();
                if (imageTools != null)
                {
                    // Zoom is read twice, and each read fetches the stored pair again. The default
                    // pair is FitToPage with 100 as the second value.
                    imageTools.DefaultZoom = new ImageZoomOption(this.Zoom.First, this.Zoom.Second);
                }
            }
        }

        /// <summary>
        /// Applies the help provider settings to the help provider.
        /// </summary>
        protected virtual void ApplyHelpSettings()
        {
            // The provider values are all set before SetupHelpRedirects runs at the end, so the
            // redirects are set up after the directory and file names are in place.
            DordaRio.ProviderMethod = this.HelpMethod;
            DordaRio.CanCheckForInternet = this.CanCheckForInternetHelpPing;
            DordaRio.CustomUrl = this.CustomHelpUrl;
            DordaRio.OnlineHelpTimeout = this.CanCheckForInternetHelpPingTimeout;
            // The help culture follows the current UI culture at the moment this method runs. A
            // later change of UI culture is not picked up until this method is called again.
            DordaRio.HelpCulture = CultureInfo.CurrentUICulture;
            DordaRio.LocalizationMethod = this.HelpLocalizationMethod;

            // The 32-bit common program files folder is tried first. On a 32-bit system the
            // "CommonProgramFiles(x86)" variable is absent, and the null check skips straight to
            // the fallback below.
            string helpPath = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
            if (helpPath != null)
            {
                helpPath = Path.Combine(helpPath, @"Obnevio\Documentation\Quick Fields\9.0");
            }

            // The code falls back to the process's common program files folder when the variable
            // is missing or the combined folder does not exist. The fallback path is not checked
            // for existence, so DefaultHelpDirectory is always set to some path.
            if (helpPath == null || !Directory.Exists(helpPath))
            {
                helpPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                helpPath = Path.Combine(helpPath, @"Obnevio\Documentation\Quick Fields\9.0");
            }

            DordaRio.DefaultHelpDirectory = helpPath;
            DordaRio.DefaultUrl = "https://docs.vendor.example/documentation/11/administration/";
            DordaRio.ChmFileName = "QuickFields.chm";
            DordaRio.WebHelpFileBase = "Default.htm#../Subsystems/QuickFieldsAdmin/Content/";
            DordaRio.HelpFileBase = "QuickFields_CSH.htm#";
            DordaRio.DefaultHelpPage = "Default.htm#../Subsystems/QuickFieldsAdmin/Content/Getting-Started/Welcome-To-Obnevio-Quick-Fields";
            DordaRio.SetupHelpRedirects(Resources.HelpRedirect);
        }

        /// <summary>
        /// Applies other settings to the application.
        /// </summary>
        protected virtual void ApplyMiscSettings()
        {
            // The undo limits can only be pushed while a session with an undo manager is open.
            // Without one, this method does nothing, and the values are picked up the next time it
            // runs.
            if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
            {
                if (this.LimitGlobalTransactions)
                {
                    BPManager.Instance.CurrentSession.UndoManager.MaximumGlobalTransactions = this.MaximumGlobalTransactions;
                }
                else
                {
                    // -1 is handed to the undo manager when the limit is switched off. The stored
                    // maximum is kept, so switching the limit back on restores it. For example,
                    // with the default of 10 the manager gets 10 when limited and -1 when not.
                    BPManager.Instance.CurrentSession.UndoManager.MaximumGlobalTransactions = -1;
                }

                if (this.LimitItemTransactions)
                {
                    BPManager.Instance.CurrentSession.UndoManager.MaximumItemTransactions = this.MaximumItemTransactions;
                }
                else
                {
                    // This mirrors the global branch: -1 when item transactions are not limited,
                    // otherwise the stored maximum (default 5).
                    BPManager.Instance.CurrentSession.UndoManager.MaximumItemTransactions = -1;
                }
            }
        }

        /// <summary>
        /// Applies the property viewer properties to the global control.
        /// </summary>
        protected virtual void ApplyPropertyViewerProperties()
        {
            PropertyViewer propertyControl = BPManager.Instance.PropertyViewer as PropertyViewer;
            if (propertyControl != null)
            {
                propertyControl.DisableProcessListToolTips = this.DisableProcessToolTips;
                propertyControl.FadeOnTransition = this.FadeProperties;
                propertyControl.UseProcessListMasterCategory = this.UseProcessListMasterCategory;

                // The options property is refreshed only when the current item is a
                // QF8DocumentClass, so the new values show without reselecting it.
                if (BPManager.Instance.CurrentItem is QF8DocumentClass)
                {
                    propertyControl.RefreshValues(QF8DocumentClass.OptionsPropertyName);
                }
            }
        }

        /// <summary>
        /// Applies the auto save options to the QFManager.
        /// </summary>
        protected virtual void ApplyAutoSave()
        {
            // In silent mode the autosave timer is never configured, and changes to the autosave
            // keys are stored but not applied.
            if (!QFManager.IsSilent)
            {
                QFManager.Instance.AutoSave.Enabled = this.AutoSaveEnabled;
                // The frequency is passed through as stored. The getter's default is 5, and per
                // this property's description it is a number of minutes.
                QFManager.Instance.AutoSave.Frequency = this.AutoSaveFrequency;
            }
        }

        /// <summary>
        /// Applies the toolbar size and text settings to the BPToolbars.
        /// </summary>
        protected virtual void ApplyToolbarSettings()
        {
            // The loop walks the toolbar keys and indexes back into the same collection. It only
            // assigns properties and does not add or remove entries, so the key enumeration is not
            // invalidated.
            foreach (string key in BPManager.Instance.Toolbars.Keys)
            {
                BPToolbar bpToolbar = BPManager.Instance.Toolbars[key] as BPToolbar;
                // Toolbars that are not BPToolbar always follow the application settings. A
                // BPToolbar follows them only when FollowAppToolbarSettings is true, so one set up
                // with its own icon size and text is left untouched.
                if (bpToolbar == null || bpToolbar.FollowAppToolbarSettings)
                {
                    BPManager.Instance.Toolbars[key].LargeIcon = this.LargeToolbarIcons;
                    BPManager.Instance.Toolbars[key].ShowText = this.ShowToolbarText;
                }
            }
        }

        /// <summary>
        /// Applies the output directory to the scan station.
        /// </summary>
        protected virtual void ApplyOutputDirectory()
        {
            // All three objects must exist before the directory can be pushed. A missing
            // processor, session or current engine makes this a no-op. Both the engine's scan
            // directory and the storage directory receive the processor's session output
            // directory, not the OutputDirectory value directly.
            if (BPManager.Instance.SessionProcessor != null && BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
            {
                BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanDirectory = BPManager.Instance.SessionProcessor.SessionOutputDirectory;
                BPManager.Instance.SessionProcessor.StorageManager.StorageDirectory = BPManager.Instance.SessionProcessor.SessionOutputDirectory;
            }
        }

        /// <summary>
        /// Validates an output directory and returns a default value if no path exists.
        /// </summary>
        /// <param name="directory">The directory name to validate.</param>
        /// <returns>A validated path name.</returns>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Reviewed.")]
        protected virtual string ValidateOutputDirectory(string directory)
        {
            // A null or empty path falls back to a fixed folder under the common application data
            // folder. Because the OutputDirectory getter passes an empty string as its default,
            // that fallback is the value returned when nothing is stored.
            if (string.IsNullOrEmpty(directory))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                directory = Path.Combine(directory, @"Obnevio/Quick Fields/Files");
            }

            // The directory is created if it is missing, so the returned path exists when this
            // method returns normally. CreateDirectory creates any missing parent folders too. A
            // path that cannot be created, for example because of access rights or an invalid
            // path, throws from here.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
