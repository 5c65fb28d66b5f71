using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Lets the user check users and groups of the session server, leaving out those already
    /// chosen; the list narrows to the names that hold the filter text.
    /// </summary>
    public class ChooseUserDialog : Form
    {
        readonly List<User> users = new List<User>();
        readonly TextBox uxFilter = new TextBox();
        readonly CheckedListBox uxUsers = new CheckedListBox();
        readonly Button uxOK = new Button();
        readonly Button uxCancel = new Button();
        /// <summary>
        /// Checks are kept apart from the list items so they survive refiltering. FillList clears
        /// the items and restores each check from this set.
        /// </summary>
        readonly HashSet<User> checkedUsers = new HashSet<User>();

        public ChooseUserDialog(IEnumerable<User> chosenUsers)
        {
            Text = Resources.ChooseUserDialog_Title;
            ClientSize = new System.Drawing.Size(320, 380);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            uxFilter.SetBounds(8, 8, 304, 22);
            uxFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            uxUsers.SetBounds(8, 36, 304, 300);
            uxUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxUsers.CheckOnClick = true;
            uxUsers.IntegralHeight = false;
            uxOK.Text = "OK";
            uxOK.DialogResult = DialogResult.OK;
            uxOK.SetBounds(156, 346, 75, 26);
            uxOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            uxCancel.Text = "Cancel";
            uxCancel.DialogResult = DialogResult.Cancel;
            uxCancel.SetBounds(237, 346, 75, 26);
            uxCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { uxFilter, uxUsers, uxOK, uxCancel });
            AcceptButton = uxOK;
            CancelButton = uxCancel;

            try
            {
                HttpConnector connection = QFManager.Instance.Connection;
                if (connection != null)
                {
                    // A null list of chosen users counts as empty.
                    List<User> chosen = new List<User>(chosenUsers ?? new User[0]);
                    // Users already chosen are left out, matched by User equality, so the caller
                    // cannot get them twice.
                    users.AddRange(connection.GetUsers().FindAll(u => !chosen.Contains(u)));
                }
            }
            catch (Exception ex)
            {
                // A failing server call shows its message and leaves the list empty. The dialog
                // still opens.
                BPManager.ShowErrorBox(ex.Message);
            }
            FillList();
            uxFilter.TextChanged += delegate { FillList(); };
            uxUsers.ItemCheck += HandleItemCheck;
        }

        /// <summary>The users and groups checked, in the server's order.</summary>
        public User[] SelectedUsers
        {
            // Order follows the server list, not the order of checking. Users hidden by the filter
            // still count if they were checked.
            get { return users.FindAll(checkedUsers.Contains).ToArray(); }
        }

        void FillList()
        {
            uxUsers.BeginUpdate();
            uxUsers.Items.Clear();
            foreach (User user in users)
                if (user.Name.IndexOf(uxFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    uxUsers.Items.Add(user, checkedUsers.Contains(user));
            uxUsers.EndUpdate();
        }

        void HandleItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.Index refers to the shown, filtered items, not to users.
            User user = (User)uxUsers.Items[e.Index];
            // ItemCheck fires before the box changes, so the new state comes from NewValue and not
            // from the control.
            if (e.NewValue == CheckState.Checked)
                checkedUsers.Add(user);
            else
                checkedUsers.Remove(user);
        }
    }
}
