/*
 * Shows one settings page at a time out of five page controls stacked in a panel, picked with
 * checkable sidebar buttons; each button and its page hold the same SELDEVEXPage value in Tag, and
 * SelectedPage, SelectedControl and RefreshUI all match on that. The connection page drives the
 * rest: its validity gates the OK button and enables the other sidebar buttons, and its
 * connection-changed and metadata-loaded events are passed on to the filter and post-processing
 * pages. ValueChanged from the connection, filter, document-data and limits pages marks the dialog
 * dirty once it is visible. Closing with Cancel while dirty can ask before discarding. Callers
 * load a profile through SetConnectionProfile and read results through the Tab* properties and
 * connection pass-throughs.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System.Windows.Forms;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.QuickFields.Processes.Proxies
{
	public partial class SELDEVEXSetupDialog : AbstractDialogForm
    {
        #region inner classes, enums

		/// <summary>
		/// Each value tags exactly one sidebar button and one page control. Its SRDescription key
		/// supplies the text shown under the page title when that page is selected, read by
		/// AttributeHelper.GetDescription in SelectedPage's setter.
		/// </summary>
		public enum SELDEVEXPage
		{
            [SRDescription("SELDEVEXPage_Conection_Desc")]
			Connection,
            [SRDescription("SELDEVEXPage_RetrieveEntries_Desc")]
			RetrieveEntries,
            [SRDescription("SELDEVEXPage_DocumentContent_Desc")]
			DocumentContent,
            [SRDescription("SELDEVEXPage_PostProcessing_Desc")]
			PostProcessing,
            [SRDescription("SELDEVEXPage_RetrievalLimits_Desc")]
			RetrievalLimits,
		}

        #endregion
        #region static members
        
        /// <summary>
        /// Static, so every dialog instance shares one image; the ErrorIcon property fetches it
        /// from Resources on first use and then reuses it.
        /// </summary>
        private static Image errorIcon;
        
        #endregion
        #region instance fields
        
        /// <summary>
        /// Set only through MarkModified, so changes made before the form is visible do not count;
        /// OnClosing reads it to decide whether to ask before discarding.
        /// </summary>
        private bool isDirty;
        /// <summary>
        /// Last width seen by HandleSidebar_Resize; it starts at 0, so the first resize with a
        /// non-zero width always runs UpdateLayout.
        /// </summary>
        private int previousSideBarWidth;
        
        #endregion
        #region constructors

        public SELDEVEXSetupDialog()
            : base()
        {
            this.InitializeComponent();

            if (!this.DesignMode)
            {
                //
                // dock tab containers to fill
                //
                foreach (Control c in this.uxTabContainer.Controls)
                {
                    // Filling the panel gives every page the same area; only one is visible at a
                    // time because SelectedPage's setter toggles Visible.
                    c.Dock = DockStyle.Fill;
                }
            }

            // set custom render for sidebar
            this.uxSidebar.Renderer = new EngineSidebarRenderer();

            // set filter tab to not use search filter
            this.uxTabRetrieveEntries.UseSearchFilter = false;

            // Connection starts selected because RefreshUI disables every other sidebar button
            // until the connection page is valid.
            SELDEVEXPage currentPage = SELDEVEXPage.Connection;

            // 
            // Connection tab
            //
            this.uxPickConnection.Image = null;
            // The button and the page must carry the same Tag value; SelectedPage uses this
            // pairing to check the button and show the page together.
            this.uxPickConnection.Tag = SELDEVEXPage.Connection;
            this.uxTabConnection.Tag = SELDEVEXPage.Connection;
            this.uxTabConnection.ValueChanged += HandleTab_ValueChanged;
            // The handler forwards to OnMetadataRefreshed, which re-invokes itself on the UI
            // thread when the event is raised from another thread.
            this.uxTabConnection.MetadataLoaded += this.HandleTabConnection_MetadataLoaded;
            this.uxTabConnection.ConnectionChanged += this.HandleTabConnection_ConnectionChanged;
            this.uxTabConnection.IsValidChanged += this.HandleTabConnection_IsValidChanged;

            //
            // Retrieve Entries tab
            //
            this.uxPickRetrieveEntries.Image = null;
            this.uxPickRetrieveEntries.Tag = SELDEVEXPage.RetrieveEntries;
            this.uxTabRetrieveEntries.Tag = SELDEVEXPage.RetrieveEntries;
            this.uxTabRetrieveEntries.ValueChanged += HandleTab_ValueChanged;
            // Filter validity feeds RefreshUI, which decides the OK button state and this page's
            // error icon.
            this.uxTabRetrieveEntries.IsValidChanged += HandleTabRetrieveEntries_IsValidChanged;
            this.uxTabRetrieveEntries.SetParentDialog( this );

            // 
            // Document Content tab
            //
            this.uxPickDocData.Image = null;
            this.uxPickDocData.Tag = SELDEVEXPage.DocumentContent;
            this.uxTabDocData.Tag = SELDEVEXPage.DocumentContent;
            // The document content page has no validity hook, and RefreshUI does not consult it,
            // so it never disables OK.
            this.uxTabDocData.ValueChanged += HandleTab_ValueChanged;

            // 
            // Post Processing tab
            //
            this.uxPickPostProcessing.Image = null;
            this.uxPickPostProcessing.Tag = SELDEVEXPage.PostProcessing;
            this.uxTabPostProcessing.Tag = SELDEVEXPage.PostProcessing;
            // Only validity is hooked here, not ValueChanged, so edits on the post-processing page
            // do not call MarkModified.
            this.uxTabPostProcessing.IsValidChanged += this.HandleTabPostProcessing_IsValidChanged;

            //
            // Retrieval Limits tab
            //
            this.uxPickLimits.Image = null;
            this.uxPickLimits.Tag = SELDEVEXPage.RetrievalLimits;
            this.uxTabRetrievalLimits.Tag = SELDEVEXPage.RetrievalLimits;
            this.uxTabRetrievalLimits.ValueChanged += HandleTab_ValueChanged;

            // Going through the setter fills the title and description and hides every page but
            // Connection; the designer only pre-checks the Connection button.
            this.SelectedPage = currentPage;
        }
        #endregion
        #region public properties

        /// <summary>
        /// Derived from the sidebar's check state rather than a stored field. The first checked
        /// button with an SELDEVEXPage tag wins; with none checked, Connection is reported.
        /// </summary>
        internal SELDEVEXPage SelectedPage
        {
            get
            {
                foreach (ToolStripItem sidebarItem in this.uxSidebar.Items)
                {
                    // The cast to ToolStripButton is safe only because every SELDEVEXPage-tagged
                    // sidebar item is a button; untagged items such as the label and separator are
                    // skipped by the type test.
                    if (sidebarItem.Tag is SELDEVEXPage &&
                        ((ToolStripButton)sidebarItem).Checked)
                    {
                        return (SELDEVEXPage)sidebarItem.Tag;
                    }
                }

                // default to Connection
                return SELDEVEXPage.Connection;
            }
            // Example: setting RetrievalLimits checks uxPickLimits, unchecks the other four tagged
            // buttons, copies uxPickLimits' text into the title and the enum's description into
            // the description label, then shows uxTabRetrievalLimits and hides the other pages.
            set
            {
                foreach (ToolStripItem sidebarItem in this.uxSidebar.Items)
                {
                    if (sidebarItem.Tag is SELDEVEXPage)
                    {
                        bool isChecked = (SELDEVEXPage)sidebarItem.Tag == value;
                        ((ToolStripButton)sidebarItem).Checked = isChecked;
                        if (isChecked)
                        {
                            // The page title is taken from the sidebar button's text, so both
                            // always read the same.
                            this.uxTitle.Text = sidebarItem.Text;
                            this.uxDescription.Text = AttributeHelper.GetDescription<SELDEVEXPage>((SELDEVEXPage)sidebarItem.Tag);
                        }
                    }
                }

                foreach (Control container in this.uxTabContainer.Controls)
                {
                    // Every child of uxTabContainer must carry an SELDEVEXPage Tag; this cast throws
                    // on any untagged control added to the container.
                    bool isSelected = (SELDEVEXPage)container.Tag == value;
                    container.Visible = isSelected;
                    if (isSelected)
                    {
                        // set focus on the new control, while ensuring the previously
                        // selected control doesn't steal feature.  also give ICustomSelectionFocus
                        // tabs an opportunity to choose how selection focus is set.
                        if (container is ICustomSelectionFocus)
                            ((ICustomSelectionFocus)container).SetSelectionFocus(false);
                        else
                            container.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the page whose Tag equals SelectedPage; null only when no child of the panel
        /// carries that value. ShowHelp uses it to pick the help topic.
        /// </summary>
        internal Control SelectedControl
        {
            get
            {
                SELDEVEXPage selectedPage = this.SelectedPage;

                foreach (Control container in this.uxTabContainer.Controls)
                {
                    if ((SELDEVEXPage)container.Tag == selectedPage)
                        return container;
                }

                return null;
            }
        }

        /// <summary>
        /// These Tab* properties hand out the page controls themselves, so callers read and load
        /// page settings directly.
        /// </summary>
        internal SELDEVEXConnectionControl TabConnectionInfo
        {
            get { return this.uxTabConnection; }
        }

        internal SELDEVEXDocDataTab TabDocData
        {
            get { return this.uxTabDocData; }
        }

        internal SELDEVEXFilterTab TabFilters
        {
            get { return this.uxTabRetrieveEntries; }
        }

        internal SELDEVEXPostProcessingTab TabPostProcessing
        {
            get { return this.uxTabPostProcessing; }
        }

        internal SELDEVEXRetrievalLimitsTab TabRetrievalLimits
        {
            get { return this.uxTabRetrievalLimits; }
        }
        /// <summary>
        /// These pass-throughs read straight from the connection page with nothing cached here, so
        /// they change as soon as that page's state does.
        /// </summary>
        internal bool AreTemplatesLoaded
        {
            get { return this.uxTabConnection.AreTemplatesLoaded; }
        }

        internal bool AreTagsLoaded
        {
            get { return this.uxTabConnection.AreTagsLoaded; }
        }

        internal bool AreFieldsLoaded
        {
            get { return this.uxTabConnection.AreFieldsLoaded; }
        }

        internal bool AreRightsLoaded
        {
            get { return this.uxTabConnection.AreRightsLoaded; }
        }

        internal List<TagProperties> Tags
        {
            get { return this.uxTabConnection.Tags; }
        }

        internal List<FieldProperties> Fields
        {
            get { return this.uxTabConnection.Fields; }
        }

        internal List<string> TemplateNames
        {
            get { return this.uxTabConnection.TemplateNames; }
        }

        internal bool HasMoveRight
        {
            get { return this.uxTabConnection.HasMoveRight; }
        }

        internal bool HasDeleteRight
        {
            get { return this.uxTabConnection.HasDeleteRight; }
        }

        /// <summary>
        /// The setter is private and only MarkModified calls it, with true; nothing in this class
        /// sets it back to false.
        /// </summary>
        internal Boolean IsDirty
        {
            get { return isDirty; }
            private set
            {
                if (isDirty != value)
                {
                    isDirty = value;
                }
            }
        }

        /// <summary>
        /// Fills the shared static image on first read; RefreshUI uses it to mark invalid pages.
        /// </summary>
        private static Image ErrorIcon
        {
            get
            {
                if (errorIcon == null)
                    errorIcon = Resources.ErrorIcon;

                return errorIcon;
            }
        }
        #endregion
        #region internal methods

        internal ConnectionProfile GetConnectionProfile()
        {
            return this.uxTabConnection.CurrentProfile;
        }

        /// <summary>
        /// Order matters: the connection page takes the profile first, so the filter and
        /// post-processing pages see the new connection when told next, and RefreshUI then
        /// recomputes OK and the icons from the updated validity.
        /// </summary>
        internal void SetConnectionProfile(ConnectionProfile profile, bool hasLoggedIn)
        {
            this.uxTabConnection.InitializeWithProfile(profile, hasLoggedIn);
            this.uxTabRetrieveEntries.OnConnectionChanged();
            this.uxTabPostProcessing.OnConnectionChanged();
            this.RefreshUI();
        }

        /// <summary>
        /// Visible is still false while the form is being prepared, so code-driven ValueChanged
        /// events before display leave the dialog clean.
        /// </summary>
        internal void MarkModified()
        {
            //
            // HACK: prevent dialog from going dirty when inputs in OnShown are changed by code
            //
            if (this.Visible)
                this.IsDirty = true;
        }

        /// <summary>
        /// Without a menu, IntPtr.Zero is passed as the extra owner handle; with one, the menu's
        /// handle is passed alongside this dialog.
        /// </summary>
        internal String ShowLFFolderBrowser(String initialPath, ContextMenuStrip parent = null)
        {
            if (parent == null)
                return this.uxTabConnection.ShowLFFolderBrowser(initialPath, this, IntPtr.Zero);
            else
                return this.uxTabConnection.ShowLFFolderBrowser(initialPath, this, parent.Handle);
        }

        /// <summary>
        /// Field lists per template come from the connection page; nothing is cached in the dialog.
        /// </summary>
        internal List<FieldProperties> GetFieldsByTemplate(string template)
        {
            return this.uxTabConnection.GetTemplateFields(template);
        }
        #endregion
        #region protected methods (Form overrides)

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // force a UI refresh so that tab validation state is initialized properly
            this.RefreshUI();
        }
        
        protected override void OnShown( EventArgs e )
        {
            base.OnShown( e );

            // The form is visible from here on, so any ValueChanged raised by this call or later
            // marks the dialog dirty.
            this.uxTabConnection.OnFormShown();

            // set focus on the first connection control that would receive data entry
            this.uxTabConnection.SetSelectionFocus( false );
        }

        /// <summary>
        /// Prompts only when the result is Cancel, the dialog is dirty and the confirmation setting
        /// is on; Escape also gives Cancel because CancelButton is uxCancel.
        /// </summary>
        protected override void OnClosing( CancelEventArgs e )
        {
            base.OnClosing( e );

            // check if the user wants to save his change
            if (this.DialogResult == DialogResult.Cancel
                && this.IsDirty
                && QFSettings.Current.ConfirmDisardSELDEVEXChanges)
            {
                using (MessagePromptDialog dialog = new MessagePromptDialog(Resources.SELDEVEX_DiscardChangesConfirmation,
                    MessageBoxButtons.YesNo,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button2 ))
                {
                    dialog.AllowDoNotShowAgain = true;
                    if (dialog.ShowDialogRtl( this ) == DialogResult.Yes)
                    {
                        // The "do not show again" choice is stored only when the user confirms
                        // discarding; answering No keeps the dialog open and leaves the setting
                        // alone.
                        QFSettings.Current.ConfirmDisardSELDEVEXChanges = dialog.ShowAgain;
                        e.Cancel = false;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// F1 takes the same path as the Help button but reports the dialog as the source; marking
        /// it handled stops the request from going further.
        /// </summary>
        protected override void OnHelpRequested( HelpEventArgs e )
        {
            ShowHelp( false );
            e.Handled = true;
        }

        #endregion

        private void ShowHelp( Boolean fromButton )
        {
            // Only pages that implement IHelpTopicID have a topic; for any other page nothing is
            // shown.
            IHelpTopicID helpSource = this.SelectedControl as IHelpTopicID;
            if (helpSource != null)
            {
                DordaRio.ShowHelp( this, HelpNavigator.Topic, helpSource.HelpTopicID, false, ( fromButton ) ? HelpEventSource.HelpButton : HelpEventSource.Dialog, null);
            }
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Shared by the connection, filter, document-data and limits pages.
        /// </summary>
        private void HandleTab_ValueChanged( object sender, EventArgs e )
        {
            this.MarkModified();
        }

        private void HandleTabPostProcessing_IsValidChanged( object sender, EventArgs e )
        {
            this.RefreshUI();
        }

        private void HandleTabRetrieveEntries_IsValidChanged( object sender, EventArgs e )
        {
            this.RefreshUI();
        }

        private void HandleTabConnection_IsValidChanged( object sender, EventArgs e )
        {
            this.RefreshUI();

            // RefreshUI has just disabled the other sidebar buttons, so if the connection turns
            // invalid while another page is shown, the view jumps back to Connection; its button
            // is never disabled, so PerformClick reaches HandlePickTabClicked.
            if (!this.uxTabConnection.IsValid &&
                this.SelectedPage != SELDEVEXPage.Connection)
            {
                this.uxPickConnection.PerformClick();
            }
        }

        /// <summary>
        /// Handle pick tab button clicked.  Note clicks are routed through the sidebar, down to
        /// each pick button and back to this event handler.
        /// </summary>
        private void HandlePickTabClicked( object sender, System.EventArgs e )
        {
            // CheckOnClick has already toggled the clicked button; the setter then sets every
            // tagged button's check state from the chosen page, so exactly one remains checked.
            this.SelectedPage = (SELDEVEXPage)((ToolStripButton)sender).Tag;
        }

        private void HandleHelp_Click( object sender, EventArgs e )
        {
            ShowHelp( true );
        }

        private void HandleTabConnection_ConnectionChanged( object sender, EventArgs e )
        {
            // Same notifications as SetConnectionProfile but without RefreshUI; validity changes
            // reach RefreshUI through IsValidChanged instead.
            this.uxTabRetrieveEntries.OnConnectionChanged();
            this.uxTabPostProcessing.OnConnectionChanged();
        }

        private void HandleTabConnection_MetadataLoaded( object sender, Obnevio.EventArgs<SELDEVEXConnectionControl.MetadataType> e )
        {
            this.OnMetadataRefreshed( e.Value );
        }

        /// <summary>
        /// Update layout when sidebar width changes.
        /// </summary>
        private void HandleSidebar_Resize( object sender, EventArgs e )
        {
            // Only width changes trigger a relayout; a resize that changes height alone is
            // ignored.
            if (this.previousSideBarWidth != this.uxSidebar.Width)
            {
                this.UpdateLayout();
                this.previousSideBarWidth = this.uxSidebar.Width;
            }
        }

        /// <summary>
        /// Update layout of sidebar-configured controls including the tab container, 
        /// page title, description, and header separator.
        /// </summary>
        private void UpdateLayout()
        {
            // Lays out four controls to the right of the sidebar, each stopping 9 px short of the
            // right edge. Example: sidebar Right 150 with right margin 0, panel margins 3, client
            // width 700 gives x = 153 and width = 700 - 153 - 3 - 9 = 535.
            int x, y, width, height;

            x = this.uxSidebar.Right + this.uxSidebar.Margin.Right + this.uxTabContainer.Margin.Left;
            y = this.uxHeaderSeparator.Bottom + this.uxHeaderSeparator.Margin.Bottom + this.uxTabContainer.Margin.Top;
            width = this.ClientSize.Width - x - this.uxTabContainer.Margin.Right - 9;
            // The panel height runs from below the header separator down to just above the OK
            // button, minus the panel's top and bottom margins.
            height = this.uxOK.Top - this.uxOK.Margin.Top - this.uxHeaderSeparator.Bottom - this.uxHeaderSeparator.Margin.Bottom - this.uxTabContainer.Margin.Vertical;
            this.uxTabContainer.Bounds = new Rectangle(x, y, width, height);


            x = this.uxSidebar.Right + this.uxSidebar.Margin.Right + this.uxTitle.Margin.Left;
            width = this.ClientSize.Width - x - this.uxTitle.Margin.Right - 9;
            this.uxTitle.Bounds = new Rectangle( x, this.uxTitle.Margin.Top + 9, width, this.uxTitle.Font.Height + 1);

            x = this.uxSidebar.Right + this.uxSidebar.Margin.Right + this.uxDescription.Margin.Left;
            width = this.ClientSize.Width - x - this.uxDescription.Margin.Right - 9;
            // The description is sized to two text lines; longer text is cut with an ellipsis
            // because AutoEllipsis is on.
            this.uxDescription.Bounds = new Rectangle(x, this.uxTitle.Bottom + this.uxTitle.Margin.Bottom + this.uxDescription.Margin.Top, width, this.uxDescription.Font.Height * 2);

            x = this.uxSidebar.Right + this.uxSidebar.Margin.Right + this.uxHeaderSeparator.Margin.Left;
            width = this.ClientSize.Width - x - this.uxHeaderSeparator.Margin.Right - 9;
            // The separator sits just below the description and is a fixed 2 px tall, enough for
            // its 3D border.
            this.uxHeaderSeparator.Bounds = new Rectangle(x, this.uxDescription.Bottom + this.uxDescription.Margin.Bottom + this.uxHeaderSeparator.Margin.Top, width, 2);
        }

        /// <summary>
        /// Forwards metadata refreshed event from proxy to sub tabs
        /// </summary>
        private void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the call; the return keeps the pages
                // from being notified twice.
                this.Invoke(new Action<SELDEVEXConnectionControl.MetadataType>(OnMetadataRefreshed), new object[] { type });
                return;
            }

            this.uxTabRetrieveEntries.OnMetadataRefreshed(type);
            this.uxTabPostProcessing.OnMetadataRefreshed(type);
        }

        /// <summary>
        /// Refresh tab appearance and confirm button state
        /// </summary>
        private void RefreshUI()
        {
            // confirm state
            Boolean connectionControlIsValid = this.uxTabConnection.IsValid;
            Boolean retrieveEntriesIsValid = this.uxTabRetrieveEntries.IsValid;
            Boolean postProcessingIsValid = this.uxTabPostProcessing.IsValid;
            // OK needs the connection, filter and post-processing pages all valid; document
            // content and limits are not checked.
            this.uxOK.Enabled = connectionControlIsValid && retrieveEntriesIsValid && postProcessingIsValid;

            // tab appearance
            this.uxPickConnection.Image = (connectionControlIsValid) ? null : ErrorIcon;
            // Filter and post-processing icons appear only while the connection is valid. Example:
            // invalid connection and invalid filter gives one icon, on Connection; once the
            // connection is valid, the icon moves to Retrieve Entries.
            this.uxPickRetrieveEntries.Image = (retrieveEntriesIsValid == false && connectionControlIsValid) ? ErrorIcon : null;
            this.uxPickPostProcessing.Image = (postProcessingIsValid == false && connectionControlIsValid) ? ErrorIcon : null;

            // sidebar appearance
            foreach (ToolStripItem sidebarItem in this.uxSidebar.Items)
            {
                // Every page except Connection depends on a valid connection, so their sidebar
                // buttons are disabled until it is valid. Items without an SELDEVEXPage tag, such as
                // the label and separator, are left alone.
                if (sidebarItem.Tag is SELDEVEXPage &&
                    (SELDEVEXPage)sidebarItem.Tag != SELDEVEXPage.Connection)
                {
                    sidebarItem.Enabled = connectionControlIsValid;
                }
            }
        }
        #endregion
    }
}
