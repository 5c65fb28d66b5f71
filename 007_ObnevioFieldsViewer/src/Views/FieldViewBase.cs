using Obnevio.FieldsViewer.Controls;
using Obnevio.FieldsViewer.Controls.Interfaces;
using Obnevio.FieldsViewer.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Base view for one metadata field. Derived views build their input control in
    /// OnCreateFieldControl. Edits mark the view dirty, and FieldValueChanged is raised only when
    /// focus leaves the control.
    /// </summary>
    internal abstract class FieldViewBase : ControlWithTokens, IFieldView, IFieldControlFocus, ICloneable
    {
        #region Fields

        /// <summary>
        /// May hold null or an empty array; the Values getter hides that from callers.
        /// </summary>
        private object[] fieldValues;
        /// <summary>
        /// Set by every edit. Cleared on focus loss once the change has been reported.
        /// </summary>
        private bool isDirty;

        #endregion

        /// <summary>
        /// Taken from the model's RegEx. Never null after construction; an empty string means no
        /// mask.
        /// </summary>
        public string Mask { get; private set; }

        public string Description { get; set; }

        public string GroupName { get; set; }

        public bool IsMultivalued { get; set; }

        public bool IsList { get; set; }

        public int RowId { get; set; }

        public bool IsRowStart { get; set; }

        public bool IsRowEnd { get; set; }

        public bool IsHidden { get; set; }

        public bool IsReadOnly { get; set; }

        public int FieldSize { get; set; }

        public int? InitialIndex { get; set; }

        public object InitialValue { get; set; }

        public object[] Values
        {
            get
            {
                // Never returns null or an empty array, so callers may read Values[0] without
                // checking. A stored null comes back as { "" }.
                if (fieldValues == null || fieldValues.Length == 0)
                {
                    return new object[] { string.Empty };
                }

                return fieldValues;
            }

            set
            {
                // Stripping applies only when a mask is set and the input control is an
                // LfMaskedField. The constructor assigns Values before Mask and before any input
                // control exists, so this branch does not run there.
                if (value != null && value.Length > 0
                    && !string.IsNullOrEmpty(Mask)
                    && InputControl is LfMaskedField mask)
                {
                    List<string> strippedValues = new List<string>();
                    string emptyMask = mask.GetEmptyMaskString();

                    // Each element must be a string here; the foreach cast throws
                    // InvalidCastException for anything else.
                    foreach (string requestValue in value)
                    {
                        // A value equal to the mask's empty rendering is stored as an empty
                        // string, so an untouched masked field reads as blank.
                        if (emptyMask == requestValue)
                        {
                            strippedValues.Add(string.Empty);
                            continue;
                        }

                        strippedValues.Add(requestValue);
                    }

                    fieldValues = strippedValues.ToArray();
                }
                else
                {
                    this.fieldValues = value;
                }
            }
        }

        public string FieldName { get; set; }

        public string[] Labels { get; set; }

        public FieldType FieldType { get; set; }

        public IFieldCollectionPresenter Presenter { get; private set; }

        #region Events

        public event EventHandler<FieldChangeEventArgs> FieldValueChanged;

        public event EventHandler KeyDownEvent;

        public event EventHandler<FieldEventArgs> FieldGotFocus;

        public event EventHandler<FieldEventArgs> FieldLostFocus;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldViewBase"/> class.
        /// </summary>
        /// <param name="fieldModel">Field definition.</param>
        /// <param name="presenter">Field presenter.</param>
        public FieldViewBase(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
        {
            this.fieldModel = fieldModel;
            this.FieldName = fieldModel.FieldName;
            this.FieldType = fieldModel.FieldType;
            this.Labels = fieldModel.Labels;
            // Runs before Mask is set, so the model's values are stored without mask stripping.
            this.Values = fieldModel.FieldValues;
            this.FieldSize = fieldModel.Size;
            this.IsHidden = fieldModel.IsHidden;
            this.IsReadOnly = fieldModel.IsReadOnly;
            // IsReadOnly is also copied onto a TokenTextBox input when CreateFieldControl runs.
            this.ReadOnly = fieldModel.IsReadOnly;
            this.Presenter = presenter;
            this.Mask = fieldModel.RegEx ?? string.Empty;
            this.ShowTokenList = presenter.AllowTokens;
            this.ShowTokenDialogItem = presenter.AllowTokenDialog;
            // The calendar is offered for Date and DateTime fields; the time part only for
            // DateTime.
            this.ShowCalendar = FieldType == FieldType.Date || FieldType == FieldType.DateTime;
            this.ShowTime = FieldType == FieldType.DateTime;
            this.TokenSelected += this.FieldViewBase_TokenSelected;
            this.GroupName = fieldModel.GroupName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create the field control
        /// </summary>
        /// <returns>a control of the proper type</returns>
        protected abstract Control OnCreateFieldControl();

        /// <summary>
        /// Refreshes the field's value.
        /// </summary>
        /// <param name="index">The index of the field.</param>
        /// <param name="fieldValue">The field's value.</param>
        public virtual void RefreshFieldValue(int index, object fieldValue)
        {
            // Only TokenTextBox inputs are refreshed, and only when a field name and presenter
            // exist. The first possible value for the index becomes the shown value; with none,
            // the control keeps what it had.
            if (this.InputControl is TokenTextBox field && !string.IsNullOrEmpty(FieldName) && this.Presenter != null)
            {
                var possibleValues = this.Presenter.GetPossibleFieldValues(FieldName, index);
                if (possibleValues.Any())
                {
                    field.FieldValue = possibleValues.First();
                }
            }
        }

        /// <summary>
        /// Initializes the value for the field.
        /// </summary>
        public virtual void InitializeFieldValue()
        {
            // Does nothing unless InitialIndex was set.
            if (InitialIndex.HasValue)
            {
                this.RefreshFieldValue(this.InitialIndex.Value, this.InitialValue);
            }
        }

        /// <summary>
        /// Update the value in the control with the value provided.
        /// </summary>
        /// <param name="fieldValue">The new value</param>
        public virtual void UpdateFieldValue(object fieldValue)
        {
            (this.InputControl as TokenTextBox).FieldValue = fieldValue ?? string.Empty;
        }

        public override string ToString()
        {
            return this.FieldName;
        }

        public virtual object Clone()
        {
            // The copy of the model has its values reset to a single empty string, so the clone
            // starts blank.
            IFieldModel clonedModel = fieldModel.Clone() as IFieldModel;
            clonedModel.FieldValues = new object[] { string.Empty };

            // Builds the same runtime type, so every derived view needs a public constructor
            // taking (IFieldModel, IFieldCollectionPresenter).
            return Activator.CreateInstance(GetType(), new object[] { clonedModel, this.Presenter }) as IFieldView;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates a new control according to the current settings (mask, value, etc) and wires up the protected methods to monitor focus and value changes.
        /// </summary>
        /// <returns></returns>
        protected Control CreateFieldControl()
        {
            // Shared wiring for every derived control. Derived constructors call this once and
            // keep the result.
            var control = OnCreateFieldControl();

            if (control is TokenTextBox tokenTextbox)
            {
                tokenTextbox.TextChanged += this.HandleValueChanged;
                tokenTextbox.ResolveTokens += this.HandleResolveTokens;
                tokenTextbox.ShowTokenEditor += this.HandleTokenEditor;
                tokenTextbox.GoToDefinition += this.HandleGotoDefinition;
                tokenTextbox.ReadOnly = IsReadOnly;
            }

            if (control is Controls.Interfaces.IFieldControl newFieldControl)
            {
                // Presenter must be set by now; the constructor assigns it.
                newFieldControl.SupportsTokens = Presenter.AllowTokens;
            }

            // Focus is wired on the control and its direct children only; deeper descendants are
            // not watched.
            this.WireUpFocusEvents(control);

            this.ShowingMenu += this.FieldViewBase_ShowingMenu;

            return control;
        }

        /// <inheritdoc />
        protected override string OnShowTokenDialog(string text)
        {
            return this.Presenter.ShowTokenDialog(text);
        }

        /// <inheritdoc />
        protected override string OnShowTokenEditor(string text)
        {
            return this.Presenter.ShowTokenEditor(text);
        }

        /// <summary>
        /// Method that encompasses the steps needed when the field value changes. Marks <see cref="FieldViewBase.isDirty"/> as true and invokes <see cref="FieldViewBase.NotifyKeyDownEvent"/>.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        protected virtual void HandleValueChanged(object sender, EventArgs e)
        {
            // KeyDownEvent is raised on every edit, while FieldValueChanged waits for focus loss.
            this.isDirty = true;
            this.NotifyKeyDownEvent();
        }

        /// <summary>
        /// Invokes the field value changed event for this field, if anything is listening.
        /// </summary>
        protected void NotifyFieldValueChanged()
        {
            if (this.FieldValueChanged != null)
            {
                // -1 means no particular list item. A single-valued list keeps its value in slot
                // 0.
                int listIndex = -1;
                // since the combobox isn't a multivalued field
                // the first item is where the value is, so return that
                if (fieldModel.IsList && !fieldModel.IsMultiValued)
                {
                    listIndex = 0;
                }

                this.FieldValueChanged(this, new FieldChangeEventArgs(this.FieldName, this.Values, listIndex));
            }
        }

        /// <summary>
        /// Invokes the field key down event for this field, if anything is listening.
        /// </summary>
        protected void NotifyKeyDownEvent()
        {
            if (this.KeyDownEvent != null)
            {
                this.KeyDownEvent(this, EventArgs.Empty);
            }
        }

        protected void HandleResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            if (sender is TokenTextBox)
            {
                // Asks for all tokens with an empty field name and hands only their names to the
                // control.
                e.Tokens = this.Presenter.GetTokens(string.Empty).Select(f => f.Name).ToArray();
            }
        }

        protected void HandleTokenEditor(object sender, Controls.HandledEventArgs<Controls.TokenParserMatch> e)
        {
            // If the editor throws, Handled keeps its previous value and the token text is left
            // untouched.
            try
            {
                string editedText             = this.Presenter.ShowTokenEditor(e.Value.DelimitedFullTokenName);
                e.Value.DelimitedFullTokenName = editedText;
                e.Handled                      = true;
            }
            catch
            {
                // ignored
            }
        }

        protected void HandleGotoDefinition(object sender, Controls.EventArgs<Controls.TokenParserMatch> e)
        {
            try
            {
                // A failed jump to a token definition is swallowed so it never escapes the
                // control's event.
                this.Presenter.GotoTokenDefinition(e.Value.DisplayText);
            }
            catch
            {
                // ignored
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method that encompasses the steps needed when a field loses focus. Check if <see cref="FieldViewBase.isDirty"/>, then tries to invoke <see cref="FieldViewBase.FieldValueChanged"/>.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        private void HandleLostFocus(object sender, EventArgs e)
        {
            // Notification happens before the flag is cleared. If a handler throws, the view stays
            // dirty and reports again on the next focus loss.
            if (this.isDirty)
            {
                this.NotifyFieldValueChanged();
                this.isDirty = false;
            }

            if (this.FieldLostFocus != null)
            {
                this.FieldLostFocus(this, new FieldEventArgs(this.FieldName));
            }
        }

        /// <summary>
        /// Method that encompasses the steps needed when a field gains focus. Invokes <see cref="FieldViewBase.FieldGotFocus"/>.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        private void HandleGotFocus(object sender, EventArgs e)
        {
            if (this.FieldGotFocus != null)
            {
                this.FieldGotFocus(this, new FieldEventArgs(this.FieldName));
            }
        }

        /// <summary>
        /// Wires up the <see cref="FieldViewBase.HandleGotFocus"/> and <see cref="FieldViewBase.HandleLostFocus"/> methods to the control and it's child controls.
        /// </summary>
        /// <param name="control">Control containing field value control</param>
        private void WireUpFocusEvents(Control control)
        {
            control.GotFocus += this.HandleGotFocus;
            control.LostFocus += this.HandleLostFocus;

            foreach (Control childControl in control.Controls)
            {
                childControl.GotFocus += this.HandleGotFocus;
                childControl.LostFocus += this.HandleLostFocus;
            }
        }

        /// <summary>
        /// Adds the tokens available for this field to it's token list.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event information.</param>
        private void FieldViewBase_ShowingMenu(object sender, CancelEventArgs e)
        {
            // The menu is rebuilt each time it opens, so it reflects the presenter's current
            // tokens for this field.
            ControlWithTokens fieldControl = sender as ControlWithTokens;
            if (fieldControl != null)
            {
                List<TokenListMenuItem> tokenMenu = new List<TokenListMenuItem>();
                this.AddTokensToMenu(this.Presenter.GetTokens(FieldName), tokenMenu);
                fieldControl.MenuTokenList = tokenMenu;
            }
        }

        /// <summary>
        /// Event handler for inserting a token into the text box.
        /// </summary>
        /// <param name="sender">Event source object.</param>
        /// <param name="args">Event arguments.</param>
        private void FieldViewBase_TokenSelected(object sender, Controls.StringArgs args)
        {
            if (args.StringData != null)
            {
                // The sender must be a FieldViewBase, since the cast result is used without a null
                // check. Inputs other than SelneDorBox and ComboBox ignore the token.
                FieldViewBase field = sender as FieldViewBase;
                if (field.InputControl is SelneDorBox singleLineTextBox)
                {
                    // The token name is wrapped in the delimiters from the resources before
                    // insertion.
                    InsertTokenIntoTextBox(singleLineTextBox, args.StringData, FieldsViewer.Properties.Resources.TokenDelimiterStart, FieldsViewer.Properties.Resources.TokenDelimiterEnd);
                }
                else if (field.InputControl is ComboBox comboBox)
                {
                    InsertTokenIntoComboBox(comboBox, args.StringData, FieldsViewer.Properties.Resources.TokenDelimiterStart, FieldsViewer.Properties.Resources.TokenDelimiterEnd);
                }
            }
        }

        /// <summary>
        /// Add the given tokens to the given menu
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="tokenMenu"></param>
        private void AddTokensToMenu(IEnumerable<FieldToken> tokens, IList<TokenListMenuItem> tokenMenu)
        {
            // A null token list leaves the menu empty.
            if (tokens == null)
            {
                return;
            }

            foreach (FieldToken token in tokens)
            {
                // Tokens without a category go at top level. The rest go into one submenu per
                // category, created the first time that category appears. Example: A (none), B
                // (X), C (X) gives [A, X: [B, C]].
                if (string.IsNullOrEmpty(token.Category))
                {
                    tokenMenu.Add(new TokenListMenuItem(token.DisplayName, token.Name, (token.Type & TokenType.MultiValued) == TokenType.MultiValued));
                }
                else
                {
                    bool isNewCategory = true;
                    foreach (TokenListMenuItem category in tokenMenu)
                    {
                        // Requiring SubMenu keeps a plain token whose display text equals a
                        // category name from being taken for that category.
                        if (category.SubMenu != null && category.Display == token.Category)
                        {
                            category.SubMenu.Add(new TokenListMenuItem(token.DisplayName, token.Name, (token.Type & TokenType.MultiValued) == TokenType.MultiValued));
                            isNewCategory = false;
                            break;
                        }
                    }

                    if (isNewCategory)
                    {
                        // Category entries have no token name and are never multivalued.
                        TokenListMenuItem newCategory = new TokenListMenuItem(token.Category, null, false);
                        newCategory.SubMenu = new List<TokenListMenuItem>();
                        newCategory.SubMenu.Add(new TokenListMenuItem(token.DisplayName, token.Name, (token.Type & TokenType.MultiValued) == TokenType.MultiValued));
                        tokenMenu.Add(newCategory);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Kept for Clone and for the list checks in NotifyFieldValueChanged.
        /// </summary>
        private readonly IFieldModel fieldModel;
    }
}
