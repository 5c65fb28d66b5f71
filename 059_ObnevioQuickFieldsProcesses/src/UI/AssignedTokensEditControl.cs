/*
 * Shows a list of token instructions (CreateTokenInformation) as rows of a record list and edits
 * them through dialogs. LoadInternal turns Value into rows, storing each instruction in its row's
 * Tag. SaveInternal later rebuilds the list from those tags, in row order. OnEditRecord and the
 * modify button open CreateTokenDialog for new tokens or UpdateTokenDialog for existing ones, and
 * write the result back as the row title, values and tag. SetLayout keeps the modify button beside
 * the add button and is re-run on load, right-to-left changes and the record list's layout events.
 */
using Obnevio.Base;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.Processes.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using static Obnevio.UI.RecordList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.UI
{
	/// <summary>
	/// UI editor for configuration.
	/// </summary>
	public class AssignedTokensEditControl : Obnevio.UI.EditPanel.EditRecordControl
	{
		/// <summary>
		/// Positions in the context menu's item list that OnReadOnlyChanged enables or disables;
		/// they must match the positions passed to AddContextMenuItem in the constructor.
		/// </summary>
		const int IndexOfCreateMenuItem = 0;
		const int IndexOfModifyMenuItem = 1;

		/// <summary>
		/// Stays -1 until the constructor records where the convert item landed; OnReadOnlyChanged
		/// skips that item while the value is -1.
		/// </summary>
		int IndexOfConvertTokenMenuItem = -1;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AssignedTokensEditControl() : this(true)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="showModify"></param>
		public AssignedTokensEditControl(bool showModify)
		{
			InitializeComponent();
			this.RecordList.AddButtonAutoSize = false;
			this.RecordList.ShowAddNew = false;
			this.RecordList.AddContextMenuItem(Resources.CreateToken_NewButtonText, IndexOfCreateMenuItem, OnCreateNewToken, null);
			this.RecordList.AddContextMenuItem(Resources.CreateToken_ModifyButtonText, IndexOfModifyMenuItem, OnModifyExistingToken, null);
			// This entry has no text or handler and appears under the same condition as the
			// convert item that follows it.
			this.RecordList.AddContextMenuItem(null, -1, null, ShowConvertTokenAction);
			this.RecordList.AddContextMenuItem(Resources.CreateToken_ConvertToExistingToken, -1, OnConvertToExistingTokenInfo, ShowConvertTokenAction);
			// The convert item is the last one added, so Count - 1 is its index at this point; for
			// example, with four items in the strip it is 3.
			IndexOfConvertTokenMenuItem = this.RecordList.ContextMenuStrip.Items.Count - 1;
			this.RecordList.AllowReordering = true;
			this.RecordList.AddButtonText = Resources.CreateToken_NewButtonText;
			this.RecordList.DefaultTitle = string.Empty;
			// The default values line up with Subjects: column 0 is the action text and column 1
			// the value text, the same order GetValuesAsStrings returns.
			this.RecordList.DefaultValues = new object[]
			{
				Resources.CreateToken_CreatingNew,
				string.Empty,
			};
			this.RecordList.Subjects = new string[]
			{
				Resources.CreateToken_Action,
				Resources.CreateToken_TokenValue,
			};

			if (showModify)
			{
				// Places the button after the add button's right edge, leaving both margins; for
				// example, with the add button's right at 100 and margins of 3 and 3, Left becomes
				// 106.
				uxModifyExisting.Left = RecordList.AddButtonBounds.Right + RecordList.AddButtonMargin.Right + uxModifyExisting.Margin.Left;
				uxModifyExisting.Top = RecordList.AddButtonBounds.Top;
			}
			else
			{
				uxModifyExisting.Visible = false;
			}

			RecordList.AddButtonBoundsChanged += RecordList_AddButtonBoundsChanged;
			RecordList.LayoutUpdated += RecordList_LayoutUpdated;
		}

		/// <inheritdoc/>
		protected override Type ExpectedValueTypeInternal
		{
			get { return typeof(List<CreateTokenInformation>); }
		}

		/// <inheritdoc/>
		protected override void LoadInternal()
		{
			// PreventLoad is true while the rows are rebuilt, so a nested LoadInternal call in
			// that window returns at once.
			if (!this.PreventLoad)
			{
				this.PreventLoad = true;
				List<CreateTokenInformation> tokensToCreate = this.Value as List<CreateTokenInformation>;
				this.RecordList.ClearRecords(false);
				if (tokensToCreate != null)
				{
					List<Pair<string, object[]>> recordList = new List<Pair<string, object[]>>();
					foreach (CreateTokenInformation info in tokensToCreate)
					{
						string tokenName = info.TokenName;
						// A generated title is used only for the row display, and the
						// instruction's own TokenName is left blank.
						if (string.IsNullOrEmpty(tokenName))
						{
							// Name is blank - generate something.
							tokenName = GetUniqueTitle(Resources.CreateToken_TokenTitle);
						}
						object[] subrow = GetValuesAsStrings(info);
						recordList.Add(new Pair<string, object[]>(tokenName, subrow));
					}
					// Titles and value arrays are paired by index with the instruction objects,
					// which become the row tags.
					this.RecordList.AddRecordRange(recordList.ToArray(), tokensToCreate.ToArray());
				}

				this.PreventLoad = false;
			}
		}



		/// <inheritdoc/>
		protected override void SaveInternal()
		{
			// The list follows current row order, so reordering rows changes the saved order.
			List<CreateTokenInformation> tokensToCreate = new List<CreateTokenInformation>();
			foreach (Record record in this.RecordList.Records)
			{
				tokensToCreate.Add((CreateTokenInformation)record.Tag);
			}

			List<CreateTokenInformation> oldValue = this.Value as List<CreateTokenInformation>;
			// Value is replaced only when the content differs by CreateTokenInformation.Equals, so
			// an edit that changes nothing keeps the old list object.
			if (oldValue == null || !IsEqualTo(oldValue, tokensToCreate))
			{
				this.Value = tokensToCreate;
			}
		}

		#region Subroutine Events

		private void OnCreateNewToken(object sender, EventArgs e)
		{
			RecordList.AddNewRecord();
		}

		private void OnModifyExistingToken(object sender, EventArgs e)
		{
			uxModifyExisting.PerformClick();
		}

		private void OnConvertToExistingTokenInfo(object sender, EventArgs e)
		{
			// The menu item's Tag holds the row the menu was opened on.
			Record record = (Record)(((System.Windows.Forms.ToolStripMenuItem)sender).Tag);
			CreateTokenInformation info = (CreateTokenInformation)record.Tag;
			if (info.IsExistingToken)
			{
				return;
			}

			// Builds a new list in which only the chosen row's entry is replaced by a clone marked
			// as existing. The other entries are the same references, and the original instruction
			// is not changed.
			List<CreateTokenInformation> tokensToCreate = new List<CreateTokenInformation>();
			foreach (Record otherRecord in this.RecordList.Records)
			{
				if (record == otherRecord)
				{
					tokensToCreate.Add(MakeExistingTokenInfo(info));
				}
				else
				{
					tokensToCreate.Add((CreateTokenInformation)otherRecord.Tag);
				}
			}
			this.Value = tokensToCreate;
		}

		/// <summary>
		/// Hides the convert entries for an empty spot, an untagged row, or a token that already
		/// targets an existing token.
		/// </summary>
		private bool ShowConvertTokenAction(Record record)
		{
			if (record == null)
			{
				return false;
			}

			CreateTokenInformation info = (CreateTokenInformation)record.Tag;
			if (info == null)
			{
				return false;
			}

			return !info.IsExistingToken;
		}

		private CreateTokenInformation MakeExistingTokenInfo(CreateTokenInformation copy)
		{
			// Clone gives the copy its own TokenValue array, so the two objects do not share
			// values.
			CreateTokenInformation result = copy.Clone() as CreateTokenInformation;
			result.IsExistingToken = true;
			return result;
		}

		/// <summary>
		/// Compares by position, so the same instructions in a different order count as unequal.
		/// </summary>
		private bool IsEqualTo(List<CreateTokenInformation> x, List<CreateTokenInformation> y)
		{
			if (x.Count == y.Count)
			{
				for (int i = 0; i < x.Count; i++)
				{
					CreateTokenInformation xInfo = x[i];
					CreateTokenInformation yInfo = y[i];
					if (!xInfo.Equals(yInfo))
					{
						return false;
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}





		#endregion

		#region RTL Mirroring
		/// <summary>
		/// Called when RightToLeft property changes.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			SetLayout();
		}

		private void SetLayout()
		{
			if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
			{
				// In RTL mode, modify button is on right.
				uxModifyExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				// In right-to-left mode the button sits before the add button; for example, with
				// add Left 200, margins of 3 and 3, and width 80, Left becomes 114.
				uxModifyExisting.Left = RecordList.AddButtonBounds.Left - RecordList.AddButtonMargin.Left - uxModifyExisting.Margin.Left - uxModifyExisting.Width;
			}
			else
			{
				// In LTR mode, modify button is on left.
				uxModifyExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
				uxModifyExisting.Left = RecordList.AddButtonBounds.Right + RecordList.AddButtonMargin.Right + uxModifyExisting.Margin.Left;
			}
			uxModifyExisting.Top = RecordList.AddButtonBounds.Top;
		}

		/// <inheritdoc/>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetLayout();
		}
		#endregion

		#region Overrides

		/// <summary>
		/// OnReadOnlyChanged
		/// </summary>
		protected override void OnReadOnlyChanged()
		{
			base.OnReadOnlyChanged();
			uxModifyExisting.Enabled = !ReadOnly;
			// The create and modify items are disabled whenever the control is read-only.
			RecordList.ContextMenuStrip.Items[IndexOfCreateMenuItem].Enabled = !ReadOnly;
			RecordList.ContextMenuStrip.Items[IndexOfModifyMenuItem].Enabled = !ReadOnly;
			if (IndexOfConvertTokenMenuItem != -1)
			{
				RecordList.ContextMenuStrip.Items[IndexOfConvertTokenMenuItem].Enabled = !ReadOnly;
			}
		}

		#endregion

		#region Event Handlers

		private void uxModifyExisting_Click(object sender, EventArgs e)
		{
			try
			{
				// The current instructions are passed to the dialog alongside a null instruction,
				// and on OK the chosen result is appended as a new row.
				List<CreateTokenInformation> existingInfo = new List<CreateTokenInformation>();
				foreach (Record record in this.RecordList.Records)
				{
					existingInfo.Add((CreateTokenInformation)record.Tag);
				}
				using (UpdateTokenDialog dlg = new UpdateTokenDialog(null, existingInfo))
				{
					if (!dlg.HasNoTokens)
					{
						dlg.ReadOnly = ReadOnly;
						if (dlg.ShowDialogRtl(this) == DialogResult.OK)
						{
							CreateTokenInformation selectedInfo = dlg.TokenInformation;
							string tokenName = selectedInfo.TokenName;
							object[] subrow = GetValuesAsStrings(selectedInfo);
							this.RecordList.AddRecord(tokenName, subrow, selectedInfo);
						}
					}
					else
					{
						// A warning is shown instead of the dialog when the dialog reports there
						// are no tokens to choose from.
						RtlMessageBox.Show(this, Resources.NoTokensAvailable, Resources.TokenAssignerDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception error)
			{
				// Errors are shown to the user rather than passed to the caller.
				BaseProject.ShowErrorMessage(error, false);
			}
		}

		/// <inheritdoc/>
		public override void RefreshValue()
		{
			// Forces a reload even while loading is suppressed, then restores the earlier flag.
			bool prevPreventLoad = this.PreventLoad;
			this.PreventLoad = false;
			this.LoadInternal();
			this.PreventLoad = prevPreventLoad;
		}

		/// <inheritdoc/>
		protected override void OnEditRecord(EditRecordEventArgs e)
		{
			try
			{
				CreateTokenInformation normalizedInfo;
				// A new row starts from a fresh instruction named after the row title. Editing an
				// item works on a clone, so cancelling leaves the row's tag untouched.
				if (e.Action == EditRecordSourceAction.AddNewRecord)
				{
					normalizedInfo = new CreateTokenInformation();
					normalizedInfo.TokenName = e.Title;
				}
				else if (e.Action == EditRecordSourceAction.EditItem)
				{
					CreateTokenInformation info = (CreateTokenInformation)e.RecordTag;
					normalizedInfo = info.Clone() as CreateTokenInformation;
					// Only new-token instructions take the row title, because an existing token's
					// name is kept as it is.
					if (!info.IsExistingToken)
					{
						// If there is a name change before open, reset the info to the new name.
						normalizedInfo.TokenName = e.Title;
					}
				}
				else
				{
					// Any other action uses the row's tag object directly, without a copy.
					normalizedInfo = (CreateTokenInformation)e.RecordTag;
				}

				// The full current list is passed to the dialog.
				List<CreateTokenInformation> currentInfo = new List<CreateTokenInformation>();
				foreach (Record record in this.RecordList.Records)
				{
					currentInfo.Add((CreateTokenInformation)record.Tag);
				}
				if (normalizedInfo.IsExistingToken)
				{
					using (UpdateTokenDialog dlg = new UpdateTokenDialog(normalizedInfo, currentInfo))
					{
						dlg.Text = Resources.CreateToken_EditingItem;
						dlg.ReadOnly = this.ReadOnly;
						if (dlg.ShowDialogRtl(this) == DialogResult.OK)
						{
							CreateTokenInformation updatedInfo = dlg.TokenInformation;
							// An unchanged result when editing a record is cancelled, so the row
							// is not rewritten.
							if (e.Action == EditRecordSourceAction.EditRecord && updatedInfo.Equals(normalizedInfo))
							{
								e.Cancel = true;
							}
							else
							{
								e.NewValues = GetValuesAsStrings(updatedInfo);
								e.NewTitle = updatedInfo.TokenName;
								e.NewRecordTag = updatedInfo;
								e.Cancel = false;
							}
						}
						else
						{
							e.Cancel = true;
						}
					}
				}
				else
				{
					using (CreateTokenDialog dlg = new CreateTokenDialog(normalizedInfo, currentInfo))
					{
						dlg.Text = Resources.CreateToken_CreatingNew;
						dlg.ReadOnly = this.ReadOnly;
						if (dlg.ShowDialogRtl(this) == DialogResult.OK)
						{
							CreateTokenInformation createInfo = dlg.TokenInformation;
							e.NewValues = GetValuesAsStrings(createInfo);
							e.NewTitle = createInfo.TokenName;
							e.NewRecordTag = createInfo;
							e.Cancel = false;
						}
						else
						{
							e.Cancel = true;
						}
					}
				}
			}
			catch (Exception error)
			{
				BaseProject.ShowErrorMessage(error, false);
			}
		}

		/// <inheritdoc/>
		protected override bool AreValuesEqual(object oldValue, object newValue)
		{
			// Special logic for this - Compare by reference - if all objects in collections are sameref then they are considered identical.
			List<CreateTokenInformation> xInfo = oldValue as List<CreateTokenInformation>;
			List<CreateTokenInformation> yInfo = newValue as List<CreateTokenInformation>;
			if (xInfo == yInfo)
			{
				return true;
			}
			else if (xInfo == null || yInfo == null)
			{
				// One of them is null - the other is not.
				return false;
			}
			else if (xInfo.Count != yInfo.Count)
			{
				return false;
			}
			else
			{
				for (int i = 0; i < xInfo.Count; i++)
				{
					if (xInfo[i] != yInfo[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Builds the two column values for a row: the action text and a display form of the
		/// values.
		/// </summary>
		private object[] GetValuesAsStrings(CreateTokenInformation token)
		{
			string tokenValueAsString = string.Empty;
			// Null or empty TokenValue gives an empty string. Multivalued tokens are joined with
			// "; ", so ["a","b","c"] shows as "a; b; c". Single-valued tokens show only the first
			// element.
			if (token.TokenValue != null && token.TokenValue.Length > 0)
			{
				if (token.IsMultivalued)
				{
					StringBuilder b = new StringBuilder();
					bool isFirst = true;
					for (int i = 0; i < token.TokenValue.Length; i++)
					{
						if (!isFirst)
						{
							b.Append("; ");
						}
						b.Append(token.TokenValue[i]);
						isFirst = false;
					}
					tokenValueAsString = b.ToString();
				}
				else
				{
					tokenValueAsString = token.TokenValue[0];
				}
			}

			string tokenActionString;
			// The action is Appending or Overwriting for an existing token, depending on
			// AppendToExistingTokenValues, and CreatingNew otherwise.
			if (token.IsExistingToken)
			{
				if (token.AppendToExistingTokenValues)
				{
					tokenActionString = Resources.CreateToken_Appending;
				}
				else
				{
					tokenActionString = Resources.CreateToken_Overwriting;
				}
			}
			else
			{
				tokenActionString = Resources.CreateToken_CreatingNew;
			}

			return new object[] { tokenActionString, tokenValueAsString };
		}
		#endregion

		// This MUST be in here because when called elsewhere, it sometimes thinks the button is not yet created.
		private void uxModifyExisting_Move(object sender, EventArgs e)
		{
			SetLayout();
		}

		// This MUST be in here because when called elsewhere, it sometimes thinks the button is not yet created.
		private void RecordList_LayoutUpdated(object sender, EventArgs e)
		{
			SetLayout();
		}

		// This MUST be in here because when called elsewhere, it sometimes thinks the button is not yet created.
		private void RecordList_AddButtonBoundsChanged(object sender, EventArgs e)
		{
			SetLayout();
		}

		#region Component Designer generated code

		/// <summary>
		/// Disposed in Dispose when the control is disposed.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button uxModifyExisting;

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Applies the resources to the modify button and the control, wires the button's Click and
		/// Move handlers, and puts the button at child index 0, in front of the other controls.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignedTokensEditControl));
			this.uxModifyExisting = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// uxModifyExisting
			// 
			resources.ApplyResources(this.uxModifyExisting, "uxModifyExisting");
			this.uxModifyExisting.Name = "uxModifyExisting";
			this.uxModifyExisting.UseVisualStyleBackColor = true;
			this.uxModifyExisting.Click += new System.EventHandler(this.uxModifyExisting_Click);
			this.uxModifyExisting.Move += new System.EventHandler(this.uxModifyExisting_Move);
			// 
			// AssignedTokensEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxModifyExisting);
			this.Name = "AssignedTokensEditControl";
			this.Controls.SetChildIndex(this.uxModifyExisting, 0);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
