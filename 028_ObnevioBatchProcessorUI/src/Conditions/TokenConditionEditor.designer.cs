namespace Obnevio.BatchProcessor.UI.Conditions
{
  partial class TokenConditionEditor
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenConditionEditor));
      Obnevio.ComponentModel.ServiceContainer serviceContainer1 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer2 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer3 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer4 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer5 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer6 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer7 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer8 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer9 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer10 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer11 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer12 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer13 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer14 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer15 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer16 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer17 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer18 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer19 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer20 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer21 = new Obnevio.ComponentModel.ServiceContainer();
      Obnevio.ComponentModel.ServiceContainer serviceContainer22 = new Obnevio.ComponentModel.ServiceContainer();
      this.conditionExEditor1 = new Obnevio.BatchProcessor.UI.Conditions.ConditionExEditor();
      this.uxInstructions = new System.Windows.Forms.Label();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxShowFullTokenFormat = new System.Windows.Forms.CheckBox();
      this.uxModifyTokenFormat = new Obnevio.UI.EvsaTroLabel();
      this.uxChangeTokenType = new Obnevio.UI.EvsaTroLabel();
      this.uxShowTokenType = new System.Windows.Forms.CheckBox();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // conditionExEditor1
      // 
      this.conditionExEditor1.AllowNullConditions = true;
      resources.ApplyResources(this.conditionExEditor1, "conditionExEditor1");
      this.conditionExEditor1.CenterContentPanel = false;
      this.conditionExEditor1.Condition = null;
      this.conditionExEditor1.CornerColor = System.Drawing.SystemColors.Control;
      this.conditionExEditor1.Factory = null;
      this.conditionExEditor1.MaxNestingDepth = -1;
      this.conditionExEditor1.Name = "conditionExEditor1";
      serviceContainer22.Parent = null;
      serviceContainer21.Parent = serviceContainer22;
      serviceContainer20.Parent = serviceContainer21;
      serviceContainer19.Parent = serviceContainer20;
      serviceContainer18.Parent = serviceContainer19;
      serviceContainer17.Parent = serviceContainer18;
      serviceContainer16.Parent = serviceContainer17;
      serviceContainer15.Parent = serviceContainer16;
      serviceContainer14.Parent = serviceContainer15;
      serviceContainer13.Parent = serviceContainer14;
      serviceContainer12.Parent = serviceContainer13;
      serviceContainer11.Parent = serviceContainer12;
      serviceContainer10.Parent = serviceContainer11;
      serviceContainer9.Parent = serviceContainer10;
      serviceContainer8.Parent = serviceContainer9;
      serviceContainer7.Parent = serviceContainer8;
      serviceContainer6.Parent = serviceContainer7;
      serviceContainer5.Parent = serviceContainer6;
      serviceContainer4.Parent = serviceContainer5;
      serviceContainer3.Parent = serviceContainer4;
      serviceContainer2.Parent = serviceContainer3;
      serviceContainer1.Parent = serviceContainer2;
      this.conditionExEditor1.Provider = serviceContainer1;
      this.conditionExEditor1.ReadOnly = false;
      this.conditionExEditor1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.conditionExEditor1.ScrollToCenterByDefault = false;
      this.conditionExEditor1.SelectedCondition = null;
      this.conditionExEditor1.ShowCategories = false;
      this.conditionExEditor1.UseArrowKeysToScroll = Obnevio.UI.ScrollUsingArrowKeys.WhenFocused;
      this.conditionExEditor1.ConditionValidated += new System.EventHandler(this.HandleConditionValidated);
      // 
      // uxInstructions
      // 
      resources.ApplyResources(this.uxInstructions, "uxInstructions");
      this.uxInstructions.Name = "uxInstructions";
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
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Controls.Add(this.conditionExEditor1);
      this.panel1.Name = "panel1";
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.HandleHelp_Click);
      // 
      // uxShowFullTokenFormat
      // 
      resources.ApplyResources(this.uxShowFullTokenFormat, "uxShowFullTokenFormat");
      this.uxShowFullTokenFormat.Name = "uxShowFullTokenFormat";
      this.uxShowFullTokenFormat.UseVisualStyleBackColor = true;
      this.uxShowFullTokenFormat.CheckedChanged += new System.EventHandler(this.HandleShowFullTokenFormat_CheckedChanged);
      // 
      // uxModifyTokenFormat
      // 
      resources.ApplyResources(this.uxModifyTokenFormat, "uxModifyTokenFormat");
      this.uxModifyTokenFormat.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxModifyTokenFormat.LookStupidLikeStandardLinkLabel = true;
      this.uxModifyTokenFormat.Name = "uxModifyTokenFormat";
      this.uxModifyTokenFormat.SpaceClicksLink = false;
      this.uxModifyTokenFormat.UseSystemPainting = true;
      this.uxModifyTokenFormat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleModifyTokenFormat_LinkClicked);
      // 
      // uxChangeTokenType
      // 
      resources.ApplyResources(this.uxChangeTokenType, "uxChangeTokenType");
      this.uxChangeTokenType.Cursor = System.Windows.Forms.Cursors.Hand;
      this.uxChangeTokenType.LookStupidLikeStandardLinkLabel = true;
      this.uxChangeTokenType.Name = "uxChangeTokenType";
      this.uxChangeTokenType.SpaceClicksLink = false;
      this.uxChangeTokenType.UseSystemPainting = true;
      this.uxChangeTokenType.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleChangeTokenType_LinkClicked);
      // 
      // uxShowTokenType
      // 
      resources.ApplyResources(this.uxShowTokenType, "uxShowTokenType");
      this.uxShowTokenType.Name = "uxShowTokenType";
      this.uxShowTokenType.UseVisualStyleBackColor = true;
      this.uxShowTokenType.CheckedChanged += new System.EventHandler(this.HandleShowTokenType_CheckedChanged);
      // 
      // TokenConditionEditor
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxShowTokenType);
      this.Controls.Add(this.uxChangeTokenType);
      this.Controls.Add(this.uxModifyTokenFormat);
      this.Controls.Add(this.uxShowFullTokenFormat);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxInstructions);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TokenConditionEditor";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private ConditionExEditor conditionExEditor1;
    private System.Windows.Forms.Label uxInstructions;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Button uxHelp;
    private System.Windows.Forms.CheckBox uxShowFullTokenFormat;
    private Obnevio.UI.EvsaTroLabel uxModifyTokenFormat;
    private Obnevio.UI.EvsaTroLabel uxChangeTokenType;
    private System.Windows.Forms.CheckBox uxShowTokenType;
  }
}
