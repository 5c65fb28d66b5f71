/*
 * An edit-panel control that shows either a list of entry links or a list of link groups, switched
 * by two radio buttons in a group box. Its data comes from an ILinkGroupEntryLinkServices looked
 * up lazily from Context. LoadValue runs on every value change: it reads which view is the
 * default, fills the links list and, when the service allows it, the link-group list; otherwise it
 * hides the selector. Toggling a radio button swaps the visible list, sets the metadata page,
 * stores the choice as the service's default and copies the visible child's category. Edit
 * requests go to the active child, and open-item requests from either child go to the service.
 */
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Represents a control that allows to users view and edit link group.
    /// </summary>
    public class LinkGroupEditControl : MetadataEditPanelControlBase, ICustomCategoryControl
    {
        private ILinkGroupEntryLinkServices service;
        private IContainer components;
        private RadioButton uxLinkGroupType;
        private RadioButton uxLinksType;
        private EntryLinkListControl uxLinks;
        private LinkGroupListControl uxLinkGroup;
        private RtlGroupBox uxLinkType;

        #region Properties

        /// <summary>
        /// Looked up and cached on first access. If the context has no such service, it stays null
        /// and is looked up again on the next access.
        /// </summary>
        private ILinkGroupEntryLinkServices Service
        {
            get
            {
                if (service == null)
                {
                    service = (ILinkGroupEntryLinkServices)Context.GetService(typeof(ILinkGroupEntryLinkServices));
                }
                return service;
            }
        }

        /// <summary>
        /// Gets the expected value of the control.
        /// </summary>
        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(ObnevioLinks);
            }
        }

        #endregion

        #region ICustomCategoryControl

        /// <summary>
        /// Occurs when the category of the control changed.
        /// </summary>
        public event EventHandler CategoryChanged;

        /// <summary>
        /// Starts as the links category resource until a child reports its own category.
        /// </summary>
        private string category = Properties.Resources.Category_Links;

        /// <summary>
        /// Gets the name of category.
        /// </summary>
        [Browsable(false)]
        public string Category
        {
            get { return category; }
            private set
            {
                // Assigning an equal string does nothing, so CategoryChanged fires only when the
                // category actually changes.
                if (!string.Equals(value, category))
                {
                    category = value;
                    CategoryChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Create an instance of LinkGroupEditControl class.
        /// </summary>
        public LinkGroupEditControl()
        {
            InitializeComponent();
            // Both children share these handlers; Children_CategoryChanged uses the radio state,
            // not the sender, to decide which category to copy.
            uxLinkGroup.CategoryChanged += this.Children_CategoryChanged;
            uxLinks.CategoryChanged += this.Children_CategoryChanged;
            uxLinks.OpenItem += this.OpenEntryItem;
            uxLinkGroup.OpenItem += this.OpenEntryItem;
        }

        #endregion

        #region Event Handlers

        private void OpenEntryItem(object sender, Obnevio.Metadata.EventArgs<Obnevio.Metadata.ComponentModel.ObnevioEntryItem> e)
        {
            // Items that are null are ignored.
            if (e.Value != null)
            {
                Service.OpenEntryItem(e.Value);
            }
        }

        private void Children_CategoryChanged(object sender, EventArgs e)
        {
            if (uxLinksType.Checked)
            {
                Category = uxLinks.Category;
            }
            else
            {
                Category = uxLinkGroup.Category;
            }
        }

        /// <summary>
        /// Both radio buttons use this handler, so one click runs it twice: once for the button
        /// being unchecked and once for the button being checked. Each run reads
        /// uxLinksType.Checked, so the final state matches the checked button.
        /// </summary>
        private void HandleRadioBtnCheckedChanged(object sender, EventArgs e)
        {
            uxLinks.Visible = uxLinksType.Checked;
            uxLinkGroup.Visible = !uxLinksType.Checked;
            Category = uxLinksType.Checked ? uxLinks.Category : uxLinkGroup.Category;
            MetadataPage = uxLinksType.Checked ? ObnevioMetadataPage.Links : ObnevioMetadataPage.LinkGroup;
            if (Service != null)
            {
                // Stores the choice so the next LoadValue opens the same view.
                Service.ViewLinkGroupByDefault = !uxLinksType.Checked;
            }
        }
        #endregion

        #region MetadataEditPanelControlBase

        /// <summary>
        /// This method is overridden to refresh the value of the control.
        /// </summary>
        /// <param name="e">An EventArgs describes the OnValueChangedEventArgs.</param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every value change reloads the lists from the service; the event data itself is not
            // used.
            LoadValue();
        }

        /// <summary>
        /// Calls <see cref="MetadataEditPanelControlBase.EditValue()"/> method of the child user control.
        /// </summary>
        public override void EditValue()
        {
            if (uxLinksType.Checked)
            {
                uxLinks.EditValue();
            }
            else
            {
                uxLinkGroup.EditValue();
            }
        }

        /// <summary>
        /// Calls <see cref="MetadataEditPanelControlBase.EditProperty()"/> method of the child user control.
        /// </summary>
        public override void EditProperty()
        {
            // Focuses the radio button of the current view rather than a list.
            if (uxLinksType.Checked)
            {
                uxLinksType.Focus();
            }
            else
            {
                uxLinkGroupType.Focus();
            }
        }

        /// <summary>
        /// This method is overridden to load metadata values.
        /// </summary>
        public override void LoadValue()
        {
            // With no service, the lists keep whatever they showed before.
            if (Service == null)
            {
                return;
            }

            // If this changes the radio state, HandleRadioBtnCheckedChanged runs and writes the
            // same default back to the service.
            uxLinksType.Checked = !Service.ViewLinkGroupByDefault;
            List<ObnevioEntryLinkInfo> entryLinkInfoList = Service.LoadEntryLinkInfoList();
            uxLinks.Initialize(entryLinkInfoList, Service.ShowLinkComment);

            if (Service.ShowLinkGroup)
            {
                List<ObnevioLinkGroupInfo> linkGroupInfoList = Service.LoadLinkGroupInfoList();
                uxLinkGroup.Initialize(linkGroupInfoList);
                // Returning here skips the block below, so the selector stays visible.
                return;
            }

            //Hide link group 
            uxLinkGroupType.Visible = false;
            uxLinkGroup.Visible = false;
            // Forces the links view; through the radio handler this also sets
            // ViewLinkGroupByDefault to false on the service.
            uxLinksType.Checked = true;
            uxLinkType.Visible = false;
            // The links list moves into the hidden group box's position and takes its space.
            uxLinks.Location = uxLinkType.Location;

        }

        #endregion

        #region Designer Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// uxLinkGroupType starts checked, so the link-group view is the initial state until
        /// LoadValue applies the service default; positions and sizes come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkGroupEditControl));
            this.uxLinkType = new RtlGroupBox();
            this.uxLinkGroupType = new RadioButton();
            this.uxLinksType = new RadioButton();
            this.uxLinks = new EntryLinkListControl();
            this.uxLinkGroup = new LinkGroupListControl();
            this.uxLinkType.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxLinkType
            // 
            resources.ApplyResources(this.uxLinkType, "uxLinkType");
            this.uxLinkType.Controls.Add(this.uxLinkGroupType);
            this.uxLinkType.Controls.Add(this.uxLinksType);
            this.uxLinkType.Name = "uxLinkType";
            this.uxLinkType.RightToLeftLayout = false;
            this.uxLinkType.TabStop = false;
            // 
            // uxLinkGroupType
            // 
            resources.ApplyResources(this.uxLinkGroupType, "uxLinkGroupType");
            this.uxLinkGroupType.Checked = true;
            this.uxLinkGroupType.Name = "uxLinkGroupType";
            this.uxLinkGroupType.TabStop = true;
            this.uxLinkGroupType.UseVisualStyleBackColor = true;
            this.uxLinkGroupType.CheckedChanged += new EventHandler(this.HandleRadioBtnCheckedChanged);
            // 
            // uxLinksType
            // 
            resources.ApplyResources(this.uxLinksType, "uxLinksType");
            this.uxLinksType.Name = "uxLinksType";
            this.uxLinksType.UseVisualStyleBackColor = true;
            this.uxLinksType.CheckedChanged += new EventHandler(this.HandleRadioBtnCheckedChanged);
            // 
            // uxLinks
            // 
            resources.ApplyResources(this.uxLinks, "uxLinks");
            this.uxLinks.Context = null;
            this.uxLinks.IsValid = true;
            this.uxLinks.Name = "uxLinks";
            this.uxLinks.Provider = null;
            this.uxLinks.RightToLeftLayout = false;
            this.uxLinks.Theme = null;
            this.uxLinks.Value = null;
            // 
            // uxLinkGroup
            // 
            resources.ApplyResources(this.uxLinkGroup, "uxLinkGroup");
            this.uxLinkGroup.Context = null;
            this.uxLinkGroup.IsValid = true;
            this.uxLinkGroup.Name = "uxLinkGroup";
            this.uxLinkGroup.Provider = null;
            this.uxLinkGroup.RightToLeftLayout = false;
            this.uxLinkGroup.Theme = null;
            this.uxLinkGroup.Value = null;
            // 
            // LinkGroupEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxLinks);
            this.Controls.Add(this.uxLinkGroup);
            this.Controls.Add(this.uxLinkType);
            this.Name = "LinkGroupEditControl";
            this.uxLinkType.ResumeLayout(false);
            this.uxLinkType.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
