using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI.Viewer
{
  internal class EmptyViewerPanel : ViewerPanel
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Label label1;

    public EmptyViewerPanel()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary>
    /// Recentres the label before toggling it so that it appears in place when shown again.
    /// </summary>
    private void HandleDoubleClick(object sender, EventArgs e) {
      ResizeLabel();
      label1.Visible = !label1.Visible;
    }

    protected override void OnResize(EventArgs e) {
      ResizeLabel();
      base.OnResize(e);
    }

    protected virtual void ResizeLabel() {
      // label1 is null until InitializeComponent runs, so earlier resizes are skipped.
      if (label1 != null) {
        // Centred vertically but never above 30 px: height 100 with a 60 px label gives 20, which
        // becomes 30.
        label1.Top = Math.Max(30, (this.Height - label1.Height) / 2);
        // Likewise centred horizontally with a 50 px minimum left offset.
        label1.Left = Math.Max(50, (this.Width - label1.PreferredWidth) / 2);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmptyViewerPanel));
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // EmptyViewerPanel
      // 
      resources.ApplyResources(this, "$this");
      this.BackColor = SystemColors.AppWorkspace;
      this.Controls.Add(this.label1);
      this.Name = "EmptyViewerPanel";
      this.DoubleClick += new System.EventHandler(this.HandleDoubleClick);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    // End of Component Designer generated code
  }
}
