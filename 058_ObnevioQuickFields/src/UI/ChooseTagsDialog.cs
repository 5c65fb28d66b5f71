/*
 * Shows a modal list of tags in a grid, with a check box on each row, and returns the checked tags
 * through the Tags property. The caller fills the grid with SetAllTags before the form is shown.
 * Each row's Tag holds its TagProperties, which Tags and the type-column sort read back. Clicks,
 * double-clicks, the space key and the toggle-all box all change the same check cells. The OK
 * button follows whether any row is checked, and the toggle-all box follows whether any visible
 * row is checked. The programmaticCheckToggle flag marks changes made by the code itself, so the
 * handlers ignore the events those changes raise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.UI
{
	[HelpTopic(Keyword = "SELDEVEX Retrieve Entries")]
	public class ChooseTagsDialog : Form
	{
		#region Private fields

		private Image infoTagImage;
		private Image secureTagImage;
		/// <summary>
		/// Keyed by tag name. SetAllTags uses Add, so a second tag with the same name throws
		/// ArgumentException.
		/// </summary>
		private Dictionary<string, TagProperties> allTags = new Dictionary<string, TagProperties>();
		/// <summary>
		/// Raised while the code sets check boxes itself, so uxToggleAll_CheckedChanged and
		/// uxTags_CellValueChanged skip the events that follow.
		/// </summary>
		private bool programmaticCheckToggle = false;
		/// <summary>
		/// Stays true until OnLoad, so cell changes made while SetAllTags fills the grid are not
		/// treated as user edits.
		/// </summary>
		private bool isLoading = true;

		#endregion

		#region Constructor

		public ChooseTagsDialog()
		{
			InitializeComponent();

			this.uxTags.BackgroundColor = SystemColors.Window;

			//Image size should match tag image in the Browse control
			using (Icon onlyInfoTagIcon = new Icon(Resources.InfoTag, new Size(16, 16)))
				infoTagImage = onlyInfoTagIcon.ToBitmap();
			using (Icon secureTagIcon = new Icon(Resources.SecureTag, new Size(16, 16)))
				secureTagImage = secureTagIcon.ToBitmap();

			DordaRio.RegisterControl(this);

			uxFilterByTag.Instructions = Resources.SearchByTag;
			uxFilterByTag.InstructionsColor = Color.DarkGray;

			DataGridViewAdvancedBorderStyle advancedStyle = new DataGridViewAdvancedBorderStyle();
			advancedStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
			uxColumnInclude.CellTemplate.AdjustCellBorderStyle(advancedStyle, advancedStyle, true, true, true, true);
		}

		#endregion

		#region Overriden methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			isLoading = false;
		}

		#endregion

		#region Public properties and methods

		/// <summary>
		/// Rebuilt on each read. It holds every row whose include cell is true, in current row
		/// order, including rows hidden by the filters.
		/// </summary>
		public List<TagProperties> Tags
		{
			get
			{
				List<TagProperties> result = new List<TagProperties>();
				foreach (DataGridViewRow row in uxTags.Rows)
				{
					if ((bool)row.Cells[uxColumnInclude.Index].Value)
					{
						TagProperties tag = row.Tag as TagProperties;
						result.Add(tag);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Each call appends rows, so calling it twice re-adds names and throws on the first
		/// repeat. A tag starts checked when its name equals one of selectedTags (ordinal ==). With
		/// no selected names, OK starts disabled and toggle-all unchecked.
		/// </summary>
		public void SetAllTags(IEnumerable<TagProperties> allTags, IEnumerable<string> selectedTags)
		{
			foreach (TagProperties tag in allTags)
			{
				this.allTags.Add(tag.Name, tag);
				var include = selectedTags.Any(x => x == tag.Name);

				// Secure tags get the secure image and every other TagType gets the info image.
				int rowIndex = uxTags.Rows.Add(new object[] { include, tag.TagType == TagType.Secure ? secureTagImage : infoTagImage, tag.Name });
				uxTags.Rows[rowIndex].Tag = tag;
			}

			uxOK.Enabled = !selectedTags.IsEmpty();
			SetToggleAll(!selectedTags.IsEmpty());
		}

		#endregion

		#region Event handling

		/// <summary>
		/// Handles only user edits of the include column. A check enables OK and ticks toggle-all
		/// at once. An uncheck needs the full scan in CheckUIState, because other rows may still be
		/// checked.
		/// </summary>
		private void uxTags_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (!isLoading && !programmaticCheckToggle && e.ColumnIndex == uxColumnInclude.Index)
			{
				if ((bool)uxTags[e.ColumnIndex, e.RowIndex].Value)
				{
					uxOK.Enabled = true;
					SetToggleAll(true);
				}
				else
				{
					CheckUIState();
				}
			}
		}

		/// <summary>
		/// The scan stops at the first checked visible row. A checked row hidden by a filter still
		/// enables OK but leaves toggle-all off. For example, if row A is checked but hidden and
		/// row B is visible but unchecked, OK is enabled and toggle-all is cleared.
		/// </summary>
		private void CheckUIState()
		{
			bool atLeastOneEntryChecked = false;
			bool atLeastOneVisibleEntryChecked = false;

			foreach (DataGridViewRow row in uxTags.Rows)
			{
				if ((bool)row.Cells[uxColumnInclude.Index].Value)
				{
					atLeastOneEntryChecked = true;
					if (row.Visible == true)
					{
						atLeastOneVisibleEntryChecked = true;
						break;
					}
				}
			}

			uxOK.Enabled = atLeastOneEntryChecked;
			SetToggleAll(atLeastOneVisibleEntryChecked);
		}

		/// <summary>
		/// Commits a check-box click at once, so CellValueChanged fires on the click instead of
		/// when the cell loses focus.
		/// </summary>
		private void uxTags_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (uxTags.IsCurrentCellDirty)
			{
				uxTags.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		private void uxFilterByTag_SearchTextChanged(object sender, EventArgs e)
		{
			RefreshFilters();
		}

		private void uxFilterSelected_CheckedChanged(object sender, EventArgs e)
		{
			RefreshFilters();
		}

		/// <summary>
		/// A row stays visible only if it passes both filters. It must be checked when "show
		/// selected" is on, and its name must contain the search text, compared case-insensitively
		/// in the current culture. For example, the search "inv" keeps "Invoice" and hides "Date".
		/// Column auto-sizing, layout and drawing are suspended around the loop and resumed
		/// afterwards.
		/// </summary>
		private void RefreshFilters()
		{
			bool showSelected = uxFilterSelected.Checked;
			string tagName = uxFilterByTag.Text;
			bool searchForTagName = !string.IsNullOrEmpty(tagName);

			DataGridViewAutoSizeColumnMode[] oldColumnAutoSizeModes;
			uxTags.SuspendColumnAutoSizing(out oldColumnAutoSizeModes);
			uxTags.SuspendLayout();
			WinAPI.SuspendDrawing(uxTags);

			bool atLeastOneVisibleTagChecked = false;
			foreach (DataGridViewRow row in uxTags.Rows)
			{
				var checkedState = (bool)row.Cells[uxColumnInclude.Index].Value;

				if (showSelected && !checkedState)
				{
					row.Visible = false;
					continue;
				}

				// Apply search
				var tag = (string)row.Cells[uxColumnName.Index].Value;
				if (searchForTagName && tag.IndexOf(tagName, StringComparison.CurrentCultureIgnoreCase) < 0)
				{
					row.Visible = false;
					continue;
				}

				row.Visible = true;
				if ((bool)row.Cells[uxColumnInclude.Index].Value == true)
					atLeastOneVisibleTagChecked = true;
			}

			// Toggle-all reflects only checked rows that remain visible after filtering.
			SetToggleAll(atLeastOneVisibleTagChecked);

			uxTags.ResumeColumnAutoSizing(oldColumnAutoSizeModes);
			uxTags.ResumeLayout();
			WinAPI.ResumeDrawing(uxTags);
		}

		private void uxHelp_Click(object sender, EventArgs e)
		{
			DordaRio.ShowHelp(this);
		}

		/// <summary>
		/// Raising the flag around the assignment makes uxToggleAll_CheckedChanged skip the event,
		/// so setting the box never rewrites row values.
		/// </summary>
		private void SetToggleAll(bool setToTrue)
		{
			programmaticCheckToggle = true;
			uxToggleAll.Checked = setToTrue;
			programmaticCheckToggle = false;
		}

		/// <summary>
		/// A user click sets the include cell of every visible, editable row to the box's state.
		/// Hidden rows keep their values but still count toward enabling OK. The flag is held for
		/// the loop so that CellValueChanged ignores each row change.
		/// </summary>
		private void uxToggleAll_CheckedChanged(object sender, EventArgs e)
		{
			if (!programmaticCheckToggle)
			{
				programmaticCheckToggle = true;

				bool checkState = uxToggleAll.Checked;
				bool anyChecked = false;
				foreach(DataGridViewRow row in uxTags.Rows)
				{
					if (row.Visible && !row.Cells[uxColumnInclude.Index].ReadOnly)
						row.Cells[uxColumnInclude.Index].Value = checkState;

					anyChecked |= (bool)row.Cells[uxColumnInclude.Index].Value;
				}
				uxOK.Enabled = anyChecked;

				programmaticCheckToggle = false;
			}
		}

		/// <summary>
		/// Space gives every selected, visible, editable row the inverse of the current row's check
		/// state. The write uses cell 0, where the include column sits. If the current row was
		/// unchecked, something is now checked, so OK is enabled directly; otherwise a rescan
		/// decides.
		/// </summary>
		private void uxTags_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Space)
			{
				var currentCell = uxTags.CurrentCell;

				if (currentCell != null && currentCell.ColumnIndex >= 0 && currentCell.RowIndex >= 0)
				{
					var checkBoxCell = uxTags.Rows[currentCell.RowIndex].Cells[uxColumnInclude.Index];
					if (checkBoxCell != null)
					{
						var originalCheckState = (bool)checkBoxCell.Value;
						foreach (DataGridViewRow row in uxTags.SelectedRows)
						{
							if (row.Visible && !row.Cells[uxColumnInclude.Index].ReadOnly)
								row.Cells[0].Value = !originalCheckState;
						}

						//check OK button if valid
						if (!originalCheckState)
						{
							uxOK.Enabled = true;
							this.SetToggleAll(true);
						}
						else
						{
							CheckUIState();
						}
					}
				}
			}
		}

		/// <summary>
		/// A header double-click has row index -1 and is ignored. The toggle then goes through
		/// CellValueChanged like a click.
		/// </summary>
		private void uxTags_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;

			DataGridViewRow row = uxTags.Rows[e.RowIndex];
			if (row.Visible && !row.Cells[uxColumnInclude.Index].ReadOnly)
				row.Cells[uxColumnInclude.Index].Value = !(bool)row.Cells[uxColumnInclude.Index].Value;
		}

		/// <summary>
		/// Only the type column, whose cells hold images, is sorted by code, using the TagType
		/// values read from the row tags. An index of -1 sorts first. Other columns use the grid's
		/// default comparison.
		/// </summary>
		private void uxTags_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			if (e.Column == uxColumnType)
			{
				if (e.RowIndex1 == -1)
				{
					e.SortResult = -1;
				}
				else if (e.RowIndex2 == -1)
				{
					e.SortResult = 1;
				}
				else
				{
					TagProperties x = (TagProperties)uxTags.Rows[e.RowIndex1].Tag;
					TagProperties y = (TagProperties)uxTags.Rows[e.RowIndex2].Tag;
					e.SortResult = x.TagType.CompareTo(y.TagType);
				}
				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// Undoes the registration made in the constructor, and runs whether or not disposing
			// is true.
			DordaRio.UnregisterControl(this);
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		private IContainer components = null;
		private Button uxOK;
		private Button uxCancel;
		private Button uxHelp;
		private CheckBox uxToggleAll;
		private DataGridViewEx uxTags;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private GroupBox groupBox1;
		private CheckBox uxFilterSelected;
		private SearchTextBox uxFilterByTag;
		private DataGridViewLfCheckBoxColumn uxColumnInclude;
		private DataGridViewImageColumn uxColumnType;
		private DataGridViewTextBoxColumn uxColumnName;

		/// <summary>
		/// Adds the include, type and name columns in that order, so the include column gets index
		/// 0, which uxTags_KeyUp writes to directly.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ChooseTagsDialog));
			DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			this.uxOK = new Button();
			this.uxCancel = new Button();
			this.uxHelp = new Button();
			this.uxToggleAll = new CheckBox();
			this.uxTags = new DataGridViewEx();
			this.uxColumnInclude = new DataGridViewLfCheckBoxColumn();
			this.uxColumnType = new DataGridViewImageColumn();
			this.uxColumnName = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			this.groupBox1 = new GroupBox();
			this.uxFilterSelected = new CheckBox();
			this.uxFilterByTag = new SearchTextBox();
			((ISupportInitialize)(this.uxTags)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxOK
			// 
			resources.ApplyResources(this.uxOK, "uxOK");
			this.uxOK.DialogResult = DialogResult.OK;
			this.uxOK.Name = "uxOK";
			this.uxOK.UseVisualStyleBackColor = true;
			// 
			// uxCancel
			// 
			resources.ApplyResources(this.uxCancel, "uxCancel");
			this.uxCancel.DialogResult = DialogResult.Cancel;
			this.uxCancel.Name = "uxCancel";
			this.uxCancel.UseVisualStyleBackColor = true;
			// 
			// uxHelp
			// 
			resources.ApplyResources(this.uxHelp, "uxHelp");
			this.uxHelp.Name = "uxHelp";
			this.uxHelp.UseVisualStyleBackColor = true;
			this.uxHelp.Click += new EventHandler(this.uxHelp_Click);
			// 
			// uxToggleAll
			// 
			resources.ApplyResources(this.uxToggleAll, "uxToggleAll");
			this.uxToggleAll.Name = "uxToggleAll";
			this.uxToggleAll.UseVisualStyleBackColor = true;
			this.uxToggleAll.CheckedChanged += new EventHandler(this.uxToggleAll_CheckedChanged);
			// 
			// uxTags
			// 
			this.uxTags.AllowUserToAddRows = false;
			this.uxTags.AllowUserToDeleteRows = false;
			this.uxTags.AllowUserToResizeRows = false;
			resources.ApplyResources(this.uxTags, "uxTags");
			this.uxTags.BorderStyle = BorderStyle.Fixed3D;
			this.uxTags.CellBorderStyle = DataGridViewCellBorderStyle.None;
			this.uxTags.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
			this.uxTags.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			headerCellStyle.BackColor = SystemColors.Control;
			headerCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			headerCellStyle.ForeColor = SystemColors.WindowText;
			headerCellStyle.SelectionBackColor = SystemColors.Highlight;
			headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
			headerCellStyle.WrapMode = DataGridViewTriState.True;
			this.uxTags.ColumnHeadersDefaultCellStyle = headerCellStyle;
			this.uxTags.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.uxTags.Columns.AddRange(new DataGridViewColumn[] {
				this.uxColumnInclude,
				this.uxColumnType,
				this.uxColumnName});
			this.uxTags.CustomSecondarySortColumn = null;
			this.uxTags.CustomSecondarySortDescending = true;
			this.uxTags.CustomSortColumn = null;
			this.uxTags.CustomSortDescending = true;
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			this.uxTags.DefaultCellStyle = defaultCellStyle;
			this.uxTags.DefaultCustomSortOrder = SortOrder.Descending;
			this.uxTags.EditMode = DataGridViewEditMode.EditOnEnter;
			this.uxTags.Name = "uxTags";
			this.uxTags.RowHeadersVisible = false;
			this.uxTags.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.uxTags.CellDoubleClick += new DataGridViewCellEventHandler(this.uxTags_CellDoubleClick);
			this.uxTags.CellValueChanged += new DataGridViewCellEventHandler(this.uxTags_CellValueChanged);
			this.uxTags.CurrentCellDirtyStateChanged += new EventHandler(this.uxTags_CurrentCellDirtyStateChanged);
			this.uxTags.SortCompare += new DataGridViewSortCompareEventHandler(this.uxTags_SortCompare);
			this.uxTags.KeyUp += new KeyEventHandler(this.uxTags_KeyUp);
			// 
			// uxColumnInclude
			// 
			this.uxColumnInclude.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.uxColumnInclude, "uxColumnInclude");
			this.uxColumnInclude.Name = "uxColumnInclude";
			this.uxColumnInclude.Resizable = DataGridViewTriState.False;
			this.uxColumnInclude.SortMode = DataGridViewColumnSortMode.Automatic;
			// 
			// uxColumnType
			// 
			this.uxColumnType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.uxColumnType, "uxColumnType");
			this.uxColumnType.Name = "uxColumnType";
			this.uxColumnType.ReadOnly = true;
			this.uxColumnType.Resizable = DataGridViewTriState.False;
			this.uxColumnType.SortMode = DataGridViewColumnSortMode.Automatic;
			// 
			// uxColumnName
			// 
			this.uxColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.uxColumnName.FillWeight = 400F;
			resources.ApplyResources(this.uxColumnName, "uxColumnName");
			this.uxColumnName.Name = "uxColumnName";
			this.uxColumnName.ReadOnly = true;
			this.uxColumnName.Resizable = DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.uxFilterSelected);
			this.groupBox1.Controls.Add(this.uxFilterByTag);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// uxFilterSelected
			// 
			resources.ApplyResources(this.uxFilterSelected, "uxFilterSelected");
			this.uxFilterSelected.Name = "uxFilterSelected";
			this.uxFilterSelected.UseVisualStyleBackColor = true;
			this.uxFilterSelected.CheckedChanged += new EventHandler(this.uxFilterSelected_CheckedChanged);
			// 
			// uxFilterByTag
			// 
			resources.ApplyResources(this.uxFilterByTag, "uxFilterByTag");
			this.uxFilterByTag.AutoCompleteMode = AutoCompleteMode.None;
			this.uxFilterByTag.AutoCompleteSource = AutoCompleteSource.None;
			this.uxFilterByTag.BackColor = SystemColors.Window;
			this.uxFilterByTag.InstructionsColor = Color.DarkGray;
			this.uxFilterByTag.Name = "uxFilterByTag";
			this.uxFilterByTag.RightToLeftLayout = false;
			this.uxFilterByTag.SearchTextChanged += new EventHandler(this.uxFilterByTag_SearchTextChanged);
			// 
			// ChooseTagsDialog
			// 
			this.AcceptButton = this.uxOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.uxCancel;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.uxTags);
			this.Controls.Add(this.uxToggleAll);
			this.Controls.Add(this.uxHelp);
			this.Controls.Add(this.uxOK);
			this.Controls.Add(this.uxCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseTagsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((ISupportInitialize)(this.uxTags)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
