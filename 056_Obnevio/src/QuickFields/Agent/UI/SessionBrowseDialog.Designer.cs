namespace Obnevio.QuickFields.Agent.UI
{
    partial class SessionBrowseDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (uxDialogIcon.Image != null)
            {
                uxDialogIcon.Image.Dispose();
                uxDialogIcon.Image = null;
            }
            if (uxGoBack.Image != null)
            {
                uxGoBack.Image.Dispose();
                uxGoBack.Image = null;
            }
            if (uxGoUp.Image != null)
            {
                uxGoUp.Image.Dispose();
                uxGoUp.Image = null;
            }
            if (uxRefresh.Image != null)
            {
                uxRefresh.Image.Dispose();
                uxRefresh.Image = null;
            }
            if (uxChangeView.Image != null)
            {
                uxChangeView.Image.Dispose();
                uxChangeView.Image = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionBrowseDialog));
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxContentsView = new SessionBrowseDialog.ListViewWrapper();
            this.uxLargeImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxSmallImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxLookIn = new System.Windows.Forms.Label();
            this.uxSpecialView = new SessionBrowseDialog.ListViewWrapper();
            this.uxFolderNameCombo = new System.Windows.Forms.ComboBox();
            this.uxFileNameLabel = new System.Windows.Forms.Label();
            this.uxFileNameCombo = new System.Windows.Forms.ComboBox();
            this.uxOpen = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxToolstrip = new System.Windows.Forms.ToolStrip();
            this.uxGoBack = new System.Windows.Forms.ToolStripButton();
            this.uxGoUp = new System.Windows.Forms.ToolStripButton();
            this.uxRefresh = new System.Windows.Forms.ToolStripButton();
            this.uxChangeView = new System.Windows.Forms.ToolStripDropDownButton();
            this.uxIcons = new System.Windows.Forms.ToolStripMenuItem();
            this.uxList = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.uxContentPanel = new Obnevio.UI.RtlPanel();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.uxToolstrip.SuspendLayout();
            this.uxContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxContentsView
            // 
            resources.ApplyResources(this.uxContentsView, "uxContentsView");
            this.uxContentsView.HideSelection = false;
            this.uxContentsView.LargeImageList = this.uxLargeImageList;
            this.uxContentsView.MultiSelect = false;
            this.uxContentsView.Name = "uxContentsView";
            this.uxContentsView.SmallImageList = this.uxSmallImageList;
            this.uxContentsView.UseCompatibleStateImageBehavior = false;
            this.uxContentsView.View = System.Windows.Forms.View.Details;
            this.uxContentsView.ItemActivate += new System.EventHandler(this.HandleItemActivated);
            this.uxContentsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.HandleColumnClicked);
            this.uxContentsView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.HandleItemSelectionChanged);
            // 
            // uxLargeImageList
            // 
            this.uxLargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxLargeImageList, "uxLargeImageList");
            this.uxLargeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxSmallImageList
            // 
            this.uxSmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxSmallImageList, "uxSmallImageList");
            this.uxSmallImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxLookIn
            // 
            resources.ApplyResources(this.uxLookIn, "uxLookIn");
            this.uxLookIn.Name = "uxLookIn";
            // 
            // uxSpecialView
            // 
            this.uxSpecialView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.uxSpecialView.HotTracking = true;
            this.uxSpecialView.HoverSelection = true;
            this.uxSpecialView.LargeImageList = this.uxLargeImageList;
            resources.ApplyResources(this.uxSpecialView, "uxSpecialView");
            this.uxSpecialView.MultiSelect = false;
            this.uxSpecialView.Name = "uxSpecialView";
            this.uxSpecialView.UseCompatibleStateImageBehavior = false;
            this.uxSpecialView.ItemActivate += new System.EventHandler(this.HandleSpecialItemActivated);
            // 
            // uxFolderNameCombo
            // 
            resources.ApplyResources(this.uxFolderNameCombo, "uxFolderNameCombo");
            this.uxFolderNameCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.uxFolderNameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFolderNameCombo.FormattingEnabled = true;
            this.uxFolderNameCombo.Name = "uxFolderNameCombo";
            this.uxFolderNameCombo.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.HandleDrawFolderItem);
            this.uxFolderNameCombo.SelectedIndexChanged += new System.EventHandler(this.HandleFolderNameSelectedIndexChanged);
            // 
            // uxFileNameLabel
            // 
            resources.ApplyResources(this.uxFileNameLabel, "uxFileNameLabel");
            this.uxFileNameLabel.Name = "uxFileNameLabel";
            // 
            // uxFileNameCombo
            // 
            resources.ApplyResources(this.uxFileNameCombo, "uxFileNameCombo");
            this.uxFileNameCombo.FormattingEnabled = true;
            this.uxFileNameCombo.Name = "uxFileNameCombo";
            // 
            // uxOpen
            // 
            resources.ApplyResources(this.uxOpen, "uxOpen");
            this.uxOpen.Name = "uxOpen";
            this.uxOpen.UseVisualStyleBackColor = true;
            this.uxOpen.Click += new System.EventHandler(this.HandleOpenClicked);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxToolstrip
            // 
            resources.ApplyResources(this.uxToolstrip, "uxToolstrip");
            this.uxToolstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxGoBack,
            this.uxGoUp,
            this.uxRefresh,
            this.uxChangeView});
            this.uxToolstrip.Name = "uxToolstrip";
            this.uxToolstrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // uxGoBack
            // 
            this.uxGoBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxGoBack, "uxGoBack");
            this.uxGoBack.Margin = new System.Windows.Forms.Padding(0);
            this.uxGoBack.Name = "uxGoBack";
            this.uxGoBack.Click += new System.EventHandler(this.HandleGoBackClicked);
            // 
            // uxGoUp
            // 
            this.uxGoUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxGoUp, "uxGoUp");
            this.uxGoUp.Margin = new System.Windows.Forms.Padding(0);
            this.uxGoUp.Name = "uxGoUp";
            this.uxGoUp.Click += new System.EventHandler(this.HandleGoUpClicked);
            // 
            // uxRefresh
            // 
            this.uxRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.uxRefresh, "uxRefresh");
            this.uxRefresh.Margin = new System.Windows.Forms.Padding(0);
            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.Click += new System.EventHandler(this.HandleRefreshClicked);
            // 
            // uxChangeView
            // 
            this.uxChangeView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.uxChangeView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxIcons,
            this.uxList,
            this.uxDetails});
            resources.ApplyResources(this.uxChangeView, "uxChangeView");
            this.uxChangeView.Margin = new System.Windows.Forms.Padding(0);
            this.uxChangeView.Name = "uxChangeView";
            this.uxChangeView.DropDownOpening += new System.EventHandler(this.HandleChangeViewDropDownOpening);
            this.uxChangeView.DropDownClosed += new System.EventHandler(this.HandleChangeViewDropDownClosed);
            // 
            // uxIcons
            // 
            this.uxIcons.Name = "uxIcons";
            resources.ApplyResources(this.uxIcons, "uxIcons");
            this.uxIcons.Click += new System.EventHandler(this.HandleIconsItemClicked);
            // 
            // uxList
            // 
            this.uxList.Name = "uxList";
            resources.ApplyResources(this.uxList, "uxList");
            this.uxList.Click += new System.EventHandler(this.HandleListItemClicked);
            // 
            // uxDetails
            // 
            this.uxDetails.Name = "uxDetails";
            resources.ApplyResources(this.uxDetails, "uxDetails");
            this.uxDetails.Click += new System.EventHandler(this.HandleDetailsItemClicked);
            // 
            // uxContentPanel
            // 
            resources.ApplyResources(this.uxContentPanel, "uxContentPanel");
            this.uxContentPanel.Controls.Add(this.uxHelp);
            this.uxContentPanel.Controls.Add(this.uxSpecialView);
            this.uxContentPanel.Controls.Add(this.uxCancel);
            this.uxContentPanel.Controls.Add(this.uxToolstrip);
            this.uxContentPanel.Controls.Add(this.uxFileNameCombo);
            this.uxContentPanel.Controls.Add(this.uxFileNameLabel);
            this.uxContentPanel.Controls.Add(this.uxFolderNameCombo);
            this.uxContentPanel.Controls.Add(this.uxOpen);
            this.uxContentPanel.Controls.Add(this.uxLookIn);
            this.uxContentPanel.Controls.Add(this.uxContentsView);
            this.uxContentPanel.Name = "uxContentPanel";
            this.uxContentPanel.RightToLeftLayout = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // SessionBrowseDialog
            // 
            this.AcceptButton = this.uxOpen;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxContentPanel);
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxInstructions);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SessionBrowseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.uxToolstrip.ResumeLayout(false);
            this.uxToolstrip.PerformLayout();
            this.uxContentPanel.ResumeLayout(false);
            this.uxContentPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label uxInstructions;
        private System.Windows.Forms.PictureBox uxDialogIcon;
        private ListViewWrapper uxContentsView;
        private System.Windows.Forms.Label uxLookIn;
        private ListViewWrapper uxSpecialView;
        private System.Windows.Forms.ComboBox uxFolderNameCombo;
        private System.Windows.Forms.Label uxFileNameLabel;
        private System.Windows.Forms.ComboBox uxFileNameCombo;
        private System.Windows.Forms.Button uxOpen;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.ImageList uxSmallImageList;
        private System.Windows.Forms.ImageList uxLargeImageList;
        private System.Windows.Forms.ToolStrip uxToolstrip;
        private System.Windows.Forms.ToolStripButton uxGoBack;
        private System.Windows.Forms.ToolStripButton uxGoUp;
        private System.Windows.Forms.ToolStripButton uxRefresh;
        private System.Windows.Forms.ToolStripDropDownButton uxChangeView;
        private System.Windows.Forms.ToolStripMenuItem uxIcons;
        private System.Windows.Forms.ToolStripMenuItem uxList;
        private System.Windows.Forms.ToolStripMenuItem uxDetails;
        private Obnevio.UI.RtlPanel uxContentPanel;
        private System.Windows.Forms.Button uxHelp;
    }
}
