namespace Obnevio.QuickFields.Processes.Proxies
{
  partial class MoveControl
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveControl));
      this.uxBrowse = new System.Windows.Forms.Button();
      this.uxMoveTo = new Obnevio.UI.TokenComboBoxControl();
      this.uxMoveToLabel = new System.Windows.Forms.Label();
      this.uxMoveToContainer = new Obnevio.UI.ControlWithTokens();
      this.uxMoveToValidation = new Obnevio.UI.ValidationButton();
      this.uxMoveToContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxBrowse
      // 
      resources.ApplyResources(this.uxBrowse, "uxBrowse");
      this.uxBrowse.Name = "uxBrowse";
      this.uxBrowse.UseVisualStyleBackColor = true;
      this.uxBrowse.Click += new System.EventHandler(this.HandleMoveToPicker_Click);
      // 
      // uxMoveTo
      // 
      resources.ApplyResources(this.uxMoveTo, "uxMoveTo");
      this.uxMoveTo.CacheTokens = false;
      this.uxMoveTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.uxMoveTo.IsDataLoaded = false;
      this.uxMoveTo.Name = "uxMoveTo";
      this.uxMoveTo.ReadOnly = false;
      this.uxMoveTo.RightToLeftLayout = false;
      this.uxMoveTo.SelectedIndex = -1;
      this.uxMoveTo.SelectedItem = null;
      this.uxMoveTo.SelectionLength = 0;
      this.uxMoveTo.SelectionStart = 0;
      this.uxMoveTo.ShouldDelayLoad = true;
      this.uxMoveTo.SupportsGoToDefinition = false;
      this.uxMoveTo.SupportsTokenEditor = true;
      this.uxMoveTo.Value = "";
      this.uxMoveTo.ResolveTokens += new System.EventHandler<Obnevio.UI.TokenTextBox.ResolveTokensEventArgs>(this.HandleMoveToWhere_ResolveTokens);
      // 
      // uxMoveToLabel
      // 
      resources.ApplyResources(this.uxMoveToLabel, "uxMoveToLabel");
      this.uxMoveToLabel.Name = "uxMoveToLabel";
      // 
      // uxMoveToContainer
      // 
      resources.ApplyResources(this.uxMoveToContainer, "uxMoveToContainer");
      this.uxMoveToContainer.AutoSizeHeight = true;
      this.uxMoveToContainer.BackColor = System.Drawing.Color.Transparent;
      this.uxMoveToContainer.Controls.Add(this.uxMoveTo);
      this.uxMoveToContainer.InputControl = this.uxMoveTo;
      this.uxMoveToContainer.IsValidationWarning = false;
      this.uxMoveToContainer.Name = "uxMoveToContainer";
      this.uxMoveToContainer.RightToLeftLayout = false;
      this.uxMoveToContainer.ShowSpecialTokensAtTop = true;
      this.uxMoveToContainer.ShowTokenDialogItem = true;
      this.uxMoveToContainer.ValidationError = " ";
      // 
      // uxMoveToValidation
      // 
      resources.ApplyResources(this.uxMoveToValidation, "uxMoveToValidation");
      this.uxMoveToValidation.DisabledAlpha = ((byte)(200));
      this.uxMoveToValidation.Name = "uxMoveToValidation";
      this.uxMoveToValidation.RightToLeftLayout = false;
      // 
      // MoveControl
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.uxMoveToLabel);
      this.Controls.Add(this.uxMoveToValidation);
      this.Controls.Add(this.uxMoveToContainer);
      this.Controls.Add(this.uxBrowse);
      this.Name = "MoveControl";
      this.Controls.SetChildIndex(this.uxBrowse, 0);
      this.Controls.SetChildIndex(this.uxMoveToContainer, 0);
      this.Controls.SetChildIndex(this.uxMoveToValidation, 0);
      this.Controls.SetChildIndex(this.uxMoveToLabel, 0);
      this.uxMoveToContainer.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private Obnevio.UI.TokenComboBoxControl uxMoveTo;
    private System.Windows.Forms.Button uxBrowse;
    private System.Windows.Forms.Label uxMoveToLabel;
    private Obnevio.UI.ControlWithTokens uxMoveToContainer;
    private Obnevio.UI.ValidationButton uxMoveToValidation;
  }
}
