using Obnevio.UI;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    partial class DocumentStorageOptionControl
    {
        private System.ComponentModel.IContainer components;
        private TokenTextBox uxFolderPath;
        private ControlWithTokens uxFolderPathContainer;
        private System.Windows.Forms.Label uxFolderPathLabel;
        private System.Windows.Forms.Button uxFolderPathBrowse;
        private System.Windows.Forms.CheckBox uxValidateFolderPath;
        private ControlWithTokens uxVersionCommentContainer;
        private TokenTextBox uxVersionComment;
        private LfLabel uxVersionCommentLabel;
        private System.Windows.Forms.CheckBox uxVersionNewDocs;
        private System.Windows.Forms.Label uxVolumeLabel;
        private VolumeControl uxVolume;
        private FlowPanel uxVersionCommentFlowContainer;
        private System.Windows.Forms.Label uxNameLabel;
        private ControlWithTokens uxNameContainer;
        private TokenTextBox uxName;
        private System.Windows.Forms.Label uxVersionLabel;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentStorageOptionControl));
            this.uxFolderPathLabel = new System.Windows.Forms.Label();
            this.uxFolderPathBrowse = new System.Windows.Forms.Button();
            this.uxValidateFolderPath = new System.Windows.Forms.CheckBox();
            this.uxVersionNewDocs = new System.Windows.Forms.CheckBox();
            this.uxVolumeLabel = new System.Windows.Forms.Label();
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxVersionLabel = new System.Windows.Forms.Label();
            this.uxNameContainer = new ControlWithTokens();
            this.uxName = new TokenTextBox();
            this.uxFolderPathContainer = new ControlWithTokens();
            this.uxFolderPath = new TokenTextBox();
            this.uxVersionCommentFlowContainer = new FlowPanel();
            this.uxVersionCommentLabel = new LfLabel();
            this.uxVersionCommentContainer = new ControlWithTokens();
            this.uxVersionComment = new TokenTextBox();
            this.uxVolume = new VolumeControl();
            this.uxNameContainer.SuspendLayout();
            this.uxFolderPathContainer.SuspendLayout();
            this.uxVersionCommentFlowContainer.SuspendLayout();
            this.uxVersionCommentContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFolderPathLabel
            // 
            resources.ApplyResources(this.uxFolderPathLabel, "uxFolderPathLabel");
            this.uxFolderPathLabel.Name = "uxFolderPathLabel";
            // 
            // uxFolderPathBrowse
            // 
            resources.ApplyResources(this.uxFolderPathBrowse, "uxFolderPathBrowse");
            this.uxFolderPathBrowse.Name = "uxFolderPathBrowse";
            this.uxFolderPathBrowse.UseVisualStyleBackColor = true;
            this.uxFolderPathBrowse.Click += new System.EventHandler(this.HandleFolderPathBrowse_Click);
            // 
            // uxValidateFolderPath
            // 
            resources.ApplyResources(this.uxValidateFolderPath, "uxValidateFolderPath");
            this.uxValidateFolderPath.AutoEllipsis = true;
            this.uxValidateFolderPath.Name = "uxValidateFolderPath";
            this.uxValidateFolderPath.UseVisualStyleBackColor = true;
            this.uxValidateFolderPath.CheckedChanged += new System.EventHandler(this.HandleValidateFolderPath_CheckedChanged);
            // 
            // uxVersionNewDocs
            // 
            resources.ApplyResources(this.uxVersionNewDocs, "uxVersionNewDocs");
            this.uxVersionNewDocs.AutoEllipsis = true;
            this.uxVersionNewDocs.Name = "uxVersionNewDocs";
            this.uxVersionNewDocs.UseVisualStyleBackColor = true;
            this.uxVersionNewDocs.CheckedChanged += new System.EventHandler(this.HandleVersionNewDocs_CheckedChanged);
            // 
            // uxVolumeLabel
            // 
            resources.ApplyResources(this.uxVolumeLabel, "uxVolumeLabel");
            this.uxVolumeLabel.Name = "uxVolumeLabel";
            // 
            // uxNameLabel
            // 
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.Name = "uxNameLabel";
            // 
            // uxVersionLabel
            // 
            resources.ApplyResources(this.uxVersionLabel, "uxVersionLabel");
            this.uxVersionLabel.Name = "uxVersionLabel";
            // 
            // uxNameContainer
            // 
            resources.ApplyResources(this.uxNameContainer, "uxNameContainer");
            this.uxNameContainer.ArrangeByTabOrder = true;
            this.uxNameContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxNameContainer.Controls.Add(this.uxName);
            this.uxNameContainer.InputControl = this.uxName;
            this.uxNameContainer.IsValidationWarning = false;
            this.uxNameContainer.Name = "uxNameContainer";
            this.uxNameContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            this.uxNameContainer.ShowTokenDialogItem = true;
            this.uxNameContainer.ValidationError = "";
            this.uxNameContainer.ValidationErrors = null;
            // 
            // uxName
            // 
            this.uxName.AllowDrop = true;
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.CaptionText = null;
            this.uxName.Name = "uxName";
            this.uxName.SupportsGoToDefinition = false;
            this.uxName.SupportsTokenEditor = true;
            this.uxName.UseInternalContextMenu = true;
            this.uxName.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            this.uxName.TextChanged += new System.EventHandler(this.HandleName_TextChanged);
            // 
            // uxFolderPathContainer
            // 
            resources.ApplyResources(this.uxFolderPathContainer, "uxFolderPathContainer");
            this.uxFolderPathContainer.ArrangeByTabOrder = true;
            this.uxFolderPathContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxFolderPathContainer.Controls.Add(this.uxFolderPath);
            this.uxFolderPathContainer.InputControl = this.uxFolderPath;
            this.uxFolderPathContainer.IsValidationWarning = false;
            this.uxFolderPathContainer.Name = "uxFolderPathContainer";
            this.uxFolderPathContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            this.uxFolderPathContainer.ShowTokenDialogItem = true;
            this.uxFolderPathContainer.ValidationError = "";
            this.uxFolderPathContainer.ValidationErrors = null;
            // 
            // uxFolderPath
            // 
            this.uxFolderPath.AllowDrop = true;
            resources.ApplyResources(this.uxFolderPath, "uxFolderPath");
            this.uxFolderPath.CaptionText = null;
            this.uxFolderPath.Name = "uxFolderPath";
            this.uxFolderPath.SupportsGoToDefinition = false;
            this.uxFolderPath.SupportsTokenEditor = true;
            this.uxFolderPath.UseInternalContextMenu = true;
            this.uxFolderPath.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
            this.uxFolderPath.TextChanged += new System.EventHandler(this.HandleFolderPath_TextChanged);
            // 
            // uxVersionCommentFlowContainer
            // 
            resources.ApplyResources(this.uxVersionCommentFlowContainer, "uxVersionCommentFlowContainer");
            this.uxVersionCommentFlowContainer.ArrangeByTabOrder = true;
            this.uxVersionCommentFlowContainer.Controls.Add(this.uxVersionCommentContainer);
            this.uxVersionCommentFlowContainer.Name = "uxVersionCommentFlowContainer";
            this.uxVersionCommentFlowContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            // 
            // uxVersionCommentLabel
            // 
            resources.ApplyResources(this.uxVersionCommentLabel, "uxVersionCommentLabel");
            this.uxVersionCommentLabel.Name = "uxVersionCommentLabel";
            this.uxVersionCommentLabel.UseCustomPainting = true;
            // 
            // uxVersionCommentContainer
            // 
            resources.ApplyResources(this.uxVersionCommentContainer, "uxVersionCommentContainer");
            this.uxVersionCommentContainer.ArrangeByTabOrder = true;
            this.uxVersionCommentContainer.AutoSizeHeight = true;
            this.uxVersionCommentContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxVersionCommentContainer.Controls.Add(this.uxVersionComment);
            this.uxVersionCommentContainer.InputControl = this.uxVersionComment;
            this.uxVersionCommentContainer.IsValidationWarning = false;
            this.uxVersionCommentContainer.Name = "uxVersionCommentContainer";
            this.uxVersionCommentContainer.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            this.uxVersionCommentContainer.ShowTokenDialogItem = true;
            this.uxVersionCommentContainer.ValidationError = "";
            this.uxVersionCommentContainer.ValidationErrors = null;
            this.uxVersionCommentContainer.Load += new System.EventHandler(this.uxVersionCommentContainer_Load);
            // 
            // uxVersionComment
            // 
            this.uxVersionComment.AcceptsReturn = true;
            this.uxVersionComment.AllowDrop = true;
            resources.ApplyResources(this.uxVersionComment, "uxVersionComment");
            this.uxVersionComment.CaptionText = null;
            this.uxVersionComment.Name = "uxVersionComment";
            this.uxVersionComment.SupportsGoToDefinition = false;
            this.uxVersionComment.SupportsTokenEditor = true;
            this.uxVersionComment.UseInternalContextMenu = true;
            this.uxVersionComment.TextChanged += new System.EventHandler(this.HandleVersionComment_TextChanged);
            // 
            // uxVolume
            // 
            resources.ApplyResources(this.uxVolume, "uxVolume");
            this.uxVolume.Name = "uxVolume";
            this.uxVolume.ReadOnly = false;
            this.uxVolume.RightToLeftLayout = false;
            this.uxVolume.Volume = null;
            this.uxVolume.ValueChanged += new System.EventHandler(this.HandleVolume_ValueChanged);
            // 
            // DocumentStorageOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxVersionCommentLabel);
            this.Controls.Add(this.uxNameContainer);
            this.Controls.Add(this.uxNameLabel);
            this.Controls.Add(this.uxVolume);
            this.Controls.Add(this.uxVolumeLabel);
            this.Controls.Add(this.uxVersionLabel);
            this.Controls.Add(this.uxVersionNewDocs);
            this.Controls.Add(this.uxValidateFolderPath);
            this.Controls.Add(this.uxFolderPathBrowse);
            this.Controls.Add(this.uxFolderPathLabel);
            this.Controls.Add(this.uxFolderPathContainer);
            this.Controls.Add(this.uxVersionCommentFlowContainer);
            this.Name = "DocumentStorageOptionControl";
            this.uxNameContainer.ResumeLayout(false);
            this.uxNameContainer.PerformLayout();
            this.uxFolderPathContainer.ResumeLayout(false);
            this.uxFolderPathContainer.PerformLayout();
            this.uxVersionCommentFlowContainer.ResumeLayout(false);
            this.uxVersionCommentContainer.ResumeLayout(false);
            this.uxVersionCommentContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
