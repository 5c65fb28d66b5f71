using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Provides the user interface for editing or selecting a field value from a <see cref="FieldProperties"/> set of data.
    /// </summary>
    public class FieldEditControl2 : ControlWithTokens, IValued, ICustomSelectionFocus
    {
        /// <summary>
        /// Raised when a child control gets focus.
        /// </summary>
        public event EventHandler<EventArgs<Control>> ChildGotFocus;

        /// <summary>
        /// Raised when a child control loses focus.
        /// </summary>
        public event EventHandler<EventArgs<Control>> ChildLostFocus;

        /// <summary>
        /// Raised when the value for this field has changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<object>> ValueChanged;

        /// <summary>
        /// Occurs when the field needs to convert the tokens into their respective values for the active document. 
        /// </summary>
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;

        /// <summary>
        /// Occurs when a token has been clicked on, requesting to navigate to the token's field definition.
        /// </summary>
        public event EventHandler<EventArgs<TokenParserMatch>> GoToDefinition;

        /// <summary>
        /// The FieldProperties used to render the appropriate field controls
        /// </summary>
        private FieldProperties field;
        /// <summary>
        /// Starts as null, so the first ValueChanged reports null as the old value.
        /// </summary>
        private object prevValue;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldEditControl2"/> class.
        /// </summary>
        /// <param name="field">The field definition for this field edit control.</param>
        public FieldEditControl2(FieldProperties field)
        {
            // Layout settings are applied before any child is added; field must be assigned before
            // CreateFieldControl, which reads it and throws on a null field.
            InitializeComponent();
            this.field = field;
            CreateFieldControl();
        }

        /// <summary>
        /// Initializes a new instance for a field with its design. The design's rank, visibility and
        /// mask are applied by the field lists that order and lay out the fields, not by this control.
        /// </summary>
        public FieldEditControl2(FieldProperties field, BPFieldDesign design)
            : this(field)
        {
        }

        /// <summary>
        /// Raised before the token dialog of this field opens; a handler may cancel it.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler BeforeShowTokenDialog;

        /// <summary>
        /// Raised after the token dialog of this field closes.
        /// </summary>
        public event EventHandler AfterShowTokenDialog;

        /// <summary>
        /// Raised when the height of this control changes, with the old and the new height.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Raised when the masked input of this field is about to process a key; a handler may take it.
        /// </summary>
        public event EventHandler<LfMaskedField.BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;

        /// <summary>
        /// Raised when the masked input of this field asks whether a text stands for a token.
        /// </summary>
        public event EventHandler<LfMaskedField.HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        private int previousHeight;

        /// <summary>
        /// Gets whether the value of this field passed its last validation.
        /// </summary>
        public bool IsValid
        {
            get { return string.IsNullOrEmpty(ValidationError); }
        }

        /// <summary>
        /// Selects the whole text of the input.
        /// </summary>
        public void SelectAll()
        {
            if (InputControl is TextBoxBase)
            {
                ((TextBoxBase)InputControl).SelectAll();
            }
            else if (InputControl is ComboBox)
            {
                ((ComboBox)InputControl).SelectAll();
            }
        }

        protected override void InitializeInputControl()
        {
            base.InitializeInputControl();
            LfMaskedField maskedField = InputControl as LfMaskedField;
            if (maskedField != null)
            {
                maskedField.BeforeProcessingKeyDown += FieldControl_BeforeProcessingKeyDown;
                maskedField.HasTokenEquivalent += FieldControl_HasTokenEquivalent;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Height != previousHeight)
            {
                int oldHeight = previousHeight;
                previousHeight = Height;
                if (HeightChanged != null)
                {
                    HeightChanged(this, new ChangedEventArgs<int>(oldHeight, Height));
                }
            }
        }

        private void FieldControl_BeforeProcessingKeyDown(object sender, LfMaskedField.BeforeProcessingKeyDownEventArgs e)
        {
            if (BeforeFieldControlProcessesKeyDown != null)
            {
                BeforeFieldControlProcessesKeyDown(this, e);
            }
        }

        private void FieldControl_HasTokenEquivalent(object sender, LfMaskedField.HasTokenEquivalentEventArgs e)
        {
            if (FieldControlHasTokenEquivalent != null)
            {
                FieldControlHasTokenEquivalent(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> which defines the current value of this user control.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value
        {
            get
            {
                if (field.Type == FieldType.Choice)
                {
                    return ((TokenComboBox)InputControl).FieldValue;
                }
                else if (field.Type == FieldType.Number ||
                    field.Type == FieldType.ShortInt ||
                    field.Type == FieldType.LongInt)
                {
                    return ((LfNumberField)InputControl).FieldValue;
                }
                else if (field.Type == FieldType.Data)
                {
                    // Data fields are never stored in InputControl; the data child is found by the
                    // name given in CreateFieldControl.
                    return ((LfDataField)Controls["LfDataField"]).FieldValue;
                }
                else
                {
                    return ((LfMaskedField)InputControl).FieldValue;
                }
            }
            set
            {
                try
                {
                    // This compares object references, so an equal string held in a different
                    // instance still counts as a change and is assigned again.
                    if (this.Value != value)
                    {
                        if (field.Type == FieldType.Choice)
                        {
                            ((TokenComboBox)InputControl).FieldValue = value;
                        }
                        else if (field.Type == FieldType.Number ||
                            field.Type == FieldType.ShortInt ||
                            field.Type == FieldType.LongInt)
                        {
                            ((LfNumberField)InputControl).FieldValue = (string)value;
                        }
                        else if (field.Type == FieldType.Data)
                        {
                            ((LfDataField)Controls["LfDataField"]).FieldValue = (string)value;
                        }
                        else
                        {
                            ((LfMaskedField)InputControl).FieldValue = value;
                        }
                    }
                    else if (InputControl is LfMaskedField && ((LfMaskedField)InputControl).MaskShouldBeLoaded)
                    {
                        // ensure field mask is loaded on first display
                        ((LfMaskedField)InputControl).LoadMask();
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
            }
        }

        #region IValued Members

        /// <summary>
        /// Gets the type of the value that this user control expects.
        /// </summary>
        /// <value>
        /// The type of the expected value.
        /// </value>
        public Type ExpectedValueType
        {
            get
            {
                if (this.field.Type == FieldType.Choice)
                {
                    return typeof(string);
                }

                if (this.field.Type == FieldType.Number)
                {
                    return typeof(string);
                }

                // Every field type reports string.
                return typeof(string);
            }
        }
        #endregion

        /// <summary>
        /// Determines the validity of a token being inserted by the user, for this field.
        /// </summary>
        /// <param name="token">The proposed token.</param>
        /// <returns>True if this token can be inserted for this field, otherwise False if this token cannot be inserted.</returns>
        public virtual bool IsValidToken(Token token)
        {
            // A token with no type is accepted for any field.
            if (token.Type == TokenType.None)
            {
                return true;
            }

            if (this.field.Type == FieldType.Date)
            {
                return IncludeTokenType(token.Type, this.field.IsMultiValued, TokenType.Date, TokenType.MultivalueDate);
            }
            else if (this.field.Type == FieldType.DateTime)
            {
                // DateTime fields accept the same date tokens as Date fields.
                return IncludeTokenType(token.Type, this.field.IsMultiValued, TokenType.Date, TokenType.MultivalueDate);
            }
            else if (this.field.Type == FieldType.Time)
            {
                // Time has no multivalued token type in its list.
                return IncludeTokenType(token.Type, this.field.IsMultiValued, TokenType.Time);
            }
            else if (this.field.Type == FieldType.Number || this.field.Type == FieldType.LongInt)
            {
                return IncludeTokenType(token.Type, this.field.IsMultiValued, TokenType.Number, TokenType.MultivalueNumber, TokenType.Boolean);
            }
            else if (this.field.Type == FieldType.ShortInt)
            {
                // Unlike Number and LongInt, ShortInt does not list MultivalueNumber.
                return IncludeTokenType(token.Type, this.field.IsMultiValued, TokenType.Number, TokenType.Boolean);
            }

            // Choice, Data, GeneratedMask and any other type accept every token.
            return true;
        }

        /// <summary>
        /// Resets and reparses the tokens of the input control when the context changes.
        /// </summary>
        public void OnContextChanged()
        {
            if (InputControl is TokenTextBox)
            {
                ((TokenTextBox)InputControl).ResetTokenCache();
                ((TokenTextBox)InputControl).ReparseTokens();
            }
        }

        /// <summary>
        /// Updates the field control when the field definition is updated.
        /// </summary>
        /// <param name="field">The new field definition.</param>
        /// <param name="fieldIndex">The index of this field on the corresponding page.</param>
        public virtual void UpdateFieldControl(FieldProperties field, int fieldIndex)
        {
            this.field = field;
            if (this.field.Type == FieldType.GeneratedMask)
            {
                TokenTextBox tb = this.InputControl as TokenTextBox;
                if (tb != null)
                {
                    // see whether or not we need to regenerate the mask
                    if (!string.Equals(tb.RegEx, field.Regex))
                    {
                        tb.AllowGenerateMask = true;
                        tb.RegEx = field.Regex;
                        tb.GenerateMask();
                    }
                    else if (!string.IsNullOrEmpty(tb.RegEx))
                    {
                        // regenerate the mask, regardless of size, because the mask contains +'s instead of a hard coded mask when using a regular expression
                        tb.IsGenerated = false;
                        tb.AllowGenerateMask = true;
                        tb.GenerateMask();
                    }

                    // The size is synced after the mask work, and only when it differs.
                    if (tb.FieldSize != field.Size)
                    {
                        tb.FieldSize = field.Size;
                    }
                }
            }
            else if (this.field.Type == FieldType.Date || this.field.Type == FieldType.DateTime || this.field.Type == FieldType.Time)
            {
                TokenTextBox tb = this.InputControl as TokenTextBox;

                // if we create a date, time, or date/time field, make sure to keep or remove the field validation and mask.
                tb.AllowGenerateMask = true;
                // Date and time fields drop any expression so the mask is rebuilt from the field
                // type alone.
                tb.RegEx = string.Empty;
                tb.GenerateMask();
            }
            else if (this.field.Type == FieldType.Choice)
            {
                TokenComboBox cb = this.InputControl as TokenComboBox;
                // The current value is read before SetItems, because replacing the items can clear
                // the selection.
                object value = Value;
                cb.SetItems(this.field.ListValues);

                // Restores the earlier value only when SetItems cleared it; a value already null
                // stays null.
                if (value != null && Value == null)
                {
                    Value = value;
                }
            }
        }

        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            // Data fields are not held in InputControl, so focus goes to the named data child
            // directly.
            if (field.Type == FieldType.Data)
            {
                // Try to get the ICustomSelectionFocus implementation.
                // If the user provided their own implementation of datafield then they could have not implemented ICustomSelectionFocus
                if (Controls["LfDataField"] is ICustomSelectionFocus)
                {
                    ((ICustomSelectionFocus)Controls["LfDataField"]).SetSelectionFocus(fromBack);
                }
                else
                {
                    // Without that interface the child can only take plain focus, with no front or
                    // back selection.
                    Controls["LfDataField"].Focus();

                }
            }
            else
            {
                // Non-data fields use the inherited SetSelectionFocus.
                SetSelectionFocus(fromBack);
            }
        }

        #region Internal Methods
        /// <summary>
        /// Determines whether the specified token type is one of the supported token types.
        /// </summary>
        /// <param name="type">The proposed token type.</param>
        /// <param name="canBeMultivalued">Whether the field accepts multivalued tokens.</param>
        /// <param name="supportedTypes">The supported token types.</param>
        /// <returns></returns>
        protected virtual bool IncludeTokenType(TokenType type, bool canBeMultivalued, params TokenType[] supportedTypes)
        {
            bool proposedTypeAccepted = false;
            // A multivalued token is rejected outright when the field is not multivalued, whatever
            // its base type.
            if ((type & TokenType.IsMultivalued) == TokenType.IsMultivalued)
            {
                if (!canBeMultivalued)
                {
                    return false;
                }
            }

            foreach (TokenType supportedType in supportedTypes)
            {
                // A supported type matches when all of its bits are present in the proposed type,
                // so a proposed type with extra flags can still match.
                proposedTypeAccepted |= ((type & supportedType) == supportedType);
            }

            // With no supported types passed, nothing matches and this returns false.
            return proposedTypeAccepted;
        }
        #endregion

        protected override void OnShowTokenListChanged()
        {
            base.OnShowTokenListChanged();
            // Token features on a text box are turned off whenever the token list is hidden.
            if (InputControl is TokenTextBox)
            {
                ((TokenTextBox)InputControl).DisableFeatures = !ShowTokenList;
            }
        }

        protected virtual void CreateFieldControl()
        {
            Control result = null;
            if (field.Type == FieldType.Choice)
            {
                // Make a choice control.
                TokenComboBox choiceControl = new TokenComboBox();
                // Items are loaded before SelectedIndexChanged is hooked, so filling the list does
                // not raise ValueChanged.
                choiceControl.SetItems(field.ListValues);
                choiceControl.SelectedIndexChanged += FieldControl_ValueChanged;
                InputControl = choiceControl;
                result = choiceControl;
            }
            else if (field.Type == FieldType.Number || field.Type == FieldType.ShortInt || field.Type == FieldType.LongInt)
            {
                LfNumberField nfControl = new LfNumberField();
                nfControl.ResolveTokens += FieldControl_ResolveTokens;
                nfControl.GoToDefinition += FieldControl_GoToDefinition;
                nfControl.DisableFeatures = true;

                if (field.Type == FieldType.ShortInt)
                {
                    nfControl.ShortIntegerMode = true;
                }
                else if (field.Type == FieldType.LongInt)
                {
                    nfControl.LongIntegerMode = true;
                }

                // The empty value is set before TextChanged is hooked, so creation does not raise
                // ValueChanged.
                nfControl.FieldValue = string.Empty;

                nfControl.TextChanged += FieldControl_ValueChanged;

                InputControl = nfControl;
                result = nfControl;
            }
            else if (field.Type == FieldType.Data)
            {
                LfDataField dataField = new LfDataField();
                // This name is the key every Controls["LfDataField"] lookup relies on.
                dataField.Name = "LfDataField";
                dataField.Dock = DockStyle.Fill;
                dataField.UserEnteredData += new EventHandler(FieldControl_ValueChanged);

                Controls.Add(dataField);
                // Docked controls are laid out in reverse z-order, so the front-most child docks
                // last and fills the space the other docked children leave.
                dataField.BringToFront();
                result = dataField;
            }
            else
            {
                TokenTextBox tb = new TokenTextBox();
                tb.FieldSize = field.Size;
                tb.FieldType = field.Type;
                tb.RegEx = field.Regex;
                // As with the number field, this runs before TextChanged is hooked so the initial
                // empty value raises no ValueChanged.
                tb.FieldValue = string.Empty;
                tb.TextChanged += FieldControl_ValueChanged;
                tb.ResolveTokens += FieldControl_ResolveTokens;
                tb.GoToDefinition += FieldControl_GoToDefinition;
                tb.DisableFeatures = true;

                // Fields of 50 characters or more get a multiline box.
                if (field.Size >= 50)
                {
                    tb.Multiline = true;
                    // Enter does not insert a line break, even though the box is multiline.
                    tb.AcceptsReturn = false;
                    // Four text lines plus 7 pixels; with a 13-pixel font that is 13 * 4 + 7 = 59.
                    tb.Height = tb.Font.Height * 4 + 7;
                    tb.ScrollBars = ScrollBars.Vertical;
                }
                InputControl = tb;
                result = tb;
            }

            if (result != null)
            {
                // add got focus/lost focus handles
                result.GotFocus += FieldControl_GotFocus;
                result.LostFocus += FieldControl_LostFocus;
                // Only the direct children of the control get focus handlers; deeper descendants
                // do not.
                foreach (Control control in result.Controls)
                {
                    control.GotFocus += FieldControl_GotFocus;
                    control.LostFocus += FieldControl_LostFocus;
                }
            }
        }

        protected override void OnTokenButtonGotFocus(object sender, EventArgs e)
        {
            base.OnTokenButtonGotFocus(sender, e);
            if (ChildGotFocus != null)
            {
                // Token button focus is reported like focus on the input controls, with this
                // control as the sender.
                ChildGotFocus(this, new EventArgs<Control>((Control)sender));
            }
        }

        protected override void OnTokenButtonLostFocus(object sender, EventArgs e)
        {
            base.OnTokenButtonLostFocus(sender, e);
            if (ChildLostFocus != null)
            {
                ChildLostFocus(this, new EventArgs<Control>((Control)sender));
            }
        }

        private void FieldControl_ValueChanged(object sender, EventArgs e)
        {
            // The reported value is read again from the control, not taken from the event.
            this.OnValueChanged(this.Value);
        }

        private void FieldControl_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            this.OnResolveTokens(e);
        }

        /// <summary>
        /// Raises ResolveTokens for the field control's token resolution; a derived control may change the tokens.
        /// </summary>
        protected virtual void OnResolveTokens(TokenTextBox.ResolveTokensEventArgs e)
        {
            if (ResolveTokens != null)
            {
                ResolveTokens(this, e);
            }
        }

        /// <summary>
        /// Called when a calendar drop-down of the field control opens; a derived control may pass it on.
        /// </summary>
        protected virtual void OnCalendarMenuShown(ContextMenuStrip calendarMenu, ToolStripCalendar calendarMenuItem)
        {
        }

        /// <summary>
        /// Called when a calendar drop-down of the field control closes; a derived control may pass it on.
        /// </summary>
        protected virtual void OnCalendarMenuClosed(ContextMenuStrip calendarMenu, ToolStripCalendar calendarMenuItem)
        {
        }

        private void FieldControl_GoToDefinition(object sender, EventArgs<TokenParserMatch> e)
        {
            if (GoToDefinition != null)
            {
                // The original sender is passed on here, while the other forwarded events use this
                // control as the sender.
                GoToDefinition(sender, e);
            }
        }

        private void FieldControl_GotFocus(object sender, EventArgs e)
        {
            if (ChildGotFocus != null)
            {
                ChildGotFocus(this, new EventArgs<Control>((Control)sender));
            }
        }

        private void FieldControl_LostFocus(object sender, EventArgs e)
        {
            if (ChildLostFocus != null)
            {
                ChildLostFocus(this, new EventArgs<Control>((Control)sender));
            }
        }

        protected virtual void OnValueChanged(object newValue)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new ChangedEventArgs<object>(prevValue, newValue));
            }

            // prevValue is updated even when nobody is subscribed, so the next event still reports
            // the correct old value.
            prevValue = newValue;
        }

        internal void ResetSelection()
        {
            if (this.field != null)
            {
                // Only text box inputs are selected; choice, number and data fields are left as
                // they are.
                TokenTextBox tb = InputControl as TokenTextBox;
                if (tb != null)
                {
                    tb.SelectAll();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "FieldEditControl2";
            this.ResumeLayout(false);
        }
    }
}
