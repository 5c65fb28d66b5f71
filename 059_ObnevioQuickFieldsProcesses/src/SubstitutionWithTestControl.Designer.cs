namespace Obnevio.QuickFields.Processes.UI
{
  partial class SubstitutionWithTestControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubstitutionWithTestControl));
      this.uxRegularExpressionHost = new Obnevio.UI.ControlWithRegularExpressions();
      this.uxRegularExpression = new Obnevio.UI.SelneDorBox();
      this.uxMatchCase = new System.Windows.Forms.CheckBox();
      this.uxTestBox = new Obnevio.UI.CollapsibleGroupBox();
      this.uxResultValue = new Obnevio.UI.SelneDorBox();
      this.label3 = new System.Windows.Forms.Label();
      this.uxTestValue = new Obnevio.UI.SelneDorBox();
      this.label5 = new System.Windows.Forms.Label();
      this.uxGroupBox = new System.Windows.Forms.GroupBox();
      this.uxInsertGroup = new System.Windows.Forms.Button();
      this.uxReplacementLabel = new System.Windows.Forms.Label();
      this.uxReplacement = new Obnevio.UI.DragDropTextBox();
      this.uxRegExpLabel = new System.Windows.Forms.Label();
      this.uxGroupsDropDown = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.uxRegularExpressionHost.SuspendLayout();
      this.uxTestBox.SuspendLayout();
      this.uxGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxRegularExpressionHost
      // 
      resources.ApplyResources(this.uxRegularExpressionHost, "uxRegularExpressionHost");
      this.uxRegularExpressionHost.BackColor = System.Drawing.Color.Transparent;
      this.uxRegularExpressionHost.Controls.Add(this.uxRegularExpression);
      this.uxRegularExpressionHost.EnableRegexButton = true;
      this.uxRegularExpressionHost.ForeColor = System.Drawing.SystemColors.ControlText;
      this.uxRegularExpressionHost.InputControl = this.uxRegularExpression;
      this.uxRegularExpressionHost.Name = "uxRegularExpressionHost";
      this.uxRegularExpressionHost.ReadOnly = false;
      this.uxRegularExpressionHost.RegexTestDisplaysAllGroups = false;
      this.uxRegularExpressionHost.RegexTestDisplaysAllMatches = false;
      this.uxRegularExpressionHost.RegexTestDisplaysMultiValued = false;
      this.uxRegularExpressionHost.RegexTestIsCaseSensitive = true;
      this.uxRegularExpressionHost.RightToLeftLayout = false;
      this.uxRegularExpressionHost.ShowMatchGroupsInTestResult = false;
      this.uxRegularExpressionHost.ShowRegexTest = false;
      this.uxRegularExpressionHost.TextBoxButtonSpacing = 6;
      this.uxRegularExpressionHost.UseDelimiters = false;
      // 
      // uxRegularExpression
      // 
      resources.ApplyResources(this.uxRegularExpression, "uxRegularExpression");
      this.uxRegularExpression.Name = "uxRegularExpression";
      this.uxRegularExpression.UseInternalContextMenu = true;
      this.uxRegularExpression.TextChanged += new System.EventHandler(this.HandleTestInformationChanged);
      // 
      // uxMatchCase
      // 
      resources.ApplyResources(this.uxMatchCase, "uxMatchCase");
      this.uxMatchCase.Name = "uxMatchCase";
      this.uxMatchCase.UseVisualStyleBackColor = true;
      this.uxMatchCase.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
      this.uxMatchCase.TextChanged += new System.EventHandler(this.HandleTestInformationChanged);
      // 
      // uxTestBox
      // 
      resources.ApplyResources(this.uxTestBox, "uxTestBox");
      this.uxTestBox.Collapsed = true;
      this.uxTestBox.Controls.Add(this.uxResultValue);
      this.uxTestBox.Controls.Add(this.label3);
      this.uxTestBox.Controls.Add(this.uxTestValue);
      this.uxTestBox.Controls.Add(this.label5);
      this.uxTestBox.ExpandedSize = new System.Drawing.Size(360, 162);
      this.uxTestBox.HasBorderWhileExpanded = true;
      this.uxTestBox.Name = "uxTestBox";
      this.uxTestBox.RightToLeftLayout = false;
      this.uxTestBox.SingleClickExpandsMode = true;
      this.uxTestBox.CollapsedChanged += new System.EventHandler(this.HandleCollapsedChanged);
      // 
      // uxResultValue
      // 
      resources.ApplyResources(this.uxResultValue, "uxResultValue");
      this.uxResultValue.Name = "uxResultValue";
      this.uxResultValue.ReadOnly = true;
      this.uxResultValue.UseInternalContextMenu = true;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // uxTestValue
      // 
      this.uxTestValue.AcceptsReturn = true;
      resources.ApplyResources(this.uxTestValue, "uxTestValue");
      this.uxTestValue.Name = "uxTestValue";
      this.uxTestValue.UseInternalContextMenu = true;
      this.uxTestValue.TextChanged += new System.EventHandler(this.HandleTestInformationChanged);
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // uxGroupBox
      // 
      this.uxGroupBox.Controls.Add(this.uxInsertGroup);
      this.uxGroupBox.Controls.Add(this.uxReplacementLabel);
      this.uxGroupBox.Controls.Add(this.uxReplacement);
      this.uxGroupBox.Controls.Add(this.uxRegExpLabel);
      this.uxGroupBox.Controls.Add(this.uxTestBox);
      this.uxGroupBox.Controls.Add(this.uxMatchCase);
      this.uxGroupBox.Controls.Add(this.uxRegularExpressionHost);
      resources.ApplyResources(this.uxGroupBox, "uxGroupBox");
      this.uxGroupBox.Name = "uxGroupBox";
      this.uxGroupBox.TabStop = false;
      // 
      // uxInsertGroup
      // 
      resources.ApplyResources(this.uxInsertGroup, "uxInsertGroup");
      this.uxInsertGroup.Name = "uxInsertGroup";
      this.uxInsertGroup.UseVisualStyleBackColor = true;
      this.uxInsertGroup.Click += new System.EventHandler(this.uxInsertGroup_Click);
      // 
      // uxReplacementLabel
      // 
      resources.ApplyResources(this.uxReplacementLabel, "uxReplacementLabel");
      this.uxReplacementLabel.Name = "uxReplacementLabel";
      // 
      // uxReplacement
      // 
      this.uxReplacement.AllowDrop = true;
      resources.ApplyResources(this.uxReplacement, "uxReplacement");
      this.uxReplacement.CaptionText = null;
      this.uxReplacement.Name = "uxReplacement";
      this.uxReplacement.UseInternalContextMenu = true;
      this.uxReplacement.TextChanged += new System.EventHandler(this.HandleValueChanged);
      // 
      // uxRegExpLabel
      // 
      resources.ApplyResources(this.uxRegExpLabel, "uxRegExpLabel");
      this.uxRegExpLabel.Name = "uxRegExpLabel";
      // 
      // uxGroupsDropDown
      // 
      this.uxGroupsDropDown.Name = "uxGroupsDropDown";
      this.uxGroupsDropDown.ShowImageMargin = false;
      resources.ApplyResources(this.uxGroupsDropDown, "uxGroupsDropDown");
      this.uxGroupsDropDown.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.uxGroupsDropDown_ItemClicked);
      // 
      // SubstitutionWithTestControl
      // 
      this.Controls.Add(this.uxGroupBox);
      this.Name = "SubstitutionWithTestControl";
      resources.ApplyResources(this, "$this");
      this.uxRegularExpressionHost.ResumeLayout(false);
      this.uxRegularExpressionHost.PerformLayout();
      this.uxTestBox.ResumeLayout(false);
      this.uxTestBox.PerformLayout();
      this.uxGroupBox.ResumeLayout(false);
      this.uxGroupBox.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private Obnevio.UI.ControlWithRegularExpressions uxRegularExpressionHost;
    private Obnevio.UI.SelneDorBox uxRegularExpression;
    private System.Windows.Forms.CheckBox uxMatchCase;
    private Obnevio.UI.CollapsibleGroupBox uxTestBox;
    private Obnevio.UI.SelneDorBox uxResultValue;
    private System.Windows.Forms.Label label3;
    private Obnevio.UI.SelneDorBox uxTestValue;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.GroupBox uxGroupBox;
    private System.Windows.Forms.Label uxRegExpLabel;
    private System.Windows.Forms.Button uxInsertGroup;
    private System.Windows.Forms.Label uxReplacementLabel;
    private Obnevio.UI.DragDropTextBox uxReplacement;
    private System.Windows.Forms.ContextMenuStrip uxGroupsDropDown;
  }
}
