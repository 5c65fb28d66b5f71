using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.ControlHost;
using Obnevio.BatchProcessor.UI;
using static Obnevio.UI.LfMaskedField;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// A link label used to edit Field values.
    /// </summary>
    public class FieldValueLinkLabel : DropDownLink
    {
        /// <summary>
        /// This is the editor hosted in the drop-down. Field, Tokens, AllowMultipleValues and
        /// SupportsGoToTokenDefinition read and write straight through to it.
        /// </summary>
        private FieldValueControlHost uxMenuItem;
        /// <summary>
        /// A null array and an empty array both display as blank. For a single-valued field only
        /// the first element is shown.
        /// </summary>
        private string[] value;
        /// <summary>
        /// Set by the host just before a requested close. When true, DropDownMenu_Closed keeps the
        /// previous value.
        /// </summary>
        private bool menuCloseWasDueToCancel;
        private string fieldNullText;
        private string blankValueText;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldValueLinkLabel"/> class.
        /// </summary>
        public FieldValueLinkLabel()
        {
            // The placeholders come from resources so UpdateText has something to show before
            // Field is set.
            fieldNullText = Resources.LoadingField;
            blankValueText = Resources.NotConfigured;

            DropDownMenu.Opening += DropDownMenu_Opening;
            DropDownMenu.Closed += DropDownMenu_Closed;
            // With AutoClose off, the drop-down stays open while the user works in the editor.
            // Closing is left to the host's close requests.
            DropDownMenu.AutoClose = false;

            uxMenuItem = new FieldValueControlHost();
            uxMenuItem.OnBeforeCloseByRequest += HandleOnBeforeCloseByRequest;
            uxMenuItem.GoToTokenDefinition += HandleGoToDefinition;
            uxMenuItem.BeforeFieldControlProcessesKeyDown += HandleBeforeFieldControlProcessesKeyDown;
            uxMenuItem.FieldControlHasTokenEquivalent += HandleFieldControlHasTokenEquivalent;
            // Hands the host the menu it has to close.
            uxMenuItem.SetContextMenu(DropDownMenu);

            // Field is still null here, so this shows FieldNullText.
            UpdateText();
        }
        /// <summary>
        /// Occurs when the value of the <see cref="FieldValueLinkLabel"/> changes.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// Occurs when a request to go to the token definition is made. The clicked token's TokenParserMatch is passed with the event.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<TokenParserMatch>> GoToTokenDefinition;
        /// <summary>
        /// Occurs before the field control processes a key down.
        /// </summary>
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;
        /// <summary>
        /// Occurs when the field control has a token equivalent.
        /// </summary>
        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        /// <summary>
        /// Gets or sets the Field the FieldValueLinkLabel is editing. This property is not browsable.
        /// </summary>
        [Browsable(false)]
        public FieldProperties Field
        {
            get { return uxMenuItem.Field; }
            set
            {
                // This is a reference comparison, so assigning the same field again skips the
                // refresh.
                if (Field != value)
                {
                    uxMenuItem.Field = value;
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the FieldValueLinkLabel allows multiple values to be set. This property is not browsable.
        /// </summary>
        [Browsable(false)]
        public bool AllowMultipleValues
        {
            get { return uxMenuItem.AllowMultipleValues; }
            set { uxMenuItem.AllowMultipleValues = value; }
        }
        /// <summary>
        /// Gets or sets the text that displays if the FieldValueLinkLabel's Field is null.
        /// </summary>
        [Localizable(true)]
        public string FieldNullText
        {
            get { return fieldNullText; }
            set
            {
                if (fieldNullText != value)
                {
                    fieldNullText = value;
                    // The text only needs refreshing while no field is set, since that is the only
                    // time it is displayed.
                    if (Field == null)
                    {
                        UpdateText();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the text that displays if the FieldValueLinkLabel is blank.
        /// </summary>
        [Localizable(true)]
        public string BlankValueText
        {
            get { return blankValueText; }
            set
            {
                if (blankValueText != value)
                {
                    blankValueText = value;
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the FieldValueLinkLabel.
        /// </summary>
        public string[] Value
        {
            get { return value; }
            set
            {
                // This is a reference comparison. A new array with the same contents still counts
                // as a change and raises ValueChanged. Changing elements of the current array in
                // place does neither.
                if (this.value != value)
                {
                    this.value = value;
                    UpdateText();
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of tokens used by the <see cref="FieldValueLinkLabel"/>.
        /// </summary>
        [Browsable(false)]
        public List<TokenListMenuItem> Tokens
        {
            get { return uxMenuItem.Tokens; }
            set { uxMenuItem.Tokens = value; }
        }

        /// <summary>
        /// Gets or sets whether the control supports going to the token definition.
        /// </summary>
        public bool SupportsGoToTokenDefinition
        {
            get { return uxMenuItem.SupportsGoToTokenDefinition; }
            set { uxMenuItem.SupportsGoToTokenDefinition = value; }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="FieldValueLinkLabel" /> and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DropDownMenu.Opening -= DropDownMenu_Opening;
                DropDownMenu.Closed -= DropDownMenu_Closed;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the drop down.
        /// </summary>
        protected override void ShowDropDown()
        {
            base.ShowDropDown();
            // Initialize runs after the base shows the drop-down, so it sees the value copied in
            // DropDownMenu_Opening.
            uxMenuItem.Initialize();
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        private void HandleOnBeforeCloseByRequest(object sender, Obnevio.EventArgs<DialogResult> e)
        {
            // Any result other than Cancel lets the edit through on close.
            menuCloseWasDueToCancel = e.Value == DialogResult.Cancel;
        }

        private void HandleGoToDefinition(object sender, Obnevio.EventArgs<TokenParserMatch> e)
        {
            if (GoToTokenDefinition != null)
            {
                GoToTokenDefinition(sender, e);
            }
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

        private void DropDownMenu_Opening(object sender, CancelEventArgs e)
        {
            if (Field == null)
            {
                // Without a field there is nothing to edit, so the drop-down never opens.
                e.Cancel = true;
                return;
            }

            uxMenuItem.Value = Value;
            // Reset on each open, so a cancel from an earlier session cannot discard this one.
            menuCloseWasDueToCancel = false;
        }
        private void DropDownMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Moves focus back into the form once the drop-down has gone.
            Obnevio.UI.ControlExtensions.FindFocus(FindForm());

            if (!menuCloseWasDueToCancel)
            {
                // Goes through the Value setter, so the text refreshes and ValueChanged fires only
                // when the host returns a different array reference.
                Value = uxMenuItem.Value;
            }
        }

        private void UpdateText()
        {
            string result = string.Empty;
            if (Field != null && Value != null && Value.Length > 0)
            {
                if (Field.IsMultiValued)
                {
                    // With AutoSizeHeight each value gets its own line. Otherwise {"a", "b"} shows
                    // as "a, b".
                    result = string.Join(AutoSizeHeight ? Environment.NewLine : ", ", Value);
                }
                else
                {
                    result = Value[0];
                }
            }


            if (Field == null)
            {
                Text = FieldNullText;
            }
            else if (string.IsNullOrWhiteSpace(result))
            {
                Text = BlankValueText;
            }
            else
            {
                Text = result;
            }
        }
    }
}
