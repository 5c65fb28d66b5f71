namespace Obnevio.OfficePlugin.UI
{
  partial class LogInDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.RadioButton uxWindowsAuth;
    private System.Windows.Forms.RadioButton uxPasswordAuth;
    private System.Windows.Forms.Label uxUserTitle;
    private System.Windows.Forms.Label uxPasswordTitle;
    private System.Windows.Forms.TextBox uxUserNameValue;
    private System.Windows.Forms.TextBox uxPasswordValue;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
    private System.Windows.Forms.CheckBox uxRememberInfo;
    private System.Windows.Forms.Button uxHelp;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private Metadata.UI.RtlPanel panel1;
    private Metadata.UI.RtlPanel panel2;
    private System.Windows.Forms.Label uxLfdsUrlTitle;
    private System.Windows.Forms.TextBox uxLfdsUrlValue;
    private System.Windows.Forms.RadioButton uxLfdsAuth;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogInDialog));
      this.uxWindowsAuth = new System.Windows.Forms.RadioButton();
      this.uxPasswordAuth = new System.Windows.Forms.RadioButton();
      this.uxUserTitle = new System.Windows.Forms.Label();
      this.uxPasswordTitle = new System.Windows.Forms.Label();
      this.uxUserNameValue = new System.Windows.Forms.TextBox();
      this.uxPasswordValue = new System.Windows.Forms.TextBox();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxRememberInfo = new System.Windows.Forms.CheckBox();
      this.uxHelp = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new Metadata.UI.RtlPanel();
      this.uxLfdsUrlTitle = new System.Windows.Forms.Label();
      this.uxLfdsUrlValue = new System.Windows.Forms.TextBox();
      this.uxLfdsAuth = new System.Windows.Forms.RadioButton();
      this.panel2 = new Metadata.UI.RtlPanel();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxWindowsAuth
      // 
      resources.ApplyResources(this.uxWindowsAuth, "uxWindowsAuth");
      this.uxWindowsAuth.Name = "uxWindowsAuth";
      this.uxWindowsAuth.UseVisualStyleBackColor = true;
      this.uxWindowsAuth.CheckedChanged += new System.EventHandler(this.radioButtonWindows_CheckedChanged);
      // 
      // uxPasswordAuth
      // 
      resources.ApplyResources(this.uxPasswordAuth, "uxPasswordAuth");
      this.uxPasswordAuth.Checked = true;
      this.uxPasswordAuth.Name = "uxPasswordAuth";
      this.uxPasswordAuth.TabStop = true;
      this.uxPasswordAuth.UseVisualStyleBackColor = true;
      this.uxPasswordAuth.CheckedChanged += new System.EventHandler(this.radioButtonPassword_CheckedChanged);
      // 
      // uxUserTitle
      // 
      resources.ApplyResources(this.uxUserTitle, "uxUserTitle");
      this.uxUserTitle.Name = "uxUserTitle";
      // 
      // uxPasswordTitle
      // 
      resources.ApplyResources(this.uxPasswordTitle, "uxPasswordTitle");
      this.uxPasswordTitle.Name = "uxPasswordTitle";
      // 
      // uxUserNameValue
      // 
      resources.ApplyResources(this.uxUserNameValue, "uxUserNameValue");
      this.uxUserNameValue.Name = "uxUserNameValue";
      this.uxUserNameValue.TextChanged += new System.EventHandler(this.textBoxUserName_TextChanged);
      // 
      // uxPasswordValue
      // 
      resources.ApplyResources(this.uxPasswordValue, "uxPasswordValue");
      this.uxPasswordValue.Name = "uxPasswordValue";
      // 
      // uxOK
      // 
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      this.uxOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // uxCancel
      // 
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // uxRememberInfo
      // 
      resources.ApplyResources(this.uxRememberInfo, "uxRememberInfo");
      this.uxRememberInfo.Name = "uxRememberInfo";
      this.uxRememberInfo.UseVisualStyleBackColor = true;
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.uxLfdsUrlTitle);
      this.panel1.Controls.Add(this.uxLfdsUrlValue);
      this.panel1.Controls.Add(this.uxLfdsAuth);
      this.panel1.Controls.Add(this.uxRememberInfo);
      this.panel1.Controls.Add(this.uxUserNameValue);
      this.panel1.Controls.Add(this.uxPasswordTitle);
      this.panel1.Controls.Add(this.uxWindowsAuth);
      this.panel1.Controls.Add(this.uxPasswordAuth);
      this.panel1.Controls.Add(this.uxPasswordValue);
      this.panel1.Controls.Add(this.uxUserTitle);
      this.panel1.Name = "panel1";
      this.panel1.RightToLeftLayout = false;
      // 
      // uxLfdsUrlTitle
      // 
      resources.ApplyResources(this.uxLfdsUrlTitle, "uxLfdsUrlTitle");
      this.uxLfdsUrlTitle.Name = "uxLfdsUrlTitle";
      // 
      // uxLfdsUrlValue
      // 
      resources.ApplyResources(this.uxLfdsUrlValue, "uxLfdsUrlValue");
      this.uxLfdsUrlValue.Name = "uxLfdsUrlValue";
      this.uxLfdsUrlValue.ReadOnly = true;
      // 
      // uxLfdsAuth
      // 
      resources.ApplyResources(this.uxLfdsAuth, "uxLfdsAuth");
      this.uxLfdsAuth.Name = "uxLfdsAuth";
      this.uxLfdsAuth.UseVisualStyleBackColor = true;
      this.uxLfdsAuth.CheckedChanged += new System.EventHandler(this.uxLfdsAuth_CheckedChanged);
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.uxOK);
      this.panel2.Controls.Add(this.uxCancel);
      this.panel2.Controls.Add(this.uxHelp);
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      this.panel2.RightToLeftLayout = false;
      // 
      // LogInDialog
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LogInDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogInDialog_FormClosing);
      this.Load += new System.EventHandler(this.LogInDialog_Load);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
