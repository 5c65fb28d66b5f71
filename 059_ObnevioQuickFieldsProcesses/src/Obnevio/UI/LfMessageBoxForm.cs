using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A message box whose owner closes it by setting DialogResult (for example a wait box closed
    /// when loading ends): the message, and the buttons of a <see cref="LfMessageBoxConfiguration"/>.
    /// </summary>
    public class LfMessageBoxForm : Form
    {
        private readonly Label uxMessage;
        private readonly FlowLayoutPanel uxButtons;

        public LfMessageBoxForm()
        {
            uxMessage = new Label();
            uxMessage.AutoSize = true;
            uxMessage.MaximumSize = new Size(360, 0);
            uxMessage.Location = new Point(12, 12);
            uxMessage.Name = "uxMessage";

            uxButtons = new FlowLayoutPanel();
            uxButtons.Dock = DockStyle.Bottom;
            uxButtons.FlowDirection = FlowDirection.RightToLeft;
            uxButtons.Height = 36;
            uxButtons.Name = "uxButtons";

            Controls.Add(uxMessage);
            Controls.Add(uxButtons);
            ClientSize = new Size(384, 96);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string Message
        {
            get { return uxMessage.Text; }
            set
            {
                uxMessage.Text = value;
                ClientSize = new Size(ClientSize.Width, Math.Max(96, uxMessage.PreferredHeight * uxMessage.Text.Split('\n').Length + 24 + uxButtons.Height));
            }
        }

        /// <summary>
        /// Shows the buttons of the configuration; a configuration with a single Cancel (or one
        /// that is not listed) shows Cancel only.
        /// </summary>
        public void Configure(LfMessageBoxConfiguration configuration)
        {
            uxButtons.Controls.Clear();
            switch (configuration)
            {
                case LfMessageBoxConfiguration.YesNoCancel:
                    AddButtons(DialogResult.Yes, DialogResult.No, DialogResult.Cancel);
                    break;
                case LfMessageBoxConfiguration.YesNo:
                    AddButtons(DialogResult.Yes, DialogResult.No);
                    break;
                case LfMessageBoxConfiguration.OKCancel:
                    AddButtons(DialogResult.OK, DialogResult.Cancel);
                    break;
                case LfMessageBoxConfiguration.OK:
                    AddButtons(DialogResult.OK);
                    break;
                default:
                    AddButtons(DialogResult.Cancel);
                    break;
            }
        }

        /// <summary>
        /// Adds the buttons left to right; Enter takes the first, Esc the Cancel or No button.
        /// </summary>
        private void AddButtons(params DialogResult[] results)
        {
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button();
                button.DialogResult = results[i];
                button.Text = results[i].ToString();
                button.Name = "ux" + results[i];
                uxButtons.Controls.Add(button);
                if (i == 0)
                    AcceptButton = button;
                if (results[i] == DialogResult.Cancel || (results[i] == DialogResult.No && Array.IndexOf(results, DialogResult.Cancel) < 0))
                    CancelButton = button;
            }
        }
    }
}
