namespace Obnevio.Metadata.UI
{
  partial class VersionHistoryControl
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
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionHistoryControl));
      this.toolBarOperation = new System.Windows.Forms.ToolStrip();
      this.tssbOpen = new System.Windows.Forms.ToolStripSplitButton();
      this.tssbOpenPages = new System.Windows.Forms.ToolStripMenuItem();
      this.tssbOpenEdoc = new System.Windows.Forms.ToolStripMenuItem();
      this.tssbOpenFields = new System.Windows.Forms.ToolStripMenuItem();
      this.tsbOpenElect = new System.Windows.Forms.ToolStripButton();
      this.tsbCompare = new System.Windows.Forms.ToolStripButton();
      this.tsbEditComment = new System.Windows.Forms.ToolStripButton();
      this.tsbNewVersion = new System.Windows.Forms.ToolStripButton();
      this.tsbRevert = new System.Windows.Forms.ToolStripButton();
      this.tsbDeleteVersion = new System.Windows.Forms.ToolStripButton();
      this.tsbExportElect = new System.Windows.Forms.ToolStripButton();
      this.tssbExport = new System.Windows.Forms.ToolStripSplitButton();
      this.tssbExportImages = new System.Windows.Forms.ToolStripMenuItem();
      this.tssbExportText = new System.Windows.Forms.ToolStripMenuItem();
      this.tssbExportElectronicFile = new System.Windows.Forms.ToolStripMenuItem();
      this.tsbCopy = new System.Windows.Forms.ToolStripButton();
      this.tssbSignature = new System.Windows.Forms.ToolStripSplitButton();
      this.tssbSign = new System.Windows.Forms.ToolStripMenuItem();
      this.tssbViewSignatures = new System.Windows.Forms.ToolStripMenuItem();
      this.uxFilterTitle = new System.Windows.Forms.Label();
      this.uxVersionHistory = new CustomListView();
      this.colVersion = new System.Windows.Forms.ColumnHeader();
      this.colCreator = new System.Windows.Forms.ColumnHeader();
      this.colCreationTime = new System.Windows.Forms.ColumnHeader();
      this.colComment = new System.Windows.Forms.ColumnHeader();
      this.colLabels = new System.Windows.Forms.ColumnHeader();
      this.colChanges = new System.Windows.Forms.ColumnHeader();
      this.colSignatures = new System.Windows.Forms.ColumnHeader();
      this.abbrMenuVersionHist = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.abbrOpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrAttachMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrAttachAsShortcutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrAttachAsElectronicFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrRevertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrCompareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrEditDetailsToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrSignatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrSignVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.abbrViewSigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.menuVersionHist = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.pagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.electronicFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exportImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exportTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exportElectronicFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.uploadVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.revertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.compareChangesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.digitalSignatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.signVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewSignaturesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.uxFilter = new LfHintTextBox();
      this.uxChangesValue = new System.Windows.Forms.Label();
      this.uxCommentValue = new System.Windows.Forms.TextBox();
      this.uxCommentTitle = new System.Windows.Forms.Label();
      this.uxSignaturesTitle = new System.Windows.Forms.Label();
      this.uxChangesTitle = new System.Windows.Forms.Label();
      this.uxVersionTile = new System.Windows.Forms.Label();
      this.uxSignaturesValue = new EvsaTroLabel();
      this.toolBarOperation.SuspendLayout();
      this.abbrMenuVersionHist.SuspendLayout();
      this.menuVersionHist.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolBarOperation
      // 
      resources.ApplyResources(this.toolBarOperation, "toolBarOperation");
      this.toolBarOperation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolBarOperation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssbOpen,
            this.tsbOpenElect,
            this.tsbCompare,
            this.tsbEditComment,
            this.tsbNewVersion,
            this.tsbRevert,
            this.tsbDeleteVersion,
            this.tsbExportElect,
            this.tssbExport,
            this.tsbCopy,
            this.tssbSignature});
      this.toolBarOperation.Name = "toolBarOperation";
      // 
      // tssbOpen
      // 
      resources.ApplyResources(this.tssbOpen, "tssbOpen");
      this.tssbOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tssbOpen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssbOpenPages,
            this.tssbOpenEdoc,
            this.tssbOpenFields});
      this.tssbOpen.Image = global::Obnevio.Metadata.UI.Properties.Resources.OpenFile;
      this.tssbOpen.Margin = new System.Windows.Forms.Padding(0);
      this.tssbOpen.Name = "tssbOpen";
      // 
      // tssbOpenPages
      // 
      this.tssbOpenPages.Name = "tssbOpenPages";
      resources.ApplyResources(this.tssbOpenPages, "tssbOpenPages");
      this.tssbOpenPages.Click += new System.EventHandler(this.tssbOpenPages_Click);
      // 
      // tssbOpenEdoc
      // 
      this.tssbOpenEdoc.Name = "tssbOpenEdoc";
      resources.ApplyResources(this.tssbOpenEdoc, "tssbOpenEdoc");
      this.tssbOpenEdoc.Click += new System.EventHandler(this.tssbOpenEdoc_Click);
      // 
      // tssbOpenFields
      // 
      this.tssbOpenFields.Name = "tssbOpenFields";
      resources.ApplyResources(this.tssbOpenFields, "tssbOpenFields");
      this.tssbOpenFields.Click += new System.EventHandler(this.tssbOpenFields_Click);
      // 
      // tsbOpenElect
      // 
      resources.ApplyResources(this.tsbOpenElect, "tsbOpenElect");
      this.tsbOpenElect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbOpenElect.Image = global::Obnevio.Metadata.UI.Properties.Resources.OpenFile;
      this.tsbOpenElect.Name = "tsbOpenElect";
      this.tsbOpenElect.Click += new System.EventHandler(this.tssbOpenEdoc_Click);
      // 
      // tsbCompare
      // 
      resources.ApplyResources(this.tsbCompare, "tsbCompare");
      this.tsbCompare.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbCompare.Image = global::Obnevio.Metadata.UI.Properties.Resources.CompareVersions;
      this.tsbCompare.Name = "tsbCompare";
      this.tsbCompare.Click += new System.EventHandler(this.tsbCompare_Click);
      // 
      // tsbEditComment
      // 
      resources.ApplyResources(this.tsbEditComment, "tsbEditComment");
      this.tsbEditComment.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbEditComment.Image = global::Obnevio.Metadata.UI.Properties.Resources.EditVersionDetails;
      this.tsbEditComment.Name = "tsbEditComment";
      this.tsbEditComment.Click += new System.EventHandler(this.tsbEditComment_Click);
      // 
      // tsbNewVersion
      // 
      resources.ApplyResources(this.tsbNewVersion, "tsbNewVersion");
      this.tsbNewVersion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbNewVersion.Image = global::Obnevio.Metadata.UI.Properties.Resources.UploadNewVersion;
      this.tsbNewVersion.Name = "tsbNewVersion";
      this.tsbNewVersion.Click += new System.EventHandler(this.tsbNewVersion_Click);
      // 
      // tsbRevert
      // 
      resources.ApplyResources(this.tsbRevert, "tsbRevert");
      this.tsbRevert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbRevert.Image = global::Obnevio.Metadata.UI.Properties.Resources.RevertVersion;
      this.tsbRevert.Name = "tsbRevert";
      this.tsbRevert.Click += new System.EventHandler(this.tsbRevert_Click);
      // 
      // tsbDeleteVersion
      // 
      resources.ApplyResources(this.tsbDeleteVersion, "tsbDeleteVersion");
      this.tsbDeleteVersion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbDeleteVersion.Image = global::Obnevio.Metadata.UI.Properties.Resources.DeleteVersion;
      this.tsbDeleteVersion.Name = "tsbDeleteVersion";
      this.tsbDeleteVersion.Click += new System.EventHandler(this.tsbDeleteVersion_Click);
      // 
      // tsbExportElect
      // 
      resources.ApplyResources(this.tsbExportElect, "tsbExportElect");
      this.tsbExportElect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbExportElect.Image = global::Obnevio.Metadata.UI.Properties.Resources.ExportVersion;
      this.tsbExportElect.Name = "tsbExportElect";
      this.tsbExportElect.Click += new System.EventHandler(this.tsbExportElect_Click);
      // 
      // tssbExport
      // 
      resources.ApplyResources(this.tssbExport, "tssbExport");
      this.tssbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tssbExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssbExportImages,
            this.tssbExportText,
            this.tssbExportElectronicFile});
      this.tssbExport.Image = global::Obnevio.Metadata.UI.Properties.Resources.ExportVersion;
      this.tssbExport.Margin = new System.Windows.Forms.Padding(0);
      this.tssbExport.Name = "tssbExport";
      this.tssbExport.ButtonClick += new System.EventHandler(this.tssbExport_ButtonClick);
      // 
      // tssbExportImages
      // 
      this.tssbExportImages.Name = "tssbExportImages";
      resources.ApplyResources(this.tssbExportImages, "tssbExportImages");
      this.tssbExportImages.Click += new System.EventHandler(this.tssbExportImages_Click);
      // 
      // tssbExportText
      // 
      this.tssbExportText.Name = "tssbExportText";
      resources.ApplyResources(this.tssbExportText, "tssbExportText");
      this.tssbExportText.Click += new System.EventHandler(this.tssbExportText_Click);
      // 
      // tssbExportElectronicFile
      // 
      this.tssbExportElectronicFile.Name = "tssbExportElectronicFile";
      resources.ApplyResources(this.tssbExportElectronicFile, "tssbExportElectronicFile");
      this.tssbExportElectronicFile.Click += new System.EventHandler(this.tssbExportElectronicFile_Click);
      // 
      // tsbCopy
      // 
      resources.ApplyResources(this.tsbCopy, "tsbCopy");
      this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tsbCopy.Image = global::Obnevio.Metadata.UI.Properties.Resources.CopyVersion;
      this.tsbCopy.Name = "tsbCopy";
      this.tsbCopy.Click += new System.EventHandler(this.tsbCopy_Click);
      // 
      // tssbSignature
      // 
      resources.ApplyResources(this.tssbSignature, "tssbSignature");
      this.tssbSignature.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tssbSignature.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssbSign,
            this.tssbViewSignatures});
      this.tssbSignature.Image = global::Obnevio.Metadata.UI.Properties.Resources.ViewSig;
      this.tssbSignature.Margin = new System.Windows.Forms.Padding(0);
      this.tssbSignature.Name = "tssbSignature";
      this.tssbSignature.ButtonClick += new System.EventHandler(this.tssbSignature_ButtonClick);
      // 
      // tssbSign
      // 
      this.tssbSign.Name = "tssbSign";
      resources.ApplyResources(this.tssbSign, "tssbSign");
      this.tssbSign.Click += new System.EventHandler(this.tssbSign_Click);
      // 
      // tssbViewSignatures
      // 
      this.tssbViewSignatures.Name = "tssbViewSignatures";
      resources.ApplyResources(this.tssbViewSignatures, "tssbViewSignatures");
      this.tssbViewSignatures.Click += new System.EventHandler(this.tssbViewSignatures_Click);
      // 
      // uxFilterTitle
      // 
      resources.ApplyResources(this.uxFilterTitle, "uxFilterTitle");
      this.uxFilterTitle.Name = "uxFilterTitle";
      // 
      // uxVersionHistory
      // 
      this.uxVersionHistory.AllowColumnReorder = true;
      resources.ApplyResources(this.uxVersionHistory, "uxVersionHistory");
      this.uxVersionHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colVersion,
            this.colCreator,
            this.colCreationTime,
            this.colComment,
            this.colLabels,
            this.colChanges,
            this.colSignatures});
      this.uxVersionHistory.ContextMenuStrip = this.abbrMenuVersionHist;
      this.uxVersionHistory.FullRowSelect = true;
      this.uxVersionHistory.HideSelection = false;
      this.uxVersionHistory.Name = "uxVersionHistory";
      this.uxVersionHistory.OwnerDraw = true;
      this.uxVersionHistory.ReadOnly = false;
      this.uxVersionHistory.UseCompatibleStateImageBehavior = false;
      this.uxVersionHistory.View = System.Windows.Forms.View.Details;
      this.uxVersionHistory.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstViewHist_ColumnClick);
      this.uxVersionHistory.ColumnReordered += new System.Windows.Forms.ColumnReorderedEventHandler(this.lstViewHist_ColumnReordered);
      this.uxVersionHistory.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lstViewHist_DrawColumnHeader);
      this.uxVersionHistory.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lstViewHist_DrawSubItem);
      this.uxVersionHistory.SelectedIndexChanged += new System.EventHandler(this.lstViewHist_SelectedIndexChanged);
      this.uxVersionHistory.DoubleClick += new System.EventHandler(this.uxVersionHistory_DoubleClick);
      // 
      // colVersion
      // 
      resources.ApplyResources(this.colVersion, "colVersion");
      // 
      // colCreator
      // 
      resources.ApplyResources(this.colCreator, "colCreator");
      // 
      // colCreationTime
      // 
      resources.ApplyResources(this.colCreationTime, "colCreationTime");
      // 
      // colComment
      // 
      resources.ApplyResources(this.colComment, "colComment");
      // 
      // colLabels
      // 
      resources.ApplyResources(this.colLabels, "colLabels");
      // 
      // colChanges
      // 
      resources.ApplyResources(this.colChanges, "colChanges");
      // 
      // colSignatures
      // 
      resources.ApplyResources(this.colSignatures, "colSignatures");
      // 
      // abbrMenuVersionHist
      // 
      this.abbrMenuVersionHist.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abbrOpenToolStripMenuItem,
            this.abbrExportToolStripMenuItem,
            this.toolStripSeparator6,
            this.abbrAttachMenuItem,
            this.toolStripSeparator5,
            this.abbrRevertToolStripMenuItem,
            this.abbrDeleteToolStripMenuItem,
            this.toolStripSeparator7,
            this.abbrCompareToolStripMenuItem,
            this.abbrEditDetailsToolMenuItem,
            this.toolStripSeparator8,
            this.abbrSignatureToolStripMenuItem});
      this.abbrMenuVersionHist.Name = "menuVersionHist";
      resources.ApplyResources(this.abbrMenuVersionHist, "abbrMenuVersionHist");
      this.abbrMenuVersionHist.Opening += new System.ComponentModel.CancelEventHandler(this.menuVersionHist_Opening);
      // 
      // abbrOpenToolStripMenuItem
      // 
      resources.ApplyResources(this.abbrOpenToolStripMenuItem, "abbrOpenToolStripMenuItem");
      this.abbrOpenToolStripMenuItem.Name = "abbrOpenToolStripMenuItem";
      this.abbrOpenToolStripMenuItem.Click += new System.EventHandler(this.tssbOpenEdoc_Click);
      // 
      // abbrExportToolStripMenuItem
      // 
      resources.ApplyResources(this.abbrExportToolStripMenuItem, "abbrExportToolStripMenuItem");
      this.abbrExportToolStripMenuItem.Name = "abbrExportToolStripMenuItem";
      this.abbrExportToolStripMenuItem.Click += new System.EventHandler(this.tsbExportElect_Click);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
      // 
      // abbrAttachMenuItem
      // 
      this.abbrAttachMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abbrAttachAsElectronicFileToolStripMenuItem,
            this.abbrAttachAsShortcutsToolStripMenuItem});
      resources.ApplyResources(this.abbrAttachMenuItem, "abbrAttachMenuItem");
      this.abbrAttachMenuItem.Name = "abbrAttachMenuItem";
      // 
      // abbrAttachAsShortcutsToolStripMenuItem
      // 
      this.abbrAttachAsShortcutsToolStripMenuItem.Name = "abbrAttachAsShortcutsToolStripMenuItem";
      resources.ApplyResources(this.abbrAttachAsShortcutsToolStripMenuItem, "abbrAttachAsShortcutsToolStripMenuItem");
      this.abbrAttachAsShortcutsToolStripMenuItem.Click += new System.EventHandler(this.abbrAttachAsShortcutsToolStripMenuItem_Click);
      // 
      // abbrAttachAsElectronicFileToolStripMenuItem
      // 
      this.abbrAttachAsElectronicFileToolStripMenuItem.Name = "abbrAttachAsElectronicFileToolStripMenuItem";
      resources.ApplyResources(this.abbrAttachAsElectronicFileToolStripMenuItem, "abbrAttachAsElectronicFileToolStripMenuItem");
      this.abbrAttachAsElectronicFileToolStripMenuItem.Click += new System.EventHandler(this.abbrAttachAsElectronicFileToolStripMenuItem_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
      // 
      // abbrRevertToolStripMenuItem
      // 
      resources.ApplyResources(this.abbrRevertToolStripMenuItem, "abbrRevertToolStripMenuItem");
      this.abbrRevertToolStripMenuItem.Name = "abbrRevertToolStripMenuItem";
      this.abbrRevertToolStripMenuItem.Click += new System.EventHandler(this.tsbRevert_Click);
      // 
      // abbrDeleteToolStripMenuItem
      // 
      resources.ApplyResources(this.abbrDeleteToolStripMenuItem, "abbrDeleteToolStripMenuItem");
      this.abbrDeleteToolStripMenuItem.Name = "abbrDeleteToolStripMenuItem";
      this.abbrDeleteToolStripMenuItem.Click += new System.EventHandler(this.tsbDeleteVersion_Click);
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
      // 
      // abbrCompareToolStripMenuItem
      // 
      resources.ApplyResources(this.abbrCompareToolStripMenuItem, "abbrCompareToolStripMenuItem");
      this.abbrCompareToolStripMenuItem.Name = "abbrCompareToolStripMenuItem";
      this.abbrCompareToolStripMenuItem.Click += new System.EventHandler(this.tsbCompare_Click);
      // 
      // abbrEditDetailsToolMenuItem
      // 
      resources.ApplyResources(this.abbrEditDetailsToolMenuItem, "abbrEditDetailsToolMenuItem");
      this.abbrEditDetailsToolMenuItem.Name = "abbrEditDetailsToolMenuItem";
      this.abbrEditDetailsToolMenuItem.Click += new System.EventHandler(this.tsbEditComment_Click);
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
      // 
      // abbrSignatureToolStripMenuItem
      // 
      this.abbrSignatureToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.abbrSignVersionToolStripMenuItem,
            this.abbrViewSigToolStripMenuItem});
      resources.ApplyResources(this.abbrSignatureToolStripMenuItem, "abbrSignatureToolStripMenuItem");
      this.abbrSignatureToolStripMenuItem.Name = "abbrSignatureToolStripMenuItem";
      // 
      // abbrSignVersionToolStripMenuItem
      // 
      this.abbrSignVersionToolStripMenuItem.Name = "abbrSignVersionToolStripMenuItem";
      resources.ApplyResources(this.abbrSignVersionToolStripMenuItem, "abbrSignVersionToolStripMenuItem");
      this.abbrSignVersionToolStripMenuItem.Click += new System.EventHandler(this.tssbSign_Click);
      // 
      // abbrViewSigToolStripMenuItem
      // 
      this.abbrViewSigToolStripMenuItem.Name = "abbrViewSigToolStripMenuItem";
      resources.ApplyResources(this.abbrViewSigToolStripMenuItem, "abbrViewSigToolStripMenuItem");
      this.abbrViewSigToolStripMenuItem.Click += new System.EventHandler(this.tssbViewSignatures_Click);
      // 
      // menuVersionHist
      // 
      this.menuVersionHist.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.toolStripSeparator1,
            this.copyToolStripMenuItem,
            this.toolStripSeparator2,
            this.uploadVersionToolStripMenuItem,
            this.revertToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator3,
            this.compareChangesToolStripMenuItem,
            this.editDetailsToolStripMenuItem,
            this.toolStripSeparator4,
            this.digitalSignatureToolStripMenuItem});
      this.menuVersionHist.Name = "menuVersionHist";
      resources.ApplyResources(this.menuVersionHist, "menuVersionHist");
      this.menuVersionHist.Opening += new System.ComponentModel.CancelEventHandler(this.menuVersionHist_Opening);
      // 
      // openToolStripMenuItem
      // 
      this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pagesToolStripMenuItem,
            this.electronicFilesToolStripMenuItem,
            this.fieldsToolStripMenuItem});
      resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
      this.openToolStripMenuItem.Name = "openToolStripMenuItem";
      // 
      // pagesToolStripMenuItem
      // 
      this.pagesToolStripMenuItem.Name = "pagesToolStripMenuItem";
      resources.ApplyResources(this.pagesToolStripMenuItem, "pagesToolStripMenuItem");
      this.pagesToolStripMenuItem.Click += new System.EventHandler(this.tssbOpenPages_Click);
      // 
      // electronicFilesToolStripMenuItem
      // 
      this.electronicFilesToolStripMenuItem.Name = "electronicFilesToolStripMenuItem";
      resources.ApplyResources(this.electronicFilesToolStripMenuItem, "electronicFilesToolStripMenuItem");
      this.electronicFilesToolStripMenuItem.Click += new System.EventHandler(this.tssbOpenEdoc_Click);
      // 
      // fieldsToolStripMenuItem
      // 
      this.fieldsToolStripMenuItem.Name = "fieldsToolStripMenuItem";
      resources.ApplyResources(this.fieldsToolStripMenuItem, "fieldsToolStripMenuItem");
      this.fieldsToolStripMenuItem.Click += new System.EventHandler(this.tssbOpenFields_Click);
      // 
      // exportToolStripMenuItem
      // 
      this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportImagesToolStripMenuItem,
            this.exportTextToolStripMenuItem,
            this.exportElectronicFileToolStripMenuItem});
      resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
      this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
      // 
      // exportImagesToolStripMenuItem
      // 
      this.exportImagesToolStripMenuItem.Name = "exportImagesToolStripMenuItem";
      resources.ApplyResources(this.exportImagesToolStripMenuItem, "exportImagesToolStripMenuItem");
      this.exportImagesToolStripMenuItem.Click += new System.EventHandler(this.tssbExportImages_Click);
      // 
      // exportTextToolStripMenuItem
      // 
      this.exportTextToolStripMenuItem.Name = "exportTextToolStripMenuItem";
      resources.ApplyResources(this.exportTextToolStripMenuItem, "exportTextToolStripMenuItem");
      this.exportTextToolStripMenuItem.Click += new System.EventHandler(this.tssbExportText_Click);
      // 
      // exportElectronicFileToolStripMenuItem
      // 
      this.exportElectronicFileToolStripMenuItem.Name = "exportElectronicFileToolStripMenuItem";
      resources.ApplyResources(this.exportElectronicFileToolStripMenuItem, "exportElectronicFileToolStripMenuItem");
      this.exportElectronicFileToolStripMenuItem.Click += new System.EventHandler(this.tssbExportElectronicFile_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // copyToolStripMenuItem
      // 
      resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
      this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
      this.copyToolStripMenuItem.Click += new System.EventHandler(this.tsbCopy_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // uploadVersionToolStripMenuItem
      // 
      resources.ApplyResources(this.uploadVersionToolStripMenuItem, "uploadVersionToolStripMenuItem");
      this.uploadVersionToolStripMenuItem.Name = "uploadVersionToolStripMenuItem";
      this.uploadVersionToolStripMenuItem.Click += new System.EventHandler(this.tsbNewVersion_Click);
      // 
      // revertToolStripMenuItem
      // 
      resources.ApplyResources(this.revertToolStripMenuItem, "revertToolStripMenuItem");
      this.revertToolStripMenuItem.Name = "revertToolStripMenuItem";
      this.revertToolStripMenuItem.Click += new System.EventHandler(this.tsbRevert_Click);
      // 
      // deleteToolStripMenuItem
      // 
      resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
      this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      this.deleteToolStripMenuItem.Click += new System.EventHandler(this.tsbDeleteVersion_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // compareChangesToolStripMenuItem
      // 
      resources.ApplyResources(this.compareChangesToolStripMenuItem, "compareChangesToolStripMenuItem");
      this.compareChangesToolStripMenuItem.Name = "compareChangesToolStripMenuItem";
      this.compareChangesToolStripMenuItem.Click += new System.EventHandler(this.tsbCompare_Click);
      // 
      // editDetailsToolStripMenuItem
      // 
      resources.ApplyResources(this.editDetailsToolStripMenuItem, "editDetailsToolStripMenuItem");
      this.editDetailsToolStripMenuItem.Name = "editDetailsToolStripMenuItem";
      this.editDetailsToolStripMenuItem.Click += new System.EventHandler(this.tsbEditComment_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // digitalSignatureToolStripMenuItem
      // 
      this.digitalSignatureToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signVersionToolStripMenuItem,
            this.viewSignaturesToolStripMenuItem});
      resources.ApplyResources(this.digitalSignatureToolStripMenuItem, "digitalSignatureToolStripMenuItem");
      this.digitalSignatureToolStripMenuItem.Name = "digitalSignatureToolStripMenuItem";
      // 
      // signVersionToolStripMenuItem
      // 
      this.signVersionToolStripMenuItem.Name = "signVersionToolStripMenuItem";
      resources.ApplyResources(this.signVersionToolStripMenuItem, "signVersionToolStripMenuItem");
      this.signVersionToolStripMenuItem.Click += new System.EventHandler(this.tssbSign_Click);
      // 
      // viewSignaturesToolStripMenuItem
      // 
      this.viewSignaturesToolStripMenuItem.Name = "viewSignaturesToolStripMenuItem";
      resources.ApplyResources(this.viewSignaturesToolStripMenuItem, "viewSignaturesToolStripMenuItem");
      this.viewSignaturesToolStripMenuItem.Click += new System.EventHandler(this.tssbViewSignatures_Click);
      // 
      // uxFilter
      // 
      resources.ApplyResources(this.uxFilter, "uxFilter");
      this.uxFilter.ForeColor = System.Drawing.Color.Gray;
      this.uxFilter.HintText = "Version, Created By, Creation Date/Time, Comments, Labels, Changes, Signatures";
      this.uxFilter.Name = "uxFilter";
      this.uxFilter.UseInternalContextMenu = true;
      this.uxFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
      // 
      // uxChangesValue
      // 
      resources.ApplyResources(this.uxChangesValue, "uxChangesValue");
      this.uxChangesValue.Name = "uxChangesValue";
      // 
      // uxCommentValue
      // 
      resources.ApplyResources(this.uxCommentValue, "uxCommentValue");
      this.uxCommentValue.Name = "uxCommentValue";
      this.uxCommentValue.ReadOnly = true;
      // 
      // uxCommentTitle
      // 
      resources.ApplyResources(this.uxCommentTitle, "uxCommentTitle");
      this.uxCommentTitle.Name = "uxCommentTitle";
      // 
      // uxSignaturesTitle
      // 
      resources.ApplyResources(this.uxSignaturesTitle, "uxSignaturesTitle");
      this.uxSignaturesTitle.Name = "uxSignaturesTitle";
      // 
      // uxChangesTitle
      // 
      resources.ApplyResources(this.uxChangesTitle, "uxChangesTitle");
      this.uxChangesTitle.Name = "uxChangesTitle";
      // 
      // uxVersionTile
      // 
      resources.ApplyResources(this.uxVersionTile, "uxVersionTile");
      this.uxVersionTile.Name = "uxVersionTile";
      // 
      // uxSignaturesValue
      // 
      resources.ApplyResources(this.uxSignaturesValue, "uxSignaturesValue");
      this.uxSignaturesValue.Name = "uxSignaturesValue";
      this.uxSignaturesValue.SpaceClicksLink = false;
      this.uxSignaturesValue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbSigValues_LinkClicked);
      // 
      // VersionHistoryControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxVersionHistory);
      this.Controls.Add(this.uxChangesTitle);
      this.Controls.Add(this.uxSignaturesValue);
      this.Controls.Add(this.uxVersionTile);
      this.Controls.Add(this.uxSignaturesTitle);
      this.Controls.Add(this.uxChangesValue);
      this.Controls.Add(this.uxCommentTitle);
      this.Controls.Add(this.uxFilter);
      this.Controls.Add(this.toolBarOperation);
      this.Controls.Add(this.uxCommentValue);
      this.Controls.Add(this.uxFilterTitle);
      this.Name = "VersionHistoryControl";
      this.toolBarOperation.ResumeLayout(false);
      this.toolBarOperation.PerformLayout();
      this.abbrMenuVersionHist.ResumeLayout(false);
      this.menuVersionHist.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.ToolStrip toolBarOperation;
    private System.Windows.Forms.ToolStripButton tsbCompare;
    private System.Windows.Forms.ToolStripSplitButton tssbOpen;
    private System.Windows.Forms.ToolStripButton tsbEditComment;
    private System.Windows.Forms.ToolStripButton tsbNewVersion;
    private System.Windows.Forms.ToolStripButton tsbRevert;
    private System.Windows.Forms.ToolStripButton tsbDeleteVersion;
    private System.Windows.Forms.ToolStripSplitButton tssbExport;
    private System.Windows.Forms.ToolStripButton tsbCopy;
    private System.Windows.Forms.ToolStripSplitButton tssbSignature;
    private System.Windows.Forms.Label uxFilterTitle;
    private CustomListView uxVersionHistory;
    private System.Windows.Forms.ColumnHeader colVersion;
    private System.Windows.Forms.ColumnHeader colCreator;
    private System.Windows.Forms.ColumnHeader colCreationTime;
    private System.Windows.Forms.ColumnHeader colComment;
    private System.Windows.Forms.ColumnHeader colLabels;
    private System.Windows.Forms.ColumnHeader colChanges;
    private System.Windows.Forms.ColumnHeader colSignatures;
    private System.Windows.Forms.Label uxVersionTile;
    private System.Windows.Forms.TextBox uxCommentValue;
    private System.Windows.Forms.Label uxCommentTitle;
    private System.Windows.Forms.Label uxSignaturesTitle;
    private System.Windows.Forms.Label uxChangesTitle;
    private System.Windows.Forms.Label uxChangesValue;
    private System.Windows.Forms.ToolStripMenuItem tssbOpenPages;
    private System.Windows.Forms.ToolStripMenuItem tssbOpenEdoc;
    private System.Windows.Forms.ToolStripMenuItem tssbOpenFields;
    private System.Windows.Forms.ToolStripMenuItem tssbExportImages;
    private System.Windows.Forms.ToolStripMenuItem tssbExportText;
    private System.Windows.Forms.ToolStripMenuItem tssbExportElectronicFile;
    private System.Windows.Forms.ToolStripMenuItem tssbSign;
    private System.Windows.Forms.ToolStripMenuItem tssbViewSignatures;
    private System.Windows.Forms.ContextMenuStrip menuVersionHist;
    private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem pagesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem electronicFilesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fieldsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportImagesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportTextToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportElectronicFileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem uploadVersionToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem revertToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem compareChangesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem editDetailsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem digitalSignatureToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem signVersionToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem viewSignaturesToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private LfHintTextBox uxFilter;
    private System.Windows.Forms.ToolStripButton tsbExportElect;
    private EvsaTroLabel uxSignaturesValue;
    private System.Windows.Forms.ToolStripButton tsbOpenElect;
    private System.Windows.Forms.ContextMenuStrip abbrMenuVersionHist;
    private System.Windows.Forms.ToolStripMenuItem abbrOpenToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrExportToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripMenuItem abbrRevertToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrDeleteToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripMenuItem abbrCompareToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrEditDetailsToolMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripMenuItem abbrSignatureToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrSignVersionToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrViewSigToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrAttachMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripMenuItem abbrAttachAsShortcutsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem abbrAttachAsElectronicFileToolStripMenuItem;
  }
}
