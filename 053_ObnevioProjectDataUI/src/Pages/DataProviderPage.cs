/*
 * A wizard page with two drop-down lists: provider types, which the caller supplies through
 * SetDataSourceTypes, and source names, which are loaded on demand by raising RequestSourceNames
 * when that combo box asks for its delay-loaded data. Selection changes in either list and clicks
 * on the administer link are passed on as the page's own public events, so the owning wizard can
 * react. The refresh link marks the names as unloaded and asks the list to update.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Wizard;
using DelayLoadEventArgs = Obnevio.UI.ComboBoxEx.DelayLoadEventArgs;

namespace Obnevio.Project.Data.UI.Pages
{
    /// <summary>
    /// A wizard page that gets the sourceId for a data provider from the user.
    /// </summary>
    public class DataProviderPage : WizardPage
    {

        #region Constructors

        public DataProviderPage()
        {
            // InitializeComponent has to run first because it creates uxHeader. The image loaded
            // from the form resources is then replaced with the project resource image.
            InitializeComponent();
            this.uxHeader.Image = Project.Data.UI.Properties.Resources.ConfigureDataSourceWizardSmall;
        }

        #endregion // Constructors

        #region Event Handlers

        /// <summary>
        /// RequestSourceNames passes on the source-name combo box as sender with its
        /// DelayLoadEventArgs, so handlers can supply the names. The other three events carry empty
        /// EventArgs and this page as sender.
        /// </summary>
        public event EventHandler<DelayLoadEventArgs> RequestSourceNames;
        public event EventHandler AdministerClicked;
        public event EventHandler SourceTypeChanged;
        public event EventHandler SourceNameChanged;

        #endregion // Event Handlers

        #region Public Members

        /// <summary>
        /// The type of the data provider selected.
        /// </summary>
        public object SelectedProviderType
        {
            get
            {
                return this.uxDataSourceType.SelectedItem;
            }
            set
            {
                // Detaching the handler around the assignment means a type set from code does not
                // raise SourceTypeChanged. Only changes made in the combo box itself do.
                uxDataSourceType.SelectedIndexChanged -= HandleSourceTypeChanged;
                this.uxDataSourceType.SelectedItem = value;
                // The names shown belong to the previous type, so the name list is flagged as not
                // loaded.
                this.uxSourceName.IsDataLoaded = false;
                uxDataSourceType.SelectedIndexChanged += HandleSourceTypeChanged;
            }
        }

        /// <summary>
        /// The sourceId for the data provider selected.
        /// </summary>
        public object SelectedProviderName
        {
            get
            {
                return this.uxSourceName.SelectedItem;
            }
            set
            {
                // A non-null value missing from Items is added first, so the assignment below has
                // an entry to select. A null value skips the add and is passed straight to
                // SelectedItem.
                if (value != null)
                {
                    if (!this.uxSourceName.Items.Contains(value))
                    {
                        this.uxSourceName.Items.Add(value);
                    }
                }
                this.uxSourceName.SelectedItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the instruction text of the SourceName combo box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceNameText
        {
            get { return this.uxSourceName.InstructionText; }
            set { this.uxSourceName.InstructionText = value; }
        }

        public bool AdminLinkVisible
        {
            get { return this.uxAdministerClick.Visible; }
            set { this.uxAdministerClick.Visible = value; }
        }

        /// <summary>
        /// Sets the header image on the page.
        /// </summary>
        public override System.Drawing.Image Image
        {
            get
            {
                return this.uxHeader.Image;
            }
            set
            {
                this.uxHeader.Image = value;
            }
        }

        /// <summary>
        /// Requests the list of source names be reloaded.
        /// </summary>
        public void RefreshDataSources()
        {
            // The flag is cleared before UpdateList so the combo box treats its current names as
            // stale rather than already loaded.
            this.uxSourceName.IsDataLoaded = false;
            uxSourceName.UpdateList();
        }

        /// <summary>
        /// Display the input data provider sources in the list given.
        /// </summary>
        /// <param name="dataSourceTypes">The list of data provider sources.</param>
        public void SetDataSourceTypes(System.Collections.Generic.List<object> dataSourceTypes)
        {
            // Replacing the type list also empties the name list, because names listed under the
            // old types no longer apply.
            uxDataSourceType.Items.Clear();
            uxDataSourceType.Items.AddRange(dataSourceTypes.ToArray());
            this.uxSourceName.Items.Clear();
        }

        #endregion // Public Members

        #region Protected Members

        protected override void OnShownForFirstTime()
        {
            // Puts keyboard focus on the type list the first time the page is shown.
            this.uxDataSourceType.Select();
            base.OnShownForFirstTime();
        }

        protected virtual void OnSourceNamesRequested(object sender, DelayLoadEventArgs e)
        {
            // The null check covers the case where nothing has subscribed. The sender is passed
            // through unchanged, so handlers receive the combo box rather than the page.
            if (RequestSourceNames != null)
                RequestSourceNames(sender, e);
        }

        protected virtual void OnAdministerClicked()
        {
            if (AdministerClicked != null)
                AdministerClicked(this, new EventArgs());
        }

        protected virtual void OnSourceTypeChanged()
        {
            if (SourceTypeChanged != null)
                SourceTypeChanged(this, new EventArgs());
        }

        protected virtual void OnSourceNameChanged()
        {
            if (SourceNameChanged != null)
                SourceNameChanged(this, new EventArgs());
        }

        #endregion // Protected Members

        #region Private Members

        #region Event Handlers

        /// <summary>
        /// Wired to uxSourceName.DelayLoadData in InitializeComponent.
        /// </summary>
        private void HandleDelayLoad(object sender, DelayLoadEventArgs e)
        {
            OnSourceNamesRequested(sender, e);
        }

        private void HandleAdminLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnAdministerClicked();
        }

        private void HandleRefreshLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshDataSources();
        }

        private void HandleSourceTypeChanged(object sender, EventArgs e)
        {
            OnSourceTypeChanged();
        }

        private void HandleSourceNameChanged(object sender, EventArgs e)
        {
            OnSourceNameChanged();
        }

        #endregion // Event Handlers

        #endregion // Private Members

        #region Framework generated code

        private System.ComponentModel.IContainer components;
        private Header uxHeader;
        private EvsaTroLabel uxRefreshLink;
        private EvsaTroLabel uxAdministerClick;
        private ComboBoxEx uxSourceName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox uxDataSourceType;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// The components container is disposed only when disposing is true. Base.Dispose is called
        /// in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are built and resumed at the end. ShouldDelayLoad
        /// is true and IsDataLoaded is false on uxSourceName, so its items come through
        /// DelayLoadData instead of being set up front. All five private handlers are attached
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataProviderPage));
            this.uxHeader = new Header();
            this.uxRefreshLink = new EvsaTroLabel();
            this.uxAdministerClick = new EvsaTroLabel();
            this.uxSourceName = new ComboBoxEx();
            this.label2 = new System.Windows.Forms.Label();
            this.uxDataSourceType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxHeader
            // 
            this.uxHeader.BackColor = System.Drawing.SystemColors.Control;
            this.uxHeader.CausesValidation = false;
            this.uxHeader.Controls.Add(this.uxRefreshLink);
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Name = "uxHeader";
            this.uxHeader.RightToLeftLayout = false;
            this.uxHeader.TabStop = false;
            // 
            // uxRefreshLink
            // 
            resources.ApplyResources(this.uxRefreshLink, "uxRefreshLink");
            this.uxRefreshLink.BackColor = System.Drawing.SystemColors.Window;
            this.uxRefreshLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxRefreshLink.LookStupidLikeStandardLinkLabel = true;
            this.uxRefreshLink.Name = "uxRefreshLink";
            this.uxRefreshLink.UseSystemPainting = true;
            this.uxRefreshLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleRefreshLinkClicked);
            // 
            // uxAdministerClick
            // 
            resources.ApplyResources(this.uxAdministerClick, "uxAdministerClick");
            this.uxAdministerClick.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxAdministerClick.LookStupidLikeStandardLinkLabel = true;
            this.uxAdministerClick.Name = "uxAdministerClick";
            this.uxAdministerClick.UseSystemPainting = true;
            this.uxAdministerClick.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleAdminLinkClicked);
            // 
            // uxSourceName
            // 
            this.uxSourceName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxSourceName.DropDownWidth = 193;
            this.uxSourceName.FormattingEnabled = true;
            resources.ApplyResources(this.uxSourceName, "uxSourceName");
            this.uxSourceName.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxSourceName.IsDataLoaded = false;
            this.uxSourceName.Name = "uxSourceName";
            this.uxSourceName.ShouldDelayLoad = true;
            this.uxSourceName.ShowMessageBoxOnDelayLoadError = true;
            this.uxSourceName.UseDisplayNameAttributeToDisplay = false;
            this.uxSourceName.UserDelayLoadData = null;
            this.uxSourceName.DelayLoadData += new EventHandler<DelayLoadEventArgs>(this.HandleDelayLoad);
            this.uxSourceName.SelectedIndexChanged += new System.EventHandler(this.HandleSourceNameChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxDataSourceType
            // 
            this.uxDataSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDataSourceType.FormattingEnabled = true;
            resources.ApplyResources(this.uxDataSourceType, "uxDataSourceType");
            this.uxDataSourceType.Name = "uxDataSourceType";
            this.uxDataSourceType.SelectedIndexChanged += new System.EventHandler(this.HandleSourceTypeChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DataProviderPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxAdministerClick);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxSourceName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxDataSourceType);
            this.Controls.Add(this.uxHeader);
            this.Name = "DataProviderPage";
            this.uxHeader.ResumeLayout(false);
            this.uxHeader.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion // Framework generated code
    }
}
