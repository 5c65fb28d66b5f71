using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
    /// <summary>Base of the small dialogs: a content panel above OK and Cancel.</summary>
    public class SimpleDialog : Form
    {
        protected readonly TableLayoutPanel Content = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoSize = true };
        protected readonly Button OKButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        /// <summary>
        /// Named so as not to clash with the form's CancelButton property.
        /// </summary>
        protected readonly Button CancelButton2 = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public SimpleDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 160);
            Content.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Right to left: Cancel, added first, sits rightmost, with OK to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(CancelButton2);
            buttons.Controls.Add(OKButton);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = OKButton;
            CancelButton = CancelButton2;
            Controls.Add(Content);
            Controls.Add(buttons);
        }

        protected void AddRow(string label, Control control)
        {
            Content.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            // A control fills the second column, which takes all the width the labels leave.
            control.Dock = DockStyle.Fill;
            Content.Controls.Add(control);
        }
    }

    /// <summary>Sets the address of the Quick Fields session server; OK stores it in the options.</summary>
    public class SetQuickFieldsServerDialog : SimpleDialog
    {
        readonly TextBox uxServer = new TextBox();

        public SetQuickFieldsServerDialog()
        {
            Text = "Quick Fields Server";
            AddRow("Server address:", uxServer);
            uxServer.Text = QFSettings.Current.QFSOServer;
        }

        /// <summary>OK with a valid absolute address stores it and resets the connection; an invalid one keeps the dialog open.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                string address = uxServer.Text.Trim();
                Uri uri;
                // An empty address is accepted and clears the server setting. Anything else must
                // parse as absolute, so "server/QuickFields" without a scheme is refused.
                if (address.Length > 0 && !Uri.TryCreate(address, UriKind.Absolute, out uri))
                {
                    MessageBox.Show(this, "The server address must be a full address, such as http://server/QuickFields.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                    return;
                }
                QFSettings.Current.QFSOServer = address;
                QFSettings.Current.IsQFSOServerSet = address.Length > 0;
                // Dropping the connection makes the next use connect to the new address.
                QFManager.Instance.Connection = null;
            }
            // The base call comes after the check, so FormClosing subscribers see the cancel set
            // here.
            base.OnFormClosing(e);
        }
    }

    /// <summary>Asks for a session's password and the mode to open it in (administrator or user).</summary>
    public class QFSessionLoginDialog : SimpleDialog
    {
        readonly TextBox uxPassword = new TextBox { UseSystemPasswordChar = true };
        readonly ComboBox uxMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        /// <param name="hasSessionPassword">Whether the session itself has a password (user mode then needs one too).</param>
        public QFSessionLoginDialog(bool hasSessionPassword)
        {
            HasSessionPassword = hasSessionPassword;
            Text = "Session Login";
            uxMode.Items.Add(SessionDisplayMode.Administrator);
            uxMode.Items.Add(SessionDisplayMode.User);
            uxMode.SelectedItem = SessionDisplayMode.User;
            AddRow("Mode:", uxMode);
            AddRow("Password:", uxPassword);
        }

        public bool HasSessionPassword { get; }
        public string Password { get { return uxPassword.Text; } }

        public SessionDisplayMode UserMode
        {
            // With no mode selected, User is assumed.
            get { return uxMode.SelectedItem is SessionDisplayMode ? (SessionDisplayMode)uxMode.SelectedItem : SessionDisplayMode.User; }
            set
            {
                // A mode not yet listed is added first, so it can be selected.
                if (!uxMode.Items.Contains(value))
                    uxMode.Items.Add(value);
                uxMode.SelectedItem = value;
            }
        }

        /// <summary>The mode cannot be changed by the user.</summary>
        public bool DisableModeSwitching
        {
            get { return !uxMode.Enabled; }
            set { uxMode.Enabled = !value; }
        }
    }

    /// <summary>Asks what to do with the pages still queued for processing when scanning stops.</summary>
    public class StopScanningDialog : SimpleDialog
    {
        readonly Label uxMessage = new Label { AutoSize = true };
        readonly RadioButton uxResume = new RadioButton { Text = "Resume processing the queued pages", AutoSize = true, Checked = true };
        readonly RadioButton uxRemove = new RadioButton { Text = "Discard the queued pages", AutoSize = true };
        readonly RadioButton uxKeep = new RadioButton { Text = "Keep them queued and stop", AutoSize = true };
        int queueCount;

        public StopScanningDialog()
        {
            Text = "Stop Scanning";
            FlowLayoutPanel choices = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
            choices.Controls.Add(uxMessage);
            choices.Controls.Add(uxResume);
            choices.Controls.Add(uxRemove);
            choices.Controls.Add(uxKeep);
            Content.Controls.Add(choices);
            Content.SetColumnSpan(choices, 2);
            CancelButton2.Visible = false;
        }

        public int QueueCount
        {
            get { return queueCount; }
            set
            {
                queueCount = value;
                uxMessage.Text = string.Format("{0} page(s) are still waiting to be processed.", value);
            }
        }

        public QueueAction Action
        {
            // Nothing checked, or Keep checked, gives None; Resume is checked by default.
            get { return uxResume.Checked ? QueueAction.Resume : uxRemove.Checked ? QueueAction.Remove : QueueAction.None; }
        }
    }

    /// <summary>Chooses the capture engine among those available, each with its description.</summary>
    public class ChooseEngineDialog : SimpleDialog
    {
        readonly ListBox uxEngines = new ListBox { Height = 120 };
        readonly Label uxDescription = new Label { AutoSize = true, MaximumSize = new Size(340, 0) };
        readonly CheckBox uxShowSetup = new CheckBox { Text = "Configure the engine afterwards", AutoSize = true };
        readonly IList<string> descriptions;

        public ChooseEngineDialog(IList<string> engines, IList<string> descriptions)
        {
            this.descriptions = descriptions;
            Text = "Choose Capture Engine";
            ClientSize = new Size(360, 260);
            foreach (string engine in engines)
                uxEngines.Items.Add(engine);
            uxEngines.SelectedIndexChanged += (s, e) =>
            {
                int index = uxEngines.SelectedIndex;
                // Descriptions match engines by position; an engine without one shows an empty
                // description.
                uxDescription.Text = index >= 0 && index < this.descriptions.Count ? this.descriptions[index] : string.Empty;
            };
            AddRow("Engine:", uxEngines);
            // Empty labels fill the first column, so the description and the check box sit under
            // the list.
            Content.Controls.Add(new Label());
            Content.Controls.Add(uxDescription);
            Content.Controls.Add(new Label());
            Content.Controls.Add(uxShowSetup);
        }

        public string SelectedEngine
        {
            get { return uxEngines.SelectedItem as string; }
            set { uxEngines.SelectedItem = value; }
        }

        public bool ShowEngineSetup { get { return uxShowSetup.Checked; } }
    }
}

namespace Obnevio.QuickFields
{
    using Obnevio.QuickFields.UI;

    /// <summary>Asks for a page number between 1 and the number of pages.</summary>
    public class GotoPageDialog : SimpleDialog
    {
        readonly NumericUpDown uxPage = new NumericUpDown { Minimum = 1 };

        public GotoPageDialog(int totalPages)
        {
            Text = "Go To Page";
            // A Maximum below the Minimum of 1 is not allowed, so 0 pages gives the range 1 to 1.
            uxPage.Maximum = Math.Max(1, totalPages);
            AddRow(string.Format("Page (1 - {0}):", Math.Max(1, totalPages)), uxPage);
        }

        public int PageNumber
        {
            get { return (int)uxPage.Value; }
            // Values are clamped into range, because NumericUpDown throws on values outside it.
            // With 12 pages, 0 becomes 1 and 50 becomes 12.
            set { uxPage.Value = Math.Max(uxPage.Minimum, Math.Min(uxPage.Maximum, value)); }
        }
    }
}
