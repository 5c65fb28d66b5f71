using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project;

namespace Obnevio.UI
{
	[HelpTopic(Keyword = "Keyboard Shortcuts")]

	public class ShortcutKeyDialog : Form
	{
		/// <summary>
		/// Stores commands grouped by key category.
		/// </summary>
		Dictionary<string, SortedList<int, Command>> categorizedCommands = new Dictionary<string, SortedList<int, Command>>();

		/// <summary>
		/// Stores the command display names defined by the command metadata.
		/// </summary>
		Dictionary<Command, string> displayNames = new Dictionary<Command, string>();

		/// <summary>
		/// The key code which has been entered for the selected keyboard command.
		/// </summary>
		private Keys selectedKeyCode;

		/// <summary>
		/// Gets or sets a value indicating whether the dialog should ask before reverting to default settings.
		/// </summary>
		public bool ShowResetConfirmation
		{
			get
			{
				return showResetConfirmation;
			}
			set
			{
				showResetConfirmation = value;
			}
		}
		/// <summary>
		/// Stores a value indicating whether the dialog should ask before reverting to default settings.
		/// </summary>
		private bool showResetConfirmation = true;

		/// <summary>
		/// Gets or sets a value indicating whether the dialog should ask when the key a user enters is already assigned.
		/// </summary>
		public bool ShowConflictConfirmation
		{
			get
			{
				return showConflictConfirmation;
			}
			set
			{
				showConflictConfirmation = value;
			}
		}

		/// <summary>
		/// Stores a value indicating whether the dialog should ask when the key a user enters is already assigned.
		/// </summary>
		private bool showConflictConfirmation = true;

		/// <summary>
		/// Gets or sets the key code entered for the selected keyboard command.
		/// </summary>
		private Keys SelectedKeyCode
		{
			get 
			{ 
				return selectedKeyCode;
			}
			set 
			{
				selectedKeyCode = value;
				uxAssign.Enabled = (selectedKeyCode != Keys.None);
			}
		}

		/// <summary>
		/// The key category of items to which this dialog should assign key bindings.
		/// </summary>
		private string keyCategory = string.Empty;

		/// <summary>
		/// Initializes a new instance of the ShortcutKeyDialog class.
		/// </summary>
		public ShortcutKeyDialog()
		{
			this.InitializeComponent();
			this.uxNewKey.KeyTextChanged += new KeyEventHandler(this.NewKey_KeyTextChanged);
			this.SelectedKeyCode = Keys.None;
            DordaRio.RegisterControl(this);
		}

		/// <summary>
		/// Fills the Categories list after the form has been loaded.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.FillCategories();
		}
		private void FillCategories()
		{
			// First, we fill a dictionary containing the keyboard commands by category.
			CommandCollection commands = new CommandCollection();
			// Only commands carrying ShortcutKeyDialog.Metadata in this key category are
			// collected, and one command with several Metadata entries appears in several
			// categories.
			BaseProject.CommandManager.GetIdMap(keyCategory).GetCommandsWithMetadata(commands, typeof(ShortcutKeyDialog.Metadata));
			SortedList<int, string> sortedCategories = new SortedList<int, string>();
			foreach (Command command in commands)
			{
				foreach (Metadata metadata in command.Metadata.RetrieveMetadataValues<Metadata>())
				{
					//Create a new category if it doesn't exist
					if (!categorizedCommands.ContainsKey(metadata.Category))
					{
						categorizedCommands.Add(metadata.Category, new SortedList<int, Command>());
						// Categories with equal CategoryRank are shifted up to the next free slot,
						// so ranks 3, 3 and 3 become 3, 4 and 5 in order of discovery instead of
						// throwing on a duplicate key.
						int key = metadata.CategoryRank;
						while (sortedCategories.ContainsKey(key))
							key++;
						sortedCategories.Add(key, metadata.Category);
					}

					//Map from rank to command id in the given category
					int rank = metadata.Rank>0 ? metadata.Rank : command.SuggestedRank;
					//Guard for a quiet error
					while (categorizedCommands[metadata.Category].ContainsKey(rank))
						rank++;
					categorizedCommands[metadata.Category].Add(rank, command);
					// Empty or null display names are skipped, so GetDisplayName falls back to the
					// command's own text; a later Metadata entry overwrites an earlier one for the
					// same command.
					if (!string.IsNullOrEmpty(metadata.DisplayName))
						displayNames[command]=metadata.DisplayName;
				}
			}
			//Add the sorted list of categories to the combo box
			foreach (string category in sortedCategories.Values)
			{
				this.uxCategory.Items.Add(category);
			}
			// Selecting index 0 raises Category_SelectedIndexChanged, which fills the command
			// list; with no categories the lists stay empty.
			if (uxCategory.Items.Count > 0)
				this.uxCategory.SelectedIndex = 0;
			//Now that everything is filled, determine (and set) the state of the Reset button.
			this.UpdateResetButton();
		}

		/// <summary>
		/// Finds all the commands in each category and adds them 
		/// to the list of commands.
		/// </summary>
		private void FillCommands()
		{
			this.uxCommands.Items.Clear();
			// SelectedItem is null when nothing is chosen, and the list is then left empty.
			string category = this.uxCategory.SelectedItem as string;
			if (category != null && this.categorizedCommands.ContainsKey(category))
			{
				SortedList<int, Command> commandList = this.categorizedCommands[category];
				foreach (Command command in commandList.Values)
				{
					this.uxCommands.Items.Add(new Display<Command>(command, this.GetDisplayName(command)));
				}
			}
			// Setting the index raises Commands_SelectedIndexChanged, which loads that command's
			// assigned keys and description.
			if (this.uxCommands.Items.Count > 0)
				this.uxCommands.SelectedIndex = 0;
		}

		/// <summary>
		/// Called when a category is selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Category_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.FillCommands();
		}

		/// <summary>
		/// After a key is registered, this event allows us to format the key text
		/// and determine whether it is something that should cancel the edit.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NewKey_KeyTextChanged(object sender, KeyEventArgs e)
		{
			// Masks out modifier and mouse-button bits; only a combination with a real key left
			// over enables Assign, so Ctrl+Shift alone yields Keys.None.
			if ((e.KeyData & ~Keys.Shift & ~Keys.ShiftKey & ~Keys.Control & ~Keys.ControlKey &
				~Keys.Alt & ~Keys.RButton & ~Keys.LButton & ~Keys.MButton) != 0)
			{
				this.SelectedKeyCode = e.KeyData;
			}
			else
			{
				this.SelectedKeyCode = Keys.None;
			}
            // Marks the key as consumed so the edit box does not process it further.
            e.Handled = true;
        }

		/// <summary>
		/// Called when the Assign button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Assign_Click(object sender, EventArgs e)
		{
			if (this.uxCommands.SelectedItem != null)
			{
				CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(keyCategory);
				CommandManager.CommandIdMap idMap = BaseProject.CommandManager.GetIdMap(keyCategory);
				// Looks up which command, if any, already owns the entered key so the conflict can
				// be detected before assigning.
				string oldCommandID = keyMap[this.SelectedKeyCode];
				Command oldCommand = idMap[oldCommandID];
				IList<Keys> assignedKeys = keyMap.GetAssignedKeys(oldCommandID);
				// If the selected key code is already assigned, then we should give the
				// user an opportunity to cancel.
				if (oldCommand != null && assignedKeys.Contains(this.SelectedKeyCode))
				{
					if (this.ShowConflictConfirmation)
					{
						String msg = string.Format(Resource.ShortcutKeyConflict, GetDisplayName(oldCommand));
						using (MessagePromptDialog confirmation = new MessagePromptDialog(
							msg, 
							MessageBoxButtons.YesNo, 
							MessageBoxDefaultButton.Button1, 
							MessageBoxIcon.Exclamation))
						{
							DialogResult result = confirmation.ShowDialogRtl(this); 

							// Unticking "show again" turns off further conflict prompts for the
							// life of this dialog instance.
							if (!confirmation.ShowAgain)
								this.ShowConflictConfirmation = false;

							//If the user hasn't confirmed this?
							if (result == DialogResult.No)
								return;
						}
					}
					//Unassign conflicting key
					keyMap.UnassignKey(this.SelectedKeyCode);
				}

				//Finally assign new key
				Command command = ((Display<Command>)this.uxCommands.SelectedItem).Value;
				// Runs after any conflicting binding has been removed, so one key never ends up
				// mapped to two commands.
				keyMap.AssignKey(this.SelectedKeyCode, command, false);

				Display<Keys> item = new Display<Keys>(this.SelectedKeyCode, AcceleratorKey.FormatKey(this.SelectedKeyCode));

				// clear out the key box
				this.uxNewKey.Clear();
				// Resetting the key also disables Assign until a new key is entered.
				this.SelectedKeyCode = Keys.None;

				// Add returns the new item's index, which is selected at once so Remove becomes
				// enabled.
				this.uxAssignments.SelectedIndex = this.uxAssignments.Items.Add(item);
				//Finally, determine (and set) the state of the Reset button.
				this.UpdateResetButton();
			}
		}

		/// <summary>
		/// Called when the Remove button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Remove_Click(object sender, EventArgs e)
		{
			// Remove stays enabled only while an assignment is selected, so the selected item here
			// is expected to be non-null.
			if (this.uxAssignments.SelectedItem != null)
			{
				CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(keyCategory);
				Display<Keys> item = this.uxAssignments.SelectedItem as Display<Keys>;
				keyMap.UnassignKey(item.Value);
				this.uxAssignments.Items.Remove(this.uxAssignments.SelectedItem);

				// clear out the key box
				this.uxNewKey.Clear();
				//Finally, determine (and set) the state of the Reset button.
				this.UpdateResetButton();
			}
		}

		/// <summary>
		/// Called when the Reset button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Reset_Click(object sender, EventArgs e)
		{
			if (this.ShowResetConfirmation)
			{
				using (MessagePromptDialog confirmation = new MessagePromptDialog(Obnevio.Resource.ShortcutKeyResetConfirmation,
					MessageBoxButtons.YesNo,
					MessageBoxDefaultButton.Button1,
					MessageBoxIcon.Exclamation))
				{
					// Mirrors this dialog's reading direction so the prompt matches right-to-left
					// layouts.
					confirmation.RightToLeft = this.RightToLeft;
					confirmation.RightToLeftLayout = true;
					DialogResult result = confirmation.ShowDialogRtl(this);

					if (!confirmation.ShowAgain)
						this.ShowResetConfirmation = false;

					//If the user hasn't confirmed this?
					if (result == DialogResult.No)
						return;
				}
			}
			CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(keyCategory);
			// Restores defaults for every command in this key category, not just the selected one,
			// so the assignment list is rebuilt from the map afterwards.
			keyMap.ResetToDefault();
			this.uxAssignments.Items.Clear();
			if (this.uxCommands.SelectedItem != null)
			{
				Command command = ((Display<Command>)this.uxCommands.SelectedItem).Value;
				IList<Keys> assignedKeys = keyMap.GetAssignedKeys(command.ID);
				foreach (Keys key in assignedKeys)
				{
					string text = AcceleratorKey.FormatKey(key);
					this.uxAssignments.Items.Add(new Display<Keys>(key, text));
				}
				if (assignedKeys.Count > 0)
					this.uxAssignments.SelectedIndex = 0;
			}
			//Finally, determine (and set) the state of the Reset button.
			this.UpdateResetButton();
		}

		/// <summary>
		/// Called when the a new command is selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Commands_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the selection first raises Assignments_SelectedIndexChanged, which disables
			// Remove before the list is refilled.
			this.uxAssignments.SelectedItem = null;
			this.uxAssignments.Items.Clear();
			this.uxDescription.Text = string.Empty;
			if (this.uxCommands.SelectedItem != null)
			{
				Command command = ((Display<Command>)this.uxCommands.SelectedItem).Value;
				IList<Keys> assignedKeys = BaseProject.CommandManager.GetKeyMap(keyCategory).GetAssignedKeys(command.ID);
				foreach (Keys key in assignedKeys)
				{
					string text = AcceleratorKey.FormatKey(key);
					this.uxAssignments.Items.Add(new Display<Keys>(key, text));
				}
				if (assignedKeys.Count > 0)
					this.uxAssignments.SelectedIndex = 0;
				this.uxDescription.Text = command.Description;
			}
			// The typed key persists across command changes, so Assign stays enabled if a valid
			// key is still entered.
			this.uxAssign.Enabled = (this.SelectedKeyCode == Keys.None ? false : true);
		}

		/// <summary>
		/// Called when the a new key assignment is selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Assignments_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.uxRemove.Enabled = (this.uxAssignments.SelectedItem != null);
		}

		/// <summary>
		/// Displays help for the dialog.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Help_Click(object sender, EventArgs e)
		{
			DordaRio.ShowHelp(this);
		}

		/// <summary>
		/// Stores the category, rank, and display name for a command.
		/// </summary>
		public class Metadata
		{
			/// <summary>
			/// Gets the category in which the command belongs.
			/// </summary>
			public string Category
			{
				get
				{
					return this.category;
				}
			}
			private string category;

			/// <summary>
			/// Gets the value indicating how the commands within a category should be ranked, relative to other commands in the same category.
			/// </summary>
			public int Rank
			{
				get
				{
					return this.rank;
				}
			}
			private int rank;

			/// <summary>
			/// Gets the value indicating how the category which contains this command should be ranked, relative to other categories.
			/// </summary>
			public int CategoryRank
			{
				get
				{
					return this.categoryRank;
				}
			}
			private int categoryRank;

			/// <summary>
			/// Gets the command display text.
			/// </summary>
			public string DisplayName
			{
				get
				{
					return displayName;
				}
			}
			private string displayName;

			/// <summary>
			/// Initializes a new instance of ShortcutKeyDialog.Metadata.
			/// </summary>
			/// <param name="category"></param>
			/// <param name="rank"></param>
			/// <param name="categoryRank"></param>
			public Metadata(string category, int rank, int categoryRank)
			{
				// Strips "..." and "&" from the category, so "&File..." is listed as "File".
				this.category = System.Text.RegularExpressions.Regex.Replace(category, @"(\.\.\.)|(\&)", string.Empty);
				this.rank = rank;
				this.categoryRank = categoryRank;
			}

			/// <summary>
			/// Initializes a new instance of ShortcutKeyDialog.Metadata, with an explicit display name.
			/// </summary>
			/// <param name="category"></param>
			/// <param name="rank"></param>
			/// <param name="categoryRank"></param>
			/// <param name="displayName"></param>
			public Metadata(string category, int rank, int categoryRank, string displayName)
			{
				this.category=System.Text.RegularExpressions.Regex.Replace(category, @"(\.\.\.)|(\&)", string.Empty);
				this.rank=rank;
				this.categoryRank=categoryRank;
				this.displayName=displayName;
			}

			/// <summary>
			/// Copies an existing Metadata instance, inheriting all fields, but overriding the rank.
			/// </summary>
			/// <param name="source"></param>
			/// <param name="rank"></param>
			public Metadata(Metadata source,int rank)
			{
				// The category is copied as already cleaned, so it is not passed through the regex
				// again.
				this.category = source.Category;
				this.rank = rank;
				this.categoryRank = source.CategoryRank;
				this.displayName=source.DisplayName;
			}

			/// <summary>
			/// Returns a string representation of a Metadata.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return string.Format("{0} [{1}]", this.Category, this.Rank);
			}
		}

		/// <summary>
		/// Enables the Reset button according to whether the key map has assigned keys.
		/// </summary>
		private void UpdateResetButton()
		{
			CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(keyCategory);
			// Reset is enabled only while the key map reports assigned keys.
			this.uxReset.Enabled = keyMap.HasAssignedKeys;
		}

		/// <summary>
		/// Gets the command display name from its metadata if available.
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		private string GetDisplayName(Command command)
		{
			if (displayNames.ContainsKey(command))
				return displayNames[command];
			// Prefers Text, falling back to DisplayName when Text is empty, and strips "..." and
			// "&" so "&Open..." shows as "Open".
			return System.Text.RegularExpressions.Regex.Replace(string.IsNullOrEmpty(command.Text)?command.DisplayName:command.Text, @"(\.\.\.)|(\&)", string.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            // Unregisters from help before the base dispose, matching the registration made in the
            // constructor.
            DordaRio.UnregisterControl(this);

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button uxReset;
		private System.Windows.Forms.Button uxClose;
		private System.Windows.Forms.Button uxRemove;
		private KeyboardEditBox uxNewKey;
		private System.Windows.Forms.Button uxAssign;
		private System.Windows.Forms.ListBox uxCommands;
		private System.Windows.Forms.ListBox uxAssignments;
		private System.Windows.Forms.ComboBox uxCategory;
		private System.Windows.Forms.Label uxCategoryLabel;
		private System.Windows.Forms.Label uxCommandsLabel;
		private System.Windows.Forms.Label uxNewKeyLabel;
		private System.Windows.Forms.Label uxDescription;
		private System.Windows.Forms.Button uxHelp;

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortcutKeyDialog));
			this.uxReset = new System.Windows.Forms.Button();
			this.uxClose = new System.Windows.Forms.Button();
			this.uxRemove = new System.Windows.Forms.Button();
			this.uxAssign = new System.Windows.Forms.Button();
			this.uxCommands = new System.Windows.Forms.ListBox();
			this.uxAssignments = new System.Windows.Forms.ListBox();
			this.uxCategory = new System.Windows.Forms.ComboBox();
			this.uxCategoryLabel = new System.Windows.Forms.Label();
			this.uxCommandsLabel = new System.Windows.Forms.Label();
			this.uxNewKeyLabel = new System.Windows.Forms.Label();
			this.uxDescription = new System.Windows.Forms.Label();
			this.uxHelp = new System.Windows.Forms.Button();
			this.uxNewKey = new KeyboardEditBox();
			this.SuspendLayout();
			// 
			// uxReset
			// 
			resources.ApplyResources(this.uxReset, "uxReset");
			this.uxReset.Name = "uxReset";
			this.uxReset.UseVisualStyleBackColor = true;
			this.uxReset.Click += new System.EventHandler(this.Reset_Click);
			// 
			// uxClose
			// 
			resources.ApplyResources(this.uxClose, "uxClose");
			this.uxClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.uxClose.Name = "uxClose";
			this.uxClose.UseVisualStyleBackColor = true;
			// 
			// uxRemove
			// 
			resources.ApplyResources(this.uxRemove, "uxRemove");
			this.uxRemove.Name = "uxRemove";
			this.uxRemove.UseVisualStyleBackColor = true;
			this.uxRemove.Click += new System.EventHandler(this.Remove_Click);
			// 
			// uxAssign
			// 
			resources.ApplyResources(this.uxAssign, "uxAssign");
			this.uxAssign.Name = "uxAssign";
			this.uxAssign.UseVisualStyleBackColor = true;
			this.uxAssign.Click += new System.EventHandler(this.Assign_Click);
			// 
			// uxCommands
			// 
			resources.ApplyResources(this.uxCommands, "uxCommands");
			this.uxCommands.FormattingEnabled = true;
			this.uxCommands.Name = "uxCommands";
			this.uxCommands.SelectedIndexChanged += new System.EventHandler(this.Commands_SelectedIndexChanged);
			// 
			// uxAssignments
			// 
			resources.ApplyResources(this.uxAssignments, "uxAssignments");
			this.uxAssignments.Name = "uxAssignments";
			this.uxAssignments.SelectedIndexChanged += new System.EventHandler(this.Assignments_SelectedIndexChanged);
			// 
			// uxCategory
			// 
			resources.ApplyResources(this.uxCategory, "uxCategory");
			this.uxCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxCategory.FormattingEnabled = true;
			this.uxCategory.Name = "uxCategory";
			this.uxCategory.SelectedIndexChanged += new System.EventHandler(this.Category_SelectedIndexChanged);
			// 
			// uxCategoryLabel
			// 
			resources.ApplyResources(this.uxCategoryLabel, "uxCategoryLabel");
			this.uxCategoryLabel.Name = "uxCategoryLabel";
			// 
			// uxCommandsLabel
			// 
			resources.ApplyResources(this.uxCommandsLabel, "uxCommandsLabel");
			this.uxCommandsLabel.Name = "uxCommandsLabel";
			// 
			// uxNewKeyLabel
			// 
			resources.ApplyResources(this.uxNewKeyLabel, "uxNewKeyLabel");
			this.uxNewKeyLabel.Name = "uxNewKeyLabel";
			// 
			// uxDescription
			// 
			resources.ApplyResources(this.uxDescription, "uxDescription");
			this.uxDescription.AutoEllipsis = true;
			this.uxDescription.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.uxDescription.Name = "uxDescription";
			// 
			// uxHelp
			// 
			resources.ApplyResources(this.uxHelp, "uxHelp");
			this.uxHelp.Name = "uxHelp";
			this.uxHelp.UseVisualStyleBackColor = true;
			this.uxHelp.Click += new System.EventHandler(this.Help_Click);
			// 
			// uxNewKey
			// 
			resources.ApplyResources(this.uxNewKey, "uxNewKey");
			this.uxNewKey.Key = System.Windows.Forms.Keys.None;
			this.uxNewKey.Name = "uxNewKey";
			this.uxNewKey.ValidateKey = true;
			// 
			// ShortcutKeyDialog
			// 
			this.AcceptButton = this.uxClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.uxClose;
			this.Controls.Add(this.uxHelp);
			this.Controls.Add(this.uxDescription);
			this.Controls.Add(this.uxNewKeyLabel);
			this.Controls.Add(this.uxCommandsLabel);
			this.Controls.Add(this.uxCategoryLabel);
			this.Controls.Add(this.uxCategory);
			this.Controls.Add(this.uxAssignments);
			this.Controls.Add(this.uxCommands);
			this.Controls.Add(this.uxNewKey);
			this.Controls.Add(this.uxAssign);
			this.Controls.Add(this.uxRemove);
			this.Controls.Add(this.uxClose);
			this.Controls.Add(this.uxReset);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShortcutKeyDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
