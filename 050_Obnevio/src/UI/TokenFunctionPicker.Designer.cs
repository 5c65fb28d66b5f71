using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.Collections;

namespace Obnevio.UI
{
  public partial class TokenFunctionPicker : AbstractDialogForm
	{
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components is object)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Obnevio.UI.TokenFunctionPicker));
      this.uxCancel = new System.Windows.Forms.Button();
      this.uxOK = new System.Windows.Forms.Button();
      this.uxHelp = new System.Windows.Forms.Button();
      this.uxAvailableFunctions = new System.Windows.Forms.ListBox();
      this.uxUsedFunctions = new System.Windows.Forms.ListBox();
      this.uxInsert = new Obnevio.UI.FlatButton();
      this.uxMoveUp = new Obnevio.UI.FlatButton();
      this.uxMoveDown = new Obnevio.UI.FlatButton();
      this.uxLabelSelectFunction = new System.Windows.Forms.Label();
      this.uxFunctionDescription = new System.Windows.Forms.Label();
      this.uxContainer = new System.Windows.Forms.SplitContainer();
      this.uxButtonContainer = new System.Windows.Forms.Panel();
      this.uxRemove = new Obnevio.UI.FlatButton();
      this.uxParamFlowPanel = new Obnevio.UI.FlowPanel();
      this.uxArgumentTokenControl = new Obnevio.UI.ControlWithTokens();
      this.uxArgument = new Obnevio.UI.TokenTextBox();
      this.uxArgumentsLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
      this.uxContainer.Panel1.SuspendLayout();
      this.uxContainer.Panel2.SuspendLayout();
      this.uxContainer.SuspendLayout();
      this.uxButtonContainer.SuspendLayout();
      this.uxParamFlowPanel.SuspendLayout();
      this.uxArgumentTokenControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxCancel
      // 
      resources.ApplyResources(this.uxCancel, "uxCancel");
      this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // uxOK
      // 
      resources.ApplyResources(this.uxOK, "uxOK");
      this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.uxOK.Name = "uxOK";
      this.uxOK.UseVisualStyleBackColor = true;
      // 
      // uxHelp
      // 
      resources.ApplyResources(this.uxHelp, "uxHelp");
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      // 
      // uxAvailableFunctions
      // 
      resources.ApplyResources(this.uxAvailableFunctions, "uxAvailableFunctions");
      this.uxAvailableFunctions.FormattingEnabled = true;
      this.uxAvailableFunctions.Name = "uxAvailableFunctions";
      this.uxAvailableFunctions.Sorted = true;
      this.uxAvailableFunctions.Click += new System.EventHandler(this.uxAvailableFunctions_Click);
      this.uxAvailableFunctions.SelectedIndexChanged += new System.EventHandler(this.uxAvailableFunctions_SelectedIndexChanged);
      this.uxAvailableFunctions.DoubleClick += new System.EventHandler(this.uxAvailableFunctions_DoubleClick);
      this.uxAvailableFunctions.Resize += new System.EventHandler(this.uxAvailableFunctions_Resize);
      // 
      // uxUsedFunctions
      // 
      resources.ApplyResources(this.uxUsedFunctions, "uxUsedFunctions");
      this.uxUsedFunctions.FormattingEnabled = true;
      this.uxUsedFunctions.Name = "uxUsedFunctions";
      this.uxUsedFunctions.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.uxUsedFunctions.Click += new System.EventHandler(this.uxUsedFunctions_Click);
      this.uxUsedFunctions.SelectedIndexChanged += new System.EventHandler(this.uxUsedFunctions_SelectedIndexChanged);
      this.uxUsedFunctions.DoubleClick += new System.EventHandler(this.uxUsedFunctions_DoubleClick);
      // 
      // uxInsert
      // 
      this.uxInsert.BackColor = System.Drawing.Color.Gray;
      this.uxInsert.DisabledAlpha = ((byte)(200));
      resources.ApplyResources(this.uxInsert, "uxInsert");
      this.uxInsert.Name = "uxInsert";
      this.uxInsert.RightToLeftLayout = false;
      this.uxInsert.Click += new System.EventHandler(this.uxInsertButton_Click);
      // 
      // uxMoveUp
      // 
      resources.ApplyResources(this.uxMoveUp, "uxMoveUp");
      this.uxMoveUp.BackColor = System.Drawing.Color.Gray;
      this.uxMoveUp.DisabledAlpha = ((byte)(200));
      this.uxMoveUp.Name = "uxMoveUp";
      this.uxMoveUp.RightToLeftLayout = false;
      this.uxMoveUp.Click += new System.EventHandler(this.uxUpButton_Click);
      // 
      // uxMoveDown
      // 
      resources.ApplyResources(this.uxMoveDown, "uxMoveDown");
      this.uxMoveDown.BackColor = System.Drawing.Color.Gray;
      this.uxMoveDown.DisabledAlpha = ((byte)(200));
      this.uxMoveDown.Name = "uxMoveDown";
      this.uxMoveDown.RightToLeftLayout = false;
      this.uxMoveDown.Click += new System.EventHandler(this.uxDownButton_Click);
      // 
      // uxLabelSelectFunction
      // 
      resources.ApplyResources(this.uxLabelSelectFunction, "uxLabelSelectFunction");
      this.uxLabelSelectFunction.AutoEllipsis = true;
      this.uxLabelSelectFunction.Name = "uxLabelSelectFunction";
      // 
      // uxFunctionDescription
      // 
      resources.ApplyResources(this.uxFunctionDescription, "uxFunctionDescription");
      this.uxFunctionDescription.AutoEllipsis = true;
      this.uxFunctionDescription.Name = "uxFunctionDescription";
      // 
      // uxContainer
      // 
      resources.ApplyResources(this.uxContainer, "uxContainer");
      this.uxContainer.Name = "uxContainer";
      // 
      // uxContainer.Panel1
      // 
      this.uxContainer.Panel1.Controls.Add(this.uxAvailableFunctions);
      this.uxContainer.Panel1.Controls.Add(this.uxButtonContainer);
      // 
      // uxContainer.Panel2
      // 
      this.uxContainer.Panel2.Controls.Add(this.uxUsedFunctions);
      this.uxContainer.Panel2.Controls.Add(this.uxParamFlowPanel);
      this.uxContainer.Panel2.Controls.Add(this.uxMoveUp);
      this.uxContainer.Panel2.Controls.Add(this.uxMoveDown);
      // 
      // uxButtonContainer
      // 
      resources.ApplyResources(this.uxButtonContainer, "uxButtonContainer");
      this.uxButtonContainer.Controls.Add(this.uxRemove);
      this.uxButtonContainer.Controls.Add(this.uxInsert);
      this.uxButtonContainer.Name = "uxButtonContainer";
      // 
      // uxRemove
      // 
      this.uxRemove.BackColor = System.Drawing.Color.Gray;
      this.uxRemove.DisabledAlpha = ((byte)(200));
      resources.ApplyResources(this.uxRemove, "uxRemove");
      this.uxRemove.Name = "uxRemove";
      this.uxRemove.RightToLeftLayout = false;
      this.uxRemove.Click += new System.EventHandler(this.uxRemoveButton_Click);
      // 
      // uxParamFlowPanel
      // 
      resources.ApplyResources(this.uxParamFlowPanel, "uxParamFlowPanel");
      this.uxParamFlowPanel.ArrangeByTabOrder = true;
      this.uxParamFlowPanel.Controls.Add(this.uxArgumentTokenControl);
      this.uxParamFlowPanel.Controls.Add(this.uxArgumentsLabel);
      this.uxParamFlowPanel.Name = "uxParamFlowPanel";
      this.uxParamFlowPanel.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.GrowAndShrink;
      // 
      // uxArgumentTokenControl
      // 
      resources.ApplyResources(this.uxArgumentTokenControl, "uxArgumentTokenControl");
      this.uxArgumentTokenControl.ArrangeByTabOrder = true;
      this.uxArgumentTokenControl.BackColor = System.Drawing.Color.Transparent;
      this.uxArgumentTokenControl.Controls.Add(this.uxArgument);
      this.uxArgumentTokenControl.IsValidationWarning = false;
      this.uxArgumentTokenControl.Name = "uxArgumentTokenControl";
      this.uxArgumentTokenControl.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.GrowAndShrink;
      this.uxArgumentTokenControl.ValidationError = "";
      this.uxArgumentTokenControl.ValidationErrors = null;
      // 
      // uxArgument
      // 
      this.uxArgument.AllowDrop = true;
      resources.ApplyResources(this.uxArgument, "uxArgument");
      this.uxArgument.CaptionText = null;
      this.uxArgument.Name = "uxArgument";
      this.uxArgument.SupportsGoToDefinition = false;
      this.uxArgument.SupportsTokenEditor = true;
      this.uxArgument.UseInternalContextMenu = true;
      // 
      // uxArgumentsLabel
      // 
      resources.ApplyResources(this.uxArgumentsLabel, "uxArgumentsLabel");
      this.uxArgumentsLabel.Name = "uxArgumentsLabel";
      // 
      // TokenFunctionPicker
      // 
      this.AcceptButton = this.uxOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add(this.uxFunctionDescription);
      this.Controls.Add(this.uxLabelSelectFunction);
      this.Controls.Add(this.uxHelp);
      this.Controls.Add(this.uxOK);
      this.Controls.Add(this.uxCancel);
      this.Controls.Add(this.uxContainer);
      this.HelpButton = this.uxHelp;
      this.HelpTopic = "Token Functions";
      this.Name = "TokenFunctionPicker";
      this.uxContainer.Panel1.ResumeLayout(false);
      this.uxContainer.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
      this.uxContainer.ResumeLayout(false);
      this.uxButtonContainer.ResumeLayout(false);
      this.uxParamFlowPanel.ResumeLayout(false);
      this.uxParamFlowPanel.PerformLayout();
      this.uxArgumentTokenControl.ResumeLayout(false);
      this.uxArgumentTokenControl.PerformLayout();
      this.ResumeLayout(false);

    }
		private System.Windows.Forms.Button uxCancel;
		private System.Windows.Forms.Button uxOK;
		private System.Windows.Forms.Button uxHelp;
		private System.Windows.Forms.ListBox uxAvailableFunctions;
		private System.Windows.Forms.ListBox uxUsedFunctions;
		private FlatButton uxInsert;
		private FlatButton uxMoveUp;
		private FlatButton uxMoveDown;
		private System.Windows.Forms.Label uxLabelSelectFunction;
		private System.Windows.Forms.Label uxFunctionDescription;
		private System.Windows.Forms.SplitContainer uxContainer;
		private FlatButton uxRemove;
		private System.Windows.Forms.Panel uxButtonContainer;
		private FlowPanel uxParamFlowPanel;
		private Label uxArgumentsLabel;
		private TokenTextBox uxArgument;
		private ControlWithTokens uxArgumentTokenControl;
	}
}
