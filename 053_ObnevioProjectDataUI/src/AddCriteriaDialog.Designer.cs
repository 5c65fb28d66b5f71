namespace Obnevio.Project.Data.UI
{
	partial class AddCriteriaDialog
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
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddCriteriaDialog));
			this.uxCriteriaValue = new Obnevio.UI.TokenTextBox();
			this.uxOK = new System.Windows.Forms.Button();
			this.uxCancel = new System.Windows.Forms.Button();
			this.uxHelp = new System.Windows.Forms.Button();
			this.uxColumns = new Obnevio.UI.ComboBoxEx();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.uxValueTokens = new Obnevio.UI.ControlWithTokens();
			this.uxInstructionText = new System.Windows.Forms.Label();
			this.uxFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
			this.uxValueTokens.SuspendLayout();
			this.uxFlowPanelWithLabels.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxCriteriaValue
			// 
			this.uxCriteriaValue.AllowDrop = true;
			resources.ApplyResources(this.uxCriteriaValue, "uxCriteriaValue");
			this.uxCriteriaValue.CaptionText = null;
			this.uxCriteriaValue.Name = "uxCriteriaValue";
			this.uxCriteriaValue.SupportsGoToDefinition = false;
			this.uxCriteriaValue.SupportsTokenEditor = true;
			this.uxCriteriaValue.UseInternalContextMenu = true;
			this.uxCriteriaValue.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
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
			// uxHelp
			// 
			resources.ApplyResources(this.uxHelp, "uxHelp");
			this.uxHelp.Name = "uxHelp";
			this.uxHelp.UseVisualStyleBackColor = true;
			this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
			// 
			// uxColumns
			// 
			resources.ApplyResources(this.uxColumns, "uxColumns");
			this.uxColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxColumns.FormattingEnabled = true;
			this.uxColumns.InstructionTextColor = System.Drawing.SystemColors.GrayText;
			this.uxColumns.IsDataLoaded = false;
			this.uxColumns.Name = "uxColumns";
			this.uxColumns.UserDelayLoadData = null;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// uxValueTokens
			// 
			resources.ApplyResources(this.uxValueTokens, "uxValueTokens");
			this.uxValueTokens.BackColor = System.Drawing.Color.Transparent;
			this.uxValueTokens.Controls.Add(this.uxCriteriaValue);
			this.uxValueTokens.InputControl = this.uxCriteriaValue;
			this.uxValueTokens.Name = "uxValueTokens";
			this.uxValueTokens.RightToLeftLayout = false;
			this.uxValueTokens.ShowTokenDialogItem = true;
			this.uxValueTokens.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.HandleGetTokens);
			this.uxValueTokens.ShowTokenDialog += new System.ComponentModel.HandledEventHandler(this.HandleShowTokenDialog);
			// 
			// uxInstructionText
			// 
			resources.ApplyResources(this.uxInstructionText, "uxInstructionText");
			this.uxInstructionText.AutoEllipsis = true;
			this.uxInstructionText.Name = "uxInstructionText";
			// 
			// uxFlowPanelWithLabels
			// 
			resources.ApplyResources(this.uxFlowPanelWithLabels, "uxFlowPanelWithLabels");
			this.uxFlowPanelWithLabels.Control1 = this.uxColumns;
			this.uxFlowPanelWithLabels.Control2 = this.uxValueTokens;
			this.uxFlowPanelWithLabels.Controls.Add(this.uxColumns);
			this.uxFlowPanelWithLabels.Controls.Add(this.uxValueTokens);
			this.uxFlowPanelWithLabels.Controls.Add(this.label1);
			this.uxFlowPanelWithLabels.Controls.Add(this.label2);
			this.uxFlowPanelWithLabels.Label1 = this.label1;
			this.uxFlowPanelWithLabels.Label2 = this.label2;
			this.uxFlowPanelWithLabels.Name = "uxFlowPanelWithLabels";
			// 
			// AddCriteriaDialog
			// 
			this.AcceptButton = this.uxOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.uxCancel;
			this.Controls.Add(this.uxInstructionText);
			this.Controls.Add(this.uxHelp);
			this.Controls.Add(this.uxOK);
			this.Controls.Add(this.uxCancel);
			this.Controls.Add(this.uxFlowPanelWithLabels);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddCriteriaDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.uxValueTokens.ResumeLayout(false);
			this.uxValueTokens.PerformLayout();
			this.uxFlowPanelWithLabels.ResumeLayout(false);
			this.uxFlowPanelWithLabels.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private Obnevio.UI.TokenTextBox uxCriteriaValue;
		private System.Windows.Forms.Button uxOK;
		private System.Windows.Forms.Button uxCancel;
		private System.Windows.Forms.Button uxHelp;
		private Obnevio.UI.ComboBoxEx uxColumns;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private Obnevio.UI.ControlWithTokens uxValueTokens;
		private System.Windows.Forms.Label uxInstructionText;
		private Obnevio.UI.FlowPanelWithLabels uxFlowPanelWithLabels;
	}
}
