/*
 * Edits an AutoOMRTokenValuesInformation value in one of two layouts: a pair of true/false text
 * boxes, or a grid of per-choice tokens followed by a final "none" row. Load chooses the layout
 * from the item shown in the property viewer, and uses the grid only when that item is a
 * FindCheckboxesWizard set to MultipleChoice, then fills the controls. Save builds a whole new
 * value from the visible layout and copies over the fields that the other layout owns. The
 * focus-loss, cell-edit and key handlers call Save, and the saving flag stops the resulting Value
 * assignment from reloading the controls in the middle of a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using Obnevio.UI;

using Obnevio.Base;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public partial class AutoOMRTokenValueEditControl : EditPanelControlBase, ICommandControl
    {
        /// <summary>
        /// True while the grid layout is in use. Load sets it, and Save and ProcessCommandKey read
        /// it, so both act on whichever layout the last Load chose.
        /// </summary>
        bool showingGroupingTokens;

        public AutoOMRTokenValueEditControl()
        {
            InitializeComponent();
            showingGroupingTokens = false;

            // The control starts in the text-box layout, with the grid panel hidden behind it;
            // Load switches layouts later.
            uxGroupPanel.Visible = false;
            uxGroupPanel.SendToBack();
            uxNoGroupPanel.Visible = true;
        }

        public override Type ExpectedValueType
        {
            get
            {
                return typeof(AutoOMRTokenValuesInformation);
            }
        }

        
        public override void  Save()
        {
            AutoOMRTokenValuesInformation loNewValues = new AutoOMRTokenValuesInformation();
            // A Value that is null or of another type is replaced by an empty default, so the
            // copied-over fields then come from a fresh object.
            AutoOMRTokenValuesInformation loValue = Value as AutoOMRTokenValuesInformation ?? new AutoOMRTokenValuesInformation();
            if (showingGroupingTokens)
            {
                // The true/false tokens can't be edited in grid mode, so they are copied unchanged
                // from the current value.
                loNewValues.TrueToken = loValue.TrueToken;
                loNewValues.FalseToken = loValue.FalseToken;
                List<string> llstTokens = new List<string>();
                // The loop stops before the last row because that row holds the none token, which
                // is read separately below. For example, with four choice rows plus the none row,
                // Rows.Count is 5 and indexes 0-3 become Tokens.
                for (int liIndex = 0; liIndex < uxTokenValues.Rows.Count - 1; liIndex++)
                {
                    if (!uxTokenValues.Rows[liIndex].IsNewRow)
                        llstTokens.Add((string)uxTokenValues.Rows[liIndex].Cells[0].Value);
                }
                loNewValues.Tokens = llstTokens;
                // This assumes at least one row; Load always adds the "none" row, and the Delete
                // key does not remove it.
                loNewValues.NoneToken = (string)uxTokenValues.Rows[uxTokenValues.Rows.Count - 1].Cells[0].Value;
            }
            else
            {
                // In text-box mode the fields owned by the grid are copied over, and only the two
                // text boxes are read.
                loNewValues.NoneToken = loValue.NoneToken;
                loNewValues.Tokens = loValue.Tokens;
                loNewValues.TrueToken = uxTrueValue.Text;
                loNewValues.FalseToken = uxFalseValue.Text;
            }
            // The flag is set around the assignment so that a Load reached during it returns early
            // instead of rebuilding the controls from the value being written.
            saving = true;
            Value = loNewValues;
            saving = false;
        }

        bool saving = false;

        
        public override void Load()
        {
            if (saving)
                return;
            AutoOMRTokenValuesInformation loTokenInfo = (AutoOMRTokenValuesInformation)Value;
            // The layout depends on the item currently shown in the property viewer, not on the
            // value. The grid is used only for a FindCheckboxesWizard whose ExclusiveGroupMatch is
            // MultipleChoice.
            FindCheckboxesWizard findCheckboxesWizard = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
            if (findCheckboxesWizard == null)
            {
                showingGroupingTokens = false;
            }
            else
            {

                showingGroupingTokens = findCheckboxesWizard.ExclusiveGroupMatch == OMRGroupingType.MultipleChoice;
            }
            if (loTokenInfo != null)
            {
                if (showingGroupingTokens)
                {
                    //load up the Group table
                    Size = new Size(Size.Width, 180);
                    // The unused panel is hidden, undocked, moved far below the visible area and
                    // sent to the back, so only the grid panel fills the control.
                    uxNoGroupPanel.Visible = false;
                    uxNoGroupPanel.Dock = DockStyle.None;
                    uxNoGroupPanel.Top = 9001;
                    uxNoGroupPanel.SendToBack();
                    uxGroupPanel.Top = 0;
                    uxGroupPanel.Dock = DockStyle.Fill;
                    uxTokenValues.Dock = DockStyle.Fill;
                    uxGroupPanel.Visible = true;
                    // The grid is rebuilt from scratch on each load, so any cell edits that were
                    // not yet saved are dropped.
                    uxTokenValues.Rows.Clear();
                    //we want at elast GroupWidth tokens, but possibly more
                    int liGroupSize = Math.Max(findCheckboxesWizard.GroupWidth, loTokenInfo.Tokens.Count);
                    for (int liIndex = 0; liIndex < liGroupSize; liIndex++)
                    {
                        if (liIndex < loTokenInfo.Tokens.Count)
                            uxTokenValues.Rows.Add(loTokenInfo.Tokens[liIndex]);
                        else
                            uxTokenValues.Rows.Add(string.Empty);
                        // Row headers are numbered from 1 through the format resource.
                        uxTokenValues.Rows[liIndex].HeaderCell.Value = string.Format(Resources.OMRMarkedValueName, liIndex + 1);
                    }
                    // The none row is appended last, at index liGroupSize, which is why Save and
                    // the Delete handler treat the final row specially.
                    uxTokenValues.Rows.Add(loTokenInfo.NoneToken);
                    uxTokenValues.Rows[liGroupSize].HeaderCell.Value = Resources.OMRNoTokenValueName;
                    // When the wizard expects choices but no tokens are stored yet, Save writes
                    // the blank rows back as empty strings (four "" tokens for GroupWidth 4) and
                    // Load stops. The saving flag keeps that Save from re-entering Load.
                    if (findCheckboxesWizard.GroupWidth > 0 && loTokenInfo.Tokens.Count == 0)
                    {
                        //this means the control was opened up porperly, but we have empty unititalized tokens. lets load them up
                        Save();
                        return;
                    }
                }
                else
                {
                    //load up original table
                    Size = new Size(Size.Width, 90);
                    uxGroupPanel.Visible = false;
                    uxGroupPanel.Dock = DockStyle.None;
                    uxTokenValues.Dock = DockStyle.None;
                    uxGroupPanel.Top = 9001;
                    uxGroupPanel.SendToBack();
                    uxNoGroupPanel.Top = 0;
                    uxNoGroupPanel.Dock = DockStyle.Fill;
                    uxNoGroupPanel.Visible = true;
                    // Focus goes to the true box only when the true token changed and the false
                    // token did not; otherwise the false box gets it. For example, on a first load
                    // with both boxes empty and both tokens set, both differ, so the false box is
                    // focused.
                    bool setFocus = uxTrueValue.Text != loTokenInfo.TrueToken && uxFalseValue.Text == loTokenInfo.FalseToken;

                    uxTrueValue.Text = loTokenInfo.TrueToken;
                    uxTrueValue.SelectAll(); // For unknown reason, sometimes the text box was not actually selected by methods called.
                    uxFalseValue.Text = loTokenInfo.FalseToken;
                    uxFalseValue.SelectAll();
                    if (setFocus)
                        uxTrueValue.Focus();
                    else
                        uxFalseValue.Focus();
                }
            }
        }


        public override void EditProperty()
        {
            uxTrueValue.SelectAll();
            uxTrueValue.Focus();
        }

        /// <summary>
        /// Re-reads Value into the controls by the same path that a value change uses.
        /// </summary>
        public override void RefreshValue()
        {
            Load();
        }

        /// <summary>
        /// Each call moves focus one step: from outside the control to the true box, from the true
        /// box to the false box, and from anywhere else to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (!ContainsFocus)
            {
                uxTrueValue.SelectAll();
                uxTrueValue.Focus();
            }
            else
            {
                if (uxTrueValue.ContainsFocus)
                {
                    uxFalseValue.SelectAll();
                    uxFalseValue.Focus();
                }
                else
                    SelectNextProperty();
            }
        }

        /// <summary>
        /// Any value change, including one made by Save, reaches Load; Save's flag makes that call
        /// return early.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }
		
		protected override void OnReadOnlyChanged() 
		{
			base.OnReadOnlyChanged();
			// Read-only disables both text boxes and makes the grid read-only, whichever layout is
			// showing.
			uxTrueValue.Enabled = !ReadOnly;
			uxFalseValue.Enabled = !ReadOnly;
            uxTokenValues.ReadOnly = ReadOnly;
		}

        /// <summary>
        /// Leaving the true box saves only if its text differs from the stored true token, or if
        /// Value is not an AutoOMRTokenValuesInformation; in that case Save builds the value from a
        /// fresh default.
        /// </summary>
        private void TrueValue_LostFocus(object sender, EventArgs e)
        {
            if (Value is AutoOMRTokenValuesInformation)
            {
                if (((AutoOMRTokenValuesInformation)Value).TrueToken != uxTrueValue.Text)
                    Save();
            }
            else Save();
        }

        /// <summary>
        /// Each finished cell edit saves the whole grid at once.
        /// </summary>
        private void uxTokenValues_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Save();
        }

        private void FalseValue_LostFocus(object sender, EventArgs e)
        {
            if (Value is AutoOMRTokenValuesInformation)
            {
                if (((AutoOMRTokenValuesInformation)Value).FalseToken != uxFalseValue.Text)
                    Save();
            }
            else Save();
        }


        /// <summary>
        /// The instruction text follows the same MultipleChoice test as Load. If the parent is not
        /// an EditPanel or the item is not a FindCheckboxesWizard, the instructions are left as
        /// they are.
        /// </summary>
        public override void NotifyPanelShown()
        {
            EditPanel loPanel = Parent as EditPanel;
            if (loPanel != null)
            {
                FindCheckboxesWizard findCheckboxesWizard = BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
                if (findCheckboxesWizard != null)
                {
                    if (findCheckboxesWizard.ExclusiveGroupMatch == OMRGroupingType.MultipleChoice)
                        loPanel.InstructionsText = Resources.AutoOMRGroupedTokenValueInstructions;
                    else
                        loPanel.InstructionsText = Resources.AutoOMRNotGroupedTokenValueInstructions;
                }
            }
            base.NotifyPanelShown();
        }

        /// <summary>
        /// Handles Delete and Ctrl+A only in grid mode. It returns true when it used the key and
        /// false to let normal key handling go on. Masking with Keys.KeyCode drops the modifier
        /// bits, so Delete matches with or without Shift or Control.
        /// </summary>
        public bool ProcessCommandKey(Keys keydata)
        {
            if (showingGroupingTokens)
            {
                if ((keydata & Keys.KeyCode) == Keys.Delete)
                {
                    // With whole rows selected, Delete removes them but skips the final none row,
                    // so that row stays and Save can still read it. With only cells selected,
                    // their contents are blanked instead.
                    if (uxTokenValues.SelectedRows.Count > 0)
                    {
                        foreach (DataGridViewRow liRow in uxTokenValues.SelectedRows)
                        {
                            if (!liRow.IsNewRow && liRow.Index != uxTokenValues.Rows.Count - 1)
                                uxTokenValues.Rows.Remove(liRow);
                        }
                        Save();
                        return true;
                    }
                    else if (uxTokenValues.SelectedCells.Count > 0)
                    {
                        foreach (DataGridViewCell liCell in uxTokenValues.SelectedCells)
                        {
                            liCell.Value = string.Empty;
                        }
                        Save();
                        return true;
                    }
                }
                else if ((keydata & Keys.KeyCode) == Keys.A && (keydata & Keys.Control) == Keys.Control)
                {
                    // Ctrl+A selects every grid cell, including the none row.
                    uxTokenValues.SelectAll();
                    return true;
                }
            }
            return false;
        }
    }
}
