using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.SamplePages
{
    partial class PagesControl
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                this.itemsBeingValidated.Clear();
                this.itemsWithDuplicatePageNumbers.Clear();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagesControl));
            this.uxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxMakeDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxImportImage = new System.Windows.Forms.ToolStripMenuItem();
            this.uxScanImage = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxImportText = new System.Windows.Forms.ToolStripMenuItem();
            this.uxOCRText = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.uxDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // uxContextMenu
            //
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxMakeDefault,
            this.uxSeparator1,
            this.uxImportImage,
            this.uxScanImage,
            this.uxSeparator2,
            this.uxImportText,
            this.uxOCRText,
            this.uxSeparator3,
            this.uxDelete});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HandleContextMenu_Opening);
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.HandleContextMenu_ItemClicked);
            //
            // uxMakeDefault
            //
            this.uxMakeDefault.Name = "uxMakeDefault";
            resources.ApplyResources(this.uxMakeDefault, "uxMakeDefault");
            //
            // uxSeparator1
            //
            this.uxSeparator1.Name = "uxSeparator1";
            resources.ApplyResources(this.uxSeparator1, "uxSeparator1");
            //
            // uxImportImage
            //
            this.uxImportImage.Name = "uxImportImage";
            resources.ApplyResources(this.uxImportImage, "uxImportImage");
            //
            // uxScanImage
            //
            this.uxScanImage.Name = "uxScanImage";
            resources.ApplyResources(this.uxScanImage, "uxScanImage");
            //
            // uxSeparator2
            //
            this.uxSeparator2.Name = "uxSeparator2";
            resources.ApplyResources(this.uxSeparator2, "uxSeparator2");
            //
            // uxImportText
            //
            this.uxImportText.Name = "uxImportText";
            resources.ApplyResources(this.uxImportText, "uxImportText");
            //
            // uxOCRText
            //
            this.uxOCRText.Name = "uxOCRText";
            resources.ApplyResources(this.uxOCRText, "uxOCRText");
            //
            // uxSeparator3
            //
            this.uxSeparator3.Name = "uxSeparator3";
            resources.ApplyResources(this.uxSeparator3, "uxSeparator3");
            //
            // uxDelete
            //
            this.uxDelete.Name = "uxDelete";
            resources.ApplyResources(this.uxDelete, "uxDelete");
            //
            // PagesControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.uxContextMenu;
            this.Name = "PagesControl";
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ContextMenuStrip uxContextMenu;
        private ToolStripMenuItem uxMakeDefault;
        private ToolStripSeparator uxSeparator1;
        private ToolStripMenuItem uxImportImage;
        private ToolStripMenuItem uxScanImage;
        private ToolStripSeparator uxSeparator2;
        private System.Windows.Forms.ToolStripMenuItem uxImportText;
        private ToolStripMenuItem uxOCRText;
        private ToolStripSeparator uxSeparator3;
        private ToolStripMenuItem uxDelete;
    }
}
