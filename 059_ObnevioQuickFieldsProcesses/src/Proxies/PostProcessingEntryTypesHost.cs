using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The drop-down of a post-processing group that chooses the kinds of entries the group
    /// applies to: one check box per kind, and OK and Cancel, which close the drop-down.
    /// </summary>
    public class PostProcessingEntryTypesHost : ToolStripControlHost
    {
        private readonly CheckBox uxDocuments;
        private readonly CheckBox uxEDocuments;
        private readonly CheckBox uxDocumentShortcuts;
        private readonly CheckBox uxEDocumentShortcuts;
        private readonly Label uxError;
        private readonly Button uxOK;
        private ContextMenuStrip menu;

        public PostProcessingEntryTypesHost()
            : base(new Panel())
        {
            Panel panel = (Panel)Control;
            panel.Size = new Size(230, 150);

            uxDocuments = NewCheckBox(Resources.Document, 4);
            uxEDocuments = NewCheckBox(Resources.EDoc, 26);
            uxDocumentShortcuts = NewCheckBox(Resources.DocumentShortcut, 48);
            uxEDocumentShortcuts = NewCheckBox(Resources.EDocShortcut, 70);

            uxError = new Label();
            uxError.AutoSize = true;
            uxError.ForeColor = SystemColors.GrayText;
            uxError.Location = new Point(4, 94);
            uxError.Text = Resources.SELDEVEXNoTypes;

            uxOK = new Button();
            uxOK.Location = new Point(70, 118);
            uxOK.Size = new Size(75, 23);
            uxOK.Text = "OK";
            uxOK.Click += (sender, e) => Close(DialogResult.OK);

            Button uxCancel = new Button();
            uxCancel.Location = new Point(150, 118);
            uxCancel.Size = new Size(75, 23);
            uxCancel.Text = "Cancel";
            uxCancel.Click += (sender, e) => Close(DialogResult.Cancel);

            panel.Controls.AddRange(new Control[] { uxDocuments, uxEDocuments, uxDocumentShortcuts, uxEDocumentShortcuts, uxError, uxOK, uxCancel });
            // The boxes start unchecked, so this shows the error and disables OK until a kind is
            // checked.
            UpdateIsValid();
        }

        /// <summary>
        /// Raised just before OK or Cancel closes the drop-down, with the button's result.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<DialogResult>> OnBeforeCloseByRequest;

        /// <summary>
        /// The kinds checked.
        /// </summary>
        public EntryTypes Value
        {
            get
            {
                EntryTypes value = EntryTypes.None;
                if (uxDocuments.Checked)
                    value |= EntryTypes.Documents;
                if (uxEDocuments.Checked)
                    value |= EntryTypes.EDocuments;
                if (uxDocumentShortcuts.Checked)
                    value |= EntryTypes.DocumentShortcuts;
                if (uxEDocumentShortcuts.Checked)
                    value |= EntryTypes.EDocumentShortcuts;
                return value;
            }
            set
            {
                // Each box follows its own flag, and flags missing from the value uncheck their
                // box. A change raises CheckedChanged, which refreshes OK and the error.
                uxDocuments.Checked = value.HasFlag(EntryTypes.Documents);
                uxEDocuments.Checked = value.HasFlag(EntryTypes.EDocuments);
                uxDocumentShortcuts.Checked = value.HasFlag(EntryTypes.DocumentShortcuts);
                uxEDocumentShortcuts.Checked = value.HasFlag(EntryTypes.EDocumentShortcuts);
            }
        }

        /// <summary>
        /// True when at least one kind is checked.
        /// </summary>
        public bool IsValid
        {
            // None means no box is checked.
            get { return Value != EntryTypes.None; }
        }

        /// <summary>
        /// Puts this host into the drop-down that shows it.
        /// </summary>
        public void SetContextMenu(ContextMenuStrip contextMenu)
        {
            menu = contextMenu;
            // Clearing first leaves this host as the menu's only item.
            menu.Items.Clear();
            menu.Items.Add(this);
        }

        /// <summary>
        /// Called when the drop-down opens: the first check box takes the focus.
        /// </summary>
        public void Initialize()
        {
            UpdateIsValid();
            uxDocuments.Focus();
        }

        private CheckBox NewCheckBox(string text, int top)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.AutoSize = true;
            checkBox.Location = new Point(4, top);
            checkBox.Text = text;
            // Every toggle re-checks validity, so OK is disabled whenever no box is checked.
            checkBox.CheckedChanged += (sender, e) => UpdateIsValid();
            return checkBox;
        }

        private void UpdateIsValid()
        {
            uxError.Visible = !IsValid;
            uxOK.Enabled = IsValid;
        }

        private void Close(DialogResult result)
        {
            // Handlers run while the drop-down is still open, so they can read Value. Without a
            // menu, the event is still raised but nothing closes.
            OnBeforeCloseByRequest?.Invoke(this, new Obnevio.EventArgs<DialogResult>(result));
            if (menu != null)
            {
                // OK and Cancel close with different reasons, so the menu's closing handlers can
                // tell them apart by CloseReason.
                menu.Close(result == DialogResult.OK ? ToolStripDropDownCloseReason.ItemClicked : ToolStripDropDownCloseReason.CloseCalled);
            }
        }
    }
}
