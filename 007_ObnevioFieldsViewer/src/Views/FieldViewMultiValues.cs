/*
 * Shows one field that holds several values as a vertical stack of FieldDataRow rows, each
 * wrapping its own single-value control of type T built from a clone of the field model. Row
 * positions in Controls match positions in Values, and a blank row at the end takes a new value.
 * When a key event arrives from the last row, another blank row is appended. Edits, row deletions
 * and external updates all rewrite Values and then report the whole list through
 * FieldValueChanged, with one trailing blank entry dropped. UpdateFieldValue and
 * UpdateValidationMessages let the owner push values and per-row errors back in, and OnLayout
 * sizes the rows and this panel to fit.
 */
using Obnevio.FieldsViewer.Controls;
using Obnevio.FieldsViewer.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Child control of the Field Viewer used to display MultiValues fields.
    /// </summary>
    [ComVisible(false)]
    internal class FieldViewMultiValues<T> : Panel, IFieldView, IFieldControlFocus, IFieldControlNavigation, IMultiValueValidation
    {
        /// <summary>
        /// Template model: each row gets a Clone of it with FieldValues replaced by that row's
        /// single value, so the rows never share this model's value array.
        /// </summary>
        private readonly IFieldModel fieldModel;
        public bool IsMultivalued { get; set; }
        /// <summary>
        /// Kept aligned by index with the rows in Controls. The trailing blank row normally has no
        /// entry here, so its length is usually one less than the row count.
        /// </summary>
        public object[] Values { get; set; }
        /// <summary>
        /// The model's RegEx, or an empty string when the model has none; child controls read it
        /// back through their own Mask.
        /// </summary>
        public string Mask { get; private set; }

        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;
        public event EventHandler KeyDownEvent;
        public event EventHandler<FieldEventArgs> FieldGotFocus;
        public event EventHandler<FieldEventArgs> FieldLostFocus;


        private readonly List<T> fieldViews = new List<T>();

        /// <summary>
        /// One tooltip shared by every row's validation indicator; the error text is attached to
        /// that indicator when it is shown and cleared when it is hidden.
        /// </summary>
        private readonly System.Windows.Forms.ToolTip validationTooltip;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Layout is suspended for the whole constructor so that the properties copied from the
        /// model and the creation of every row apply before any layout pass runs.
        /// </summary>
        public FieldViewMultiValues(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
        {
            SuspendLayout();
            this.fieldModel = fieldModel;

            Helper.SetControlText(this, "FieldViewMultiValues");

            AutoSize = false;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DoubleBuffered = true;

            FieldName = fieldModel.FieldName;
            FieldType = fieldModel.FieldType;
            Labels = fieldModel.Labels;
            // A null value list becomes an empty array, so CreateFieldControls always runs and
            // produces at least the blank row.
            Values = fieldModel.FieldValues ?? new object[0];
            FieldSize = fieldModel.Size;
            IsHidden = fieldModel.IsHidden;
            IsReadOnly = fieldModel.IsReadOnly;
            Presenter = presenter;
            Mask = fieldModel.RegEx ?? string.Empty;
            GroupName = fieldModel.GroupName;
            IsList = fieldModel.IsList;
            RowId = fieldModel.GroupId;

            validationTooltip = new System.Windows.Forms.ToolTip();
            validationTooltip.ShowAlways = true;

            // Runs last, because AddNewValue reads FieldSize and Presenter, which are set just
            // above.
            CreateFieldControls();

            this.ResumeLayout(false);
        }



        /// <summary>
        /// Creates row entries for each value.  There will always be an additional blank row for adding a new value.
        /// </summary>
        private void CreateFieldControls()
        {
            // Example: Values {"a","b"} gives three rows. Two of them hold "a" and "b", and the
            // third is the blank row added after the loop.
            foreach (object value in Values)
            {
                IFieldModel newFieldModel = fieldModel.Clone() as IFieldModel;
                newFieldModel.FieldValues = new object[] { value };

                AddNewValue(newFieldModel);
            }

            // The blank row gets a value of string.Empty rather than null, so the child control
            // starts with an empty text.
            IFieldModel blankFieldModel = fieldModel.Clone() as IFieldModel;
            blankFieldModel.FieldValues = new object[] { string.Empty };

            AddNewValue(blankFieldModel, true);

            // Only the height of a single row; OnLayout later sets Height to the sum of all
            // visible rows.
            Height = dataRowHeight + 6;
        }

        /// <summary>
        /// Set by the first AddNewValue call and reused for every later row, so all rows share one
        /// height.
        /// </summary>
        private int dataRowHeight = 0;

        private void AddNewValue(IFieldModel fieldModel, bool isBlankValue = false, bool fromUser = false)
        {

            // T must have a public constructor that takes (IFieldModel,
            // IFieldCollectionPresenter), as FieldViewString and FieldViewTime do; otherwise
            // Activator throws.
            Control fieldControl = Activator.CreateInstance(typeof(T), fieldModel, Presenter) as Control;
            fieldControl.SuspendLayout();
            fieldControl.AutoSize = true;
            this.WireUpEvents(fieldControl);

            // Computed from the first control's font. With FieldSize of 50 or more it makes room
            // for four text lines, matching the multiline box FieldViewString builds: a font
            // height of 13 gives 13*4+7 = 59.
            if (dataRowHeight == 0)
            {
                if (FieldSize >= 50)
                {
                    // Calculate the total number of spaces within the text area.
                    dataRowHeight = ((fieldControl.Font.Height * 4) + 7);
                }
                else
                {
                    dataRowHeight = 26;
                }
            }

            fieldControl.Height = dataRowHeight;

            // The inner text box is sized as well, so a multiline string box fills the whole row
            // instead of keeping its own computed height.
            if (fieldControl is FieldViewString)
            {
                ((FieldViewString)fieldControl).InputControl.Height = dataRowHeight;
            }

            // isBlankValue is passed to the row; AddBlankValue and UpdateNewValueUI later call
            // EnableDeleteButton on the previous row once it stops being the last one.
            FieldDataRow fieldDataRow = new FieldDataRow(fieldControl, isBlankValue, dataRowHeight);
            fieldDataRow.SuspendLayout();
            fieldDataRow.DeleteRow += DataRow_DeleteRow;
            fieldDataRow.ValidationErrorClicked += DataRow_ValidationErrorClicked;
            // Appending at the end of Controls is what keeps the row index equal to the value
            // index used everywhere else.
            this.Controls.Add(fieldDataRow);

            fieldControl.ResumeLayout(false);
            fieldDataRow.ResumeLayout(false);

        }

        private void DataRow_ValidationErrorClicked(object sender, EventArgs e)
        {
        }

        private void DataRow_DeleteRow(object sender, EventArgs e)
        {
            // The root control (when one is found) and this panel are both suspended, so removing
            // a row triggers only one relayout, in the finally block.
            Control rootControl = Helper.FindRootControl(this);
            try
            {
                if (rootControl != null)
                {
                    rootControl.SuspendLayout();
                }
                this.SuspendLayout();

                Control control = sender as Control;
                int index = this.Controls.IndexOf(control);
                if (index >= 0)
                {
                    // Focus moves to the next row before the current one is removed, so focus does
                    // not stay on a control that is being taken away.
                    if (this.Controls.Count > (index + 1))
                    {
                        this.Controls[index + 1].Focus();
                    }

                    this.Controls.RemoveAt(index);

                    // The entry at the same index is removed so that Values stays aligned with the
                    // remaining rows. Example: deleting row 1 of {"a","b","c"} leaves {"a","c"}.
                    List<object> newValues = new List<object>();
                    newValues.AddRange(Values);
                    newValues.RemoveAt(index);

                    Values = newValues.ToArray();

                    // The deleted row's index is passed as the changed index.
                    NotifyFieldValueChanged(index);
                }
            }
            catch
            {
            }
            finally
            {
                this.ResumeLayout();
                if (rootControl != null)
                {
                    rootControl.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Finds a child control's row by comparing each row's DataControl, so the result is the
        /// row position (and value index), or -1 once the row has been removed.
        /// </summary>
        private int IndexOf(IFieldView fieldView)
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i] is FieldDataRow dataRow && dataRow.DataControl == fieldView)
                {
                    return i;
                }
            }

            return -1;
        }

        private void WireUpEvents(Control fieldDataControl)
        {
            if (fieldDataControl is IFieldView fieldView)
            {
                // Key events are forwarded only from FieldViewBase controls; other IFieldView
                // types never make this panel add rows.
                if (fieldView is FieldViewBase)
                {
                    fieldView.KeyDownEvent += (object s, EventArgs e) =>
                    {
                        int index = this.IndexOf(fieldView);

                        // The index is looked up when the event fires rather than captured,
                        // because deletions shift rows and the handler must see the current
                        // position.
                        if (index == (this.Controls.Count - 1))
                        {
                            // We're at the end.  Add a new field, and move focus to this particular
                            // one.
                            this.UpdateNewValueUI(index);
                        }

                        if (this.KeyDownEvent != null)
                        {
                            KeyDownEvent.Invoke(this, e);
                        }
                    };
                }

                // The handler captures fieldView, so each row's changes are resolved to that row's
                // current index through IndexOf.
                fieldView.FieldValueChanged += (object s, FieldChangeEventArgs e) =>
                {
                    try
                    {
                        int index = this.IndexOf(fieldView);
                        // Only blank rows can sit past the end of Values. Typing there appends
                        // the value at the row's index, padding any blank rows before it, so that
                        // row becomes a real value row. Index -1 means the row is no longer among
                        // the controls, and the change is ignored.
                        if (index >= this.Values.Length)
                        {
                            // Example: with Values {"a"}, typing "x" in the row at index 2 pads
                            // one "" and gives {"a","","x"}.
                            List<object> newValues = new List<object>();
                            newValues.AddRange(this.Values);
                            while (newValues.Count < index)
                            {
                                newValues.Add(string.Empty);
                            }
                            newValues.Add(e.Values[0]);
                            this.Values = newValues.ToArray();
                        }
                        else if (index >= 0)
                        {
                            this.Values[index] = e.Values[0];
                        }
                        else
                        {
                            return;
                        }

                        // Runs for both the append and the in-place cases; the early return above
                        // skips it for rows that are no longer present.
                        NotifyFieldValueChanged(index);
                    }
                    catch
                    {
                    }
                };

                // Focus events are re-raised with this panel as sender but with the child's
                // FieldEventArgs unchanged.
                fieldView.FieldGotFocus += HandleFieldGotFocus;

                fieldView.FieldLostFocus += HandleFieldLostFocus;
            }
        }

        private void HandleFieldLostFocus(object sender, FieldEventArgs e)
        {
            if (FieldLostFocus != null)
            {
                FieldLostFocus.Invoke(this, e);
            }
        }

        private void HandleFieldGotFocus(object sender, FieldEventArgs e)
        {
            if (FieldGotFocus != null)
            {
                FieldGotFocus.Invoke(this, e);
            }
        }

        /// <summary>
        /// Adds a blank row at the end and enables the delete button of the row at index, which is
        /// expected to be the previous last row. The root control, when found, and this panel are
        /// suspended so only one relayout follows.
        /// </summary>
        private void AddBlankValue(int index)
        {
            Control rootControl = Helper.FindRootControl(this);
            try
            {
                if (rootControl != null)
                {
                    rootControl.SuspendLayout();
                }
                this.SuspendLayout();
                IFieldModel blankFieldModel = fieldModel.Clone() as IFieldModel;
                blankFieldModel.FieldValues = new object[] { string.Empty };

                AddNewValue(blankFieldModel, true);

                // The bounds check and the null test leave the call harmless when index does not
                // name a FieldDataRow.
                if (index < this.Controls.Count)
                {
                    FieldDataRow row = this.Controls[index] as FieldDataRow;
                    if (row != null)
                    {
                        row.EnableDeleteButton();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this.ResumeLayout();
                if (rootControl != null)
                {
                    rootControl.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Called from the key handler with rowIndex equal to the last row. It appends a blank row,
        /// so the new row lands at rowIndex + 1.
        /// </summary>
        private void UpdateNewValueUI(int rowIndex)
        {
            Control rootControl = Helper.FindRootControl(this);
            try
            {
                if (rootControl != null)
                {
                    rootControl.SuspendLayout();
                }
                this.SuspendLayout();

                IFieldModel blankFieldModel = fieldModel.Clone() as IFieldModel;
                blankFieldModel.FieldValues = new object[] { string.Empty };

                // fromUser is true here, unlike the other callers, but AddNewValue does not read
                // it.
                AddNewValue(blankFieldModel, true, true);

                if (rowIndex < this.Controls.Count)
                {
                    FieldDataRow row = this.Controls[rowIndex] as FieldDataRow;
                    if (row != null)
                    {
                        row.EnableDeleteButton();
                    }

                    // Need to ensure that the values in the drop down are updated now.
                    // Refresh the field value of the field row that was just added.
                    IFieldView fieldView = ((FieldDataRow)this.Controls[rowIndex + 1]).DataControl as IFieldView;
                    if (fieldView != null)
                    {
                        if (this.fieldModel.IsList)
                        {
                            // Only list fields are refreshed, so the new row's drop-down is filled
                            // the same way RefreshFieldValue fills the others.
                            fieldView.RefreshFieldValue(rowIndex + 1, null);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                this.ResumeLayout();
                if (rootControl != null)
                {
                    rootControl.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Notifies listens that the value for an individual field value was changed.
        /// </summary>
        /// <param name="index"></param>
        private void NotifyFieldValueChanged(int index)
        {
            if (this.FieldValueChanged != null)
            {
                // A copy is made so that trimming the trailing blank does not change Values
                // itself.
                List<object> ungroomedValues = new List<object>(this.Values);
                if (ungroomedValues.Count > 0)
                {
                    object lastValue = ungroomedValues.Last();
                    // Only one trailing null or empty string is removed. Example: {"a","",""} is
                    // reported as {"a",""}. Blanks in the middle are kept so that reported
                    // positions stay aligned with the rows.
                    if (lastValue == null || (lastValue is string && string.IsNullOrEmpty((string)lastValue)))
                    {
                        ungroomedValues.RemoveAt(ungroomedValues.Count - 1);
                    }
                }
                // Nothing is built or raised when there are no subscribers.
                this.FieldValueChanged.Invoke(this, new FieldChangeEventArgs(this.FieldName, ungroomedValues.ToArray(), index));
            }
        }

        /// <summary>
        /// Hides the row's validation indicator and clears its tooltip, but only if the indicator
        /// is currently visible. An index past the last row does nothing.
        /// </summary>
        private void ClearValidationError(int index)
        {
            try
            {
                if (index < this.Controls.Count)
                {
                    FieldDataRow fieldRow = this.Controls[index] as FieldDataRow;

                    if (fieldRow != null)
                    {
                        Control ctlValidationMessage = fieldRow.ValidationControl;
                        if (ctlValidationMessage != null && ctlValidationMessage.Visible)
                        {
                            ctlValidationMessage.Visible = false;
                            validationTooltip.SetToolTip(ctlValidationMessage, string.Empty);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A non-empty message shows the row's indicator with that tooltip text, and a null or
        /// empty message hides it. Indexes past the last row are ignored.
        /// </summary>
        private void UpdateValidationMessage(int index, string message)
        {
            try
            {
                if (index < this.Controls.Count)
                {
                    FieldDataRow fieldRow = this.Controls[index] as FieldDataRow;
                    if (fieldRow != null)
                    {
                        Control ctlValidationMessage = fieldRow.ValidationControl;
                        if (ctlValidationMessage != null)
                        {
                            if (!string.IsNullOrEmpty(message))
                            {
                                ctlValidationMessage.Visible = true;
                                validationTooltip.SetToolTip(ctlValidationMessage, message);
                            }
                            else
                            {
                                ctlValidationMessage.Visible = false;
                                validationTooltip.SetToolTip(ctlValidationMessage, string.Empty);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public string FieldName { get; set; }

        public string[] Labels { get; set; }

        public FieldType FieldType { get; set; }

        public string Description { get; set; }

        public int RowId { get; set; }

        public string GroupName { get; set; }

        public bool IsRowStart { get; set; }

        public bool IsRowEnd { get; set; }

        public bool IsHidden { get; set; }

        public bool IsReadOnly { get; set; }

        public int FieldSize { get; set; }

        public int? InitialIndex { get; set; }

        public object InitialValue { get; set; }

        public bool IsList { get; set; }

        public IFieldCollectionPresenter Presenter { get; private set; }

        /// <summary>
        /// Uses the model's IsHidden, not the settable IsHidden property, so changing that property
        /// does not affect navigation.
        /// </summary>
        public bool IsNavigable => !fieldModel.IsHidden;


        /// <summary>
        /// For list fields every row is refreshed, whatever the index. For other fields only the
        /// row at index is refreshed, and -1 does nothing.
        /// </summary>
        public void RefreshFieldValue(int index, object fieldValue)
        {
            // An index of -1 targets every row of a list field.
            if (((index >= 0) && (index < this.Controls.Count)) || index == -1)
            {
                if (this.fieldModel.IsList)
                {
                    // The possible values are fetched once with the requested index, which may be
                    // -1, and reused for every row.
                    var possibleFieldValues = Presenter.GetPossibleFieldValues(this.FieldName, index);
                    var fieldValues = fieldValue as Array;
                    for (int i = 0; i < this.Controls.Count; i++)
                    {
                        if (this.Controls[i] is FieldDataRow dataRow)
                        {
                            if (dataRow.DataControl is FieldViewList fieldViewList)
                            {
                                // When fieldValue is an array, each row takes the element at its
                                // own position, and rows past its end get the whole fieldValue.
                                // Otherwise every row gets fieldValue itself.
                                var fValue = fieldValues != null && i < fieldValues.Length ? fieldValues.GetValue(i) : fieldValue;
                                // The flag is true for the targeted row, or for every row when
                                // index is -1.
                                fieldViewList.RefreshList(possibleFieldValues, i == index || index == -1, fValue);
                            }
                        }
                    }
                }
                else if (index >= 0 && this.Controls[index] is FieldDataRow dataRow)
                {
                    // The row's own index is passed through to the child control.
                    if (dataRow.DataControl is IFieldView fieldView)
                    {
                        fieldView.RefreshFieldValue(index, fieldValue);
                    }
                }
            }
        }

        public void UpdateFieldValue(object fieldValue)
        {
            // Helper.ConvertToArray is used only for non-null input; null leads to the clearing
            // branch below.
            object[] values = fieldValue != null ? Helper.ConvertToArray(fieldValue) : null;
            // List fields with a value keep their current row count: Values is replaced and only
            // rows that have a matching element are updated.
            if (this.fieldModel.IsList && values != null)
            {
                // Values may end up longer or shorter than the row count here, since no rows are
                // added or removed in this branch.
                this.Values = values;
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    if (this.Controls[i] is FieldDataRow dataRow)
                    {
                        if (dataRow.DataControl is FieldViewList fieldViewList)
                        {
                            if (i < values.Length)
                            {
                                fieldViewList.UpdateFieldValue(values[i]);
                            }
                        }
                    }
                }
            }
            else if (values == null || values.Length == 0)
            {
                // This happens when we have null values
                this.SuspendLayout();
                try
                {
                    // A single null entry stands for the cleared field.
                    this.Values = new object[1];
                    // Assumes a first row exists; the constructor always creates at least the
                    // blank row.
                    FieldDataRow fieldRow = this.Controls[0] as FieldDataRow;
                    IFieldView fieldView = fieldRow.DataControl as IFieldView;
                    if (fieldView != null)
                    {
                        fieldView.UpdateFieldValue(null);
                    }

                    // The remaining single row loses its delete button, matching the state of a
                    // freshly created blank row.
                    fieldRow.DisableDeleteButton();

                    // At this point we need to delete the other rows
                    for (int i = this.Controls.Count - 1; i >= 1; i--)
                    {
                        // Removing from the end keeps the indexes of the rows not yet removed
                        // unchanged.
                        this.Controls.RemoveAt(i);
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
            else
            {
                // At this point we need to see whether we need to change the number of rows in the
                // visual layout.
                int maxEntries = 0;
                // The starting row count is kept so that rows added during the loop are not
                // removed by the trimming loop that follows.
                int maxControls = this.Controls.Count;

                this.Values = values;
                this.SuspendLayout();
                try
                {
                    // Existing rows are reused in order. Example: with rows "a" and blank and
                    // values {"x","y","z"}, row 0 gets x, the old blank row gets y, and a new row
                    // is added for z.
                    foreach (object fieldEntry in values)
                    {
                        bool addedNewRow = false;

                        // We need to add more entries here.
                        if (maxEntries >= maxControls)
                        {
                            // A row is added only once the existing rows have run out, so at most
                            // one row is added per value.
                            IFieldModel blankFieldModel = fieldModel.Clone() as IFieldModel;
                            blankFieldModel.FieldValues = new object[] { string.Empty };
                            AddNewValue(blankFieldModel, true);

                            addedNewRow = true;

                            // Reset to a single row's height; OnLayout recomputes the real height
                            // from the rows.
                            this.Height = dataRowHeight + 6;
                        }

                        // Because rows are only ever appended, maxEntries is always a valid
                        // position here.
                        FieldDataRow fieldRow = this.Controls[maxEntries] as FieldDataRow;
                        if (fieldRow != null)
                        {
                            if (addedNewRow)
                            {
                                fieldRow.EnableDeleteButton();
                            }

                            object fieldData = fieldRow.DataControl;
                            IFieldView fieldView = fieldData as IFieldView;
                            if (fieldView != null)
                            {
                                fieldView.UpdateFieldValue(fieldEntry);
                            }
                        }

                        maxEntries++;
                    }

                    // Remove the remaining rows that were returned to us.
                    for (int i = maxControls - 1; i >= maxEntries; i--)
                    {
                        // Rows past the value count are removed from the end. Example: 4 rows and
                        // values {"x"} leave only row 0.
                        this.Controls.RemoveAt(i);
                    }

                    // Always insert an empty value followed by that.
                    if (this.Controls.Count <= maxEntries)
                    {
                        // Guarantees the trailing blank row. Continuing the examples,
                        // {"x","y","z"} ends with 4 rows and {"x"} with 2.
                        IFieldModel blankFieldModel = fieldModel.Clone() as IFieldModel;
                        blankFieldModel.FieldValues = new object[] { string.Empty };
                        AddNewValue(blankFieldModel, true);
                    }
                }
                finally
                {
                    this.ResumeLayout();
                }
            }
        }

        public override string ToString()
        {
            return FieldName;
        }

        /// <summary>
        /// Rows named by an error show its message, and every other row is cleared. Example: with 3
        /// rows and errors for rows 0 and 5, row 0 shows its message, row 5 is ignored, and rows 1
        /// and 2 are cleared.
        /// </summary>
        public void UpdateValidationMessages(IEnumerable<ValidationError> errors)
        {
            // The errors sequence is enumerated up to twice, once by Any and once by the loop.
            if (errors.Any<ValidationError>())
            {
                // Starts with every row index, and each index that has an error is removed,
                // leaving the rows to clear.
                HashSet<int> remainingErrors = new HashSet<int>();
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    remainingErrors.Add(i);
                }

                foreach (ValidationError error in errors)
                {
                    // Errors naming a row past the last one are skipped and do not change any row.
                    if (error.FieldIndex < this.Controls.Count)
                    {
                        remainingErrors.Remove(error.FieldIndex);
                        UpdateValidationMessage(error.FieldIndex, error.Message);
                    }
                }

                // The remaining items need to be cleared.  The values are fine
                if (remainingErrors.Any<int>())
                {
                    foreach (int index in remainingErrors)
                    {
                        ClearValidationError(index);
                    }
                }
            }
            else // Nothing is returned, so make sure each row of data does not have any data.
            {
                // With no errors, every row is hidden through UpdateValidationMessage with an
                // empty message.
                int count = this.Controls.Count;
                for (int i = 0; i < count; i++)
                {
                    UpdateValidationMessage(i, string.Empty);
                }
            }
        }


        /// <summary>
        /// Focus given to the panel is passed to the first row; base.OnGotFocus is not called, so
        /// the panel's own GotFocus event is not raised.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (Controls[0] != null)
            {
                Controls[0].Focus();
            }
        }

        /// <summary>
        /// Stacks the visible rows top to bottom at full width, keeps each row's own height, then
        /// sizes this panel and its parent to the total.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // No layout is done until the panel has a parent, because every width is taken from
            // the parent.
            if (this.Parent == null)
            {
                return;
            }

            // Only the first row's top margin shifts it from 0; each later row starts below the
            // previous row's bottom margin.
            int top = 0;
            int left = this.Padding.Left;
            int maxAvailableWidth = this.Parent.Width - left;

            if (left != this.Left)
            {
                this.Left = this.Margin.Left;
            }

            // The panel stretches to the parent's width minus its own left offset.
            if (maxAvailableWidth != this.Width)
            {
                this.Width = this.Parent.Width - this.Left;
            }

            Helper.Trace("Begin FVMV Layout: {0}, Bounds: {1}", this.Text, this.Bounds.ToString());

            int idx = 0;

            foreach (Control childControl in Controls)
            {
                if (childControl.Visible)
                {
                    int childTop = top + childControl.Margin.Top;
                    int childLeft = childControl.Margin.Left + this.Padding.Left;
                    // Example: panel width 400, a row margin of 3 on each side and padding of 2 on
                    // each side give a row width of 400 - 6 - 4 = 390.
                    int childWidth = this.Width - childControl.Margin.Size.Width - this.Padding.Size.Width;
                    int childHeight = childControl.Height;

                    if (childControl.Width != childWidth || childControl.Top != childTop || childControl.Left != childLeft)
                    {
                        Helper.Trace("Child FVMV: Index: {0}, Bounds: {1}", idx, new Rectangle(childLeft, childTop, childWidth, childHeight).ToString());
                        childControl.SetBounds(childLeft, childTop, childWidth, childHeight);
                    }

                    idx++;

                    top = childTop + childHeight + childControl.Margin.Bottom;
                }
            }

            // The panel's height becomes the sum of the visible rows, so it grows and shrinks as
            // rows are added or removed.
            if (this.Height != top)
            {
                this.Height = top;
            }

            // The parent is resized to the panel's height whenever its client height differs, so
            // the surrounding layout follows the row count.
            if (this.Height != this.Parent.ClientSize.Height)
            {
                this.Parent.Height = this.Height;
            }

            Helper.Trace("End FVMV Layout: {0}, Bounds: {1}", this.Text, this.Bounds.ToString());

        }

        /// <summary>
        /// Returns true only when focus moved to a neighbouring row. Otherwise it focuses the first
        /// row (going forward) or the last row (going back) and returns false, including when it
        /// was already at the first or last row.
        /// </summary>
        public bool NavigateToControl(bool isSkipForward)
        {
            int count = this.Controls.Count;
            for (int i = 0; i < count; i++)
            {
                // The row containing focus is found through ContainsFocus, so focus held by any
                // nested input counts.
                if (this.Controls[i].ContainsFocus)
                {
                    if (isSkipForward && i < (count - 1))
                    {
                        this.Controls[i + 1].Focus();
                        return true;
                    }
                    else if (!isSkipForward && i > 0)
                    {
                        this.Controls[i - 1].Focus();
                        return true;
                    }
                }
            }

            // Reached when no row holds focus or focus is at the first or last row.
            if (count > 0)
            {
                if (isSkipForward)
                {
                    this.Controls[0].Focus();
                }
                else
                {
                    this.Controls[count - 1].Focus();
                }
            }

            return false;
        }

        /// <summary>
        /// Focuses the inner input of a FieldViewBase control and does nothing for any other
        /// control or when there is no input control.
        /// </summary>
        private void SetFocus(Control control)
        {
            FieldViewBase candidate = control as FieldViewBase;
            if (candidate != null)
            {
                if (candidate.InputControl != null)
                {
                    candidate.InputControl.Focus();
                }
            }
        }

        /// <summary>
        /// Optional, but currently needed as some controls need to perform
        /// some operations after creating the field control (such as setting progressive entry)
        /// </summary>
        public void InitializeFieldValue()
        {
            // Nothing happens unless InitialIndex has been set; the stored index and value are
            // then replayed through RefreshFieldValue.
            if (InitialIndex.HasValue)
            {
                RefreshFieldValue(InitialIndex.Value, InitialValue);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it has been assigned.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
