namespace Obnevio.UI.Tokens
{
    partial class TokenBindingDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.ImageList treeImageList;
        private RtlGroupBox uxTokenTreeContainer;
        private RtlGroupBox uxTokenEditorContainer;
        private System.Windows.Forms.CheckBox uxShowAllText;
        private TokenRichTextBox uxText;
        private RtlSplitContainer uxEditorSplitContainer;
        private FilteredTokenTreeView uxTokenTree;
        private RtlSplitContainer uxTextSplitContainer;
        private TokenEditorControl uxTokenEditor;
        private EvsaTroLabel uxShowTesting;
        private System.Windows.Forms.Label uxShowTestingFake;
        private System.Windows.Forms.Label uxTokenEditorHeader;
        private MultivaluedTestControlDuo uxTestControl;

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenBindingDialog));
            this.uxEditorSplitContainer = new Obnevio.UI.RtlSplitContainer();
            this.uxTokenTreeContainer = new Obnevio.UI.RtlGroupBox();
            this.uxTokenEditorContainer = new Obnevio.UI.RtlGroupBox();
            this.uxTokenEditorHeader = new System.Windows.Forms.Label();
            this.uxShowTestingFake = new System.Windows.Forms.Label();
            this.uxTextSplitContainer = new Obnevio.UI.RtlSplitContainer();
            this.uxShowAllText = new System.Windows.Forms.CheckBox();
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxText = new TokenRichTextBox();
            this.uxTokenTree = new Obnevio.UI.Tokens.FilteredTokenTreeView();
            this.uxTestControl = new Obnevio.UI.MultivaluedTestControlDuo();
            this.uxTokenEditor = new Obnevio.UI.TokenEditorControl();
            this.uxShowTesting = new Obnevio.UI.EvsaTroLabel();
            (( System.ComponentModel.ISupportInitialize )(this.uxEditorSplitContainer)).BeginInit();
            this.uxEditorSplitContainer.Panel1.SuspendLayout();
            this.uxEditorSplitContainer.Panel2.SuspendLayout();
            this.uxEditorSplitContainer.SuspendLayout();
            this.uxTokenTreeContainer.SuspendLayout();
            this.uxTokenEditorContainer.SuspendLayout();
            (( System.ComponentModel.ISupportInitialize )(this.uxTextSplitContainer)).BeginInit();
            this.uxTextSplitContainer.Panel1.SuspendLayout();
            this.uxTextSplitContainer.Panel2.SuspendLayout();
            this.uxTextSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxEditorSplitContainer
            // 
            resources.ApplyResources(this.uxEditorSplitContainer, "uxEditorSplitContainer");
            this.uxEditorSplitContainer.Name = "uxEditorSplitContainer";
            // 
            // uxEditorSplitContainer.Panel1
            // 
            this.uxEditorSplitContainer.Panel1.Controls.Add(this.uxTokenTreeContainer);
            resources.ApplyResources(this.uxEditorSplitContainer.Panel1, "uxEditorSplitContainer.Panel1");
            // 
            // uxEditorSplitContainer.Panel2
            // 
            this.uxEditorSplitContainer.Panel2.Controls.Add(this.uxTokenEditorContainer);
            resources.ApplyResources(this.uxEditorSplitContainer.Panel2, "uxEditorSplitContainer.Panel2");
            this.uxEditorSplitContainer.RightToLeftLayout = false;
            this.uxEditorSplitContainer.SplitterColor = System.Drawing.Color.Transparent;
            // 
            // uxTokenTreeContainer
            // 
            this.uxTokenTreeContainer.Controls.Add(this.uxTokenTree);
            resources.ApplyResources(this.uxTokenTreeContainer, "uxTokenTreeContainer");
            this.uxTokenTreeContainer.Name = "uxTokenTreeContainer";
            this.uxTokenTreeContainer.RightToLeftLayout = false;
            this.uxTokenTreeContainer.TabStop = false;
            // 
            // uxTokenEditorContainer
            // 
            this.uxTokenEditorContainer.Controls.Add(this.uxTestControl);
            this.uxTokenEditorContainer.Controls.Add(this.uxTokenEditorHeader);
            this.uxTokenEditorContainer.Controls.Add(this.uxTokenEditor);
            this.uxTokenEditorContainer.Controls.Add(this.uxShowTesting);
            this.uxTokenEditorContainer.Controls.Add(this.uxShowTestingFake);
            resources.ApplyResources(this.uxTokenEditorContainer, "uxTokenEditorContainer");
            this.uxTokenEditorContainer.Name = "uxTokenEditorContainer";
            this.uxTokenEditorContainer.RightToLeftLayout = false;
            this.uxTokenEditorContainer.TabStop = false;
            this.uxTokenEditorContainer.Resize += new System.EventHandler(this.uxTokenEditorContainer_Resize);
            // 
            // uxTokenEditorHeader
            // 
            this.uxTokenEditorHeader.AutoEllipsis = true;
            resources.ApplyResources(this.uxTokenEditorHeader, "uxTokenEditorHeader");
            this.uxTokenEditorHeader.Name = "uxTokenEditorHeader";
            this.uxTokenEditorHeader.UseMnemonic = false;
            // 
            // uxShowTestingFake
            // 
            resources.ApplyResources(this.uxShowTestingFake, "uxShowTestingFake");
            this.uxShowTestingFake.Name = "uxShowTestingFake";
            // 
            // uxTextSplitContainer
            // 
            resources.ApplyResources(this.uxTextSplitContainer, "uxTextSplitContainer");
            this.uxTextSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxTextSplitContainer.Name = "uxTextSplitContainer";
            // 
            // uxTextSplitContainer.Panel1
            // 
            this.uxTextSplitContainer.Panel1.Controls.Add(this.uxText);
            this.uxTextSplitContainer.Panel1.Controls.Add(this.uxShowAllText);
            resources.ApplyResources(this.uxTextSplitContainer.Panel1, "uxTextSplitContainer.Panel1");
            // 
            // uxTextSplitContainer.Panel2
            // 
            this.uxTextSplitContainer.Panel2.Controls.Add(this.uxEditorSplitContainer);
            resources.ApplyResources(this.uxTextSplitContainer.Panel2, "uxTextSplitContainer.Panel2");
            this.uxTextSplitContainer.RightToLeftLayout = false;
            this.uxTextSplitContainer.SplitterColor = System.Drawing.Color.Transparent;
            // 
            // uxShowAllText
            // 
            resources.ApplyResources(this.uxShowAllText, "uxShowAllText");
            this.uxShowAllText.Name = "uxShowAllText";
            this.uxShowAllText.UseVisualStyleBackColor = true;
            this.uxShowAllText.CheckedChanged += new System.EventHandler(this.ShowAllText_CheckedChanged);
            // 
            // treeImageList
            // 
            this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.treeImageList, "treeImageList");
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.Help_Click);
            // 
            // uxText
            // 
            resources.ApplyResources(this.uxText, "uxText");
            this.uxText.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.uxText.DetectUrls = false;
            this.uxText.HideSelection = false;
            this.uxText.LinkMode = true;
            this.uxText.Name = "uxText";
            this.uxText.SelectedTokensChanged += new System.EventHandler(this.Text_SelectedTokensChanged);
            // 
            // uxTokenTree
            // 
            resources.ApplyResources(this.uxTokenTree, "uxTokenTree");
            this.uxTokenTree.Name = "uxTokenTree";
            this.uxTokenTree.PostClickFocusTarget = null;
            this.uxTokenTree.RightToLeftLayout = false;
            // 
            // uxTestControl
            // 
            resources.ApplyResources(this.uxTestControl, "uxTestControl");
            this.uxTestControl.Name = "uxTestControl";
            // 
            // uxTokenEditor
            // 
            resources.ApplyResources(this.uxTokenEditor, "uxTokenEditor");
            this.uxTokenEditor.Name = "uxTokenEditor";
            this.uxTokenEditor.ReadOnly = false;
            this.uxTokenEditor.RegularExpressionLicensed = true;
            this.uxTokenEditor.RightToLeftLayout = false;
            this.uxTokenEditor.TokenIsMultivalued = false;
            this.uxTokenEditor.TokenStartedAsMultivalued = null;
            this.uxTokenEditor.TokenUpdated += new System.EventHandler(this.TokenEditor_TokenUpdated);
            // 
            // uxShowTesting
            // 
            resources.ApplyResources(this.uxShowTesting, "uxShowTesting");
            this.uxShowTesting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxShowTesting.LookStupidLikeStandardLinkLabel = true;
            this.uxShowTesting.Name = "uxShowTesting";
            this.uxShowTesting.TabStop = true;
            this.uxShowTesting.UseSystemPainting = true;
            this.uxShowTesting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowTesting_LinkClicked);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxTextSplitContainer);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TokenBindingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxEditorSplitContainer.Panel1.ResumeLayout(false);
            this.uxEditorSplitContainer.Panel2.ResumeLayout(false);
            (( System.ComponentModel.ISupportInitialize )(this.uxEditorSplitContainer)).EndInit();
            this.uxEditorSplitContainer.ResumeLayout(false);
            this.uxTokenTreeContainer.ResumeLayout(false);
            this.uxTokenEditorContainer.ResumeLayout(false);
            this.uxTokenEditorContainer.PerformLayout();
            this.uxTextSplitContainer.Panel1.ResumeLayout(false);
            this.uxTextSplitContainer.Panel1.PerformLayout();
            this.uxTextSplitContainer.Panel2.ResumeLayout(false);
            (( System.ComponentModel.ISupportInitialize )(this.uxTextSplitContainer)).EndInit();
            this.uxTextSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
