namespace Obnevio.OfficePlugin.UI
{
  partial class NewFolderDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label uxFolderTitle;
    private System.Windows.Forms.TextBox uxFolderValue;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
    private System.Windows.Forms.Label uxMessage;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private Metadata.UI.RtlPanel panel1;
    private Metadata.UI.RtlPanel panel2;
    private Metadata.UI.RtlPanel panel3;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewFolderDialog));
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panel2 = new Metadata.UI.RtlPanel();
      this.uxFolderTitle = new System.Windows.Forms.Label();
      this.uxFolderValue = new System.Windows.Forms.TextBox();
      this.panel3 = new Metadata.UI.RtlPanel();
      this.panel1 = new Metadata.UI.RtlPanel();
      this.uxMessage = new System.Windows.Forms.Label();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.panel3.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxOK
      // 
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      this.uxOK.Click += new System.EventHandler(this.bnOK_Click);
      // 
      // uxCancel
      // 
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Controls.Add(this.uxFolderTitle);
      this.panel2.Controls.Add(this.uxFolderValue);
      this.panel2.Name = "panel2";
      this.panel2.RightToLeftLayout = false;
      // 
      // uxFolderTitle
      // 
      resources.ApplyResources(this.uxFolderTitle, "uxFolderTitle");
      this.uxFolderTitle.Name = "uxFolderTitle";
      // 
      // uxFolderValue
      // 
      resources.ApplyResources(this.uxFolderValue, "uxFolderValue");
      this.uxFolderValue.Name = "uxFolderValue";
      this.uxFolderValue.TextChanged += new System.EventHandler(this.tbName_TextChanged);
      // 
      // panel3
      // 
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Controls.Add(this.uxCancel);
      this.panel3.Controls.Add(this.uxOK);
      this.panel3.Name = "panel3";
      this.panel3.RightToLeftLayout = false;
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.uxMessage);
      this.panel1.Name = "panel1";
      this.panel1.RightToLeftLayout = false;
      // 
      // uxMessage
      // 
      resources.ApplyResources(this.uxMessage, "uxMessage");
      this.uxMessage.Name = "uxMessage";
      // 
      // NewFolderDialog
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewFolderDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
