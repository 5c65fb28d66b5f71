/*
 * Wraps FieldEditControl2 so it can serve as one string-valued item control in a multivalued list.
 * Its Value reads and writes the base value as a string. Events from the inner token text box, the
 * calendar menu and value changes are re-raised as this class's own events. The go-to-definition
 * setting is kept in a field and copied to the token text box when CreateFieldControl builds it,
 * and again whenever the setting changes later.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.BatchProcessor.UI
{
    public class FieldEditControl2Wrapper : FieldEditControl2, MultivaluedControlBase<string>.IValueControl<string>
    {
        /// <summary>
        /// Defaults to true and is kept here so CreateFieldControl can apply it once the token text
        /// box exists.
        /// </summary>
        private bool supportsGoToTokenDefinition = true;

        public FieldEditControl2Wrapper(ComponentModel.FieldProperties field, BPFieldDesign design) : base(field, design)
        {
        }

        public event CancelEventHandler BeforeShowTokenEditor;
        public event EventHandler AfterShowTokenEditor;
        public event EventHandler<Obnevio.EventArgs<ToolStripCalendar>> CalendarMenuShown;
        public event EventHandler<Obnevio.EventArgs<ToolStripCalendar>> CalendarMenuClosed;
        public event EventHandler<ChangedEventArgs<string>> ValueCommitted;
        public event EventHandler ValueModified;
        public event KeyEventHandler KeyPressed;

        public new string Value
        {
            // A null base value passes through as null; any base value that is not a string makes
            // the cast throw InvalidCastException.
            get { return (string)base.Value; }
            set { base.Value = value; }
        }

        public MultivaluedItemBase<string> Parent { get; set; }

        public bool SupportsGoToTokenDefinition
        {
            get { return supportsGoToTokenDefinition; }
            set
            {
                supportsGoToTokenDefinition = value;
                // Before CreateFieldControl runs, or when the input is neither token control,
                // there is no text box, so only the stored flag changes.
                if (FieldControlAsTokenTextBox != null)
                {
                    FieldControlAsTokenTextBox.SupportsGoToDefinition = value;
                }
            }
        }

        private TokenTextBox FieldControlAsTokenTextBox
        {
            get
            {
                // A token combo box yields its inner text box, a bare token text box yields
                // itself, and any other input gives null.
                if (InputControl is TokenComboBoxControl)
                {
                    return ((TokenComboBoxControl)InputControl).TextBox;
                }
                else if (InputControl is TokenTextBox)
                {
                    return (TokenTextBox)InputControl;
                }
                return null;
            }
        }

        protected override void CreateFieldControl()
        {
            // Base must run first because it creates InputControl, which the checks below inspect.
            base.CreateFieldControl();

            TokenTextBox tokenTextBox = null;
            ComboBox dropDownListComboBox = null;

            if (InputControl is TokenComboBoxControl)
            {
                tokenTextBox = ((TokenComboBoxControl)InputControl).TextBox;
                dropDownListComboBox = ((TokenComboBoxControl)InputControl).ComboBox;
            }
            else if (InputControl is TokenTextBox)
            {
                tokenTextBox = (TokenTextBox)InputControl;
            }

            if (tokenTextBox != null)
            {
                // These handlers re-raise the text box's editor events with the text box as
                // sender, not this wrapper.
                tokenTextBox.BeforeShowTokenEditor += TokenTextBox_BeforeShowTokenEditor;
                tokenTextBox.AfterShowTokenEditor += TokenTextBox_AfterShowTokenEditor;

                tokenTextBox.SupportsGoToDefinition = SupportsGoToTokenDefinition;
            }

            if (dropDownListComboBox != null)
            {
                // The fixed height is set only when the input is a token combo box whose ComboBox
                // part is non-null.
                Height = 21;
            }
        }

        protected override void OnCalendarMenuShown(ContextMenuStrip calendarMenu, ToolStripCalendar calendarMenuItem)
        {
            // Subscribers are notified only after the base handling has finished.
            base.OnCalendarMenuShown(calendarMenu, calendarMenuItem);

            if (CalendarMenuShown != null)
            {
                CalendarMenuShown(this, new Obnevio.EventArgs<ToolStripCalendar>(calendarMenuItem));
            }
        }

        protected override void OnCalendarMenuClosed(ContextMenuStrip calendarMenu, ToolStripCalendar calendarMenuItem)
        {
            base.OnCalendarMenuClosed(calendarMenu, calendarMenuItem);

            if (CalendarMenuClosed != null)
            {
                CalendarMenuClosed(this, new Obnevio.EventArgs<ToolStripCalendar>(calendarMenuItem));
            }
        }

        protected override void OnValueChanged(object newValue)
        {
            base.OnValueChanged(newValue);

            if (ValueModified != null)
            {
                // This fires after the base handling on every value change and carries no old or
                // new value.
                ValueModified(this, EventArgs.Empty);
            }
        }

        protected virtual void OnValueCommitted(string oldValue, string newValue)
        {
            if (ValueCommitted != null)
            {
                ValueCommitted(this, new ChangedEventArgs<string>(oldValue, newValue));
            }
        }

        protected virtual void OnKeyPressed(KeyEventArgs e)
        {
            if (KeyPressed != null)
            {
                KeyPressed(this, e);
            }
        }

        protected override void OnResolveTokens(TokenTextBox.ResolveTokensEventArgs e)
        {
            base.OnResolveTokens(e);

            // This replaces whatever tokens the base handler set with this control's AllTokens.
            e.Tokens = AllTokens;
        }

        private void TokenTextBox_BeforeShowTokenEditor(object sender, CancelEventArgs e)
        {
            if (BeforeShowTokenEditor != null)
            {
                // The same CancelEventArgs object is forwarded, so a subscriber that sets Cancel
                // cancels the text box's editor.
                BeforeShowTokenEditor(sender, e);
            }
        }

        private void TokenTextBox_AfterShowTokenEditor(object sender, EventArgs e)
        {
            if (AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(sender, e);
            }
        }
    }
}
