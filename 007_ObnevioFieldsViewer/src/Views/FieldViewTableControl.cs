/*
 * Shows a repeating group of field rows, optionally topped by a bold group-name label, and keeps
 * the rows stacked, tagged with a running number, wired to its events and in step with value
 * changes. Rows arrive through the constructor or UpdateFieldValue. Each row's add, delete,
 * move-up and move-down events clone, remove or reorder children in Controls, and UpdateButtons
 * then resets the button flags of the affected row and its neighbours. Child index countAdjustment
 * holds the first row, so every row index shifts by one when the label exists. Edits and reorders
 * are reported upward through FieldValueChanged as whole columns gathered from every row in
 * display order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    internal class FieldViewTableControl : Panel, IFieldControl, IFieldControlValueChanged, IFieldControlNavigation, IFieldValidation, IFieldControlFocus
    {
        // Non-zero when a group name label precedes the rows
        private readonly int countAdjustment;

        public FieldViewTableControl(
            IFieldViewerTheme theme, IEnumerable<FieldViewTableRowControl> rows, string groupName)
        {
            try
            {
                // Layout stays suspended while the label and rows are added, and it resumes
                // without forcing an immediate layout pass.
                SuspendLayout();

                Helper.SetControlText(this, "FieldViewTableControl");

                BackColor = theme.BackgroundColor;
                DoubleBuffered = true;

                if (!string.IsNullOrEmpty(groupName))
                {
                    // This is the only place countAdjustment is set, and it happens before any row
                    // is added, so the label sits at child 0 and rows start at child 1.
                    countAdjustment = 1;
                    // The label's text alignment follows the table's RightToLeft value as it
                    // stands during construction.
                    Controls.Add(new Label()
                        {
                            Text = groupName,
                            Font = new System.Drawing.Font(DefaultFont, System.Drawing.FontStyle.Bold),
                            TextAlign = (RightToLeft == RightToLeft.Yes) ? System.Drawing.ContentAlignment.BottomRight : System.Drawing.ContentAlignment.BottomLeft }
                    );
                }
                AddTableRows(rows);
            }
            finally
            {
                ResumeLayout(false);
            }
        }

        #region IFieldControl
        public bool IsNavigable { get; private set; }
        /// <summary>
        /// Only the first row is checked, which relies on every row holding the same fields; rows
        /// added later are clones of existing rows. Returns false when there are no rows.
        /// </summary>
        public bool ContainsField(String fieldName)
        {
            return (Controls.Count > countAdjustment
                && ((FieldViewTableRowControl)Controls[countAdjustment]).ContainsField(fieldName));
        }

        public void RefreshField(String fieldName, int index, object fieldValue)
        {
            // index is a zero-based row number; with a group label, row 0 is Controls[1].
            // Out-of-range indexes are ignored without error.
            if (ContainsField(fieldName) && index > -1 && index < (Controls.Count - countAdjustment))
            {
                var rowIndex = index + countAdjustment;
                ((FieldViewTableRowControl)Controls[rowIndex]).RefreshField(fieldName, index, fieldValue);
            }
        }

        public void UpdateFieldValue(string fieldName, object fieldValue)
        {
            if (ContainsField(fieldName))
            {
                this.SuspendLayout();
                try
                {
                    int currControls = this.Controls.Count - countAdjustment;
                    object[] vals = Helper.ConvertToArray(fieldValue);
                    int valCount = vals.Length;
                    // Example with a label, three rows and five values: rows 3 and 4 are cloned
                    // from Controls[3], the current last row, given values 3 and 4, and appended;
                    // then the loop below sets all five rows.
                    if (valCount > currControls)
                    {
                        List<FieldViewTableRowControl> newControls = new List<FieldViewTableRowControl>();
                        for (int I = currControls; I < valCount; I++)
                        {
                            // Each new row is a clone of the current last row, so it inherits that
                            // row's field layout.
                            var newRow = (FieldViewTableRowControl)((ICloneable)Controls[currControls - 1 + countAdjustment]).Clone();
                            newRow.UpdateFieldValue(fieldName, vals[I]);
                            newControls.Add(newRow);
                        }
                        AddTableRows(newControls);
                    }
                    else if (valCount < currControls)
                    {
                        var limit = (valCount >= currControls) ? currControls : vals.Length;
                        // Disposing a child removes it from Controls, so surplus rows are dropped
                        // from the end backwards. With a label, three rows and one value,
                        // Controls[3] and then Controls[2] go.
                        for (var I = currControls - 1; I >= limit; I--)
                        {
                            Controls[I + countAdjustment].Dispose();
                        }
                    }
                    int index = 0;
                    // Recounted after rows are added or removed, so the loop below touches only
                    // rows that exist.
                    currControls = this.Controls.Count - countAdjustment;
                    foreach (var val in vals)
                    {
                        if (index >= currControls) break;
                        ((FieldViewTableRowControl)Controls[index + countAdjustment]).UpdateFieldValue(fieldName, val);
                        index++;
                    }
                    // Reports the rebuilt column for this one field, with Index -1.
                    NotifyFieldValueChangeOnMove(fieldName);
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Returns true only when focus moved to another row inside this table. Otherwise it
        /// returns false so the caller moves on, including when no row had focus and the first or
        /// last row was just entered, or when an exception was swallowed.
        /// </summary>
        public bool NavigateToControl(bool isSkipForward)
        {
            try
            {
                int count = this.Controls.Count;
                for (int I = countAdjustment; I < count; I++)
                {
                    if (this.Controls[I].ContainsFocus)
                    {
                        // Forward moves stop after the last child; backward moves check only
                        // against child index 0.
                        if ((isSkipForward && (I + 1) < this.Controls.Count) ||
                            (!isSkipForward && (I - 1) >= 0))
                        {
                            int controlIndex = ((isSkipForward) ? I + 1 : I - 1);
                            ((IFieldControlNavigation)this.Controls[controlIndex]).NavigateToControl(isSkipForward);
                            return true;
                        }
                        else return false; // Let Next Table control take over
                    }
                }
                // No row held focus: entering forward lands on the first row, and entering
                // backward lands on the last.
                if (count > countAdjustment)
                {
                    if (isSkipForward)
                    {
                        ((IFieldControlNavigation)this.Controls[countAdjustment]).NavigateToControl(isSkipForward);
                    }
                    else
                    {
                        ((IFieldControlNavigation)this.Controls[count - 1]).NavigateToControl(isSkipForward);
                    }
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Skips the group label; any exception from a row's validation ends the loop without being
        /// reported.
        /// </summary>
        public void Validate()
        {
            try
            {
                foreach (Control c in this.Controls)
                {
                    if (c is FieldViewTableRowControl)
                    {
                        ((FieldViewTableRowControl)c).Validate();
                    }
                }
            }
            catch { }
        }

        public void UpdateValidationMessage()
        {
            foreach (Control c in this.Controls)
            {
                if (c is FieldViewTableRowControl)
                {
                    ((FieldViewTableRowControl)c).UpdateValidationMessage();
                }
            }
        }
        #endregion

        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;
        public event EventHandler<FieldEventArgs> FieldGotFocus;
        public event EventHandler<FieldEventArgs> FieldLostFocus;

        /// <summary>
        /// Incremented for every row wired by either add path and stored in that row's Tag, so each
        /// row gets a distinct number that is not reused after deletion.
        /// </summary>
        private int counter = 0;
        /// <summary>
        /// Removes the row from Controls without disposing it. It then reports every field's column
        /// with the row gone and validates the remaining rows.
        /// </summary>
        public void DeleteTableRow(FieldViewTableRowControl tableRow)
        {
            try
            {
                Control gotTheAxe = tableRow;
                this.SuspendLayout();
                this.Controls.Remove(gotTheAxe);
                NotifyFieldValueChangeOnMove();
                Validate();
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Searches only the first row and focuses the first FieldViewControl with a matching
        /// FieldName. It returns true whenever that row lists the name, even if no matching control
        /// was found.
        /// </summary>
        internal bool SelectField(string fieldName)
        {
            if (this.Controls.Count > countAdjustment)
            {
                FieldViewTableRowControl row = this.Controls[countAdjustment] as FieldViewTableRowControl;
                if (row != null && row.FieldNames.Contains(fieldName))
                {
                    foreach (Control c in row.Controls)
                    {
                        if (c is FieldViewControl && ((FieldViewControl)c).FieldName == fieldName)
                        {
                            ((FieldViewControl)c).NavigateToControl(true);
                            break;
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stacks the children the same way as FieldViewLayoutPanel's vertical mode, but without
        /// the scroll bar adjustment or the scroll reset. Visible children, the label included, are
        /// stretched across the width, and the table's height becomes their stacked total.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int controlTop = 0;
            Left = Margin.Left;
            string text = Text;

            Helper.Trace("Begin FVTC: {0}", text);
            foreach (Control c in Controls)
            {
                if (c.Visible)
                {
                    int newTop = controlTop + c.Margin.Top;
                    int newLeft = c.Margin.Left + Padding.Left;
                    int newWidth = Width - c.Margin.Size.Width - Padding.Size.Width;
                    if (c.Width != newWidth || c.Top != newTop || c.Left != newLeft)
                    {
                        Helper.Trace("Child FVTC: {0}, W: {1}, Top: {2}, H: {3}", c.Text, newWidth, newTop, c.Height);
                        c.SetBounds(newLeft, newTop, newWidth, 0,
                          BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    }
                    controlTop = newTop + c.Height;
                    controlTop += c.Margin.Bottom;
                }
            }
            if (Height != controlTop)
            {
                Height = controlTop;
            }

            Helper.Trace("End FVTC: {0}", text);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter moves forward and Shift+Enter moves backward across rows. The key is consumed
            // only when NavigateToControl reports a move inside this table; otherwise normal
            // dialog key handling runs.
            if ((keyData == Keys.Return) || (keyData == (Keys.Shift | Keys.Return)))
            {
                if (NavigateToControl(keyData == Keys.Return))
                {
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }


        /// <summary>
        /// Empty and without a base call, so visibility changes run none of the base Panel
        /// handling, including raising VisibleChanged.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Wires one row and inserts it at child index rowNumber, for a row cloned by an add
        /// button; AddTableRows does the same wiring but always appends.
        /// </summary>
        private void AddTableRow(FieldViewTableRowControl row, int rowNumber)
        {
            row.AddRowClicked += new EventHandler(this.HandleAddRowClick);
            row.DeleteRowClicked += new EventHandler(this.HandleDeleteRowClick);
            row.LiftRowClicked += new EventHandler(this.HandleMoveUpClick);
            row.DropRowClicked += new EventHandler(this.HandleMoveDownClick);
            row.FieldValueChanged += new EventHandler<FieldChangeEventArgs>(HandleRowFieldValueChanged);
            row.FieldGotFocus += new EventHandler<FieldEventArgs>(HandleFieldGotFocus);
            row.FieldLostFocus += new EventHandler<FieldEventArgs>(HandleFieldLostFocus);
            row.Tag = ++counter;
            // Adds the table's FieldGotFocus and FieldLostFocus subscribers as they stand now
            // directly to the row; subscribers added to the table later reach this row only
            // through HandleFieldGotFocus and HandleFieldLostFocus.
            row.FieldGotFocus += FieldGotFocus;
            row.FieldLostFocus += FieldLostFocus;

            if (row.HasVisibleFields)
            {
                // IsNavigable becomes true once any row with visible fields is added and is never
                // reset to false.
                if (!IsNavigable)
                {
                    IsNavigable = true;
                }
                row.UpdateValidationMessage();
            }

            try
            {
                Controls.Add(row);
                // Controls.Add appends, so SetChildIndex then moves the row to its intended
                // position among its siblings.
                Controls.SetChildIndex(row, rowNumber);
            }
            finally
            {
                // Runs in finally, so the buttons of the child just before the insertion point are
                // refreshed even if adding fails.
                UpdateButtons(rowNumber - 1 + countAdjustment);
            }
        }

        private void AddTableRows(IEnumerable<FieldViewTableRowControl> rows)
        {
            foreach (var row in rows)
            {
                row.AddRowClicked += new EventHandler(this.HandleAddRowClick);
                row.DeleteRowClicked += new EventHandler(this.HandleDeleteRowClick);
                row.LiftRowClicked += new System.EventHandler(this.HandleMoveUpClick);
                row.DropRowClicked += new System.EventHandler(this.HandleMoveDownClick);
                row.FieldValueChanged += new EventHandler<FieldChangeEventArgs>(HandleRowFieldValueChanged);
                row.FieldGotFocus += new EventHandler<FieldEventArgs>(HandleFieldGotFocus);
                row.FieldLostFocus += new EventHandler<FieldEventArgs>(HandleFieldLostFocus);
                row.Tag = ++counter;
                row.FieldGotFocus += FieldGotFocus;
                row.FieldLostFocus += FieldLostFocus;

                if (row.HasVisibleFields)
                {
                    if (!IsNavigable)
                    {
                        IsNavigable = true;
                    }
                    row.UpdateValidationMessage();
                }
                Controls.Add(row);
                // Refreshes the buttons of the row just appended and of the row before it.
                UpdateButtons(Controls.Count - 1);
            }
        }

        /// <summary>
        /// Sets the four ToggleButtons flags of the row at controlIndex and of its neighbours from
        /// their positions. A lone row gets only the first flag, the first row gets false in third
        /// place, and the last row gets false in fourth place. Neighbours are recomputed because
        /// their first or last status may have changed. Any exception, including a null from a
        /// non-row child, is swallowed.
        /// </summary>
        private void UpdateButtons(int controlIndex)
        {
            try
            {
                int rowCount = (Controls.Count - countAdjustment);
                // realIx is the one-based row number; with a label, controlIndex 3 gives 3 - 1 + 1
                // = row 3.
                int realIx = controlIndex - countAdjustment + 1;
                if (rowCount <= 0 || controlIndex > Controls.Count) return;
                FieldViewTableRowControl controlRow = Controls[controlIndex] as FieldViewTableRowControl;

                if (rowCount == 1)
                {
                    controlRow.ToggleButtons(true, false, false, false);
                }
                else if (rowCount > 0) // Buttons enabled and set
                {
                    if (controlIndex == countAdjustment)
                    {
                        FieldViewTableRowControl nextControlRow = Controls[countAdjustment + 1] as FieldViewTableRowControl;
                        controlRow.ToggleButtons(true, true, false, true);
                        nextControlRow.ToggleButtons(true, true, true, rowCount > 2);
                    }
                    else if (realIx == rowCount)
                    {
                        FieldViewTableRowControl prevControlRow = Controls[controlIndex - 1] as FieldViewTableRowControl;
                        controlRow.ToggleButtons(true, true, true, false);
                        prevControlRow.ToggleButtons(true, true, controlIndex - 1 == countAdjustment ? false : true, true);
                    }
                    else
                    {
                        FieldViewTableRowControl prevControlRow = Controls[controlIndex - 1] as FieldViewTableRowControl;
                        FieldViewTableRowControl nextControlRow = Controls[controlIndex + 1] as FieldViewTableRowControl;
                        controlRow.ToggleButtons(true, true, true, true);
                        prevControlRow.ToggleButtons(true, true, controlIndex - 1 == countAdjustment ? false : true, true);
                        // The next row keeps its fourth flag only if it is not the last child.
                        nextControlRow.ToggleButtons(true, true, true, (controlIndex + 1) < (Controls.Count - 1));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #region EventHandlers
        private void HandleMoveDownClick(object sender, EventArgs e)
        {
            int currentIndex = -1;
            try
            {
                this.SuspendLayout();
                FieldViewTableRowControl row = sender as FieldViewTableRowControl;
                currentIndex = this.Controls.IndexOf(row);
                // After the swap, the old index holds the row that was below, and the finally
                // block refreshes buttons there, which also reaches the moved row one index later.
                Controls.SetChildIndex(row, currentIndex + 1);

                NotifyFieldValueChangeOnMove();
                return;
            }
            catch (Exception)
            { }
            finally
            {
                this.ResumeLayout();
                if (currentIndex > -1)
                {
                    UpdateButtons(currentIndex);
                }
            }
        }
        private void HandleMoveUpClick(object sender, EventArgs e)
        {
            int currentIndex = -1;
            try
            {
                this.SuspendLayout();
                FieldViewTableRowControl row = sender as FieldViewTableRowControl;
                currentIndex = Controls.IndexOf(row);
                // Mirror of the move-down handler: the old index now holds the row that was above,
                // and the finally block refreshes buttons there and for its neighbours.
                Controls.SetChildIndex(row, currentIndex - 1);

                NotifyFieldValueChangeOnMove();
                return;
            }
            catch (Exception)
            { }
            finally
            {
                this.ResumeLayout();
                if (currentIndex > -1)
                {
                    UpdateButtons(currentIndex);
                }
            }
        }

        private void HandleDeleteRowClick(object sender, EventArgs e)
        {
            try
            {
                var deletedRow = sender as FieldViewTableRowControl;
                var currentIndex = this.Controls.IndexOf(deletedRow);
                // Focus moves to the next child, or to the previous one when the row is last,
                // before removal, so that focus leaves the row being removed.
                if (currentIndex + 1 < this.Controls.Count) this.Controls[currentIndex + 1].Focus();
                else this.Controls[currentIndex - 1].Focus();
                DeleteTableRow(deletedRow);

                // Buttons are refreshed around the slot before the removed row, or around the
                // first row when the removed row was first.
                UpdateButtons(currentIndex > countAdjustment ? currentIndex - 1 : countAdjustment);
            }
            catch (Exception)
            {
            }
        }

        private void HandleAddRowClick(object sender, EventArgs e)
        {
            try
            {
                this.SuspendLayout();
                FieldViewTableRowControl row = sender as FieldViewTableRowControl;
                int rowIndex = this.Controls.IndexOf(row);
                // The new row is a clone of the clicked row and goes directly after it in
                // Controls.
                FieldViewTableRowControl newRow = (FieldViewTableRowControl)((ICloneable)row).Clone();
                AddTableRow(newRow, rowIndex + 1);
                // Refreshes the buttons of the new row's position and its neighbours after the
                // insert.
                UpdateButtons(rowIndex + 1);
                NotifyFieldValueChangeOnMove();
                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Re-raises a row's focus loss with this table as the sender.
        /// </summary>
        private void HandleFieldLostFocus(object sender, FieldEventArgs e)
        {
            if (FieldLostFocus != null)
            {
                FieldLostFocus(this, e);
            }
        }

        /// <summary>
        /// Re-raises a row's focus gain with this table as the sender.
        /// </summary>
        private void HandleFieldGotFocus(object sender, FieldEventArgs e)
        {
            if (FieldGotFocus != null)
            {
                FieldGotFocus(this, e);
            }
        }

        /// <summary>
        /// Builds the whole column for the changed field from every row in display order and sends
        /// it with Index set to the sender's zero-based row number. For example, with a label and
        /// the sender at Controls[3], Index is 2. The values in the row's own event args are not
        /// used.
        /// </summary>
        private void HandleRowFieldValueChanged(object sender, FieldChangeEventArgs e)
        {
            try
            {
                if (FieldValueChanged != null)
                {
                    var values = new List<string>();
                    int row = countAdjustment;
                    for (int i = countAdjustment; i < this.Controls.Count; i++)
                    {
                        var c = this.Controls[i] as FieldViewTableRowControl;
                        values.Add(c.GetFieldValue(e.FieldName));
                        if (c == sender)
                        {
                            row = i;
                        }
                    }
                    FieldValueChanged(this, new FieldChangeEventArgs(e.FieldName, values.ToArray(), row - countAdjustment));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises one FieldValueChanged per field, or only for field when it is given, each
        /// carrying that field's values from every row in current order with Index -1. Field names
        /// come from the first row only.
        /// </summary>
        private void NotifyFieldValueChangeOnMove(string field = null)
        {
            try
            {
                if (FieldValueChanged != null)
                {
                    //Map group to new row order for all fields
                    var fieldValues = new Dictionary<string, List<object>>();
                    IEnumerable<string> fieldNames = null;
                    for (int i = countAdjustment; i < this.Controls.Count; i++)
                    {
                        var c = this.Controls[i] as FieldViewTableRowControl;
                        if (fieldNames == null) fieldNames = c.FieldNames;
                        // Fill in collection... (if field parameter to func important, only compute group for that field)
                        foreach (var f in fieldNames)
                        {
                            if (String.IsNullOrEmpty(field) || field == f)
                            {
                                if (!fieldValues.ContainsKey(f))
                                {
                                    fieldValues.Add(f, new List<object>());
                                }
                                var val = c.GetFieldValue(f);
                                fieldValues[f].Add(val);
                            }
                        }
                    }
                    if (fieldValues.Count > 0)
                    {
                        foreach (var fv in fieldValues)
                        {
                            FieldValueChanged(this, new FieldChangeEventArgs(fv.Key, fv.Value.ToArray(), -1));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Designer generated code
        private System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }


    /// <summary>
    /// Carries the name of the field whose focus or value changed; subclasses may set FieldName.
    /// </summary>
    public class FieldEventArgs : EventArgs
    {
        public FieldEventArgs(string name)
        {
            FieldName = name;
        }

        public string FieldName { get; protected set; }
    }

    public class FieldChangeEventArgs : FieldEventArgs
    {
        public FieldChangeEventArgs(string name, object[] values, int index = -1)
            : base(name)
        {
            // Values holds whatever Helper.CloneArray returns for the given array. Index is a
            // zero-based row for a single-row edit and -1 when a whole column is reported after an
            // add, delete, move or bulk update.
            Values = Helper.CloneArray(values);
            Index = index;
        }

        public object[] Values { get; private set; }
        public int Index { get; private set; }

    }

}
