/*
 * An options page that edits how the current session names and files unidentified documents in a
 * repository. SetValuesToUI copies a settings object into the controls, and GetValuesFromUI copies
 * the controls back. That object is the one handed in through Value, or the global session
 * settings when none was given. The connection profile is kept in a separate working copy,
 * suggestedProfile. The profile dialog edits it, the template and volume lists load through a
 * connection built from it, and it is copied into the settings on read. A flag set on first show
 * stops control events from that first fill from marking the page dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.UI;
using Microsoft.VisualBasic;

namespace Obnevio.QuickFields.Options
{
    /// <summary>
    /// The option page that manages the unidentified documents settings used by Current Session
    /// </summary>
    [SROptionGroup("OptionGroup_Session", "QFSessionIcon")]
    [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.Session)]
    [OptionRank(30)]
    [SRDisplayName("UnidentifiedDocumentsOptions")]
    [SRDescription("UnidentifiedDocumentsOptionsDesc")]
    [SRBitmap("UnidentifiedDocumentsOptionsIcon")]
    [HelpTopic(Keyword = "Options - Current Session - Unidentified Documents")]
    public class UnidentifiedDocumentsOptions : OptionsPageBase, IHostedOptionsPage, ISupportConnections
    {
        /// <summary>
        /// False until OnBeforeShow first fills the controls. The change handlers check it, so text
        /// and selection events raised while controls are filled before then do not call SetDirty.
        /// Nothing shown resets it.
        /// </summary>
        private bool valuesLoaded = false;
        /// <summary>
        /// Set only by the Value setter. When it is null, Settings falls back to
        /// QFSettings.Current.SessionUnidentifiedDocuments.
        /// </summary>
        private SessionUnidentifiedDocumentsSettings hostedSettings = null;
        /// <summary>
        /// Created lazily on the first read of ISupportConnections.ConnectionFactory and reused
        /// afterwards.
        /// </summary>
        private Lfs90ConnectionFactory connectionFactory = null;
        /// <summary>
        /// The working connection profile. It is never replaced, only assigned into, so the object
        /// returned by ISupportConnections.ConnectionProfile stays the same instance for the page's
        /// lifetime.
        /// </summary>
        private SessionConnectionProfile suggestedProfile = new SessionConnectionProfile();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox2;
        private Obnevio.UI.SelneDorBox uxDocName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private ComboBoxEx uxTemplates;
        private System.Windows.Forms.CheckBox uxAllowToConnect;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label uxAuthentication;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label uxRepositoryName;
        private Obnevio.UI.SelneDorBox uxFolder;
        private System.Windows.Forms.Label label5;
        private ComboBoxEx uxVolumes;
        private System.Windows.Forms.LinkLabel uxModifyConnProfiles;
        private System.Windows.Forms.Button uxBrowse;
        private Obnevio.UI.FlowPanelWithLabels uxRepoInfo;
        private Obnevio.UI.FlowPanel uxFolderContainer;

        public UnidentifiedDocumentsOptions()
        {
            // Paired with DordaRio.UnregisterControl in Dispose.
            DordaRio.RegisterControl(this);

            InitializeComponent();

            // The icon is disposed as soon as ToBitmap has produced a separate bitmap, so Image
            // stays usable after the using block.
            using (Icon icon = new Icon(Resources.UnidentifiedDocumentsOptionsIcon, new Size(16, 16)))
                Image = icon.ToBitmap();
        }

        /// <summary>
        /// Gets or sets a value indicating whether allow profiles to be modified
        /// </summary>
        public bool AllowProfilesToBeModified
        {
            // UpdateUI overwrites this Enabled state with the allow-to-connect checkbox, so a
            // value set here lasts only until the next UpdateUI call.
            get { return uxModifyConnProfiles.Enabled; }
            set { uxModifyConnProfiles.Enabled = value; }
        }

        #region ISupportConnections Members

        RepositoryInfo ISupportConnections.Repository
        {
            get
            {
                throw new NotImplementedException();
            }
        }


        IConnectionFactory ISupportConnections.ConnectionFactory
        {
            get
            {
                // The factory is built on first use and reused for every later delay-load and
                // browse call.
                if (connectionFactory == null)
                    connectionFactory = new Lfs90ConnectionFactory();

                return connectionFactory;
            }
        }

        ConnectionInfo ISupportConnections.ConnectionInfo
        {
            get
            {
                // Rebuilt from suggestedProfile on every read, so loads and browsing use the
                // profile as it stands at call time, including unsaved dialog edits.
                return suggestedProfile.ToConnectionInfo();
            }
        }

        ConnectionProfile ISupportConnections.ConnectionProfile
        {
            get { return suggestedProfile; }
        }

        bool ISupportConnections.ApplyAuthenticationChange(ConnectionProfile newProfile)
        {
            // Copies the new profile into the working copy rather than keeping the caller's
            // reference. The method reports success unconditionally.
            suggestedProfile.Assign(newProfile, false);
            return true;
        }

        /// <summary>
        /// Set the suggested profile to the default connection profile that is used to connect
        /// </summary>
        /// <param name="suggestedProfile"></param>
        public void SetSuggestedProfile(SessionConnectionProfile suggestedProfile)
        {
            // Copies the argument's values into the existing working profile. The caller's object
            // is not retained.
            this.suggestedProfile.Assign(suggestedProfile, false);
        }
        #endregion

        #region IHostedOptionsPage Members

        object IHostedOptionsPage.CreateDefaultOptionsObject()
        {
            return new SessionUnidentifiedDocumentsSettings();
        }

        object IHostedOptionsPage.CloneOptionsObject(Object value)
        {
            // A null value also fails the type test and gets the ArgumentException.
            if (value is SessionUnidentifiedDocumentsSettings)
                return (value as SessionUnidentifiedDocumentsSettings).Clone();
            else
                throw new ArgumentException(String.Format("value must be of type '{0}'.", typeof(SessionUnidentifiedDocumentsSettings).FullName), "value");
        }

        /// <summary>
        /// Get or set the object that is hosting this control.
        /// </summary>
        public object Value
        {
            get
            {
                // Reading Value first writes the current control contents into Settings, so the
                // returned object includes pending edits and is modified by the read itself.
                GetValuesFromUI();

                return this.Settings;
            }
            set
            {
                // A value of any other type becomes null through "as", which makes Settings fall
                // back to the global session settings before the controls are refilled.
                this.hostedSettings = value as SessionUnidentifiedDocumentsSettings;
                SetValuesToUI();
            }
        }

        /// <summary>
        /// Gets the options page control.
        /// </summary>
        public OptionsPageBase OptionControl
        {
            get { return this; }
        }

        #endregion

        #region IOptionsPageEx Members

        /// <summary>
        /// Method that is called just before the option control will be shown to the user.
        /// </summary>
        protected override void OnBeforeShow()
        {
            // Only the first show fills the controls. Later shows keep whatever the user has typed
            // since.
            if (!valuesLoaded)
            {
                SetValuesToUI();
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        /// <summary>
        /// Called when user accepts the changes in the options page (at ApplyChanges time).
        /// </summary>
        protected override void OnApplyChanges()
        {
            // The session is marked modified only when a handler has called SetDirty and a session
            // exists. This is checked before the settings are rewritten.
            if (IsDirty && BPManager.Instance.CurrentSession != null)
                BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentSession);

            GetValuesFromUI();

            // cause the base.OnApplyChanges() calls back to this Settings object, so let it do it's
            //   work at the start of this event
            base.OnApplyChanges();

            // A property viewer showing unidentified documents is reloaded so it reflects the
            // values just applied.
            if (BPManager.Instance.PropertyViewer.Item is UnidentifiedDocuments)
                BPManager.Instance.PropertyViewer.Load(true);
        }

        /// <summary>
        /// Called when user cancels the changes in the options page (at the CancelChanges time).
        /// </summary>
        protected override void OnCancelChanges()
        {
            // Refills every control from Settings, replacing unapplied edits in the controls and
            // the working profile's repository when the settings have one.
            SetValuesToUI();
            base.OnCancelChanges();
        }

        #endregion

        /// <summary>
        /// Gets the object containing the settings that should be used.
        /// </summary>
        protected virtual SessionUnidentifiedDocumentsSettings Settings
        {
            get
            {
                // The hosted settings take priority. The global session settings are used only
                // when nothing was hosted.
                return hostedSettings ?? QFSettings.Current.SessionUnidentifiedDocuments;
            }
        }

        /// <summary>
        /// Private method to set the values to UI.
        /// </summary>
        private void SetValuesToUI()
        {
            SessionUnidentifiedDocumentsSettings settings = Settings;
            if (settings != null)
            {
                uxDocName.Text = settings.DocumentName;
                // An empty repository in the settings leaves suggestedProfile as it is. For
                // example, a profile passed to SetSuggestedProfile survives a fill from
                // unconfigured settings.
                if (!String.IsNullOrEmpty(settings.ConnectionProfile.Repository)) 
                    suggestedProfile.Assign(settings.ConnectionProfile, false);
                // The repository and authentication labels follow the working profile, not the
                // settings. So they can show a suggested profile even when the settings have none.
                if (String.IsNullOrEmpty(suggestedProfile.Repository))
                {
                    uxRepositoryName.Text = Resources.NotConfigured;
                    uxAuthentication.Text = Resources.NotConfigured;
                }
                else
                {
                    uxRepositoryName.Text = suggestedProfile.LocationToString();
                    uxAuthentication.Text = suggestedProfile.AuthenticationToString();
                }

                uxFolder.Text = settings.Folder;
                // With a saved volume, the list holds just that item and is flagged as not loaded,
                // so the full list can come later through DelayLoadData. A null volume leaves the
                // combo box untouched.
                if (settings.Volume != null)
                {
                    uxVolumes.Items.Clear();
                    uxVolumes.Items.Add(settings.Volume);
                    uxVolumes.SelectedIndex = 0;
                    uxVolumes.IsDataLoaded = false;
                }

                if (settings.Template != null)
                {
                    // Items are cleared first, so each repeated call of this method
                    // (setting Value, first show, cancel) shows the saved template once.
                    uxTemplates.Items.Clear();
                    uxTemplates.Items.Add(settings.Template);
                    uxTemplates.SelectedIndex = 0;
                    uxTemplates.IsDataLoaded = false;
                }

                // Changing Checked raises CheckedChanged, which already calls UpdateUI. The
                // explicit call below covers the case where the value did not change.
                uxAllowToConnect.Checked = settings.UseProfile;

                UpdateUI();
            }
        }

        /// <summary>
        /// Gets the values from UI.
        /// </summary>
        private void GetValuesFromUI()
        {
            SessionUnidentifiedDocumentsSettings settings = Settings;
            if (settings != null)
            {
                settings.DocumentName = uxDocName.Text;
                // An empty name is replaced by the resource default, so the settings never keep an
                // empty document name.
                if (String.IsNullOrEmpty(settings.DocumentName))
                    settings.DocumentName = Resources.DefaultDocName;

                // The working profile is copied even when connecting is turned off. UseProfile
                // alone records whether it should be used.
                settings.ConnectionProfile.Assign(suggestedProfile, false);
                settings.UseProfile = uxAllowToConnect.Checked;
                // The blank entries added for clearing are real VolumeProperties and
                // TemplateProperties objects, so picking them stores an empty object rather than
                // null. Null is stored only when nothing is selected.
                settings.Volume = uxVolumes.SelectedItem as VolumeProperties;
                settings.Template = uxTemplates.SelectedItem as TemplateProperties;
                // The folder is forced to start with a backslash. "Invoices" becomes "\Invoices",
                // "\Invoices" is kept as is, and an empty box becomes "\".
                if (!string.IsNullOrEmpty(uxFolder.Text))
                {
                    settings.Folder = uxFolder.Text;
                    if (!settings.Folder.StartsWith("\\"))
                        settings.Folder = "\\" + settings.Folder;
                }
                else
                    settings.Folder = "\\";

                ConnectionProfile profile = settings.ConnectionProfile;
                // The settings count as configured whenever the copied profile names a repository,
                // regardless of UseProfile.
                settings.IsConfigured = !String.IsNullOrEmpty(profile.Repository);
            }
        }

        /// <summary>
        /// function that handles the TextChanged event of the uxDocName control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleDocumentNameTextChanged(object sender, EventArgs e)
        {
            // Edits count as changes only once the first fill in OnBeforeShow has happened. The
            // volume, folder and template handlers below follow the same rule.
            if (valuesLoaded)
                SetDirty();
        }

        /// <summary>
        /// function that handles the SelectedIndexChanged event of the uxVolumes control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleVolumesSelectedIndexChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
                SetDirty();
        }

        /// <summary>
        /// Handles the TextChanged event of the uxFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void uxFolder_TextChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
                SetDirty();
        }

        /// <summary>
        /// function that handles the SelectedIndexChanged event of the uxTemplates control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleTemplatesSelectedIndexChanged(object sender, EventArgs e)
        {
            if (valuesLoaded)
                SetDirty();
        }

        /// <summary>
        /// function that handles the LinkClicked event of the uxModifyConnProfiles control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleModifyConnProfilesLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog is disposed when the using block ends, after its profile has been read.
            using (SessionProfileManager manager = new SessionProfileManager())
            {
                manager.RightToLeftLayout = true;
                manager.RightToLeft = this.RightToLeft;
                manager.ShowUnidentifiedMode();
                // The profile name is set on the working profile before the dialog opens, so it
                // changes even if the dialog is cancelled.
                suggestedProfile.ProfileName = Resources.UnidentifiedDocs;
                manager.Profile = suggestedProfile;
                manager.AddName(suggestedProfile.ProfileName);


                if (manager.ShowDialog(this) == DialogResult.OK)
                {
                    // When Assign reports that a reload is needed, both lists are reset to a
                    // single blank entry and flagged as not loaded. Selections from the previous
                    // repository are dropped and the lists can be fetched again through
                    // DelayLoadData.
                    bool requiredReload = suggestedProfile.Assign(manager.Profile, false);
                    uxRepositoryName.Text = suggestedProfile.LocationToString();
                    uxAuthentication.Text = suggestedProfile.AuthenticationToString();

                    if (requiredReload)
                    {
                        uxVolumes.Items.Clear();
                        // this is the blank entry used for delay load services
                        uxVolumes.Items.Add(new VolumeProperties());
                        uxVolumes.SelectedIndex = 0;
                        uxVolumes.IsDataLoaded = false;

                        uxTemplates.Items.Clear();
                        // this is the blank entry used for delay load services
                        uxTemplates.Items.Insert(0, new TemplateProperties());
                        uxTemplates.SelectedIndex = 0;
                        uxTemplates.IsDataLoaded = false;
                    }
                    // Confirming the dialog always marks the page dirty and re-evaluates which
                    // controls are enabled, even if nothing in the profile changed.
                    SetDirty();
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// function that handles the DelayLoadData event of the uxTemplates control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleTemplates_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            // Connection details come from the working profile. When ConnectionInfo is null the
            // load is cancelled and the list is left as it is.
            IConnectionFactory factory = ((ISupportConnections)this).ConnectionFactory;
            ConnectionInfo info = ((ISupportConnections)this).ConnectionInfo;

            if (info != null)
            {
                using (var provider = factory.CreateRepositoryInformationProvider(info))
                {
                    // insert a NULL value to make this combo box clearable
                    e.Add(new TemplateProperties());
                    // The templates are copied into a list while the provider is still open,
                    // because the provider is disposed when the using block ends.
                    List<TemplateProperties> templates = new List<TemplateProperties>(provider.Templates);
                    e.AddRange(templates.ToArray());
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// function that handles the DelayLoadData event of the uxVolumes control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleVolumes_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            IConnectionFactory factory = ((ISupportConnections)this).ConnectionFactory;
            ConnectionInfo info = ((ISupportConnections)this).ConnectionInfo;

            if (info != null)
            {
                // Same pattern as the template list: a blank first entry, then every volume the
                // provider returns, read before the provider is disposed.
                using (var provider = factory.CreateRepositoryInformationProvider(info))
                {
                    // insert a NULL value to make this combo box clearable
                    e.Add(new VolumeProperties());
                    List<VolumeProperties> volumes = new List<VolumeProperties>(provider.Volumes);
                    e.AddRange(volumes.ToArray());
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// function that handles the CheckedChanged event of the uxAllowToConnect control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void HandleAllowToConnectCheckedChanged(object sender, EventArgs e)
        {
            // UpdateUI runs even before values are loaded, so control enabling follows the
            // checkbox during the first fill too.
            if (valuesLoaded)
                SetDirty();
            UpdateUI();
        }

        /// <summary>
        /// Method to update UI.
        /// </summary>
        private void UpdateUI()
        {
            bool allowToConnect = uxAllowToConnect.Checked;
            // valid already includes allowToConnect, so the "allowToConnect & valid" terms below
            // equal valid. For example, when the box is checked but no repository is set, the
            // profile link is enabled and the list, folder and browse controls are disabled.
            bool valid = allowToConnect && ((ISupportConnections)this).ConnectionProfile != null && !String.IsNullOrEmpty(((ISupportConnections)this).ConnectionProfile.Repository);
            uxModifyConnProfiles.Enabled = allowToConnect;
            uxTemplates.Enabled = allowToConnect & valid;
            uxVolumes.Enabled = allowToConnect & valid;
            uxFolder.Enabled = allowToConnect & valid;
            uxBrowse.Enabled = allowToConnect & valid;

            // The whole page's Enabled is set only while a session exists and its display mode is
            // not None. It then requires the OrganizeDocuments operator right and the licence
            // feature. Otherwise Enabled is left untouched.
            if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.None)
            {
                Enabled = QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.OrganizeDocuments) &&
                          QFLicenseManager.HasFeature("Unidentified Classification");
            }
        }

        /// <summary>
        /// Handler the click behavior of UI element 'Browse' by allow user to selected them desired mobile path.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void uxBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                ISupportConnections supportConnObject = this;
                // Browsing uses the connection built from the working profile. A null or empty
                // result leaves the folder box unchanged, and a chosen path raises TextChanged,
                // which marks the page dirty once values are loaded.
                string mobilePath = ObnevioDocumentClassHelper.BrowseForFolder(supportConnObject.ConnectionFactory, supportConnObject.ConnectionInfo);

                if (!string.IsNullOrEmpty(mobilePath))
                    uxFolder.Text = mobilePath;
            }
            catch (Exception exception)
            {
                // Any failure is reported through both error calls, and the folder text is left
                // unchanged.
                BaseProject.ShowErrorMessage(exception);
                BPManager.ShowErrorBox(exception.Message);
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Unregistration runs on every Dispose call, whether or not disposing is true, and
            // before the components are released.
            DordaRio.UnregisterControl(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnidentifiedDocumentsOptions));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxFolder = new Obnevio.UI.SelneDorBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxAuthentication = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.uxRepositoryName = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.uxAllowToConnect = new System.Windows.Forms.CheckBox();
            this.uxTemplates = new ComboBoxEx();
            this.uxVolumes = new ComboBoxEx();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.uxModifyConnProfiles = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.uxDocName = new Obnevio.UI.SelneDorBox();
            this.uxRepoInfo = new Obnevio.UI.FlowPanelWithLabels();
            this.uxFolderContainer = new Obnevio.UI.FlowPanel();
            this.groupBox2.SuspendLayout();
            this.uxRepoInfo.SuspendLayout();
            this.uxFolderContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.uxAllowToConnect);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.uxDocName);
            this.groupBox2.Controls.Add(this.uxRepoInfo);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.uxBrowse_Click);
            // 
            // uxFolder
            // 
            resources.ApplyResources(this.uxFolder, "uxFolder");
            this.uxFolder.Name = "uxFolder";
            this.uxFolder.UseInternalContextMenu = true;
            this.uxFolder.TextChanged += new System.EventHandler(this.uxFolder_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxAuthentication
            // 
            resources.ApplyResources(this.uxAuthentication, "uxAuthentication");
            this.uxAuthentication.AutoEllipsis = true;
            this.uxAuthentication.Name = "uxAuthentication";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxRepositoryName
            // 
            resources.ApplyResources(this.uxRepositoryName, "uxRepositoryName");
            this.uxRepositoryName.AutoEllipsis = true;
            this.uxRepositoryName.Name = "uxRepositoryName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxAllowToConnect
            // 
            resources.ApplyResources(this.uxAllowToConnect, "uxAllowToConnect");
            this.uxAllowToConnect.Name = "uxAllowToConnect";
            this.uxAllowToConnect.UseVisualStyleBackColor = true;
            this.uxAllowToConnect.CheckedChanged += new System.EventHandler(this.HandleAllowToConnectCheckedChanged);
            // 
            // uxTemplates
            // 
            resources.ApplyResources(this.uxTemplates, "uxTemplates");
            this.uxTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTemplates.DropDownWidth = 299;
            this.uxTemplates.FormattingEnabled = true;
            this.uxTemplates.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxTemplates.IsDataLoaded = false;
            this.uxTemplates.Name = "uxTemplates";
            this.uxTemplates.UseDisplayNameAttributeToDisplay = false;
            this.uxTemplates.UserDelayLoadData = null;
            this.uxTemplates.ValueChangedTimerTick = 1000;
            this.uxTemplates.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleTemplates_DelayLoadData);
            this.uxTemplates.SelectedIndexChanged += new System.EventHandler(this.HandleTemplatesSelectedIndexChanged);
            // 
            // uxVolumes
            // 
            resources.ApplyResources(this.uxVolumes, "uxVolumes");
            this.uxVolumes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxVolumes.DropDownWidth = 299;
            this.uxVolumes.FormattingEnabled = true;
            this.uxVolumes.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxVolumes.IsDataLoaded = false;
            this.uxVolumes.Name = "uxVolumes";
            this.uxVolumes.UseDisplayNameAttributeToDisplay = false;
            this.uxVolumes.UserDelayLoadData = null;
            this.uxVolumes.ValueChangedTimerTick = 1000;
            this.uxVolumes.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleVolumes_DelayLoadData);
            this.uxVolumes.SelectedIndexChanged += new System.EventHandler(this.HandleVolumesSelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // uxModifyConnProfiles
            // 
            resources.ApplyResources(this.uxModifyConnProfiles, "uxModifyConnProfiles");
            this.uxModifyConnProfiles.Name = "uxModifyConnProfiles";
            this.uxModifyConnProfiles.TabStop = true;
            this.uxModifyConnProfiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleModifyConnProfilesLinkClicked);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxDocName
            // 
            resources.ApplyResources(this.uxDocName, "uxDocName");
            this.uxDocName.Name = "uxDocName";
            this.uxDocName.UseInternalContextMenu = true;
            this.uxDocName.TextChanged += new System.EventHandler(this.HandleDocumentNameTextChanged);
            // 
            // uxRepoInfo
            // 
            resources.ApplyResources(this.uxRepoInfo, "uxRepoInfo");
            this.uxRepoInfo.AutoSizeHeight = true;
            this.uxRepoInfo.Control1 = this.uxRepositoryName;
            this.uxRepoInfo.Control2 = this.uxAuthentication;
            this.uxRepoInfo.Control3 = this.uxModifyConnProfiles;
            this.uxRepoInfo.Control4 = this.uxTemplates;
            this.uxRepoInfo.Control5 = this.uxVolumes;
            this.uxRepoInfo.Control6 = this.uxFolderContainer;
            this.uxRepoInfo.Controls.Add(this.label2);
            this.uxRepoInfo.Controls.Add(this.label7);
            this.uxRepoInfo.Controls.Add(this.label6);
            this.uxRepoInfo.Controls.Add(this.label4);
            this.uxRepoInfo.Controls.Add(this.label5);
            this.uxRepoInfo.Controls.Add(this.uxFolderContainer);
            this.uxRepoInfo.Controls.Add(this.uxRepositoryName);
            this.uxRepoInfo.Controls.Add(this.uxAuthentication);
            this.uxRepoInfo.Controls.Add(this.uxModifyConnProfiles);
            this.uxRepoInfo.Controls.Add(this.uxTemplates);
            this.uxRepoInfo.Controls.Add(this.uxVolumes);
            this.uxRepoInfo.Label1 = this.label2;
            this.uxRepoInfo.Label2 = this.label7;
            this.uxRepoInfo.Label4 = this.label6;
            this.uxRepoInfo.Label5 = this.label4;
            this.uxRepoInfo.Label6 = this.label5;
            this.uxRepoInfo.MinimumControlWidth = 0;
            this.uxRepoInfo.Name = "uxRepoInfo";
            // 
            // uxFolderContainer
            // 
            resources.ApplyResources(this.uxFolderContainer, "uxFolderContainer");
            this.uxFolderContainer.Controls.Add(this.uxFolder);
            this.uxFolderContainer.Controls.Add(this.uxBrowse);
            this.uxFolderContainer.Name = "uxFolderContainer";
            // 
            // UnidentifiedDocumentsOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "UnidentifiedDocumentsOptions";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.uxRepoInfo.ResumeLayout(false);
            this.uxRepoInfo.PerformLayout();
            this.uxFolderContainer.ResumeLayout(false);
            this.uxFolderContainer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
