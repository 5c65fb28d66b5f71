using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
   partial class ConfigureOutputFieldForm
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
         this.components = new global::System.ComponentModel.Container();
         global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::Obnevio.QuickFields.Processes.Revision.UI.ConfigureOutputFieldForm));
         this.uxInstructions = new global::Obnevio.UI.AutoSizingLabel();
         this.uxValueTokens = new global::Obnevio.UI.ControlWithTokens();
         this.uxFieldValue = new global::Obnevio.UI.TokenTextBox();
         this.uxValueLabel = new global::System.Windows.Forms.Label();
         this.uxFieldLabel = new global::System.Windows.Forms.Label();
         this.uxFields = new global::Obnevio.UI.ComboBoxEx();
         this.uxHelp = new global::System.Windows.Forms.Button();
         this.uxOK = new global::System.Windows.Forms.Button();
         this.uxCancel = new global::System.Windows.Forms.Button();
         this.uxValueTokens.SuspendLayout();
         this.SuspendLayout();
         // 
         // uxInstructions
         // 
         resources.ApplyResources(this.uxInstructions, "uxInstructions");
         this.uxInstructions.AutoEllipsis = true;
         this.uxInstructions.Name = "uxInstructions";
         // 
         // uxValueTokens
         // 
         resources.ApplyResources(this.uxValueTokens, "uxValueTokens");
         this.uxValueTokens.BackColor = global::System.Drawing.Color.Transparent;
         this.uxValueTokens.Controls.Add(this.uxFieldValue);
         this.uxValueTokens.InputControl = this.uxFieldValue;
         this.uxValueTokens.Name = "uxValueTokens";
         this.uxValueTokens.ReadOnly = false;
         this.uxValueTokens.RightToLeftLayout = false;
         this.uxValueTokens.ShowTokenList = true;
         this.uxValueTokens.ShowTokenDialogItem = true;
         // 
         // uxFieldValue
         // 
         this.uxFieldValue.AllowDrop = true;
         resources.ApplyResources(this.uxFieldValue, "uxFieldValue");
         this.uxFieldValue.CaptionText = null;
         this.uxFieldValue.DisableFeatures = false;
         this.uxFieldValue.FieldValue = "";
         this.uxFieldValue.Name = "uxFieldValue";
         this.uxFieldValue.ShowTokenEditorText = null;
         this.uxFieldValue.SupportsTokenEditor = true;
         { Obnevio.TokenResolver tokenResolver1 = new Obnevio.TokenResolver();
         tokenResolver1.ConvertStringNewLinesToSpaces = true;
         this.uxFieldValue.TokenResolver = tokenResolver1; }
         this.uxFieldValue.UseInternalContextMenu = true;
         this.uxFieldValue.WarningTokenColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), 0);
         this.uxFieldValue.TextChanged += new global::System.EventHandler(this.HandleFieldValueChanged);
         // 
         // uxValueLabel
         // 
         resources.ApplyResources(this.uxValueLabel, "uxValueLabel");
         this.uxValueLabel.Name = "uxValueLabel";
         // 
         // uxFieldLabel
         // 
         resources.ApplyResources(this.uxFieldLabel, "uxFieldLabel");
         this.uxFieldLabel.Name = "uxFieldLabel";
         // 
         // uxFields
         // 
         resources.ApplyResources(this.uxFields, "uxFields");
         this.uxFields.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.uxFields.FormattingEnabled = true;
         this.uxFields.IsDataLoaded = false;
         this.uxFields.Name = "uxFields";
         this.uxFields.UserDelayLoadData = null;
         this.uxFields.SelectedIndexChanged += new global::System.EventHandler(this.HandleFieldSelected);
         // 
         // uxHelp
         // 
         resources.ApplyResources(this.uxHelp, "uxHelp");
         this.uxHelp.Name = "uxHelp";
         this.uxHelp.UseVisualStyleBackColor = true;
         this.uxHelp.Click += new global::System.EventHandler(this.HandleHelpClicked);
         // 
         // uxOK
         // 
         resources.ApplyResources(this.uxOK, "uxOK");
         this.uxOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
         this.uxOK.Name = "uxOK";
         this.uxOK.UseVisualStyleBackColor = true;
         // 
         // uxCancel
         // 
         resources.ApplyResources(this.uxCancel, "uxCancel");
         this.uxCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
         this.uxCancel.Name = "uxCancel";
         this.uxCancel.UseVisualStyleBackColor = true;
         // 
         // ConfigureOutputFieldForm
         // 
         this.AcceptButton = this.uxOK;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.uxCancel;
         this.Controls.Add(this.uxInstructions);
         this.Controls.Add(this.uxValueTokens);
         this.Controls.Add(this.uxValueLabel);
         this.Controls.Add(this.uxFieldLabel);
         this.Controls.Add(this.uxFields);
         this.Controls.Add(this.uxHelp);
         this.Controls.Add(this.uxOK);
         this.Controls.Add(this.uxCancel);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ConfigureOutputFieldForm";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.uxValueTokens.ResumeLayout(false);
         this.uxValueTokens.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private AutoSizingLabel uxInstructions;
      private ControlWithTokens uxValueTokens;
      private TokenTextBox uxFieldValue;
      private System.Windows.Forms.Label uxValueLabel;
      private System.Windows.Forms.Label uxFieldLabel;
      private ComboBoxEx uxFields;
      private System.Windows.Forms.Button uxHelp;
      private System.Windows.Forms.Button uxOK;
      private System.Windows.Forms.Button uxCancel;
   }
}
