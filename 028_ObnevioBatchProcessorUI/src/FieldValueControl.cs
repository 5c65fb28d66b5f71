/*
 * Edits one field's value as a string array, hosting either a single-value editor (uxValue) or a
 * multi-value list editor (uxValues) above OK and Cancel buttons. Setting Field or
 * AllowMultipleValues unhooks and disposes the current editor, builds the matching one and
 * recomputes the control's height. Every edit in either editor runs Validate, which raises
 * RequestValidation and enables OK only when the handler's answer is empty. Token lookups are
 * answered from Tokens, while go-to-definition, key-down and token-equivalent events are passed
 * outward. FieldValueControlHost wraps the control, forwards its properties and re-raises its four
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;
using Obnevio.UI.ControlHost;
using static Obnevio.UI.ControlWithTokens;
using static Obnevio.UI.LfMaskedField;
using static Obnevio.UI.TokenTextBox;

namespace Obnevio.BatchProcessor.UI
{
    public class FieldValueControl : GenericControlBase, IControlHostControl<FieldValueControl, string[]>
    {
        public FieldValueControl()
        {
            InitializeComponent();
            // uxOK and uxCancel are created in InitializeComponent, so these assignments must come
            // after it.
            AcceptButton = uxOK;
            CancelButton = uxCancel;
        }

        /// <summary>
        /// Handlers get the current values in the request and answer by setting the string Value,
        /// which starts as string.Empty; an empty or null answer means valid and enables OK.
        /// </summary>
        public event EventHandler<RequestEventArgs<string, string[]>> RequestValidation;
        public event EventHandler<EventArgs<TokenParserMatch>> GoToTokenDefinition;
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;
        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        /// <summary>
        /// Needs Field to be set first, because the editors exist only then. In single mode the
        /// getter wraps the one value in a one-element array. The setter keeps only the first
        /// element, or uses string.Empty for a null or empty array: {"a","b"} stores "a". Both
        /// modes then validate the new value.
        /// </summary>
        public string[] Value
        {
            get
            {
                if (AllowMultipleValues)
                {
                    return uxValues.Values;
                }
                else
                {
                    return new string[] { uxValue.Value };
                }
            }
            set
            {
                if (AllowMultipleValues)
                {
                    uxValues.Values = value;
                }
                else
                {
                    uxValue.Value = (value != null && value.Length > 0) ? value[0] : string.Empty;
                }
                Validate();
            }
        }

        public FieldProperties Field
        {
            get
            {
                return field;
            }
            set
            {
                // Assigning the same instance does nothing. Assigning null removes the editor, and
                // the height shrinks to the buttons alone.
                if (field != value)
                {
                    if (field != null)
                    {
                        // Runs before the new field is stored, and only if an editor exists for
                        // the old field.
                        DestroyFieldEditControl();
                    }
                    field = value;
                    if (field != null)
                    {
                        CreateFieldEditControl();
                    }
                    UpdateHeight();
                }
            }
        }
        private FieldProperties field;

        public bool AllowMultipleValues
        {
            get
            {
                return allowMultipleValues;
            }
            set
            {
                // Order matters: DestroyFieldEditControl picks the editor to release from the
                // flag, so it must run while the flag still names the editor that exists.
                // CreateFieldEditControl runs after the change, so it builds the kind that matches
                // the new value.
                if (allowMultipleValues != value)
                {
                    if (Field != null)
                    {
                        DestroyFieldEditControl();
                    }
                    allowMultipleValues = value;
                    if (Field != null)
                    {
                        CreateFieldEditControl();
                    }
                    UpdateHeight();
                }
            }
        }
        private bool allowMultipleValues;

        public List<TokenListMenuItem> Tokens
        {
            get
            {
                return tokens;
            }
            set
            {
                // A null list is stored, but the editors keep the tokens they already had.
                // HandleResolveTokens reads this field directly.
                tokens = value;

                if (value != null)
                {
                    if (uxValue != null)
                    {
                        // The single editor gets a read-only wrapper, while the list editor gets
                        // the list itself.
                        uxValue.Tokens = value.AsReadOnly();
                    }
                    if (uxValues != null)
                    {
                        uxValues.Tokens = value;
                    }
                }
            }
        }
        private List<TokenListMenuItem> tokens;

        public bool SupportsGoToTokenDefinition
        {
            get
            {
                return supportsGoToTokenDefinition;
            }
            set
            {
                // Stored as well as pushed down, so an editor created later picks it up in
                // CreateFieldEditControl. Defaults to true.
                supportsGoToTokenDefinition = value;
                if (uxValue != null)
                {
                    uxValue.SupportsGoToTokenDefinition = value;
                }
                if (uxValues != null)
                {
                    uxValues.SupportsGoToTokenDefinition = value;
                }
            }
        }
        private bool supportsGoToTokenDefinition = true;

        public bool IsValueValid
        {
            get
            {
                if (AllowMultipleValues)
                {
                    // Every child of the list is cast to MultivaluedItemBase<string>. A list with
                    // no items counts as valid.
                    foreach (Control control in uxValues.Controls)
                    {
                        if (!((MultivaluedItemBase<string>)control).IsValid)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return uxValue.IsValid;
                }
            }
        }

        public override void Initialize()
        {
            // With no field there is no editor to focus.
            if (Field == null)
            {
                return;
            }
            if (AllowMultipleValues)
            {
                // Selects the text of the first item, or focuses the list itself when it has no
                // items.
                MultivaluedItemBase<string> firstItem = uxValues.FirstItem;
                if (firstItem != null)
                {
                    ((FieldEditControl2Wrapper)firstItem.ValueControl).SelectAll();
                    ((FieldEditControl2Wrapper)firstItem.ValueControl).SetSelectionFocus(false);
                }
                else
                {
                    uxValues.Focus();
                }
            }
            else
            {
                uxValue.SelectAll();
                uxValue.SetSelectionFocus(false);
            }
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            // Only the editor that currently exists is updated; the other reference is null.
            if (uxValue != null)
            {
                uxValue.ReadOnly = ReadOnly;
            }
            if (uxValues != null)
            {
                uxValues.ReadOnly = ReadOnly;
            }
        }

        /// <summary>
        /// Builds the editor for the current mode at the top-left of the control, at full width and
        /// its own height, and copies in the token and go-to-definition settings. The single editor
        /// reports edits through ValueModified, and the list through ItemAdded, ItemRemoved and
        /// ItemTextChanged; each of these leads to Validate.
        /// </summary>
        private void CreateFieldEditControl()
        {
            if (!AllowMultipleValues)
            {
                uxValue = new FieldEditControl2Wrapper(Field, new BPFieldDesign(Field));
                uxValue.AllowDrop = true;
                // Anchoring left and right keeps the editor's width in step with this control when
                // it is resized.
                uxValue.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                uxValue.BackColor = Color.Transparent;
                uxValue.IsValidationWarning = false;
                uxValue.Margin = System.Windows.Forms.Padding.Empty;
                uxValue.Name = "uxValue";
                uxValue.NoTokensAvailableMessage = Resources.NoTokens;
                uxValue.Bounds = new Rectangle(0, 0, Width, uxValue.Height);
                uxValue.TabIndex = 1;
                uxValue.SupportsGoToTokenDefinition = SupportsGoToTokenDefinition;
                // Null tokens stay null here; otherwise the editor gets a read-only view of the
                // list.
                uxValue.Tokens = Tokens != null ? Tokens.AsReadOnly() : null;
                Controls.Add(uxValue);
                uxValue.BeforeShowTokenEditor += new CancelEventHandler(HandleBeforeShowTokenEditor);
                uxValue.AfterShowTokenEditor += new EventHandler(HandleAfterShowTokenEditor);
                uxValue.BeforeShowTokenDialog += new CancelEventHandler(HandleBeforeShowTokenDialog);
                uxValue.AfterShowTokenDialog += new EventHandler(HandleAfterShowTokenDialog);
                uxValue.HeightChanged += new EventHandler<ChangedEventArgs<int>>(HandleHeightChanged);
                uxValue.ResolveTokens += new EventHandler<ResolveTokensEventArgs>(HandleResolveTokens);
                uxValue.GoToDefinition += new EventHandler<EventArgs<TokenParserMatch>>(HandleGoToDefinition);
                uxValue.ValueModified += new EventHandler(Value_ValueModified);
                uxValue.CalendarMenuShown += new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuShown);
                uxValue.CalendarMenuClosed += new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuClosed);
                uxValue.BeforeFieldControlProcessesKeyDown += new EventHandler<BeforeProcessingKeyDownEventArgs>(HandleBeforeFieldControlProcessesKeyDown);
                uxValue.FieldControlHasTokenEquivalent += new EventHandler<HasTokenEquivalentEventArgs>(HandleFieldControlHasTokenEquivalent);
            }
            else
            {
                uxValues = new MultivaluedFieldEditControl2(Field, new BPFieldDesign(Field));
                uxValues.AllowReordering = false;
                uxValues.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                uxValues.AutomaticallyAddNewRow = true;
                uxValues.AutoScroll = true;
                uxValues.AutoSizeHeight = true;
                uxValues.HasControlLeftMargin = true;
                uxValues.LeaveSpaceForHiddenDeleteButton = false;
                uxValues.Margin = System.Windows.Forms.Padding.Empty;
                uxValues.Name = "uxValues";
                uxValues.ReadOnly = false;
                uxValues.RightToLeftLayout = false;
                uxValues.Bounds = new Rectangle(0, 0, Width, uxValues.Height);
                uxValues.TabIndex = 1;
                uxValues.Tokens = Tokens;
                uxValues.WrapEnterKeyNavigation = false;
                uxValues.SupportsGoToTokenDefinition = SupportsGoToTokenDefinition;
                Controls.Add(uxValues);
                uxValues.BeforeShowTokenEditor += new CancelEventHandler(HandleBeforeShowTokenEditor);
                uxValues.AfterShowTokenEditor += new EventHandler(HandleAfterShowTokenEditor);
                uxValues.BeforeShowTokenDialog += new CancelEventHandler(HandleBeforeShowTokenDialog);
                uxValues.AfterShowTokenDialog += new EventHandler(HandleAfterShowTokenDialog);
                uxValues.HeightChanged += new EventHandler<ChangedEventArgs<int>>(HandleHeightChanged);
                uxValues.ItemAdded += new EventHandler(Values_ItemAdded);
                uxValues.ItemRemoved += new EventHandler<EventArgs<string>>(Values_ItemRemoved);
                uxValues.ItemTextChanged += new EventHandler(Values_ItemTextChanged);
                uxValues.ResolveTokens += new EventHandler<ResolveTokensEventArgs>(HandleResolveTokens);
                uxValues.GoToDefinition += new EventHandler<EventArgs<TokenParserMatch>>(HandleGoToDefinition);
                uxValues.CalendarMenuShown += new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuShown);
                uxValues.CalendarMenuClosed += new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuClosed);
                uxValues.BeforeFieldControlProcessesKeyDown += new EventHandler<BeforeProcessingKeyDownEventArgs>(HandleBeforeFieldControlProcessesKeyDown);
                uxValues.FieldControlHasTokenEquivalent += new EventHandler<HasTokenEquivalentEventArgs>(HandleFieldControlHasTokenEquivalent);
            }
        }

        /// <summary>
        /// Precondition: the editor for the current mode exists, which the callers ensure by
        /// checking Field first. Removing a new delegate instance works because delegate removal
        /// compares target and method, not the instance. Nulling the reference afterwards lets
        /// UpdateHeight and the other null checks see that no editor exists.
        /// </summary>
        private void DestroyFieldEditControl()
        {
            if (!AllowMultipleValues)
            {
                uxValue.BeforeShowTokenEditor -= new CancelEventHandler(HandleBeforeShowTokenEditor);
                uxValue.AfterShowTokenEditor -= new EventHandler(HandleAfterShowTokenEditor);
                uxValue.BeforeShowTokenDialog -= new CancelEventHandler(HandleBeforeShowTokenDialog);
                uxValue.AfterShowTokenDialog -= new EventHandler(HandleAfterShowTokenDialog);
                uxValue.HeightChanged -= new EventHandler<ChangedEventArgs<int>>(HandleHeightChanged);
                uxValue.ResolveTokens -= new EventHandler<ResolveTokensEventArgs>(HandleResolveTokens);
                uxValue.GoToDefinition -= new EventHandler<EventArgs<TokenParserMatch>>(HandleGoToDefinition);
                uxValue.ValueModified -= new EventHandler(Value_ValueModified);
                uxValue.CalendarMenuShown -= new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuShown);
                uxValue.CalendarMenuClosed -= new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuClosed);
                uxValue.BeforeFieldControlProcessesKeyDown -= new EventHandler<BeforeProcessingKeyDownEventArgs>(HandleBeforeFieldControlProcessesKeyDown);
                uxValue.FieldControlHasTokenEquivalent -= new EventHandler<HasTokenEquivalentEventArgs>(HandleFieldControlHasTokenEquivalent);
                uxValue.Dispose();
                uxValue = null;
            }
            else
            {
                uxValues.BeforeShowTokenEditor -= new CancelEventHandler(HandleBeforeShowTokenEditor);
                uxValues.AfterShowTokenEditor -= new EventHandler(HandleAfterShowTokenEditor);
                uxValues.BeforeShowTokenDialog -= new CancelEventHandler(HandleBeforeShowTokenDialog);
                uxValues.AfterShowTokenDialog -= new EventHandler(HandleAfterShowTokenDialog);
                uxValues.HeightChanged -= new EventHandler<ChangedEventArgs<int>>(HandleHeightChanged);
                uxValues.ItemAdded -= new EventHandler(Values_ItemAdded);
                uxValues.ItemRemoved -= new EventHandler<EventArgs<string>>(Values_ItemRemoved);
                uxValues.ItemTextChanged -= new EventHandler(Values_ItemTextChanged);
                uxValues.ResolveTokens -= new EventHandler<ResolveTokensEventArgs>(HandleResolveTokens);
                uxValues.GoToDefinition -= new EventHandler<EventArgs<TokenParserMatch>>(HandleGoToDefinition);
                uxValues.CalendarMenuShown -= new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuShown);
                uxValues.CalendarMenuClosed -= new EventHandler<EventArgs<ToolStripCalendar>>(HandleCalendarMenuClosed);
                uxValues.BeforeFieldControlProcessesKeyDown -= new EventHandler<BeforeProcessingKeyDownEventArgs>(HandleBeforeFieldControlProcessesKeyDown);
                uxValues.FieldControlHasTokenEquivalent -= new EventHandler<HasTokenEquivalentEventArgs>(HandleFieldControlHasTokenEquivalent);
                uxValues.Dispose();
                uxValues = null;
            }
        }

        private void HandleBeforeShowTokenEditor(object sender, CancelEventArgs e)
        {
            // Marks a dialog as showing only if no earlier handler has cancelled the token editor.
            IsShowingDialog = !e.Cancel;
        }

        private void HandleAfterShowTokenEditor(object sender, EventArgs e)
        {
            IsShowingDialog = false;
            // Clears the flag and takes focus back after the token editor closes.
            Focus();
        }

        private void HandleBeforeShowTokenDialog(object sender, CancelEventArgs e)
        {
            IsShowingDialog = !e.Cancel;
        }

        private void HandleAfterShowTokenDialog(object sender, EventArgs e)
        {
            IsShowingDialog = false;
            Focus();
        }

        private void HandleHeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateHeight();
        }

        /// <summary>
        /// The height is the editor's bottom edge plus its bottom margin, plus OK's top margin and
        /// height. For example, an editor at Top 0 with Height 24 and a zero margin, plus an OK
        /// margin of 3 and height 23, gives 50. With no editor the first term is 0.
        /// </summary>
        private void UpdateHeight()
        {
            int fieldHeight = 0;
            if (uxValue != null)
            {
                fieldHeight = uxValue.Top + uxValue.Height + uxValue.Margin.Bottom;
            }
            else if (uxValues != null)
            {
                fieldHeight = uxValues.Top + uxValues.Height + uxValues.Margin.Bottom;
            }

            Height = fieldHeight + uxOK.Margin.Top + uxOK.Height;
        }

        /// <summary>
        /// Sends the current Value in a request whose answer starts as string.Empty. In single mode
        /// the answer is shown on the editor as its validation error; in multi mode only OK's state
        /// changes. For example, an answer of "Required" disables OK. With no subscribers, any old
        /// error is cleared and OK is enabled.
        /// </summary>
        private void Validate()
        {
            if (RequestValidation != null)
            {
                RequestEventArgs<string, string[]> requestEventArgs = new RequestEventArgs<string, string[]>(string.Empty, Value);
                this.RequestValidation(this, requestEventArgs);
                if (!AllowMultipleValues)
                {
                    uxValue.ValidationError = requestEventArgs.Value;
                }
                uxOK.Enabled = string.IsNullOrEmpty(requestEventArgs.Value);
            }
            else
            {
                if (!AllowMultipleValues)
                {
                    uxValue.ValidationError = string.Empty;
                }
                uxOK.Enabled = true;
            }
        }

        private void Value_ValueModified(object sender, EventArgs e)
        {
            Validate();
        }

        private void Values_ItemAdded(object sender, EventArgs e)
        {
            Validate();
        }

        private void Values_ItemRemoved(object sender, EventArgs e)
        {
            Validate();
        }

        private void Values_ItemTextChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void HandleResolveTokens(object sender, ResolveTokensEventArgs e)
        {
            // Hands over the stored list itself, which may be null, not a read-only view.
            e.Tokens = tokens;
        }

        private void HandleGoToDefinition(object sender, EventArgs<TokenParserMatch> e)
        {
            if (GoToTokenDefinition != null)
            {
                // Passes the original editor as the sender rather than this control.
                GoToTokenDefinition(sender, e);
            }
        }

        private void HandleCalendarMenuShown(object sender, EventArgs<ToolStripCalendar> e)
        {
            // Keeps IsShowingDialog set while a calendar drop-down is open.
            IsShowingDialog = true;
        }

        private void HandleCalendarMenuClosed(object sender, EventArgs<ToolStripCalendar> e)
        {
            IsShowingDialog = false;
        }

        private void HandleBeforeFieldControlProcessesKeyDown(object sender, BeforeProcessingKeyDownEventArgs e)
        {
            if (BeforeFieldControlProcessesKeyDown != null)
            {
                BeforeFieldControlProcessesKeyDown(sender, e);
            }
        }

        private void HandleFieldControlHasTokenEquivalent(object sender, HasTokenEquivalentEventArgs e)
        {
            if (FieldControlHasTokenEquivalent != null)
            {
                FieldControlHasTokenEquivalent(sender, e);
            }
        }

        /// <summary>
        /// Child controls in Controls, including the current editor, are disposed by the base
        /// Control.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        /// <summary>
        /// Sets up only the two buttons, whose layout and text come from resources. The value
        /// editor is added later by CreateFieldEditControl.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldValueControl));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // FieldValueControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Name = "FieldValueControl";
            this.ResumeLayout(false);

        }

        private Button uxOK;
        private Button uxCancel;
        /// <summary>
        /// At most one of these two is non-null, matching AllowMultipleValues; both are null while
        /// Field is null.
        /// </summary>
        private FieldEditControl2Wrapper uxValue;
        private MultivaluedFieldEditControl2 uxValues;
    }

    /// <summary>
    /// The properties read and write straight through to the hosted control with no state of their
    /// own. The events are re-raised with the same sender and args, so a handler's answer to a
    /// validation request reaches the control's Validate.
    /// </summary>
    public class FieldValueControlHost : GenericControlHost<FieldValueControl, string[]>
    {
        public FieldValueControlHost()
        {
            // Relies on the base constructor having already created Control.
            FieldValueControl control = (FieldValueControl)Control;
            control.RequestValidation += new EventHandler<RequestEventArgs<string, string[]>>(Control_RequestValidation);
            control.GoToTokenDefinition += new EventHandler<EventArgs<TokenParserMatch>>(Control_GoToTokenDefinition);
            control.BeforeFieldControlProcessesKeyDown += new EventHandler<BeforeProcessingKeyDownEventArgs>(Control_BeforeFieldControlProcessesKeyDown);
            control.FieldControlHasTokenEquivalent += new EventHandler<HasTokenEquivalentEventArgs>(Control_FieldControlHasTokenEquivalent);
        }

        public event EventHandler<RequestEventArgs<string, string[]>> RequestValidation;
        public event EventHandler<EventArgs<TokenParserMatch>> GoToTokenDefinition;
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;
        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        public FieldProperties Field
        {
            get
            {
                return ((FieldValueControl)Control).Field;
            }
            set
            {
                ((FieldValueControl)Control).Field = value;
            }
        }

        public bool AllowMultipleValues
        {
            get
            {
                return ((FieldValueControl)Control).AllowMultipleValues;
            }
            set
            {
                ((FieldValueControl)Control).AllowMultipleValues = value;
            }
        }

        public bool IsValueValid
        {
            get
            {
                return ((FieldValueControl)Control).IsValueValid;
            }
        }

        public List<TokenListMenuItem> Tokens
        {
            get
            {
                return ((FieldValueControl)Control).Tokens;
            }
            set
            {
                ((FieldValueControl)Control).Tokens = value;
            }
        }

        public bool SupportsGoToTokenDefinition
        {
            get
            {
                return ((FieldValueControl)Control).SupportsGoToTokenDefinition;
            }
            set
            {
                ((FieldValueControl)Control).SupportsGoToTokenDefinition = value;
            }
        }

        private void Control_RequestValidation(object sender, RequestEventArgs<string, string[]> e)
        {
            if (this.RequestValidation != null)
            {
                // The same args object is passed on, so whatever Value the outer handler sets is
                // what FieldValueControl reads back.
                this.RequestValidation(sender, e);
            }
        }

        private void Control_GoToTokenDefinition(object sender, EventArgs<TokenParserMatch> e)
        {
            if (GoToTokenDefinition != null)
            {
                GoToTokenDefinition(sender, e);
            }
        }

        private void Control_BeforeFieldControlProcessesKeyDown(object sender, BeforeProcessingKeyDownEventArgs e)
        {
            if (BeforeFieldControlProcessesKeyDown != null)
            {
                BeforeFieldControlProcessesKeyDown(sender, e);
            }
        }

        private void Control_FieldControlHasTokenEquivalent(object sender, HasTokenEquivalentEventArgs e)
        {
            if (FieldControlHasTokenEquivalent != null)
            {
                FieldControlHasTokenEquivalent(sender, e);
            }
        }
    }
}
