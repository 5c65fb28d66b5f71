namespace Obnevio.QuickFields.Processes.Revision.UI
{
	partial class TriggerEditControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerEditControl));
			this.uxDocumentSent = new System.Windows.Forms.CheckBox();
			this.uxViewDocument = new System.Windows.Forms.CheckBox();
			this.uxWhenFieldChange = new System.Windows.Forms.CheckBox();
			this.uxKey = new System.Windows.Forms.CheckBox();
			this.uxKeyValue = new Obnevio.UI.KeyboardEditBox();
			this.uxTriggerFields = new System.Windows.Forms.CheckedListBox();
			this.uxWhenProcessed = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// uxDocumentSent
			// 
			resources.ApplyResources(this.uxDocumentSent, "uxDocumentSent");
			this.uxDocumentSent.Name = "uxDocumentSent";
			this.uxDocumentSent.UseVisualStyleBackColor = true;
			this.uxDocumentSent.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
			// 
			// uxViewDocument
			// 
			resources.ApplyResources(this.uxViewDocument, "uxViewDocument");
			this.uxViewDocument.Name = "uxViewDocument";
			this.uxViewDocument.UseVisualStyleBackColor = true;
			this.uxViewDocument.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
			// 
			// uxWhenFieldChange
			// 
			resources.ApplyResources(this.uxWhenFieldChange, "uxWhenFieldChange");
			this.uxWhenFieldChange.Name = "uxWhenFieldChange";
			this.uxWhenFieldChange.UseVisualStyleBackColor = true;
			this.uxWhenFieldChange.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
			// 
			// uxKey
			// 
			resources.ApplyResources(this.uxKey, "uxKey");
			this.uxKey.Name = "uxKey";
			this.uxKey.UseVisualStyleBackColor = true;
			this.uxKey.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
			// 
			// uxKeyValue
			// 
			resources.ApplyResources(this.uxKeyValue, "uxKeyValue");
			this.uxKeyValue.Key = System.Windows.Forms.Keys.None;
			this.uxKeyValue.Name = "uxKeyValue";
			this.uxKeyValue.ValidateKey = true;
			// 
			// uxTriggerFields
			// 
			resources.ApplyResources(this.uxTriggerFields, "uxTriggerFields");
			this.uxTriggerFields.BackColor = System.Drawing.SystemColors.Control;
			this.uxTriggerFields.CheckOnClick = true;
			this.uxTriggerFields.FormattingEnabled = true;
			this.uxTriggerFields.Name = "uxTriggerFields";
			this.uxTriggerFields.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.uxTriggerFields_ItemCheck);
			// 
			// uxWhenProcessed
			// 
			resources.ApplyResources(this.uxWhenProcessed, "uxWhenProcessed");
			this.uxWhenProcessed.Name = "uxWhenProcessed";
			this.uxWhenProcessed.UseVisualStyleBackColor = true;
			this.uxWhenProcessed.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
			// 
			// TriggerEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxWhenProcessed);
			this.Controls.Add(this.uxDocumentSent);
			this.Controls.Add(this.uxViewDocument);
			this.Controls.Add(this.uxWhenFieldChange);
			this.Controls.Add(this.uxKey);
			this.Controls.Add(this.uxKeyValue);
			this.Controls.Add(this.uxTriggerFields);
			this.Name = "TriggerEditControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox uxDocumentSent;
		private System.Windows.Forms.CheckBox uxViewDocument;
		private System.Windows.Forms.CheckBox uxWhenFieldChange;
		private System.Windows.Forms.CheckBox uxKey;
		private Obnevio.UI.KeyboardEditBox uxKeyValue;
		private System.Windows.Forms.CheckedListBox uxTriggerFields;
		private System.Windows.Forms.CheckBox uxWhenProcessed;

	}
}
