namespace Obnevio.QuickFields.Processes.Revision.UI
{
	partial class VerificationCriteriaControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerificationCriteriaControl));
			Obnevio.TokenResolver tokenResolver12 = new Obnevio.TokenResolver();
			this.label1 = new System.Windows.Forms.Label();
			this.uxTable = new Obnevio.UI.ComboBoxEx();
			this.uxColumn = new Obnevio.UI.ComboBoxEx();
			this.label2 = new System.Windows.Forms.Label();
			this.uxInputValueContainer = new Obnevio.UI.ControlWithTokens();
			this.uxInputValue = new Obnevio.UI.TokenTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.uxInputValueContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// uxTable
			// 
			resources.ApplyResources(this.uxTable, "uxTable");
			this.uxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxTable.FormattingEnabled = true;
			this.uxTable.IsDataLoaded = false;
			this.uxTable.Name = "uxTable";
			this.uxTable.ShouldDelayLoad = true;
			this.uxTable.ShowMessageBoxOnDelayLoadError = true;
			this.uxTable.UserDelayLoadData = null;
			this.uxTable.SelectedIndexChanged += new System.EventHandler(this.HandleDatabase_SelectedIndexChanged);
			this.uxTable.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleTables_DelayLoadData);
			// 
			// uxColumn
			// 
			resources.ApplyResources(this.uxColumn, "uxColumn");
			this.uxColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxColumn.FormattingEnabled = true;
			this.uxColumn.IsDataLoaded = false;
			this.uxColumn.Name = "uxColumn";
			this.uxColumn.ShouldDelayLoad = true;
			this.uxColumn.ShowMessageBoxOnDelayLoadError = true;
			this.uxColumn.UserDelayLoadData = null;
			this.uxColumn.SelectedIndexChanged += new System.EventHandler(this.HandleColumn_SelectedIndexChanged);
			this.uxColumn.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleColumn_DelayLoadData);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// uxInputValueContainer
			// 
			resources.ApplyResources(this.uxInputValueContainer, "uxInputValueContainer");
			this.uxInputValueContainer.BackColor = System.Drawing.Color.Transparent;
			this.uxInputValueContainer.Controls.Add(this.uxInputValue);
			this.uxInputValueContainer.InputControl = this.uxInputValue;
			this.uxInputValueContainer.Name = "uxInputValueContainer";
			this.uxInputValueContainer.ReadOnly = false;
			this.uxInputValueContainer.RightToLeftLayout = false;
			this.uxInputValueContainer.ShowTokenList = true;
			this.uxInputValueContainer.ShowTokenDialogItem = true;
			this.uxInputValueContainer.GetAvailableTokens += new System.EventHandler<Obnevio.RequestEventArgs<Obnevio.UI.ControlWithTokens.TokenListMenuItem[]>>(this.HandleInputValueContainer_GetTokens);
			// 
			// uxInputValue
			// 
			this.uxInputValue.AllowDrop = true;
			resources.ApplyResources(this.uxInputValue, "uxInputValue");
			this.uxInputValue.CaptionText = null;
			this.uxInputValue.DisableFeatures = false;
			this.uxInputValue.FieldValue = "";
			this.uxInputValue.Name = "uxInputValue";
			this.uxInputValue.SupportsTokenEditor = true;
			tokenResolver12.ConvertStringNewLinesToSpaces = true;
			this.uxInputValue.TokenResolver = tokenResolver12;
			this.uxInputValue.UseInternalContextMenu = true;
			this.uxInputValue.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// VerificationCriteriaControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.uxInputValueContainer);
			this.Controls.Add(this.uxColumn);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.uxTable);
			this.Controls.Add(this.label1);
			this.Name = "VerificationCriteriaControl";
			this.uxInputValueContainer.ResumeLayout(false);
			this.uxInputValueContainer.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private Obnevio.UI.ComboBoxEx uxTable;
		private Obnevio.UI.ComboBoxEx uxColumn;
		private System.Windows.Forms.Label label2;
		private Obnevio.UI.ControlWithTokens uxInputValueContainer;
		private Obnevio.UI.TokenTextBox uxInputValue;
		private System.Windows.Forms.Label label3;
	}
}
