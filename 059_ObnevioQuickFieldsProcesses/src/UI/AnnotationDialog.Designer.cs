namespace Obnevio.QuickFields.Processes.UI
{
  partial class AnnotationDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationDialog));
      this.uxDescription = new Obnevio.UI.DragDropTextBox();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxCancel = new System.Windows.Forms.Button();
      this.tbValue = new Obnevio.UI.DragDropTextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.uxName = new Obnevio.UI.DragDropTextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.uxPatternOptions = new Obnevio.QuickFields.Processes.UI.PatternWithTestControl();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxDescription
      // 
      this.uxDescription.AllowDrop = true;
      resources.ApplyResources(this.uxDescription, "uxDescription");
      this.uxDescription.CaptionText = null;
      this.uxDescription.OnlyCopyDragDropFromOle = true;
      this.uxDescription.Name = "uxDescription";
      this.uxDescription.UseInternalContextMenu = true;
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new System.EventHandler(this.HandleShowHelp);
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
      // tbValue
      // 
      this.tbValue.AllowDrop = true;
      resources.ApplyResources(this.tbValue, "tbValue");
      this.tbValue.CaptionText = null;
      this.tbValue.OnlyCopyDragDropFromOle = true;
      this.tbValue.Name = "tbValue";
      this.tbValue.UseInternalContextMenu = true;
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // uxName
      // 
      this.uxName.AllowDrop = true;
      resources.ApplyResources(this.uxName, "uxName");
      this.uxName.CaptionText = null;
      this.uxName.OnlyCopyDragDropFromOle = true;
      this.uxName.Name = "uxName";
      this.uxName.UseInternalContextMenu = true;
      this.uxName.TextChanged += new System.EventHandler(this.ValueChanged);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.uxDescription);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // uxPatternOptions
      // 
      resources.ApplyResources(this.uxPatternOptions, "uxPatternOptions");
      this.uxPatternOptions.MatchCase = false;
      this.uxPatternOptions.MatchType = Obnevio.QuickFields.ComponentModel.PatternMatchingTokenType.OneMatch;
      this.uxPatternOptions.Name = "uxPatternOptions";
      this.uxPatternOptions.ReadOnly = false;
      this.uxPatternOptions.RegularExpression = "";
      this.uxPatternOptions.RightToLeftLayout = false;
      // 
      // AnnotationDialog
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.uxPatternOptions);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.uxName);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxCancel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AnnotationDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    private Obnevio.UI.DragDropTextBox uxDescription;
    private System.Windows.Forms.Button uxHelp;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxCancel;
    private Obnevio.UI.DragDropTextBox tbValue;
    private System.Windows.Forms.Label label5;
    private Obnevio.UI.DragDropTextBox uxName;
    private PatternWithTestControl uxPatternOptions;
    private System.Windows.Forms.GroupBox groupBox1;
  }
}
