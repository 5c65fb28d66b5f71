using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Controls;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// List field view.
    /// </summary>
    internal class FieldViewList : FieldViewBase
    {
        #region Private Fields

        /// <summary>
        /// Whether the list should be strict about items not in the list
        /// </summary>
        private readonly bool onlyListItems;

        /// <summary>
        /// Maximum allowed list items
        /// </summary>
        private readonly int maxListItems;

        /// <summary>
        /// The initial value for the field, if one exists
        /// </summary>
        private string initialValue;

        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldViewList"/> class.
        /// </summary>
        /// <param name="fieldModel">Field definition.</param>
        /// <param name="presenter">Field presenter.</param>
        public FieldViewList(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
            : base(fieldModel, presenter)
        {
            this.InitializeComponent();
            this.SuspendLayout();

            // Both fields must be set before CreateFieldControl, since OnCreateFieldControl passes
            // maxListItems to the combo box.
            this.maxListItems = fieldModel.MaxListItems;
            // Strict mode is the inverse of the model's AllowNonListItems.
            this.onlyListItems = !fieldModel.AllowNonListItems;

            this.InputControl = this.CreateFieldControl();

            this.ResumeLayout();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Update the value in the control with the value provided.
        /// <para>
        /// Properly handles placing the existing value into the returned list, if not blank or unable to found in presenter
        /// </para>
        /// </summary>
        /// <param name="fieldValue">The new value</param>
        public override void UpdateFieldValue(object fieldValue)
        {
            if (this.InputControl is TokenComboBox)
            {
                // An array contributes its first element, and an empty array gives null; any other
                // value is used directly. Example: { "A", "B" } updates to "A".
                object[] fieldValues = fieldValue as object[];
                object updatedValue = null;
                if (fieldValues != null && fieldValues.Length > 0)
                {
                    updatedValue = fieldValues[0];
                }
                else if (fieldValues == null)
                {
                    updatedValue = fieldValue;
                }

                this.UpdateList(updatedValue);
            }
        }

        /// <summary>
        /// Refreshes the field's value.
        /// </summary>
        /// <param name="index">The index of the field.</param>
        /// <param name="fieldValue">The field's value.</param>
        public override void RefreshFieldValue(int index, object fieldValue)
        {
            // Item order: a current value missing from the presenter's list, then the presenter's
            // values, then a pending initial value missing from the list. Values outside the list
            // are added only when non-list items are allowed.
            TokenComboBox field = this.InputControl as TokenComboBox;
            IEnumerable<string> possibleValues = Presenter.GetPossibleFieldValues(FieldName, index);
            List<string> dedupedList = new List<string>();

            // handle current value
            string currentValue = null;
            if (fieldValue != null)
            {
                // Only the first element of an array is used, and only when it is a string.
                if (fieldValue is Array)
                {
                    object[] moreValues = fieldValue as object[];
                    if (moreValues.Length > 0)
                    {
                        currentValue = moreValues[0] as string;
                    }
                }
                else
                {
                    currentValue = fieldValue as string;
                }
            }

            // With no value passed, the current selection survives if it is a token or still a
            // possible value.
            if (currentValue == null)
            {
                string existingGuid = field.SelectedItem as string;
                if (!string.IsNullOrEmpty(existingGuid))
                {
                    if (LfMaskedField.IsToken(existingGuid) || possibleValues.Contains(existingGuid))
                    {
                        currentValue = existingGuid;
                    }
                }
            }

            if (!string.IsNullOrEmpty(currentValue) && !possibleValues.Contains(currentValue) && !this.onlyListItems)
            {
                dedupedList.Add(currentValue);
            }

            dedupedList.AddRange(possibleValues);

            // handle initial value
            if (!string.IsNullOrEmpty(this.initialValue) && !possibleValues.Contains(this.initialValue) && !this.onlyListItems)
            {
                dedupedList.Add(this.initialValue);
            }

            // choose the initial value
            object selectedValue = null;
            // The initial value is selected once and then cleared, so later refreshes follow the
            // current value.
            if (!string.IsNullOrEmpty(this.initialValue))
            {
                selectedValue = this.initialValue;
                this.initialValue = null;
            }
            else if (dedupedList.Count == 1)
            {
                // A single item is selected automatically.
                selectedValue = dedupedList[0];
            }
            else if (dedupedList.Count == 2 && dedupedList[0] == string.Empty)
            {
                // With two items where the first is empty, the non-empty one is chosen: { "", "X"
                // } selects "X".
                selectedValue = dedupedList[1];
            }
            else
            {
                // In strict mode a current value missing from the list is dropped, leaving the
                // selection empty.
                if (!possibleValues.Contains(currentValue) && this.onlyListItems)
                {
                    currentValue = null;
                }

                selectedValue = currentValue ?? string.Empty;
            }

            // set items
            field.SetItems(dedupedList, selectedValue);
        }

        /// <summary>
        /// Swaps the items shown in the control with the ones given in the list given
        /// </summary>
        /// <param name="newList">The new list to add in</param>
        /// <param name="updateValue">Whether to set the value of the control to default</param>
        /// <param name="valueToSet">The value to set the control to, if any</param>
        public void RefreshList(IEnumerable<string> newList, bool updateValue, object valueToSet)
        {
            // When updateValue is true a new selection is chosen; otherwise the current one is
            // kept. A non-null valueToSet also stops the current value from being carried into the
            // new list.
            TokenComboBox combo = this.InputControl as TokenComboBox;
            object selectedValue = combo.FieldValue;
            var newDedupedList = new List<string>(newList);
            bool nullValueToSet = valueToSet == null;

            // keep the current value if it is not in the new list
            if (!string.IsNullOrEmpty(selectedValue as string) && !newList.Contains(selectedValue as string) && nullValueToSet && !this.onlyListItems)
            {
                newDedupedList.Add(selectedValue as string);
            }

            // choose new index
            object indexToSet = null;
            // Preference order: a lone item; the non-empty one of two items with an empty first;
            // valueToSet if present; empty when nothing was selected or valueToSet is absent; else
            // the current selection. Example: valueToSet "Z" not in the list gives an empty
            // selection.
            if (updateValue)
            {
                if (newDedupedList.Count == 1)
                {
                    indexToSet = newDedupedList[0];
                }
                else if (newDedupedList.Count == 2 && newDedupedList[0] == string.Empty)
                {
                    indexToSet = newDedupedList[1];
                }
                else if (valueToSet != null && newDedupedList.Any(v => valueToSet.Equals(v)))
                {
                    indexToSet = valueToSet;
                } 
                else if (selectedValue == null || !nullValueToSet)
                {
                    indexToSet = string.Empty;
                }
                else
                {
                    indexToSet = selectedValue;
                }
            }
            else if (selectedValue != null)
            {
                indexToSet = selectedValue;
            }

            combo.SetItems(newDedupedList, indexToSet);
        }

        /// <summary>
        /// Gets a control that fits the field's maximum number of characters and gets the value of the field.
        /// </summary>
        /// <returns>The control</returns>
        protected override Control OnCreateFieldControl()
        {
            // create the field control to use
            var newFieldControl = new TokenComboBox(this.maxListItems);
            // The first value, if a string, is held back until the first RefreshFieldValue, which
            // selects it.
            this.initialValue = this.Values != null && this.Values.Length > 0 && this.Values[0] is string ? (string)this.Values[0] : string.Empty;

            // wire up new events
            newFieldControl.SelectedIndexChanged += this.HandleValueChanged;
            newFieldControl.DropDownClosed += this.HandleKeyDownEvent;
            newFieldControl.PreviewKeyDown += this.NewFieldControl_PreviewKeyDown;
            return newFieldControl;
        }

        private void NewFieldControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Arrow keys can change the selection without typing, so they raise KeyDownEvent as
            // well.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
            {
                this.HandleKeyDownEvent(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Method that encompasses the steps needed when the field value changes. Gets the new value of the field.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        protected override void HandleValueChanged(object sender, EventArgs e)
        {
            // Values is updated before notifying so handlers read the new text.
            this.Values = new object[] { this.InputControl.Text };
            this.NotifyFieldValueChanged();
        }

        private void HandleKeyDownEvent(object sender, EventArgs e)
        {
            // KeyDownEvent is raised only when the combo box shows text.
            if (!string.IsNullOrEmpty(this.InputControl.Text))
            {
                this.NotifyKeyDownEvent();
            }
        }

        private void UpdateList(object updatedValue)
        {
            TokenComboBox comboBox = this.InputControl as TokenComboBox;

            // Always uses the possible values for index 0.
            var possibleValues = this.Presenter.GetPossibleFieldValues(FieldName, 0);
            List<string> dedupedList = new List<string>();

            if (updatedValue != null)
            {
                string updatedStringValue = updatedValue as string;
                if (!string.IsNullOrEmpty(updatedStringValue) && !possibleValues.Contains(updatedStringValue) && !this.onlyListItems)
                {
                    dedupedList.Add(updatedStringValue);
                }

                dedupedList.AddRange(possibleValues);

                comboBox.SetItems(dedupedList, updatedValue);
            }
            else
            {
                // A null value leaves the item list unchanged and only sets FieldValue to null.
                comboBox.FieldValue = updatedValue;
            }
        }

        #endregion

        #region Boilerplate Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
        #endregion
    }
}
