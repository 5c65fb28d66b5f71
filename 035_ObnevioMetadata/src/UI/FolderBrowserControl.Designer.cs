namespace Obnevio.Metadata.UI
{
    partial class FolderBrowserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderBrowserControl));
            this.repoTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // repoTreeView
            // 
            resources.ApplyResources(this.repoTreeView, "repoTreeView");
            this.repoTreeView.ItemHeight = 19;
            this.repoTreeView.Name = "repoTreeView";
            this.repoTreeView.ShowRootLines = false;
            this.repoTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.repoTreeView_BeforeExpand);
            this.repoTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.repoTreeView_BeforeSelect);
            this.repoTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.repoTreeView_AfterSelect);
            // 
            // FolderBrowserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.repoTreeView);
            this.Name = "FolderBrowserControl";
            this.Load += new System.EventHandler(this.FolderBrowserControl_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView repoTreeView;
    }
}
