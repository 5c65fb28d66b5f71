using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.UI;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.UI
{
	/// <summary>
	/// Dialog for editing a Token Verification item
	/// </summary>
	[Obnevio.ComponentModel.HelpTopic(Keyword = "Token Verification")]
	public class TokenVerificationInformationEditor : System.Windows.Forms.Form
	{
		#region Private Members
		private ITypeDescriptorContext context;
		private IServiceProvider provider;
		private IDesigner designer;
		private bool readOnly;
		#endregion // Private Members

		#region Components and Controls
		private System.ComponentModel.IContainer components;
		private TokenTextBox uxInputValue;
		private ControlWithTokens uxInputValueContainer;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private DragDropTextBox uxTokenName;
		private System.Windows.Forms.Button uxHelp;
		private System.Windows.Forms.Button uxOK;
		private System.Windows.Forms.Button uxCancel;
		private System.Windows.Forms.Label label2;
		private Obnevio.UI.ComboBoxEx uxTable;
		private Obnevio.UI.ComboBoxEx uxColumn;
		private System.Windows.Forms.Label label4;
		private ComboBoxEx uxDelimiter;
		private CheckBox uxMultiValueVerification;
		#endregion //Components and Controls

		#region Construction and Initialization
		/// <summary>
		/// Constructs editor without a type descriptor context or service provider
		/// </summary>
		public TokenVerificationInformationEditor()
			: this(null, null)
		{ }

		/// <summary>
		/// Constructs editor using type descriptor context.
		/// </summary>
		/// <param name="context">The object type descriptor context.</param>
		/// <param name="provider">The service provider.</param>
		public TokenVerificationInformationEditor(ITypeDescriptorContext context, IServiceProvider provider)
		{
			this.provider = provider;
			this.context = context;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Repaints the form after the token menu closes so nothing of the dropdown is left
			// drawn over the dialog.
			uxInputValueContainer.TokenMenuClosed += new ToolStripDropDownClosedEventHandler(uxInputValueContainer_TokenMenuClosed);

			uxInputValue.SupportsGoToDefinition = false;
			// Tokens are resolved through the designer on demand; caching keeps the list from
			// being requested on every resolve.
			uxInputValue.CacheTokens = true;
			uxInputValue.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(uxInputValue_ResolveTokens);

			DordaRio.RegisterControl(this);
		}

		#endregion Construction and Initialization

		#region Properties
		/// <summary>
		/// Gets or sets the selected table.
		/// </summary>
		public Table Table
		{
			get { return uxTable.SelectedItem as Table; }
			set
			{
				// Before the dropdown has loaded, the list holds only the item being shown, so the
				// current value can be displayed without querying the source. Once loaded,
				// selection must pick from the full list.
				if (uxTable.IsDataLoaded)
				{
					uxTable.SelectedItem = value;
				}
				else
				{
					if (value != null)
					{
						// The placeholder list is rebuilt with just this table, so index 0 is
						// always the given value.
						uxTable.Items.Clear();
						uxTable.Items.Add(value);
						uxTable.SelectedIndex = 0;
					}
					else
					{
						// A null table with unloaded data clears the selection but leaves any
						// placeholder item in the list.
						uxTable.SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected column.
		/// </summary>
		public Column Column
		{
			get { return uxColumn.SelectedItem as Column; }
			set
			{
				// Same delay-load rule as Table: show a single placeholder item until the real
				// column list has been loaded.
				if (uxColumn.IsDataLoaded)
				{
					uxColumn.SelectedItem = value;
				}
				else
				{
					if (value != null)
					{
						uxColumn.Items.Clear();
						uxColumn.Items.Add(value);
						uxColumn.SelectedIndex = 0;
					}
					else
					{
						uxColumn.SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the verification item
		/// </summary>
		public string ItemName
		{
			get { return uxTokenName.Text; }
			set { uxTokenName.Text = value; }
		}

		/// <summary>
		/// Gets or sets the input value of the verification item
		/// </summary>
		public string InputValue
		{
			get { return uxInputValue.Text; }
			set { uxInputValue.Text = value; }
		}

		/// <summary>
		/// Gets or sets the multi-value delimiter
		/// </summary>
		public Display<string> Delimiter
		{
			get
			{
				// An unchecked multi-value box means no delimiter, whatever the dropdown still
				// shows.
				if (uxMultiValueVerification.Checked)
				{
					return uxDelimiter.SelectedItem as Display<string>;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// A non-null delimiter turns multi-value verification on, and null turns it off,
				// so the checkbox and the value stay in step.
				uxMultiValueVerification.Checked = value != null;
				if (uxDelimiter.IsDataLoaded)
				{
					uxDelimiter.SelectedItem = value;
				}
				else
				{
					if (value != null)
					{
						// The placeholder is appended rather than replacing the list, so repeated
						// sets before loading can leave several items.
						uxDelimiter.SelectedIndex = uxDelimiter.Items.Add(value);
					}
					else
					{
						uxDelimiter.SelectedIndex = -1;
					}
				}
			}
		}

		/// <summary>
		/// Determines if the editor has a source configured
		/// </summary>
		public bool IsSourceConfigured
		{
			get { return Designer.IsAdapterSet; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				// Control states are updated only on a real change, so setting the same value
				// twice does nothing.
				if (readOnly != value)
				{
					readOnly = value;
					uxTokenName.ReadOnly = readOnly;
					uxTable.Enabled = !readOnly;
					// Column stays disabled until a table is chosen, matching the rule in
					// UpdateUI.
					uxColumn.Enabled = !readOnly && uxTable.SelectedItem != null;
					uxInputValueContainer.ReadOnly = readOnly;
					uxMultiValueVerification.Enabled = !readOnly;
					uxDelimiter.Enabled = uxMultiValueVerification.Checked && !readOnly;
				}
			}
		}

		/// <summary>
		/// Gets the designer
		/// </summary>
		protected virtual IDesigner Designer
		{
			get
			{
				// The designer is looked up once and cached: first the service provider, then the
				// context's services, then the context instance itself, and finally a
				// DefaultDesigner with no source, so this property never returns null.
				if (designer == null)
				{
					if (provider != null)
						designer = (IDesigner)provider.GetService(typeof(IDesigner));
					if (designer == null && context != null)
						designer = (IDesigner)context.GetService(typeof(IDesigner));
					if (designer == null && context != null)
						designer = context.Instance as IDesigner;
					if (designer == null)
						designer = new DefaultDesigner();
				}
				return designer;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Updates the UI.
		/// </summary>
		protected virtual void UpdateUI()
		{
			uxColumn.Enabled = uxTable.SelectedItem != null && !this.ReadOnly;
			// The instruction text tells the user to pick a table first whenever the column list
			// is disabled.
			uxColumn.InstructionText = uxColumn.Enabled ? Resources.TokenVerificationEditor_ChooseAColumn : Resources.TokenVerificationEditor_ChooseATable;

			uxDelimiter.Enabled = uxMultiValueVerification.Checked && !this.ReadOnly;

			// OK requires a column, an input value and a name; a column can only exist once a
			// table is chosen.
			uxOK.Enabled = uxTable != null
				&& uxColumn.SelectedItem != null
				&& !string.IsNullOrEmpty(uxInputValue.Text)
				&& !string.IsNullOrEmpty(uxTokenName.Text);
			// With multi-value verification on, a delimiter must also be chosen before OK is
			// enabled.
			if (uxMultiValueVerification.Checked)
			{
				uxOK.Enabled &= uxDelimiter.SelectedItem != null;
			}
		}

		/// <summary>
		/// Called when the form loads.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			// UpdateUI runs before the tokens are set, so OK starts disabled for an empty item.
			UpdateUI();
			uxInputValueContainer.Tokens = Designer.RequestTokenList().AsReadOnly();
			base.OnLoad(e);
		}
		#endregion Methods

		#region Event Handlers

		/// <summary>
		/// Handles the Tables DelayLoadData event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Obnevio.UI.ComboBoxEx.DelayLoadEventArgs"/> instance containing the event data.</param>
		protected virtual void HandleTables_DelayLoadData(object sender, Obnevio.UI.ComboBoxEx.DelayLoadEventArgs e)
		{
			// Passing true asks the designer to refresh the table list each time the dropdown
			// loads.
			e.AddRange(Designer.RequestTableList(true).ToArray());
		}

		/// <summary>
		/// Handles the Column DelayLoadData event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Obnevio.UI.ComboBoxEx.DelayLoadEventArgs"/> instance containing the event data.</param>
		protected virtual void HandleColumn_DelayLoadData(object sender, Obnevio.UI.ComboBoxEx.DelayLoadEventArgs e)
		{
			Table selectedTable = uxTable.SelectedItem as Table;
			if (selectedTable != null)
			{
				// Columns are added only when the designer reports a change; when it returns false
				// the dropdown stays empty, as with the default designer.
				if (Designer.UpdateColumns(selectedTable))
					e.AddRange(selectedTable.Columns.ToArray());
			}
		}

		/// <summary>
		/// Handles the Delimiter DelayLoadData event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Obnevio.UI.ComboBoxEx.DelayLoadEventArgs"/> instance containing the event data.</param>
		protected virtual void HandleDelimiter_DelayLoadData(object sender, Obnevio.UI.ComboBoxEx.DelayLoadEventArgs e)
		{
			e.AddRange(Designer.Delimiters);
		}

		/// <summary>
		/// Handles the InputValue TextChanged event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleInputValue_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the Column control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the Table control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleTable_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changing the table drops the old column and marks the column list unloaded, so the
			// next dropdown loads columns for the new table.
			uxColumn.SelectedItem = null;
			uxColumn.Items.Clear();
			uxColumn.IsDataLoaded = false;
			UpdateUI();
		}

		/// <summary>
		/// Handles the MultiValueVerification CheckedChanged event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleMultiValueVerification_CheckedChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the Delimiter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleDelimiter_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Handles the TokenName TextChanged event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleTokenName_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void uxHelp_Click(object sender, EventArgs e)
		{
			DordaRio.ShowHelp(this);
		}

		private void uxInputValue_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
		{
			// Always asks the designer for a fresh token list; caching is left to the text box.
			e.Tokens = Designer.RequestTokenList();
		}

		private void uxInputValueContainer_TokenMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			this.Invalidate();
		}
		#endregion

		#region Default Implementation

		/// <summary>
		/// Default designer.
		/// </summary>
		private class DefaultDesigner : IDesigner
		{
			/// <summary>
			/// Determines if the editor has a source configured
			/// </summary>
			public bool IsAdapterSet
			{
				get { return false; }
			}
			
			/// <summary>
			/// Returns a list of multi-value delimiters
			/// </summary>
			public object[] Delimiters
			{
				get { return new object[] { }; }
			}

			/// <summary>
			/// Requests the list of tables
			/// </summary>
			public TableCollection RequestTableList(bool refresh)
			{
				return TableCollection.Empty;
			}

			/// <summary>
			/// Updates the columns and returns if any changes occured.
			/// </summary>
			/// <param name="table">The table.</param>
			/// <returns></returns>
			public bool UpdateColumns(Table table)
			{
				return false;
			}

			/// <summary>
			/// Requests the token list.
			/// </summary>
			/// <returns></returns>
			public List<ControlWithTokens.TokenListMenuItem> RequestTokenList()
			{
				return new List<ControlWithTokens.TokenListMenuItem>();
			}
		}

		#endregion

		#region IDesigner Interface

		/// <summary>
		/// Interface between component and a designer
		/// </summary>
		public interface IDesigner
		{
			/// <summary>
			/// Determines if the editor has a source configured
			/// </summary>
			bool IsAdapterSet
			{
				get;
			}

			/// <summary>
			/// Returns a list of multi-value delimiters
			/// </summary>
			object[] Delimiters
			{
				get;
			}

			/// <summary>
			/// Requests the list of tables
			/// </summary>
			/// <param name="refresh">if set to <c>true</c> [refresh].</param>
			/// <returns></returns>
			TableCollection RequestTableList(bool refresh);

			/// <summary>
			/// Updates the columns and returns if any changes occured.
			/// </summary>
			/// <param name="table">The table.</param>
			/// <returns></returns>
			bool UpdateColumns(Table table);

			/// <summary>
			/// Requests the token list.
			/// </summary>
			/// <returns></returns>
			List<ControlWithTokens.TokenListMenuItem> RequestTokenList();
		}

		#endregion

        protected override void Dispose(bool disposing)
        {
			// Help registration is removed on every dispose path, including finalization, to
			// balance the call in the constructor.
			DordaRio.UnregisterControl(this);
			if (disposing && (components != null))
			{
				components.Dispose();
			}
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenVerificationInformationEditor));
			Obnevio.TokenResolver tokenResolver1 = new Obnevio.TokenResolver();
			this.uxInputValue = new Obnevio.UI.TokenTextBox();
			this.uxInputValueContainer = new Obnevio.UI.ControlWithTokens();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.uxTokenName = new Obnevio.UI.DragDropTextBox();
			this.uxHelp = new System.Windows.Forms.Button();
			this.uxOK = new System.Windows.Forms.Button();
			this.uxCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.uxTable = new Obnevio.UI.ComboBoxEx();
			this.uxColumn = new Obnevio.UI.ComboBoxEx();
			this.label4 = new System.Windows.Forms.Label();
			this.uxDelimiter = new Obnevio.UI.ComboBoxEx();
			this.uxMultiValueVerification = new System.Windows.Forms.CheckBox();
			this.uxInputValueContainer.SuspendLayout();
			this.SuspendLayout();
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
			tokenResolver1.ConvertStringNewLinesToSpaces = true;
			this.uxInputValue.TokenResolver = tokenResolver1;
			this.uxInputValue.UseInternalContextMenu = true;
			this.uxInputValue.WarningTokenColor = System.Drawing.Color.FromArgb(255, 100, 0);
			this.uxInputValue.TextChanged += new System.EventHandler(this.HandleInputValue_TextChanged);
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
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// uxTokenName
			// 
			this.uxTokenName.AllowDrop = true;
			resources.ApplyResources(this.uxTokenName, "uxTokenName");
			this.uxTokenName.CaptionText = null;
			this.uxTokenName.Name = "uxTokenName";
			this.uxTokenName.UseInternalContextMenu = true;
			this.uxTokenName.TextChanged += new System.EventHandler(this.HandleTokenName_TextChanged);
			// 
			// uxHelp
			// 
			resources.ApplyResources(this.uxHelp, "uxHelp");
			this.uxHelp.Name = "uxHelp";
			this.uxHelp.UseVisualStyleBackColor = true;
			this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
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
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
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
			this.uxTable.SelectedIndexChanged += new System.EventHandler(this.HandleTable_SelectedIndexChanged);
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
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// uxDelimiter
			// 
			resources.ApplyResources(this.uxDelimiter, "uxDelimiter");
			this.uxDelimiter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxDelimiter.FormattingEnabled = true;
			this.uxDelimiter.IsDataLoaded = false;
			this.uxDelimiter.Name = "uxDelimiter";
			this.uxDelimiter.ShouldDelayLoad = true;
			this.uxDelimiter.ShowMessageBoxOnDelayLoadError = true;
			this.uxDelimiter.UserDelayLoadData = null;
			this.uxDelimiter.SelectedIndexChanged += new System.EventHandler(this.HandleDelimiter_SelectedIndexChanged);
			this.uxDelimiter.DelayLoadData += new System.EventHandler<Obnevio.UI.ComboBoxEx.DelayLoadEventArgs>(this.HandleDelimiter_DelayLoadData);
			// 
			// uxMultiValueVerification
			// 
			resources.ApplyResources(this.uxMultiValueVerification, "uxMultiValueVerification");
			this.uxMultiValueVerification.Name = "uxMultiValueVerification";
			this.uxMultiValueVerification.UseVisualStyleBackColor = true;
			this.uxMultiValueVerification.CheckedChanged += new System.EventHandler(this.HandleMultiValueVerification_CheckedChanged);
			// 
			// TokenVerificationInformationEditor
			// 
			this.AcceptButton = this.uxOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.uxCancel;
			this.Controls.Add(this.uxHelp);
			this.Controls.Add(this.uxOK);
			this.Controls.Add(this.uxCancel);
			this.Controls.Add(this.uxMultiValueVerification);
			this.Controls.Add(this.uxDelimiter);
			this.Controls.Add(this.uxColumn);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.uxTable);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.uxInputValueContainer);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.uxTokenName);
			this.DoubleBuffered = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TokenVerificationInformationEditor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.uxInputValueContainer.ResumeLayout(false);
			this.uxInputValueContainer.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
