using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>Control for edit controls.</summary>
    public class FieldEditControl : ControlWithTokens, IValued, ICustomSelectionFocus
    {
        /// <summary>Initializes a new instance of the <see cref="T:Obnevio.Metadata.UI.FieldEditControl" /> class.</summary>
        /// <param name="field">Obnevio field.</param>
        public FieldEditControl(ObnevioField field)
        {
            InitializeComponent();
            // The field must be stored before CreateFieldControl, which reads it throughout.
            this.field = field;
            CreateFieldControl();
        }

        bool IncludeTokenType(ObnevioTokenType type, bool canBeMultivalued, params ObnevioTokenType[] supportedTypes)
        {
            bool isValid = false;

            // A multivalue token is refused outright when the field takes a single value, whatever
            // its other flags.
            if (type.HasFlag(ObnevioTokenType.Multivalue) && !canBeMultivalued)
            {
                return false;
            }

            // A token passes if it carries any one of the supported flags. With no supported types
            // the result is false.
            foreach (ObnevioTokenType supportedType in supportedTypes)
            {
                isValid |= type.HasFlag(supportedType);
            }
            return isValid;
        }

        private void CreateFieldControl()
        {
            string displayName;
            if (field.IsRequired)
            {
                // The required marker is put in front of the name, and that name is what
                // accessibility reports for the field.
                displayName = Resources.Required_Field + field.DisplayName;
            }
            else
            {
                displayName = field.DisplayName;
            }
            Control control = null;
            if (field.Type == ObnevioFieldType.List)
            {
                LfListField listField = new LfListField();
                /* If this list field is for placeholder, then don't auto populate list value */
                listField.DontAutoPopulateListValue = field.IsParentFormField || field.IsFormField;
                listField.SetItems(field.ListValues, field.MaxListCount);
                listField.SelectedIndexChanged += FieldControl_ValueChanged;
                listField.TextChanged += FieldControl_ValueChanged;
                // The inner combo box is what takes focus, so it needs the name as well as the
                // outer control.
                listField.ComboBox.AccessibleName = displayName;
                InputControl = listField;
                control = listField;
            }
            else if (field.Type == ObnevioFieldType.Number
                 || field.Type == ObnevioFieldType.ShortInteger
                 || field.Type == ObnevioFieldType.LongInteger)
            {
                LfNumberField numberField = new LfNumberField();
                if (field.Type == ObnevioFieldType.ShortInteger)
                {
                    numberField.ShortIntegerMode = true;
                }
                else if (field.Type == ObnevioFieldType.LongInteger)
                {
                    numberField.LongIntegerMode = true;
                }
                numberField.FieldFormatPattern = field.FormatPattern;
                // The currency pattern is deliberately given the same FormatPattern as the number
                // pattern.
                numberField.FieldCurrencyPattern = field.FormatPattern;
                numberField.FieldFormat = field.Format;
                numberField.FieldType = field.Type;
                // The editor starts empty; a real value comes later through Value.
                numberField.FieldValue = string.Empty;
                numberField.TextChanged += FieldControl_ValueChanged;
                InputControl = numberField;
                control = numberField;
            }
            else if (field.Type == ObnevioFieldType.Binary)
            {
                LfDataField dataField = new LfDataField();
                // The binary editor is never assigned to InputControl. Value and SetSelectionFocus
                // find it by this name in Controls, so renaming it breaks both.
                dataField.Name = FieldEditControl.BinaryFieldCtrlIndex;
                dataField.Dock = DockStyle.Fill;
                dataField.UserEnteredData += FieldControl_ValueChanged;
                Controls.Add(dataField);
                dataField.BringToFront();
                control = dataField;
            }
            else if (field.Type == ObnevioFieldType.Date
                 || field.Type == ObnevioFieldType.Time
                 || field.Type == ObnevioFieldType.DateTime)
            {
                LfDateTimeField dateTimeField = new LfDateTimeField(field.Type, field.Format, field.FormatPattern);
                dateTimeField.TextChanged += FieldControl_ValueChanged;
                // The inner text box takes focus, so it carries the accessible name too.
                dateTimeField.InnerTextBox.AccessibleName = displayName;
                InputControl = dateTimeField;
                control = dateTimeField;
            }
            else
            {
                TokenTextBox tokenTextBox = new TokenTextBox();
                tokenTextBox.FieldSize = field.Size;
                tokenTextBox.FieldType = field.Type;
                tokenTextBox.RegEx = field.Regex;
                tokenTextBox.FieldValue = string.Empty;
                tokenTextBox.TextChanged += FieldControl_ValueChanged;
                // Sizes of 50 and up get a four-line box with a vertical scroll bar, so 40 stays
                // on one line and 50 wraps. Enter is not accepted, so it never puts a line break
                // into the value.
                if (field.Size >= 50)
                {
                    tokenTextBox.Multiline = true;
                    tokenTextBox.AcceptsReturn = false;
                    tokenTextBox.LineCountWithoutScroll = 4;
                    tokenTextBox.ScrollBars = ScrollBars.Vertical;
                }
                InputControl = tokenTextBox;
                control = tokenTextBox;
            }
            if (control != null)
            {
                control.AccessibleName = displayName;
                control.GotFocus += FieldControl_GotFocus;
                control.LostFocus += FieldControl_LostFocus;
                /* Also add event to inner controls of inputControl */
                foreach (Control innerCtrl in control.Controls)
                {
                    innerCtrl.GotFocus += FieldControl_GotFocus;
                    innerCtrl.LostFocus += FieldControl_LostFocus;
                }
            }
        }

        void FieldControl_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(Value);
        }

        void FieldControl_GotFocus(object sender, EventArgs e)
        {
            if (ChildGotFocus != null)
            {
                // Handlers are only attached to controls, so the cast holds.
                ChildGotFocus(this, new Obnevio.Metadata.EventArgs<Control>((Control)sender));
            }
        }

        void FieldControl_LostFocus(object sender, EventArgs e)
        {
            if (ChildLostFocus != null)
            {
                ChildLostFocus(this, new Obnevio.Metadata.EventArgs<Control>((Control)sender));
            }
        }

        void OnValueChanged(object newValue)
        {
            /* Prevent firing twice consecutively if the value didn't change -- this can happen when the field value
             * is updated by InsertToken while also loosing focus */
            bool valueChanged = (prevValue == null ||
                               (prevValue is string && string.IsNullOrEmpty(prevValue as string))) ||
                               !prevValue.Equals(newValue);
            // The previous value only advances when the event is actually raised, so with no
            // subscriber it stays put. Handlers also still see the old PreValue while they run. A
            // null or empty previous value always counts as a change, so repeated empty values
            // each raise the event.
            if (valueChanged && ValueChanged != null)
            {
                ValueChanged(this, new ChangedEventArgs<object>(prevValue, newValue));
                // This is set after raising, so PreValue during the event is still the old value.
                prevValue = newValue;
            }
        }

        /// <summary>Raises the <see cref="!:OnTokenButtonGotFocus(Object,EventArgs)" /> event.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected override void OnTokenButtonGotFocus(object sender, EventArgs e)
        {
            // The base handling runs first, then the focus is reported like any other child focus.
            base.OnTokenButtonGotFocus(sender, e);
            if (ChildGotFocus != null)
            {
                ChildGotFocus(this, new Obnevio.Metadata.EventArgs<Control>((Control)sender));
            }
        }

        /// <summary>Raises the <see cref="!:OnTokenButtonLostFocus(Object,EventArgs)" /> event.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected override void OnTokenButtonLostFocus(object sender, EventArgs e)
        {
            base.OnTokenButtonLostFocus(sender, e);
            if (ChildLostFocus != null)
            {
                ChildLostFocus(this, new Obnevio.Metadata.EventArgs<Control>((Control)sender));
            }
        }

        /// <summary>Resets the selection.</summary>
        internal void ResetSelection()
        {
            if (field == null)
            {
                return; /* column header is a FieldEditControl but has no field */
            }
            // Only text and date/time editors select their content. List, number and binary
            // editors keep their current selection.
            if (InputControl as TokenTextBox != null)
            {
                ((TextBoxBase)InputControl).SelectAll();
            }
            else if (InputControl as LfDateTimeField != null)
            {
                (InputControl as LfDateTimeField).SelectAll();
            }
        }

        /// <summary>Determines if the specified token is valid.</summary>
        /// <param name="token">The token variable to check.</param>
        /// <returns>true if the specified token is valid; otherwise, false.</returns>
        public bool IsValidToken(ObnevioToken token)
        {
            // Literal tokens fit every field, even ahead of the multivalue check.
            if (token.Type == ObnevioTokenType.Literal)
            {
                return true;
            }
            else if (field.Type == ObnevioFieldType.Date)
            {
                return IncludeTokenType(token.Type, field.IsMultiValued, ObnevioTokenType.Date);
            }
            else if (field.Type == ObnevioFieldType.Time)
            {
                // Time fields also accept Date tokens.
                return IncludeTokenType(token.Type, field.IsMultiValued, ObnevioTokenType.Date, ObnevioTokenType.Time);
            }
            else if (field.Type == ObnevioFieldType.DateTime)
            {
                return IncludeTokenType(token.Type, field.IsMultiValued, ObnevioTokenType.DateTime);
            }
            else if (field.Type == ObnevioFieldType.Number ||
                field.Type == ObnevioFieldType.LongInteger ||
                field.Type == ObnevioFieldType.ShortInteger)
            {
                return IncludeTokenType(token.Type, field.IsMultiValued, ObnevioTokenType.Number,
                    ObnevioTokenType.Sequence, ObnevioTokenType.SequenceStep);
            }
            // String, list and binary fields accept every token, including multivalue ones.
            return true;
        }

        /// <summary>Handles the ContextChanged event and notifies children.</summary>
        public void OnContextChanged()
        {
            // Only text editors keep a token cache. Other editors ignore a context change.
            if (InputControl as TokenTextBox != null)
            {
                ((TokenTextBox)InputControl).ResetTokenCache();
            }
        }

        /// <summary>Updates field control.</summary>
        /// <param name="field">Obnevio field.</param>
        /// <param name="fieldIndex">Index of the field.</param>
        public void UpdateFieldControl(ObnevioField field, int fieldIndex)
        {
            // The editor built in the constructor is kept. The new field must have the same type
            // as the first one, because Value and this method branch on the new type and cast
            // InputControl to match.
            this.field = field;
            if (this.field.Type == ObnevioFieldType.String)
            {
                /* Set regular expression. If regular expression changes, regenerate masks. */
                if (InputControl as TokenTextBox != null)
                {
                    TokenTextBox input = (TokenTextBox)InputControl;
                    // If the regex changed, it is stored and the mask rebuilt. If it is the same
                    // and not empty, IsGenerated is cleared to force a rebuild. If it is the same
                    // and empty, the mask is left alone.
                    if (!string.Equals(input.RegEx, this.field.Regex))
                    {
                        input.AllowGenerateMask = true;
                        input.RegEx = this.field.Regex;
                        input.GenerateMask();
                    }
                    else if (!string.IsNullOrEmpty(input.RegEx))
                    {
                        input.IsGenerated = false;
                        input.AllowGenerateMask = true;
                        input.GenerateMask();
                    }
                    if (input.FieldSize != this.field.Size)
                    {
                        input.FieldSize = this.field.Size;
                    }
                }
            }
            else if (this.field.Type == ObnevioFieldType.Date ||
               this.field.Type == ObnevioFieldType.Time ||
               this.field.Type == ObnevioFieldType.DateTime)
            {
                if (InputControl as LfDateTimeField != null)
                {
                    (InputControl as LfDateTimeField).GenerateMask();
                }
            }
            else if (this.field.Type == ObnevioFieldType.List)
            {
                if (InputControl as LfListField != null)
                {
                    (InputControl as LfListField).SetItems(this.field.ListValues, this.field.MaxListCount);
                }
            }
        }

        /// <summary>Update the list values for this field's drop down menu</summary>
        /// <param name="list">
        /// list of new values, which can be empty if the field is configured not to auto populate list values
        /// </param>
        /// <param name="listCount">
        /// telling if the returning list is complete, if it is false, the list is not complete and when user inputs a value,
        /// me may need to query more data from server
        /// </param>
        public void UpdateListValues(IEnumerable<string> list, int listCount)
        {
            // This call is ignored for non-list fields.
            if (field.Type == ObnevioFieldType.List)
            {
                if (InputControl as LfListField != null)
                {
                    (InputControl as LfListField).SetItems(list, listCount);
                }
            }
        }

        #region ICustomSelectionFocus Members
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // The binary editor handles its own selection focus when it supports it. Otherwise it
            // just takes plain focus.
            if (field.Type == ObnevioFieldType.Binary)
            {
                /* If the field contains an LfDataField. Set selection focus to that field.
                 * LfDatafield also implements ICustomSelectionFocus. */
                if (Controls[FieldEditControl.BinaryFieldCtrlIndex] is ICustomSelectionFocus)
                {
                    (Controls[FieldEditControl.BinaryFieldCtrlIndex] as ICustomSelectionFocus).SetSelectionFocus(fromBack);
                }
                else
                {
                    Controls[FieldEditControl.BinaryFieldCtrlIndex].Focus();
                }
            }
            else
            {
                // The explicit interface member can only be reached through the interface, so this
                // call goes to this control's own SetSelectionFocus rather than back here.
                SetSelectionFocus(fromBack);
            }
        }
        #endregion

        /// <summary>Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl" /> and optionally releases the managed resources.</summary>
        /// <param name="disposing">
        /// <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release
        /// only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            /* 
			 * FieldEditControl
			 * 
			 */
            AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FieldEditControl";
            ResumeLayout(false);
        }

        #endregion
        /// <summary>Event queue for all listeners interested in ChildGotFocus events.</summary>
        public event EventHandler<Obnevio.Metadata.EventArgs<Control>> ChildGotFocus;

        /// <summary>Event queue for all listeners interested in ChildLostFocus events.</summary>
        public event EventHandler<Obnevio.Metadata.EventArgs<Control>> ChildLostFocus;

        /// <summary>Event queue for all listeners interested in ValueChanged events.</summary>
        public event EventHandler<ChangedEventArgs<object>> ValueChanged;

        /// <summary>Gets the value.</summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                // Each branch must match the editor chosen in CreateFieldControl. If it doesn't,
                // the as-cast gives null and reading FieldValue throws NullReferenceException.
                if (field.Type == ObnevioFieldType.List)
                {
                    return (InputControl as LfListField).FieldValue;
                }
                else if (field.Type == ObnevioFieldType.Number ||
                         field.Type == ObnevioFieldType.ShortInteger ||
                         field.Type == ObnevioFieldType.LongInteger)
                {
                    return (InputControl as LfNumberField).FieldValue;
                }
                else if (field.Type == ObnevioFieldType.Binary)
                {
                    return (Controls[BinaryFieldCtrlIndex] as LfDataField).FieldValue;
                }
                else if (field.Type == ObnevioFieldType.Date ||
                         field.Type == ObnevioFieldType.Time ||
                         field.Type == ObnevioFieldType.DateTime)
                {
                    return (InputControl as LfDateTimeField).FieldValue;
                }
                return (InputControl as LfMaskedField).FieldValue;
            }
            set
            {
                try
                {
                    // Both sides are typed object, so this compares references. An equal string in
                    // a different instance still goes through the typed setter. Only an identical
                    // reference takes the mask-reload branch.
                    if (Value != value)
                    {
                        if (field.Type == ObnevioFieldType.List)
                        {
                            (InputControl as LfListField).FieldValue = value;
                        }
                        else if (field.Type == ObnevioFieldType.Number ||
                                 field.Type == ObnevioFieldType.ShortInteger ||
                                 field.Type == ObnevioFieldType.LongInteger)
                        {
                            (InputControl as LfNumberField).FieldValue = value;
                        }
                        else if (field.Type == ObnevioFieldType.Binary)
                        {
                            (Controls[BinaryFieldCtrlIndex] as LfDataField).FieldValue = value;
                        }
                        else if (field.Type == ObnevioFieldType.Date ||
                                 field.Type == ObnevioFieldType.Time ||
                                 field.Type == ObnevioFieldType.DateTime)
                        {
                            (InputControl as LfDateTimeField).FieldValue = value;
                        }
                        else
                        {
                            (InputControl as LfMaskedField).FieldValue = value;
                        }
                    }
                    else
                    {
                        LfMaskedField maskedField = InputControl as LfMaskedField;
                        if (maskedField != null && maskedField.MaskShouldBeLoaded)
                        {
                            maskedField.LoadMask();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure while assigning is shown to the user and swallowed, so callers
                    // of the setter never see the exception.
                    RtlMessageBox.ShowError(FindForm(), ex.Message);
                }
            }
        }

        /// <summary>Gets the pre value.</summary>
        /// <value>The old Obnevio field value.</value>
        public object PreValue
        {
            get { return prevValue; }
        }

        /// <summary>Expected type of value</summary>
        /// <returns>The Type of value the control expects</returns>
        public Type ExpectedValueType
        {
            // This is always string, whatever the field type.
            get
            {
                return typeof(System.String);
            }
        }

        /// <summary>Indicates whether or not any value is currently being changed</summary>
        /// <value>
        /// true if the value is changing, false otherwise
        /// </value>
        public bool ValueIsChanging { get; set; }

        /// <summary>
        /// This is the control name used as the Controls key for the binary editor.
        /// </summary>
        static readonly string BinaryFieldCtrlIndex = "LfDataField";

        ObnevioField field;

        /// <summary>
        /// This holds the last value reported through ValueChanged, and it stays null until the
        /// first report.
        /// </summary>
        object prevValue;
        IContainer components;
    }
}
