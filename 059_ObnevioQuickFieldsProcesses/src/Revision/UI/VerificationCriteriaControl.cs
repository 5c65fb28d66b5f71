/*
 * Edits a TokenVerificationInformation: a table, a column of that table, and an input value that
 * may contain tokens. The table and column combos start with only the saved selection. They fetch
 * their full lists lazily through the IDesigner, which comes from the provider, the context's
 * services or the context object, with a fallback designer that offers nothing. Choosing a table
 * clears the column combo so that its columns are fetched again. UpdateUI enables each combo only
 * when what it depends on is in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
	public partial class VerificationCriteriaControl : Obnevio.UI.EditPanel.EditPanelControlBase
	{
		#region Fields

		private IDesigner designer = null;
		#endregion

		#region Initialization
		public VerificationCriteriaControl()
		{
			InitializeComponent();
			// Token caching is turned off; uxInputValue_ResolveTokens supplies tokens from the
			// designer when they are needed.
			this.uxInputValue.CacheTokens = false;
			this.uxInputValue.SupportsGoToDefinition = false;
			this.uxInputValue.ResolveTokens += new EventHandler<Obnevio.UI.TokenTextBox.ResolveTokensEventArgs>(uxInputValue_ResolveTokens);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Lookup order is provider service, context service, the context object itself, then
		/// DefaultDesigner, so the getter never returns null. The result stays cached until
		/// OnContextChanged clears it.
		/// </summary>
		protected virtual IDesigner Designer
		{
			get
			{
				if (this.designer == null)
				{
					if (this.Provider != null)
						this.designer = (IDesigner)this.Provider.GetService(typeof(IDesigner));

					if (designer == null && this.Context != null)
						this.designer = (IDesigner)Context.GetService(typeof(IDesigner));

					if (designer == null && this.Context != null)
						this.designer = Context.Instance as IDesigner;

					if (designer == null)
						this.designer = new DefaultDesigner();
				}

				return this.designer;
			}
		}

		protected virtual TokenVerificationInformation Criteria
		{
			get { return (TokenVerificationInformation)this.Value; }
		}
		#endregion

		#region Inherited
		public override void Load()
		{
			// We reload the data so the database, table and column comboboxes will
			// never be dirty.

			// Table
			this.uxTable.Items.Clear();
			// Resetting IsDataLoaded makes the next drop-down fetch the full list through
			// DelayLoadData, instead of showing only the saved item.
			this.uxTable.IsDataLoaded = false;

			if (this.Criteria.Table != null)
			{
				this.uxTable.Items.Add(this.Criteria.Table);
				// Selecting the table raises SelectedIndexChanged, whose handler clears the column
				// combo. The column must therefore be filled after the table, or the saved column
				// would be wiped.
				this.uxTable.SelectedIndex = 0;
			}

			// Column
			this.uxColumn.Items.Clear();
			this.uxColumn.IsDataLoaded = false;
			if (this.Criteria.Column != null)
			{
				this.uxColumn.Items.Add(this.Criteria.Column);
				this.uxColumn.SelectedIndex = 0;
			}

			this.uxInputValue.Text = this.Criteria.Value;
			this.UpdateUI();
		}

		public override void Save()
		{
			this.Criteria.Table = uxTable.SelectedItem as Table;
			this.Criteria.Column = uxColumn.SelectedItem as Column;
			this.Criteria.Value = this.uxInputValue.Text;
			// The delimiter is always stored as empty.
			this.Criteria.Delimiter = string.Empty;
		}

		public override void RefreshValue()
		{
			this.Load();
			base.RefreshValue();
		}

		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			this.Load();
			base.OnValueChanged(e);
		}

		protected override void OnContextChanged()
		{
			base.OnContextChanged();
			this.designer = null;
			// Resetting the token cache and reparsing make tokens already in the input value
			// resolve against the new context's designer.
			this.uxInputValue.ResetTokenCache();
			this.uxInputValue.ReparseTokens();
		}

		protected override void OnReadOnlyChanged()
		{
			base.OnReadOnlyChanged();

			this.uxInputValueContainer.Enabled = !ReadOnly;
			this.uxTable.Enabled = !ReadOnly;
			this.UpdateUI();
		}

		protected override void OnLoad(EventArgs e)
		{
			this.UpdateUI();
			base.OnLoad(e);
		}
		#endregion

		#region Private

		private void UpdateUI()
		{
			// Without an adapter, or while the panel is read-only, the table combo is
			// disabled.
			this.uxTable.Enabled = this.Designer.IsAdapterSet && !this.ReadOnly;
			// A column can be chosen only after a table is selected, and the instruction text
			// names whichever step is still missing.
			this.uxColumn.Enabled = this.uxTable.SelectedItem != null && !this.ReadOnly;
			this.uxColumn.InstructionText = uxColumn.Enabled ? Resources.TokenVerificationEditor_ChooseAColumn : Resources.TokenVerificationEditor_ChooseATable;
		}
		#endregion

		#region Event Handlers

		private void HandleTables_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
		{
			// Runs when the table combo needs its full list, and asks the designer to refresh its
			// tables.
			e.AddRange(this.Designer.RequestTableList(true).ToArray());
		}

		private void HandleColumn_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
		{
			Table selectedTable = this.uxTable.SelectedItem as Table;
			// Columns are added only when the designer reports it could update them;
			// DefaultDesigner always reports false, so the list stays empty.
			if (selectedTable != null && this.Designer.UpdateColumns(selectedTable))
				e.AddRange(selectedTable.Columns.ToArray());
		}

		private void HandleDelimiter_DelayLoadData(object sender, ComboBoxEx.DelayLoadEventArgs e)
		{
			e.AddRange(this.Designer.Delimiters);
		}

		private void HandleDatabase_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the column and marking it unloaded make the next drop-down fetch the
			// columns of the newly chosen table.
			this.uxColumn.SelectedItem = null;
			this.uxColumn.Items.Clear();
			this.uxColumn.IsDataLoaded = false;
			this.UpdateUI();
		}

		private void HandleColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateUI();
		}

		private void HandleUseDelimiter_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateUI();
		}

		private void HandleInputValueContainer_GetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
		{
			if (this.Designer != null)
			{
				// Fills the token menu of the input container from the same designer list that is
				// used for resolving tokens.
				List<ControlWithTokens.TokenListMenuItem> tokens = this.Designer.RequestTokenList();
				e.Value = tokens.ToArray();
			}
		}

		private void uxInputValue_ResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
		{
			if (this.Designer != null)
			{
				e.Tokens = this.Designer.RequestTokenList();
			}
		}
		#endregion

		#region IDesigner

		/// <summary>
		/// Supplies what this control cannot load on its own: whether an adapter is set, the table
		/// and column lists, the delimiters, and the tokens usable in the input value.
		/// </summary>
		public interface IDesigner
		{
			bool IsAdapterSet { get; }

			object[] Delimiters { get; }

			TableCollection RequestTableList(bool refresh);

			bool UpdateColumns(Table table);

			List<ControlWithTokens.TokenListMenuItem> RequestTokenList();
		}

		/// <summary>
		/// Fallback used when no designer is found. It reports no adapter and returns no tables,
		/// columns, delimiters or tokens, which keeps the table combo disabled.
		/// </summary>
		private class DefaultDesigner : IDesigner
		{
			#region IDesigner Members

			public bool IsAdapterSet
			{
				get { return false; }
			}

			public object[] Delimiters
			{
				get { return new object[0]; }
			}

			public Obnevio.Project.Data.TableCollection RequestTableList(bool refresh)
			{
				return Obnevio.Project.Data.TableCollection.Empty;
			}

			public bool UpdateColumns(Obnevio.Project.Data.Table table)
			{
				return false;
			}

			public List<ControlWithTokens.TokenListMenuItem> RequestTokenList()
			{
				return new List<ControlWithTokens.TokenListMenuItem>();
			}
			#endregion
		}
		#endregion
	}
}
