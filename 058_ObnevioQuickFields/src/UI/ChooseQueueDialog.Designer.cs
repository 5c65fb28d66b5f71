namespace Obnevio.QuickFields.UI
{
  partial class ChooseQueueDialog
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseQueueDialog));
      this.okButton = new System.Windows.Forms.Button();
      this.cancel = new System.Windows.Forms.Button();
      this.queueCountLabel = new System.Windows.Forms.Label();
      this.resumeOption = new System.Windows.Forms.RadioButton();
      this.discardOption = new System.Windows.Forms.RadioButton();
      this.processOption = new System.Windows.Forms.RadioButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = "okButton";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // cancel
      // 
      resources.ApplyResources(this.cancel, "cancel");
      this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancel.Name = "cancel";
      this.cancel.UseVisualStyleBackColor = true;
      // 
      // queueCountLabel
      // 
      resources.ApplyResources(this.queueCountLabel, "queueCountLabel");
      this.queueCountLabel.Name = "queueCountLabel";
      // 
      // resumeOption
      // 
      resources.ApplyResources(this.resumeOption, "resumeOption");
      this.resumeOption.Checked = true;
      this.resumeOption.Name = "resumeOption";
      this.resumeOption.TabStop = true;
      this.resumeOption.UseVisualStyleBackColor = true;
      // 
      // discardOption
      // 
      resources.ApplyResources(this.discardOption, "discardOption");
      this.discardOption.Name = "discardOption";
      this.discardOption.TabStop = true;
      this.discardOption.UseVisualStyleBackColor = true;
      // 
      // processOption
      // 
      resources.ApplyResources(this.processOption, "processOption");
      this.processOption.Name = "processOption";
      this.processOption.TabStop = true;
      this.processOption.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.resumeOption);
      this.groupBox1.Controls.Add(this.discardOption);
      this.groupBox1.Controls.Add(this.processOption);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // ChooseQueueDialog
      // 
      this.AcceptButton = this.okButton;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.cancel;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.queueCountLabel);
      this.Controls.Add(this.cancel);
      this.Controls.Add(this.okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChooseQueueDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.ChooseQueueDialog_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancel;
    private System.Windows.Forms.Label queueCountLabel;
    private System.Windows.Forms.RadioButton resumeOption;
    private System.Windows.Forms.RadioButton discardOption;
    private System.Windows.Forms.RadioButton processOption;
    private System.Windows.Forms.GroupBox groupBox1;
  }
}
