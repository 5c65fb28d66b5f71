using System;
using Obnevio.Metadata;
using Obnevio.Metadata.UI;
using Obnevio.OfficePlugin.Resource;
using Obnevio.OfficePlugin.UI.Event;
using System.ComponentModel;
using System.Drawing;
namespace Obnevio.OfficePlugin.UI
{
    partial class SaveToLFNewDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.ComboBox comboFileName;
        private System.Windows.Forms.ComboBox comboSaveType;
        private System.Windows.Forms.Label lbFileName;
        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.Button bnHelp;
        private System.Windows.Forms.TableLayoutPanel tbLayoutToolbar;
        private System.Windows.Forms.SplitContainer viewSplitContainer;
        private System.Windows.Forms.TableLayoutPanel tbLayoutMain;
        private FolderBrowserControl foldBrsCtrl;
        private FolderViewer foldViewerCtrl;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripTextBox toolStripSearchTerm;
        private System.Windows.Forms.Button bnSave;
        public System.Windows.Forms.TableLayoutPanel tbLayoutSaveOption;
        private System.Windows.Forms.Label lbClassLevel;
        private System.Windows.Forms.Label lbVolume;
        private System.ComponentModel.BackgroundWorker workerRetrieveRepos;
        private System.Windows.Forms.Label lbSaveType;
        private System.Windows.Forms.ToolStripButton bnUpLevel;
        private System.Windows.Forms.ToolStripButton bnNewFolder;
        private System.Windows.Forms.ComboBox comboVolume;
        private System.Windows.Forms.ComboBox comboClassLevel;
        private System.Windows.Forms.ToolStripLabel lbSearch;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem menuNewFolder;
        private System.Windows.Forms.ToolStripMenuItem menuRefresh;
        private System.Windows.Forms.ToolStripDropDownButton bnView;
        private System.Windows.Forms.ToolStripMenuItem tilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detailsToolStripMenuItem;

        private System.Windows.Forms.ToolStripDropDownButton bnTools;
        private System.Windows.Forms.ToolStripMenuItem attachRepositoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detachRepositoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logOffToolStripMenuItem;

        private System.Windows.Forms.ToolStripSplitButton bnSearch;
        private System.Windows.Forms.ToolStripMenuItem searchTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchEntryNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchFieldsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchAnnotationsToolStripMenuItem;
        private System.Windows.Forms.Label lbRecent;
        private System.Windows.Forms.ComboBox comboRecent;
        private System.Windows.Forms.ToolStripMenuItem menuViews;
        private System.Windows.Forms.ToolStripMenuItem menuDetails;
        private System.Windows.Forms.ToolStripMenuItem menuTiles;
        private System.Windows.Forms.ToolStripMenuItem menuCut;
        private System.Windows.Forms.ToolStripMenuItem menuCopy;
        private System.Windows.Forms.ToolStripMenuItem menuPaste;
        private System.Windows.Forms.ToolStripSeparator separator1;
        private System.Windows.Forms.ToolStripMenuItem menuRename;
        private System.Windows.Forms.ToolStripSeparator separator2;
        private System.Windows.Forms.ToolStripSeparator separator3;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveToLFNewDialog));
            this.workerRetrieveRepos = new System.ComponentModel.BackgroundWorker();
            this.bnCancel = new System.Windows.Forms.Button();
            this.tbLayoutMain = new System.Windows.Forms.TableLayoutPanel();
            this.viewSplitContainer = new System.Windows.Forms.SplitContainer();
            this.foldBrsCtrl = new Obnevio.Metadata.UI.FolderBrowserControl();
            this.foldViewerCtrl = new FolderViewer();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuViews = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTiles = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuRename = new System.Windows.Forms.ToolStripMenuItem();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.separator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuNewFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.tbLayoutSaveOption = new System.Windows.Forms.TableLayoutPanel();
            this.comboFileName = new System.Windows.Forms.ComboBox();
            this.lbFileName = new System.Windows.Forms.Label();
            this.lbClassLevel = new System.Windows.Forms.Label();
            this.lbVolume = new System.Windows.Forms.Label();
            this.comboSaveType = new System.Windows.Forms.ComboBox();
            this.lbSaveType = new System.Windows.Forms.Label();
            this.bnSave = new System.Windows.Forms.Button();
            this.bnHelp = new System.Windows.Forms.Button();
            this.comboVolume = new System.Windows.Forms.ComboBox();
            this.comboClassLevel = new System.Windows.Forms.ComboBox();
            this.tbLayoutToolbar = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.bnUpLevel = new System.Windows.Forms.ToolStripButton();
            this.bnNewFolder = new System.Windows.Forms.ToolStripButton();
            this.bnTools = new System.Windows.Forms.ToolStripDropDownButton();
            this.attachRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detachRepositoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logOffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bnView = new System.Windows.Forms.ToolStripDropDownButton();
            this.tilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lbSearch = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSearchTerm = new System.Windows.Forms.ToolStripTextBox();
            this.bnSearch = new System.Windows.Forms.ToolStripSplitButton();
            this.searchTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchEntryNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchFieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchAnnotationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lbRecent = new System.Windows.Forms.Label();
            this.comboRecent = new System.Windows.Forms.ComboBox();

            System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbLayoutMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.viewSplitContainer)).BeginInit();
            this.viewSplitContainer.Panel1.SuspendLayout();
            this.viewSplitContainer.Panel2.SuspendLayout();
            this.viewSplitContainer.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.tbLayoutSaveOption.SuspendLayout();
            this.tbLayoutToolbar.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // workerRetrieveRepos
            // 
            this.workerRetrieveRepos.WorkerSupportsCancellation = true;
            this.workerRetrieveRepos.DoWork += new System.ComponentModel.DoWorkEventHandler(this.workerRetrieveRepos_DoWork);
            this.workerRetrieveRepos.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.workerRetrieveRepos_RunWorkerCompleted);
            //
            // bnCancel
            // 
            resources.ApplyResources(this.bnCancel, "bnCancel");
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // tbLayoutMain
            // 
            resources.ApplyResources(this.tbLayoutMain, "tbLayoutMain");
            this.tbLayoutMain.Controls.Add(this.viewSplitContainer, 0, 0);
            this.tbLayoutMain.Name = "tbLayoutMain";
            // 
            // viewSplitContainer
            // 
            resources.ApplyResources(this.viewSplitContainer, "viewSplitContainer");
            this.viewSplitContainer.Name = "viewSplitContainer";
            // 
            // viewSplitContainer.Panel1
            // 
            this.viewSplitContainer.Panel1.Controls.Add(this.foldBrsCtrl);
            // 
            // viewSplitContainer.Panel2
            // 
            this.viewSplitContainer.Panel2.Controls.Add(this.foldViewerCtrl);
            this.viewSplitContainer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.viewSplitContainer_MouseDown);
            this.viewSplitContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.viewSplitContainer_MouseUp);
            // foldBrsCtrl
            resources.ApplyResources(this.foldBrsCtrl, "foldBrsCtrl");
            this.foldBrsCtrl.DontShowStarredEntry = false;
            ((System.Windows.Forms.Control)this.foldBrsCtrl).Name = "foldBrsCtrl";
            this.foldBrsCtrl.RootRepository = null;
            this.foldBrsCtrl.ShowShortCut = true;
            this.foldBrsCtrl.FolderSelected += new System.EventHandler<FolderBrowserEventArgs>(foldBrsCtrl_FolderSelected);
            this.foldBrsCtrl.ItemsRequired += new System.EventHandler<FolderBrowserEventArgs>(foldBrsCtrl_ItemsRequired);
            this.foldBrsCtrl.SelectionChanged += new System.EventHandler<FolderBrowserEventArgs>(foldBrsCtrl_SelectionChanged);
            // 
            // foldViewerCtrl
            // 
            this.foldViewerCtrl.ColumnLayout = "N,250;I,60;L,60;Z,60;XV,60;XK,60";
            this.foldViewerCtrl.ContextMenuStrip = this.contextMenu;
            resources.ApplyResources(this.foldViewerCtrl, "foldViewerCtrl");
            this.foldViewerCtrl.GroupedByEntryType = true;
            this.foldViewerCtrl.LableEdit = true;
            this.foldViewerCtrl.Name = "foldViewerCtrl";
            this.foldViewerCtrl.ShowObnevioIcons = false;
            this.foldViewerCtrl.ItemDoubleClicked += new System.EventHandler<FolderViewerEventArgs>(this.foldViewerCtrl_ItemDoubleClicked);
            this.foldViewerCtrl.SelectedItemsChanged += new System.EventHandler(this.foldViewerCtrl_SelectedItemsChanged);
            this.foldViewerCtrl.BeforeLabelEdited += new System.Windows.Forms.LabelEditEventHandler(this.foldViewerCtrl_ItemBeforeLableEdit);
            this.foldViewerCtrl.AfterLebelEdited += new System.Windows.Forms.LabelEditEventHandler(this.foldViewerCtrl_ItemAfterLableEdit);
            //
            // contextMenu
            //  
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.menuViews,
                this.menuCut,
                this.menuCopy,
                this.menuPaste,
                this.separator1,
                this.menuRename,
                this.separator2,
                this.menuRefresh,
                this.separator3,
                this.menuNewFolder});
            this.contextMenu.Name = "contextMenu";
            resources.ApplyResources(this.contextMenu, "contextMenu");
            //
            // menuViews
            //
            this.menuViews.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDetails,
            this.menuTiles});
            this.menuViews.Name = "menuViews";
            resources.ApplyResources(this.menuViews, "menuViews");
            //
            // menuDetails
            //
            this.menuDetails.Name = "menuDetails";
            resources.ApplyResources(this.menuDetails, "menuDetails");
            this.menuDetails.Click += new System.EventHandler(this.menuDetails_Click);
            //
            // menuTiles
            //
            this.menuTiles.Name = "menuTiles";
            resources.ApplyResources(this.menuTiles, "menuTiles");
            this.menuTiles.Click += new System.EventHandler(this.menuTiles_Click);
            // 
            // menuCut
            // 
            this.menuCut.Name = "menuCut";
            resources.ApplyResources(this.menuCut, "menuCut");
            this.menuCut.Click += new System.EventHandler(this.menuCut_Click);
            // 
            // menuCopy
            // 
            this.menuCopy.Name = "menuCopy";
            resources.ApplyResources(this.menuCopy, "menuCopy");
            this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
            // 
            // menuPaste
            // 
            this.menuPaste.Name = "menuPaste";
            resources.ApplyResources(this.menuPaste, "menuPaste");
            this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
            //
            // separator1
            //
            this.separator1.Name = "separator1";
            resources.ApplyResources(this.separator1, "separator1");
            // 
            // menuRename
            // 
            this.menuRename.Name = "menuRename";
            resources.ApplyResources(this.menuRename, "menuRename");
            this.menuRename.Click += new System.EventHandler(this.menuRename_Click);
            //
            // separator2
            //
            this.separator2.Name = "separator2";
            resources.ApplyResources(this.separator2, "separator2");
            //
            // menuRefresh
            //
            this.menuRefresh.Name = "menuRefresh";
            resources.ApplyResources(this.menuRefresh, "menuRefresh");
            this.menuRefresh.Click += new System.EventHandler(this.menuRefresh_Click);
            //
            // separator3
            //
            this.separator3.Name = "separator3";
            resources.ApplyResources(this.separator3, "separator3");
            // 
            // menuNewFolder
            // 
            this.menuNewFolder.Name = "menuNewFolder";
            resources.ApplyResources(this.menuNewFolder, "menuNewFolder");
            this.menuNewFolder.Click += new System.EventHandler(this.menuNewFolder_Click);
            //
            // tbLayoutSaveOption
            //
            resources.ApplyResources(this.tbLayoutSaveOption, "tbLayoutSaveOption");
            this.tbLayoutSaveOption.Controls.Add(this.comboFileName, 1, 0);
            this.tbLayoutSaveOption.Controls.Add(this.lbFileName, 0, 0);
            this.tbLayoutSaveOption.Controls.Add(this.lbClassLevel, 0, 3);
            this.tbLayoutSaveOption.Controls.Add(this.lbVolume, 0, 2);
            this.tbLayoutSaveOption.Controls.Add(this.comboSaveType, 1, 1);
            this.tbLayoutSaveOption.Controls.Add(this.lbSaveType, 0, 1);
            this.tbLayoutSaveOption.Controls.Add(this.bnSave, 2, 0);
            this.tbLayoutSaveOption.Controls.Add(this.bnCancel, 2, 1);
            this.tbLayoutSaveOption.Controls.Add(this.bnHelp, 2, 2);
            this.tbLayoutSaveOption.Controls.Add(this.comboVolume, 1, 2);
            this.tbLayoutSaveOption.Controls.Add(this.comboClassLevel, 1, 3);
            this.tbLayoutSaveOption.Name = "tbLayoutSaveOption";
            //
            // comboFileName
            //
            resources.ApplyResources(this.comboFileName, "comboFileName");
            this.comboFileName.FormattingEnabled = true;
            this.comboFileName.Name = "comboFileName";
            this.comboFileName.TextUpdate += new System.EventHandler(this.comboBoxFileName_TextUpdate);
            this.comboFileName.SelectedValueChanged += new System.EventHandler(comboBoxFileName_SelectedValueChanged);
            //
            // lbFileName
            //
            resources.ApplyResources(this.lbFileName, "lbFileName");
            this.lbFileName.Name = "lbFileName";
            //
            // lbClassLevel
            //
            resources.ApplyResources(this.lbClassLevel, "lbClassLevel");
            this.lbClassLevel.Name = "lbClassLevel";
            //
            // lbVolume
            //
            resources.ApplyResources(this.lbVolume, "lbVolume");
            this.lbVolume.Name = "lbVolume";
            //
            // comboSaveType
            //
            resources.ApplyResources(this.comboSaveType, "comboSaveType");
            this.comboSaveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSaveType.FormattingEnabled = true;
            this.comboSaveType.Name = "comboSaveType";
            this.comboSaveType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSaveType_SelectedIndexChanged);
            //
            // lbSaveType
            //
            resources.ApplyResources(this.lbSaveType, "lbSaveType");
            this.lbSaveType.Name = "lbSaveType";
            //
            // bnSave
            //
            resources.ApplyResources(this.bnSave, "bnSave");
            this.bnSave.Name = "bnSave";
            this.bnSave.UseVisualStyleBackColor = true;
            this.bnSave.Click += new System.EventHandler(this.bnSave_Click);
            //
            // bnHelp
            //
            resources.ApplyResources(this.bnHelp, "bnHelp");
            this.bnHelp.Name = "bnHelp";
            this.bnHelp.UseVisualStyleBackColor = true;
            this.bnHelp.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // comboVolume
            // 
            resources.ApplyResources(this.comboVolume, "comboVolume");
            this.comboVolume.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVolume.FormattingEnabled = true;
            this.comboVolume.Name = "comboVolume";
            this.comboVolume.SelectedIndexChanged += new System.EventHandler(this.comboVolume_SelectedIndexChanged);
            //
            // comboClassLevel
            // 
            resources.ApplyResources(this.comboClassLevel, "comboClassLevel");
            this.comboClassLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboClassLevel.FormattingEnabled = true;
            this.comboClassLevel.Name = "comboClassLevel";
            //
            // tbLayoutToolbar
            //
            resources.ApplyResources(this.tbLayoutToolbar, "tbLayoutToolbar");
            this.tbLayoutToolbar.Controls.Add(this.toolStrip, 2, 0);
            this.tbLayoutToolbar.Controls.Add(this.lbRecent, 0, 0);
            this.tbLayoutToolbar.Controls.Add(this.comboRecent, 1, 0);
            this.tbLayoutToolbar.Name = "tbLayoutToolbar";
            this.tbLayoutToolbar.TabStop = true;
            // 
            // toolStrip
            // 
            this.toolStrip.AllowMerge = false;
            this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.bnUpLevel,
				this.bnNewFolder,
				this.bnTools,
				this.bnView,
				toolStripSeparator1,
				this.lbSearch,
				this.toolStripSearchTerm,
				this.bnSearch});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Stretch = true;
            this.toolStrip.Resize += new System.EventHandler(this.toolStrip_Resize);
            // 
            // bnUpLevel
            // 
            this.bnUpLevel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bnUpLevel, "bnUpLevel");
            this.bnUpLevel.Margin = new System.Windows.Forms.Padding(0);
            this.bnUpLevel.Name = "bnUpLevel";
            this.bnUpLevel.Click += new System.EventHandler(this.bnUpLevel_Click);
            // 
            // bnNewFolder
            // 
            this.bnNewFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bnNewFolder, "bnNewFolder");
            this.bnNewFolder.Margin = new System.Windows.Forms.Padding(0);
            this.bnNewFolder.Name = "bnNewFolder";
            this.bnNewFolder.Click += new System.EventHandler(this.bnNewFolder_Click);
            // 
            // bnTools
            // 
            this.bnTools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.attachRepositoryToolStripMenuItem,
				this.detachRepositoryToolStripMenuItem,
				this.logOffToolStripMenuItem});
            resources.ApplyResources(this.bnTools, "bnTools");
            this.bnTools.Name = "bnTools";
            this.bnTools.DropDownOpening += new System.EventHandler(this.sbnTools_DropDownOpening);
            // 
            // attachRepositoryToolStripMenuItem
            // 
            this.attachRepositoryToolStripMenuItem.Name = "attachRepositoryToolStripMenuItem";
            resources.ApplyResources(this.attachRepositoryToolStripMenuItem, "attachRepositoryToolStripMenuItem");
            this.attachRepositoryToolStripMenuItem.Click += new System.EventHandler(this.menuAttachRepo_Click);
            // 
            // detachRepositoryToolStripMenuItem
            // 
            this.detachRepositoryToolStripMenuItem.Name = "detachRepositoryToolStripMenuItem";
            resources.ApplyResources(this.detachRepositoryToolStripMenuItem, "detachRepositoryToolStripMenuItem");
            this.detachRepositoryToolStripMenuItem.Click += new System.EventHandler(this.menuDetach_Click);
            //
            // logOffToolStripMenuItem
            // 
            this.logOffToolStripMenuItem.Name = "logOffToolStripMenuItem";
            resources.ApplyResources(this.logOffToolStripMenuItem, "logOffToolStripMenuItem");
            this.logOffToolStripMenuItem.Click += new System.EventHandler(this.menuLogoff_Click);
            // 
            // bnView
            // 
            this.bnView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tilesToolStripMenuItem,
				this.detailsToolStripMenuItem});
            resources.ApplyResources(this.bnView, "bnView");
            this.bnView.Name = "bnView";
            // 
            // tilesToolStripMenuItem
            // 
            this.tilesToolStripMenuItem.Name = "tilesToolStripMenuItem";
            resources.ApplyResources(this.tilesToolStripMenuItem, "tilesToolStripMenuItem");
            this.tilesToolStripMenuItem.Click += new System.EventHandler(this.tilesToolStripMenuItem_Click);
            // 
            // detailsToolStripMenuItem
            // 
            this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            resources.ApplyResources(this.detailsToolStripMenuItem, "detailsToolStripMenuItem");
            this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
            // 
            // lbSearch
            //             
            this.lbSearch.Name = "lbSearch";
            resources.ApplyResources(this.lbSearch, "lbSearch");
            // 
            // toolStripSearchTerm
            // 
            resources.ApplyResources(this.toolStripSearchTerm, "toolStripSearchTerm");
            this.toolStripSearchTerm.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripSearchTerm.Name = "toolStripSearchTerm";
            this.toolStripSearchTerm.KeyUp += new System.Windows.Forms.KeyEventHandler(toolStripSearchTerm_KeyUp);
            // 
            // bnSearch
            // 
            this.bnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.searchTextToolStripMenuItem,
				this.searchEntryNamesToolStripMenuItem,
				this.searchFieldsToolStripMenuItem,
				this.searchAnnotationsToolStripMenuItem});
            resources.ApplyResources(this.bnSearch, "bnSearch");
            this.bnSearch.Name = "bnSearch";
            this.bnSearch.ButtonClick += new System.EventHandler(this.sbnSearch_ButtonClick);
            //
            // searchTextToolStripMenuItem
            //
            this.searchTextToolStripMenuItem.Checked = true;
            this.searchTextToolStripMenuItem.CheckOnClick = true;
            this.searchTextToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.searchTextToolStripMenuItem.Name = "searchTextToolStripMenuItem";
            resources.ApplyResources(this.searchTextToolStripMenuItem, "searchTextToolStripMenuItem");
            this.searchTextToolStripMenuItem.Click += new System.EventHandler(this.searchTextToolStripMenuItem_Click);
            // 
            // searchEntryNamesToolStripMenuItem
            // 
            this.searchEntryNamesToolStripMenuItem.Checked = true;
            this.searchEntryNamesToolStripMenuItem.CheckOnClick = true;
            this.searchEntryNamesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.searchEntryNamesToolStripMenuItem.Name = "searchEntryNamesToolStripMenuItem";
            resources.ApplyResources(this.searchEntryNamesToolStripMenuItem, "searchEntryNamesToolStripMenuItem");
            this.searchEntryNamesToolStripMenuItem.Click += new System.EventHandler(this.searchEntryNamesToolStripMenuItem_Click);
            // 
            // searchFieldsToolStripMenuItem
            // 
            this.searchFieldsToolStripMenuItem.Checked = true;
            this.searchFieldsToolStripMenuItem.CheckOnClick = true;
            this.searchFieldsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.searchFieldsToolStripMenuItem.Name = "searchFieldsToolStripMenuItem";
            resources.ApplyResources(this.searchFieldsToolStripMenuItem, "searchFieldsToolStripMenuItem");
            this.searchFieldsToolStripMenuItem.Click += new System.EventHandler(this.searchFieldsToolStripMenuItem_Click);
            // 
            // searchAnnotationsToolStripMenuItem
            // 
            this.searchAnnotationsToolStripMenuItem.CheckOnClick = true;
            this.searchAnnotationsToolStripMenuItem.Name = "searchAnnotationsToolStripMenuItem";
            resources.ApplyResources(this.searchAnnotationsToolStripMenuItem, "searchAnnotationsToolStripMenuItem");
            this.searchAnnotationsToolStripMenuItem.Click += new System.EventHandler(this.searchAnnotationsToolStripMenuItem_Click);
            // 
            // lbRecent
            //
            resources.ApplyResources(this.lbRecent, "lbRecent");
            this.lbRecent.Name = "lbRecent";
            // 
            // comboRecent
            // 
            resources.ApplyResources(this.comboRecent, "comboRecent");
            this.comboRecent.DropDownWidth = 233;
            this.comboRecent.FormattingEnabled = true;
            this.comboRecent.Name = "comboRecent";
            this.comboRecent.SelectedIndexChanged += new System.EventHandler(this.comboRecent_SelectedIndexChanged);
            this.comboRecent.MouseDown += new System.Windows.Forms.MouseEventHandler(comboRecent_MouseDown);
            this.comboRecent.MouseEnter += new System.EventHandler(this.comboRecent_MouseEnter);
            this.comboRecent.MouseLeave += new EventHandler(comboRecent_MouseLeave);
            // 
            // SaveToLFNewDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.Controls.Add(this.tbLayoutMain);
            this.Controls.Add(this.tbLayoutSaveOption);
            this.Controls.Add(this.tbLayoutToolbar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveToLFNewDialog";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaveToLFNewDialog_FormClosing);
            this.Load += new System.EventHandler(SaveToLFNewDialog_Load);
            this.Shown += new System.EventHandler(SaveToLFNewDialog_Shown);
            this.tbLayoutMain.ResumeLayout(false);
            this.viewSplitContainer.Panel1.ResumeLayout(false);
            this.viewSplitContainer.Panel1.PerformLayout();
            this.viewSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.viewSplitContainer)).EndInit();
            this.viewSplitContainer.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.tbLayoutSaveOption.ResumeLayout(false);
            this.tbLayoutSaveOption.PerformLayout();
            this.tbLayoutToolbar.ResumeLayout(false);
            this.tbLayoutToolbar.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
