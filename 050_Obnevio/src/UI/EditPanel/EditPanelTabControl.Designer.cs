namespace Obnevio.UI.EditPanel
{
    partial class EditPanelTabControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPanelTabControl));
            this.uxCategoryStrip = new ThemedToolStrip();
            this.SuspendLayout();
            // 
            // uxCategoryStrip
            // 
            resources.ApplyResources(this.uxCategoryStrip, "uxCategoryStrip");
            this.uxCategoryStrip.CanOverflow = false;
            this.uxCategoryStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.uxCategoryStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.uxCategoryStrip.Name = "uxCategoryStrip";
            this.uxCategoryStrip.ShowItemToolTips = false;
            this.uxCategoryStrip.TabStop = true;
            // 
            // EditPanelTabControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCategoryStrip);
            this.Name = "EditPanelTabControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ToolStrip uxCategoryStrip;
    }
}
