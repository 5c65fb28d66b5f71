using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Project;

namespace Obnevio.Project.Data.UI
{
	/// <summary>
	/// Represents a dialog box that is used to add criteria.
	/// </summary>
	public partial class AddCriteriaDialog : Form
	{
		#region Private Fields

		/// <summary>
		/// Default token delimiters. They are read each time a token is inserted, so they may be
		/// changed after construction.
		/// </summary>
		private string tokenStartString = "%(";
		private string tokenEndString = ")";
		private ITypeDescriptorContext context;
		private IServiceProvider provider;
		private string helpTopic = "";
		private Criterion editedCriterion;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AddCriteriaDialog" /> class.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="tokenList">The tokens to show in the list.</param>
		/// <param name="allTokens">All tokens.</param>
		public AddCriteriaDialog(ITypeDescriptorContext context, IServiceProvider provider, ColumnCollection columns, List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
		{
			InitializeComponent();
			this.uxCriteriaValue.SupportsGoToDefinition = false;
			this.uxCriteriaValue.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.CriteriaValue_ResolveTokens);
			this.uxValueTokens.InputControl = this.uxCriteriaValue;
			this.context = context;
			this.provider = provider;

			this.SetColumns(columns);
			this.uxValueTokens.Tokens = tokenList.AsReadOnly();
			this.uxValueTokens.AllTokens = allTokens.AsReadOnly();

		}

		public AddCriteriaDialog(ITypeDescriptorContext context, IServiceProvider provider, Criterion criterion, List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
		{
			InitializeComponent();
			this.uxCriteriaValue.SupportsGoToDefinition = false;
			this.uxCriteriaValue.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.CriteriaValue_ResolveTokens);
			this.uxValueTokens.InputControl = this.uxCriteriaValue;

			this.context = context;
			this.provider = provider;

			// Edit mode lists only the criterion's own column and disables the list, so only the
			// value can change. SetColumns is not called, so OK stays enabled.
			this.uxColumns.Items.Add(criterion.Column);
			this.uxColumns.SelectedIndex = 0;
			this.uxColumns.Enabled = false;

			this.CriteriaValue = criterion.Value;
			this.editedCriterion = criterion;
			// The token button appears only when there is at least one token to offer.
			this.uxValueTokens.ShowTokenButton = tokenList != null && tokenList.Count > 0;
			this.uxValueTokens.Tokens = (tokenList ?? new List<ControlWithTokens.TokenListMenuItem>()).AsReadOnly();
			this.uxValueTokens.AllTokens = (allTokens ?? new List<ControlWithTokens.TokenListMenuItem>()).AsReadOnly();
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs when a token is selected from the token menu.
		/// </summary>
		public event EventHandler<TokenSelectedEventArgs> TokenSelected;

		/// <summary>
		/// Occurs before the token menu is displayed.
		/// </summary>
		public event EventHandler<ShowingTokenListEventArgs> BeforeShowTokenMenu;

		/// <summary>
		/// Occurs when the token dialog item is clicked from the token menu.
		/// </summary>
		public event EventHandler<HandledEventArgs> ShowTokenDialog;

		#endregion

		#region TokenEventArgs

		public class TokenSelectedEventArgs : Obnevio.CancelEventArgs<string>
		{
			public TokenSelectedEventArgs(string token) : base(token) { }
		}

		public class ShowingTokenListEventArgs : Obnevio.CancelEventArgs<List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>>
		{
			public ShowingTokenListEventArgs(List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> tokens) : base(tokens) { }
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Criterion after changes
		/// </summary>
		public Criterion EditedCriterion
		{
			get
			{
				// In add mode nothing is stored. Each read builds a new Criterion from the current
				// selection and text, so two reads give two distinct objects. SelectedColumn is
				// null when the list is empty.
				if (this.editedCriterion == null)
				{
					return new Criterion(this.SelectedColumn, this.CriteriaValue);
				}
				else
				{
					return this.editedCriterion;
				}

			}
		}

		/// <summary>
		/// Gets and sets the help topic associated with this control.
		/// </summary>
		public string HelpTopic
		{
			get { return this.helpTopic; }
			set { this.helpTopic = value; }
		}

		/// <summary>
		/// Gets and sets the selected column if any.
		/// </summary>
		public Column SelectedColumn
		{
			get { return this.uxColumns.SelectedItem as Column; }
			set { this.uxColumns.SelectedItem = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to have a token selector button next to the text box control.
		/// </summary>
		/// <value>
		/// <c>true</c> if the text box control has a token selector button next to it; otherwise, <c>false</c>.
		/// Default is <c>false</c>.
		/// </value>
		public bool ShowTokenButton
		{
			get { return this.uxValueTokens.ShowTokenButton; }
			set { this.uxValueTokens.ShowTokenButton = value; }
		}

		/// <summary>
		/// Gets and sets the starting string for this token type.
		/// </summary>
		public string TokenStartString
		{
			get { return this.tokenStartString; }
			set { this.tokenStartString = value; }
		}

		/// <summary>
		/// Gets and sets the ending string for this token type.
		/// </summary>
		public string TokenEndString
		{
			get { return this.tokenEndString; }
			set { this.tokenEndString = value; }
		}

		/// <summary>
		/// Gets and sets the field string.
		/// </summary>
		public string CriteriaValue
		{
			get { return this.uxCriteriaValue.Text; }
			set { this.uxCriteriaValue.Text = value; }
		}

		/// <summary>
		/// Gets and sets the instruction text displayed at the bottom section.
		/// </summary>
		public string InstructionText
		{
			get { return this.uxInstructionText.Text; }
			set { this.uxInstructionText.Text = value; }
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Set the columns available in the dialog box.
		/// </summary>
		/// <param name="columns">The collection of Column objects.</param>
		public void SetColumns(ColumnCollection columns)
		{
			if (columns != null)
			{
				List<Column> columnList = columns.GetFilteredList(false, true);

				// Items are appended, not replaced, so a second call lists the columns again after
				// the first set.
				this.uxColumns.Items.AddRange(columnList.ToArray());
				// An empty filtered list disables input and OK and shows a hint instead. A null
				// collection changes nothing, leaving the controls as the designer set them.
				if (this.uxColumns.Items.Count > 0)
				{
					this.uxColumns.SelectedIndex = 0;
					this.uxColumns.Enabled = true;
					this.uxCriteriaValue.Enabled = true;
					this.uxValueTokens.Enabled = true;
					this.uxOK.Enabled = true;
				}
				else
				{
					this.uxColumns.InstructionText = Resources.NoColumns;

					this.uxColumns.Enabled = false;
					this.uxCriteriaValue.Enabled = false;
					this.uxValueTokens.Enabled = false;
					this.uxOK.Enabled = false;
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Raises the OnFormClosing event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.editedCriterion != null && this.DialogResult == DialogResult.OK)
			{
				// Only an edited criterion is written back, and only when the dialog closes with
				// OK. Cancel or the close box leave it untouched. The column is never written
				// back, because in edit mode the list holds just the original column.
				this.editedCriterion.Value = this.CriteriaValue;
			}
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Raises the <see cref="BeforeShowTokenMenu" /> event.
		/// </summary>
		protected virtual ControlWithTokens.TokenListMenuItem[] OnBeforeShowTokenMenu()
		{
			List<ControlWithTokens.TokenListMenuItem> allowedTokens = new List<ControlWithTokens.TokenListMenuItem>();
			// The menu starts empty and handlers fill the list they are given. With no subscriber
			// the menu keeps the tokens the dialog was given, and Cancel throws away whatever
			// handlers added.
			if (this.BeforeShowTokenMenu != null)
			{
				ShowingTokenListEventArgs args = new ShowingTokenListEventArgs(allowedTokens);
				BeforeShowTokenMenu(this, args);
				if (args.Cancel)
				{
					allowedTokens = new List<ControlWithTokens.TokenListMenuItem>();
				}

			}
			else
			{
				allowedTokens.AddRange(this.uxValueTokens.Tokens);
			}
			return allowedTokens.ToArray();
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Occurs when tokens are requested.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The <see cref="Obnevio.RequestEventArgs{TokenListMenuItems}" /> object.</param>
		private void HandleGetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
		{
			e.Value = this.OnBeforeShowTokenMenu();
		}

		/// <summary>
		/// Called when a token is selected from the token menu.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleTokenSelected(object sender, Obnevio.EventArgs<ControlWithTokens.TokenListMenuItem> e)
		{
			object token = e.Value.Value;
			if (this.TokenSelected != null)
			{
				TokenSelectedEventArgs args = new TokenSelectedEventArgs(token.ToString());
				this.TokenSelected(this, args);
				// A cancelled selection skips both the insertion and the focus change.
				if (args.Cancel)
					return;
			}
			// The current TokenStartString and TokenEndString are passed as delimiters, so
			// changing those properties changes the text inserted for every later token.
			ControlWithTokens.InsertTokenIntoTextBox(this.uxCriteriaValue, token.ToString(), this.TokenStartString, this.TokenEndString);
			this.uxCriteriaValue.Focus();
		}

		/// <summary>
		/// Occurs when request the application to show the token dialog.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The <see cref="HandledEventArgs" /> object.</param>
		private void HandleShowTokenDialog(object sender, HandledEventArgs e)
		{
			// The sender passed on is the token control, not this dialog. Subscribers set Handled
			// on the same args.
			if (this.ShowTokenDialog != null)
			{
				// Fire the ShowTokenDialog event to trigger the token dialog in the application.
				this.ShowTokenDialog(sender, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="Form.HelpRequested" /> event.
		/// </summary>
		/// <param name="hevent">A <see cref="System.Windows.Forms.HelpEventArgs" /> that contains the data for this event.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// Set to True to prevent help from getting displayed twice ( 1. On F1, 2. On Button click )
			hevent.Handled = true;

			// Show help info
			ShowHelp(false);

			base.OnHelpRequested(hevent);
		}

		/// <summary>
		/// Called when help is requested.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void uxHelp_Click(object sender, EventArgs e)
		{
			ShowHelp(true);
		}

		/// <summary>
		/// Show help for this control.
		/// </summary>
		/// <param name="fromButton">Indicate if help was triggered from button.</param>
		private void ShowHelp(bool fromButton)
		{
			// The topic defaults to an empty string until HelpTopic is set. The source flag tells
			// F1 apart from the Help button.
			DordaRio.ShowHelp(this, HelpNavigator.Topic, this.helpTopic, true, (fromButton) ? HelpEventSource.HelpButton : HelpEventSource.F1, null);
		}

		/// <summary>
		/// Occurs when tokens are resolved.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="e">The <see cref="Obnevio.UI.TokenTextBox.ResolveTokensEventArgs" /> object.</param>
		private void CriteriaValue_ResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
		{
			// Tokens typed into the box are resolved against AllTokens, not the menu's subset, so
			// a token valid anywhere is recognised even if the menu never offers it.
			e.Tokens = this.uxValueTokens.AllTokens;
		}

		#endregion

	}
}
