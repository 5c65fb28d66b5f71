namespace Obnevio.QuickFields.Processes.Proxies
{
    partial class ProcessingGroupControl
    {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label uxEntryTypes;
		private System.Windows.Forms.ContextMenuStrip uxActionMenu;
		private System.Windows.Forms.ToolStripMenuItem uxMoveItem;
		private System.Windows.Forms.ToolStripMenuItem uxTagsItem;
		private System.Windows.Forms.ToolStripMenuItem uxFieldsItem;
		private System.Windows.Forms.ToolStripMenuItem uxTemplateItem;
		private System.Windows.Forms.ToolStripMenuItem uxDeleteItem;
		private System.Windows.Forms.ContextMenuStrip uxTypeSelector;
		private Obnevio.UI.EvsaTroLabel uxChangeEntryTypes;
		private Obnevio.UI.FlowPanel uxActionsBox;
		private Obnevio.UI.EvsaTroLabel uxAddAction;
		private Obnevio.UI.RtlGroupBox uxGroupBox;
        private Obnevio.UI.EvsaTroLabel uxDelete;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessingGroupControl));
            uxActionMenu = new System.Windows.Forms.ContextMenuStrip(components);
            uxTagsItem = new System.Windows.Forms.ToolStripMenuItem();
            uxFieldsItem = new System.Windows.Forms.ToolStripMenuItem();
            uxTemplateItem = new System.Windows.Forms.ToolStripMenuItem();
            uxMoveItem = new System.Windows.Forms.ToolStripMenuItem();
            uxDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
            uxTypeSelector = new System.Windows.Forms.ContextMenuStrip(components);
            uxAddAction = new Obnevio.UI.EvsaTroLabel();
            uxActionsBox = new Obnevio.UI.FlowPanel();
            uxChangeEntryTypes = new Obnevio.UI.EvsaTroLabel();
            uxGroupBox = new Obnevio.UI.RtlGroupBox();
            uxDelete = new Obnevio.UI.EvsaTroLabel();
            uxEntryTypes = new System.Windows.Forms.Label();
            uxActionMenu.SuspendLayout();
            uxGroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // uxActionMenu
            // 
            uxActionMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { uxTagsItem, uxFieldsItem, uxTemplateItem, uxMoveItem, uxDeleteItem });
            uxActionMenu.Name = "contextMenuStrip1";
            uxActionMenu.ShowImageMargin = false;
            resources.ApplyResources(uxActionMenu, "uxActionMenu");
            uxActionMenu.Opening += HandleActionMenu_Opening;
            // 
            // uxTagsItem
            // 
            uxTagsItem.Name = "uxTagsItem";
            resources.ApplyResources(uxTagsItem, "uxTagsItem");
            uxTagsItem.Click += HandleTagsItem_Click;
            // 
            // uxFieldsItem
            // 
            uxFieldsItem.Name = "uxFieldsItem";
            resources.ApplyResources(uxFieldsItem, "uxFieldsItem");
            uxFieldsItem.Click += HandleFieldsItem_Click;
            // 
            // uxTemplateItem
            // 
            uxTemplateItem.Name = "uxTemplateItem";
            resources.ApplyResources(uxTemplateItem, "uxTemplateItem");
            uxTemplateItem.Click += HandleTemplateItem_Click;
            // 
            // uxMoveItem
            // 
            uxMoveItem.Name = "uxMoveItem";
            resources.ApplyResources(uxMoveItem, "uxMoveItem");
            uxMoveItem.Click += HandleMoveItem_Click;
            // 
            // uxDeleteItem
            // 
            uxDeleteItem.Name = "uxDeleteItem";
            resources.ApplyResources(uxDeleteItem, "uxDeleteItem");
            uxDeleteItem.Click += HandleDeleteItem_Click;
            // 
            // uxTypeSelector
            // 
            uxTypeSelector.AutoClose = false;
            uxTypeSelector.Name = "uxActionSelector";
            uxTypeSelector.ShowImageMargin = false;
            resources.ApplyResources(uxTypeSelector, "uxTypeSelector");
            uxTypeSelector.Closed += HandleActionSelector_Closed;
            uxTypeSelector.Opened += HandleActionSelector_Opened;
            // 
            // uxAddAction
            // 
            resources.ApplyResources(uxAddAction, "uxAddAction");
            uxAddAction.Cursor = System.Windows.Forms.Cursors.Hand;
            uxAddAction.LookStupidLikeStandardLinkLabel = true;
            uxAddAction.Name = "uxAddAction";
            uxAddAction.TabStop = true;
#pragma warning disable CS0618 // Type or member is obsolete
            uxAddAction.UseSystemPainting = true;
#pragma warning restore CS0618 // Type or member is obsolete
            uxAddAction.LinkClicked += HandleAddAction_Click;
            // 
            // uxActionsBox
            // 

            resources.ApplyResources(uxActionsBox, "uxActionsBox");
            uxActionsBox.AutoSizeHeight = true;
            uxActionsBox.MinimumSize = new System.Drawing.Size(10, 13);
            uxActionsBox.Name = "uxActionsBox";
            uxActionsBox.Orientation = System.Windows.Forms.Orientation.Vertical;
            uxActionsBox.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(Obnevio.UI.FlowPanel.AutoResize.Left | Obnevio.UI.FlowPanel.AutoResize.Right));
            // 
            // uxChangeEntryTypes
            // 
            resources.ApplyResources(uxChangeEntryTypes, "uxChangeEntryTypes");
            uxChangeEntryTypes.Cursor = System.Windows.Forms.Cursors.Hand;
            uxChangeEntryTypes.LookStupidLikeStandardLinkLabel = true;
            uxChangeEntryTypes.Name = "uxChangeEntryTypes";
            uxChangeEntryTypes.TabStop = true;
#pragma warning disable CS0618 // Type or member is obsolete
            uxChangeEntryTypes.UseSystemPainting = true;
#pragma warning restore CS0618 // Type or member is obsolete
            uxChangeEntryTypes.LinkClicked += HandleEntryTypes_LinkClicked;
            // 
            // uxGroupBox
            // 

            resources.ApplyResources(uxGroupBox, "uxGroupBox");
            uxGroupBox.Controls.Add(uxActionsBox);
            uxGroupBox.Controls.Add(uxAddAction);

            uxGroupBox.Controls.Add(uxDelete);
            uxGroupBox.Controls.Add(uxChangeEntryTypes);

            uxGroupBox.Name = "uxGroupBox";
            uxGroupBox.RightToLeftLayout = false;
            uxGroupBox.TabStop = false;
            uxGroupBox.Resize += HandleGroupBox_Resize;
            // 
            // uxDelete
            // 
            resources.ApplyResources(uxDelete, "uxDelete");
            uxDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            uxDelete.LookStupidLikeStandardLinkLabel = true;
            uxDelete.Name = "uxDelete";
            uxDelete.TabStop = true;
#pragma warning disable CS0618 // Type or member is obsolete
            uxDelete.UseSystemPainting = true;
#pragma warning restore CS0618 // Type or member is obsolete
            uxDelete.LinkClicked += HandleDelete_LinkClicked;
            // 
            // uxEntryTypes
            // 
            uxEntryTypes.AutoEllipsis = true;
            resources.ApplyResources(uxEntryTypes, "uxEntryTypes");
            uxEntryTypes.Name = "uxEntryTypes";
            // 
            // ProcessingGroupControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(uxEntryTypes);
            Controls.Add(uxGroupBox);
            DoubleBuffered = true;
            MinimumSize = new System.Drawing.Size(162, 62);
            Name = "ProcessingGroupControl";
            uxActionMenu.ResumeLayout(false);
            uxGroupBox.ResumeLayout(false);
            uxGroupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
