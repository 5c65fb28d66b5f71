namespace Obnevio.UI.Toolbox2
{
    partial class ToolboxMetadataDialog
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Obnevio.Project.DordaRio.UnregisterControl(this);

                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolboxMetadataDialog));
            this.uxMetadata = new LfListBox();
            this.uxAdd = new System.Windows.Forms.Button();
            this.uxRemove = new System.Windows.Forms.Button();
            this.uxNewMetadata = new SelneDorBox();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxMetadata
            // 
            resources.ApplyResources(this.uxMetadata, "uxMetadata");
            this.uxMetadata.FormattingEnabled = true;
            this.uxMetadata.Name = "uxMetadata";
            this.uxMetadata.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.uxMetadata.SelectedIndexChanged += new System.EventHandler(this.Metadata_SelectedIndexChanged);
            // 
            // uxAdd
            // 
            resources.ApplyResources(this.uxAdd, "uxAdd");
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.UseVisualStyleBackColor = true;
            this.uxAdd.Click += new System.EventHandler(this.Add_Click);
            // 
            // uxRemove
            // 
            resources.ApplyResources(this.uxRemove, "uxRemove");
            this.uxRemove.Name = "uxRemove";
            this.uxRemove.UseVisualStyleBackColor = true;
            this.uxRemove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // uxNewMetadata
            // 
            resources.ApplyResources(this.uxNewMetadata, "uxNewMetadata");
            this.uxNewMetadata.Name = "uxNewMetadata";
            this.uxNewMetadata.UseInternalContextMenu = true;
            this.uxNewMetadata.TextChanged += new System.EventHandler(this.NewMetadata_TextChanged);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.Help_Click);
            // 
            // uxReset
            // 
            resources.ApplyResources(this.uxReset, "uxReset");
            this.uxReset.Name = "uxReset";
            this.uxReset.UseVisualStyleBackColor = true;
            this.uxReset.Click += new System.EventHandler(this.HandleResetClicked);
            // 
            // ToolboxMetadataDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxReset);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxNewMetadata);
            this.Controls.Add(this.uxRemove);
            this.Controls.Add(this.uxAdd);
            this.Controls.Add(this.uxMetadata);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolboxMetadataDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private LfListBox uxMetadata;
        private System.Windows.Forms.Button uxAdd;
        private System.Windows.Forms.Button uxRemove;
        private SelneDorBox uxNewMetadata;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxReset;
    }
}
