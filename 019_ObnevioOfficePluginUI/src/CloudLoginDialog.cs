using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Signs in to a cloud repository (account id, user name, password); on OK, Repository and
    /// Connector are the signed-in repository and its connector. Retry goes back to the repository dialog.
    /// </summary>
    public class CloudLoginDialog : Form
    {
        private readonly TextBox uxAccount = new TextBox();
        private readonly TextBox uxUser = new TextBox();
        private readonly TextBox uxPassword = new TextBox { UseSystemPasswordChar = true };

        public CloudLoginDialog(string accountId, string userName, string message, IWin32Window owner)
        {
            Text = Resources.RES13502;
            ClientSize = new Size(360, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            uxAccount.Text = accountId ?? string.Empty;
            uxUser.Text = userName ?? string.Empty;
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            layout.Controls.Add(new Label { Text = message ?? string.Empty, AutoSize = true }, 0, 0);
            layout.SetColumnSpan(layout.GetControlFromPosition(0, 0), 2);
            AddRow(layout, 1, "Account:", uxAccount);
            AddRow(layout, 2, "User name:", uxUser);
            AddRow(layout, 3, "Password:", uxPassword);
            Button uxOK = new Button { Text = Resources.RES12008 };
            // Retry closes the dialog with no sign-in, so the caller can go back to the repository
            // dialog.
            Button uxBack = new Button { Text = "<", DialogResult = DialogResult.Retry };
            Button uxCancel = new Button { Text = Resources.RES12009, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { uxCancel, uxOK, uxBack });
            layout.Controls.Add(buttons, 0, 4);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            // OK has no DialogResult, so a click does not close the dialog; only a sign-in that
            // succeeds does.
            uxOK.Click += (sender, e) => SignIn();
            AcceptButton = uxOK;
            CancelButton = uxCancel;
        }

        public RepositoryAdapter Repository { get; private set; }

        public IOPConnector Connector { get; private set; }

        private static void AddRow(TableLayoutPanel layout, int row, string label, TextBox box)
        {
            box.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(box, 1, row);
        }

        private void SignIn()
        {
            try
            {
                RepositoryAdapter repository = RepositoryAdapter.FromCloudAccountId(uxAccount.Text, uxAccount.Text);
                repository.Name = uxAccount.Text;
                repository.IsCloud = true;
                repository.DefaultUserName = uxUser.Text;
                IOPConnector connector = App.Instance.CreateConnector(repository);
                if (connector == null)
                    throw new InvalidOperationException(Resources.Error_Invalid_Repository);
                connector.Login(uxUser.Text, uxPassword.Text);
                // Repository and Connector are set only after Login returns, so a caller never
                // sees a half signed-in pair.
                Repository = repository;
                Connector = connector;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // After an error the dialog stays open with its input, for another try.
                MessageBoxUtil.ShowException(Resources.ERROR_CAPTAIN, ex);
            }
        }
    }
}
