using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI;
using static Obnevio.UI.LfMaskedField;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// A class for editing a multi-valued field.
    /// </summary>
    public class MultivaluedFieldEditControl2 : MultivaluedControlBase<string>
    {
        /// <summary>
        /// field and design are handed unchanged to every row created by CreateValueControl.
        /// </summary>
        private FieldProperties field;
        private BPFieldDesign design;
        private List<TokenListMenuItem> tokens;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Defaults to true and is copied into each new row, so rows added later match the current
        /// setting.
        /// </summary>
        private bool supportsGoToTokenDefinition = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultivaluedFieldEditControl2"/> class.
        /// </summary>
        /// <param name="field">The <see cref="FieldProperties"/> for the control.</param>
        /// <param name="design">The <see cref="BPFieldDesign"/> for when tokens are being resolved.</param>
        public MultivaluedFieldEditControl2(FieldProperties field, BPFieldDesign design)
        {
            this.field = field;
            this.design = design;

            InitializeComponent();

            // Set after InitializeComponent, so it takes precedence over any value applied from
            // resources there.
            AutoScroll = false;
        }

        /// <summary>
        /// Occurs before the token editor is shown.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;
        /// <summary>
        /// Occurs after the token editor is closed.
        /// </summary>
        public event EventHandler AfterShowTokenEditor;
        /// <summary>
        /// Occurs before the token dialog is shown.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenDialog;
        /// <summary>
        /// Occurs after the token dialog is closed.
        /// </summary>
        public event EventHandler AfterShowTokenDialog;
        /// <summary>
        /// Occurs when the <see cref="MultivaluedFieldEditControl2"/> is about to resolve tokens.
        /// </summary>
        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;
        /// <summary>
        /// Occurs when a request to go to the token definition is made. The clicked token's TokenParserMatch is passed with the event.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<TokenParserMatch>> GoToDefinition;
        /// <summary>
        /// Occurs when the calendar menu is shown.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<ToolStripCalendar>> CalendarMenuShown;
        /// <summary>
        /// Occurs when the calendar menu is closed.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<ToolStripCalendar>> CalendarMenuClosed;
        /// <summary>
        /// Occurs before the field control processes a key down.
        /// </summary>
        public event EventHandler<BeforeProcessingKeyDownEventArgs> BeforeFieldControlProcessesKeyDown;
        /// <summary>
        /// Occurs when the field control has a token equivalent.
        /// </summary>
        public event EventHandler<HasTokenEquivalentEventArgs> FieldControlHasTokenEquivalent;

        /// <summary>
        /// Gets or sets the list of tokens used by all controls in the <see cref="MultivaluedFieldEditControl2"/>.
        /// </summary>
        public List<TokenListMenuItem> Tokens
        {
            get { return tokens; }
            set
            {
                // Stored for rows created later, while existing rows are updated below. Assigning
                // null leaves the existing rows' tokens as they were.
                tokens = value;
                foreach (Control control in Controls)
                {
                    if (control is MultivaluedItemBase<string>)
                    {
                        // Every row's value control is cast to FieldEditControl2Wrapper.
                        // CreateValueControl only produces that type, and any other value control
                        // would throw InvalidCastException.
                        FieldEditControl2Wrapper valueControl = (FieldEditControl2Wrapper)((MultivaluedItemBase<string>)control).ValueControl;
                        if (value != null)
                        {
                            // AsReadOnly wraps the list rather than copying it, so later changes
                            // to the list are visible to every row.
                            valueControl.AllTokens = value.AsReadOnly();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control supports going to the token definition.
        /// </summary>
        public bool SupportsGoToTokenDefinition
        {
            get { return supportsGoToTokenDefinition; }
            set
            {
                // Stored for future rows and pushed to every existing row.
                supportsGoToTokenDefinition = value;
                foreach (Control control in Controls)
                {
                    if (control is MultivaluedItemBase<string>)
                    {
                        FieldEditControl2Wrapper valueControl = (FieldEditControl2Wrapper)((MultivaluedItemBase<string>)control).ValueControl;
                        valueControl.SupportsGoToTokenDefinition = value;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches this control's token editor and resolve handlers from the row before the base
        /// removes it.
        /// </summary>
        public override void Delete(MultivaluedItemBase<string> item)
        {
            FieldEditControl2Wrapper valueControl = (FieldEditControl2Wrapper)item.ValueControl;
            valueControl.BeforeShowTokenEditor -= FieldEditControl2Wrapper_BeforeShowTokenEditor;
            valueControl.AfterShowTokenEditor -= FieldEditControl2Wrapper_AfterShowTokenEditor;
            valueControl.ResolveTokens -= FieldEditControl2Wrapper_ResolveTokens;

            base.Delete(item);
        }

        /// <summary>
        /// Builds the editor for one row, copying the current settings and wiring every relay so
        /// the host hears from all rows through this control.
        /// </summary>
        protected override Control CreateValueControl()
        {
            FieldEditControl2Wrapper valueControl = new FieldEditControl2Wrapper(field, design);
            // Set before any handler is attached, so the row starts with the host's navigation
            // setting.
            valueControl.SupportsGoToTokenDefinition = SupportsGoToTokenDefinition;

            valueControl.BeforeShowTokenEditor += FieldEditControl2Wrapper_BeforeShowTokenEditor;
            valueControl.AfterShowTokenEditor += FieldEditControl2Wrapper_AfterShowTokenEditor;
            valueControl.BeforeShowTokenDialog += FieldEditControl2Wrapper_BeforeShowTokenDialog;
            valueControl.AfterShowTokenDialog += FieldEditControl2Wrapper_AfterShowTokenDialog;

            valueControl.ResolveTokens += FieldEditControl2Wrapper_ResolveTokens;
            valueControl.GoToDefinition += FieldEditControl2Wrapper_GoToDefinition;
            valueControl.CalendarMenuShown += FieldEditControl2Wrapper_CalendarMenuShown;
            valueControl.CalendarMenuClosed += FieldEditControl2Wrapper_CalendarMenuClosed;
            valueControl.BeforeFieldControlProcessesKeyDown += FieldEditControl2Wrapper_BeforeFieldControlProcessesKeyDown;
            valueControl.FieldControlHasTokenEquivalent += FieldEditControl2Wrapper_FieldControlHasTokenEquivalent;

            if (tokens != null)
            {
                // Rows receive a read-only view of the shared list, so a row cannot add or remove
                // tokens.
                valueControl.Tokens = tokens.AsReadOnly();
            }

            return valueControl;
        }

        /// <summary>
        /// A row whose text is null or empty counts as holding the default value.
        /// </summary>
        protected override bool IsItemValueDefault(MultivaluedItemBase<string> item)
        {
            return string.IsNullOrEmpty(item.Value);
        }

        /// <summary>
        /// Each relay keeps the row as sender, so the host can tell which row raised the event.
        /// </summary>
        private void FieldEditControl2Wrapper_BeforeShowTokenEditor(object sender, CancelEventArgs e)
        {
            if (BeforeShowTokenEditor != null)
            {
                BeforeShowTokenEditor(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_AfterShowTokenEditor(object sender, EventArgs e)
        {
            if (AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_BeforeShowTokenDialog(object sender, CancelEventArgs e)
        {
            if (BeforeShowTokenDialog != null)
            {
                BeforeShowTokenDialog(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_AfterShowTokenDialog(object sender, EventArgs e)
        {
            if (AfterShowTokenDialog != null)
            {
                AfterShowTokenDialog(sender, e);
            }
        }

        /// <summary>
        /// Token resolution is raised by each row and handed to the host, which can fill in the
        /// tokens through the shared args.
        /// </summary>
        private void FieldEditControl2Wrapper_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            if (ResolveTokens != null)
            {
                ResolveTokens(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_GoToDefinition(object sender, Obnevio.EventArgs<TokenParserMatch> e)
        {
            if (GoToDefinition != null)
            {
                GoToDefinition(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_CalendarMenuShown(object sender, Obnevio.EventArgs<ToolStripCalendar> e)
        {
            if (CalendarMenuShown != null)
            {
                CalendarMenuShown(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_CalendarMenuClosed(object sender, Obnevio.EventArgs<ToolStripCalendar> e)
        {
            if (CalendarMenuClosed != null)
            {
                CalendarMenuClosed(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_BeforeFieldControlProcessesKeyDown(object sender, BeforeProcessingKeyDownEventArgs e)
        {
            if (BeforeFieldControlProcessesKeyDown != null)
            {
                BeforeFieldControlProcessesKeyDown(sender, e);
            }
        }

        private void FieldEditControl2Wrapper_FieldControlHasTokenEquivalent(object sender, HasTokenEquivalentEventArgs e)
        {
            if (FieldControlHasTokenEquivalent != null)
            {
                FieldControlHasTokenEquivalent(sender, e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds components, so the check avoids
            // disposing nothing.
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedFieldEditControl2));
            SuspendLayout();
            // 
            // MultivaluedFieldEditControl2
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "MultivaluedTokenControl";
            Values = new string[0];
            ResumeLayout(false);
        }
        #endregion
    }
}
