namespace Obnevio.UI.FindReplace
{
    partial class FindResultsControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindResultsControl));
            this.uxToolStrip = new ThemedToolStrip();
            this.uxGoToResult = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxPreviousResult = new System.Windows.Forms.ToolStripButton();
            this.uxNextResult = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxClear = new System.Windows.Forms.ToolStripButton();
            this.uxResults = new System.Windows.Forms.ListBox();
            this.uxContextMenu = new ThemedContextMenuStrip(this.components);
            this.uxMenuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.uxMenuClear = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.uxMenuGoToResult = new System.Windows.Forms.ToolStripMenuItem();
            this.uxMenuNextResult = new System.Windows.Forms.ToolStripMenuItem();
            this.uxMenuPreviousResult = new System.Windows.Forms.ToolStripMenuItem();
            this.uxToolStrip.SuspendLayout();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxToolStrip
            // 
            resources.ApplyResources(this.uxToolStrip, "uxToolStrip");
            this.uxToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxGoToResult,
            this.toolStripSeparator1,
            this.uxPreviousResult,
            this.uxNextResult,
            this.toolStripSeparator2,
            this.uxClear});
            this.uxToolStrip.Name = "uxToolStrip";
            // 
            // uxGoToResult
            // 
            resources.ApplyResources(this.uxGoToResult, "uxGoToResult");
            this.uxGoToResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.uxGoToResult.Name = "uxGoToResult";
            this.uxGoToResult.Click += new System.EventHandler(this.uxGoToResult_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // uxPreviousResult
            // 
            resources.ApplyResources(this.uxPreviousResult, "uxPreviousResult");
            this.uxPreviousResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.uxPreviousResult.Name = "uxPreviousResult";
            this.uxPreviousResult.Click += new System.EventHandler(this.uxPreviousResult_Click);
            // 
            // uxNextResult
            // 
            resources.ApplyResources(this.uxNextResult, "uxNextResult");
            this.uxNextResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.uxNextResult.Name = "uxNextResult";
            this.uxNextResult.Click += new System.EventHandler(this.uxNextResult_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // uxClear
            // 
            resources.ApplyResources(this.uxClear, "uxClear");
            this.uxClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.uxClear.Name = "uxClear";
            this.uxClear.Click += new System.EventHandler(this.uxClear_Click);
            // 
            // uxResults
            // 
            resources.ApplyResources(this.uxResults, "uxResults");
            this.uxResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxResults.ContextMenuStrip = this.uxContextMenu;
            this.uxResults.FormattingEnabled = true;
            this.uxResults.Name = "uxResults";
            this.uxResults.SelectedIndexChanged += new System.EventHandler(this.uxResults_SelectedIndexChanged);
            this.uxResults.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.uxResults_MouseDoubleClick);
            // 
            // uxContextMenu
            // 
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxMenuCopy,
            this.toolStripSeparator3,
            this.uxMenuClear,
            this.toolStripSeparator4,
            this.uxMenuGoToResult,
            this.uxMenuNextResult,
            this.uxMenuPreviousResult});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.uxContextMenu_Opening);
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.uxContextMenu_ItemClicked);
            // 
            // uxMenuCopy
            // 
            resources.ApplyResources(this.uxMenuCopy, "uxMenuCopy");
            this.uxMenuCopy.Name = "uxMenuCopy";
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // uxMenuClear
            // 
            resources.ApplyResources(this.uxMenuClear, "uxMenuClear");
            this.uxMenuClear.Name = "uxMenuClear";
            // 
            // toolStripSeparator4
            // 
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // uxMenuGoToResult
            // 
            resources.ApplyResources(this.uxMenuGoToResult, "uxMenuGoToResult");
            this.uxMenuGoToResult.Name = "uxMenuGoToResult";
            // 
            // uxMenuNextResult
            // 
            resources.ApplyResources(this.uxMenuNextResult, "uxMenuNextResult");
            this.uxMenuNextResult.Name = "uxMenuNextResult";
            // 
            // uxMenuPreviousResult
            // 
            resources.ApplyResources(this.uxMenuPreviousResult, "uxMenuPreviousResult");
            this.uxMenuPreviousResult.Name = "uxMenuPreviousResult";
            // 
            // FindResultsControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxResults);
            this.Controls.Add(this.uxToolStrip);
            this.Name = "FindResultsControl";
            this.uxToolStrip.ResumeLayout(false);
            this.uxToolStrip.PerformLayout();
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip uxToolStrip;
        private System.Windows.Forms.ToolStripButton uxGoToResult;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton uxPreviousResult;
        private System.Windows.Forms.ToolStripButton uxNextResult;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton uxClear;
        private System.Windows.Forms.ListBox uxResults;
        private System.Windows.Forms.ContextMenuStrip uxContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxMenuCopy;
        private System.Windows.Forms.ToolStripMenuItem uxMenuClear;
        private System.Windows.Forms.ToolStripMenuItem uxMenuGoToResult;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem uxMenuNextResult;
        private System.Windows.Forms.ToolStripMenuItem uxMenuPreviousResult;
    }
}
