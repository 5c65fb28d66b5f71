using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Connection;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// The users and groups given rights (read, write, delete) on the documents of a document
    /// class: users are added through the user chooser, and the rights of the selected ones are
    /// checked below the list.
    /// </summary>
    public class AccessRightsOptionControl : RtlUserControl, IDocumentClassOptionControl
    {
        readonly ListView uxUsers = new ListView();
        readonly Button uxAdd = new Button();
        readonly Button uxRemove = new Button();
        readonly CheckBox uxRead = new CheckBox();
        readonly CheckBox uxWrite = new CheckBox();
        readonly CheckBox uxDelete = new CheckBox();
        /// <summary>
        /// The rights as loaded. ApplyChanges compares the list against them to write only
        /// differences.
        /// </summary>
        readonly List<KeyValuePair<User, ObjectAccessRights>> initialRights = new List<KeyValuePair<User, ObjectAccessRights>>();
        bool readOnly;
        /// <summary>
        /// Set while ShowSelectedRights fills the boxes, so those programmatic changes do not
        /// rewrite the selected items' rights or mark the control modified.
        /// </summary>
        bool updatingChecks;

        /// <summary>
        /// No handlers are stored: IsValid is always true and errors are not raised.
        /// </summary>
        public event EventHandler IsValidChanged { add { } remove { } }

        public event EventHandler<EventArgs<Exception>> ErrorOccurred { add { } remove { } }

        public AccessRightsOptionControl()
        {
            uxUsers.View = View.Details;
            uxUsers.FullRowSelect = true;
            uxUsers.HideSelection = false;
            uxUsers.Columns.Add(Resources.AccessRights_User, 200);
            uxUsers.Columns.Add(Resources.AccessRights_Rights, 150);
            uxUsers.SetBounds(0, 0, 360, 180);
            uxUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            uxAdd.Text = Resources.AccessRights_Add;
            uxAdd.SetBounds(366, 0, 80, 26);
            uxAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            uxRemove.Text = Resources.AccessRights_Remove;
            uxRemove.SetBounds(366, 32, 80, 26);
            uxRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            uxRead.Text = ObjectAccessRights.Read.ToString();
            uxWrite.Text = ObjectAccessRights.Write.ToString();
            uxDelete.Text = ObjectAccessRights.Delete.ToString();
            int x = 0;
            foreach (CheckBox box in new[] { uxRead, uxWrite, uxDelete })
            {
                box.SetBounds(x, 188, 100, 22);
                box.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                box.CheckedChanged += HandleRightCheckedChanged;
                x += 110;
            }
            Controls.AddRange(new Control[] { uxUsers, uxAdd, uxRemove, uxRead, uxWrite, uxDelete });
            Size = new System.Drawing.Size(446, 212);

            uxUsers.SelectedIndexChanged += delegate { ShowSelectedRights(); };
            uxAdd.Click += HandleAddClick;
            uxRemove.Click += HandleRemoveClick;
        }

        public bool IsValid
        {
            get { return true; }
        }

        public bool IsModified { get; protected set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                RefreshEnabledStates();
            }
        }

        public string HelpTopicID
        {
            get { return "Document Access Rights"; }
        }

        public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
        {
            initialRights.AddRange(docClass.DocumentAccessRightsOptions.GetAccessRights());
            foreach (KeyValuePair<User, ObjectAccessRights> right in initialRights)
                AddItem(right.Key, right.Value);
            ShowSelectedRights();
            // Filling the list from the document class is not a user change.
            IsModified = false;
        }

        /// <summary>Writes back only what changed: new or changed rights are set, users no longer listed are removed.</summary>
        public void ApplyChanges(QF8DocumentClass docClass)
        {
            List<User> listed = new List<User>();
            foreach (ListViewItem item in uxUsers.Items)
            {
                User user = (User)item.Tag;
                // The rights come from the sub-item's Tag. The text only displays them.
                ObjectAccessRights rights = (ObjectAccessRights)item.SubItems[1].Tag;
                listed.Add(user);
                // KeyValuePair compares user and rights, so an unchanged pair is skipped. A new
                // user or a changed right is added again.
                if (!initialRights.Contains(new KeyValuePair<User, ObjectAccessRights>(user, rights)))
                    docClass.DocumentAccessRightsOptions.AddAccessRight(user, rights);
            }
            // Users taken off the list lose their rights, which are removed by Id.
            foreach (KeyValuePair<User, ObjectAccessRights> right in initialRights)
                if (!listed.Contains(right.Key))
                    docClass.DocumentAccessRightsOptions.RemoveAccessRight(right.Key.Id);
            // The session is marked modified on every apply, even when nothing differed.
            BPManager.Instance.CurrentSession.MarkModified(docClass);
            IsModified = false;
        }

        void AddItem(User user, ObjectAccessRights rights)
        {
            ListViewItem item = new ListViewItem(user.Name) { Tag = user };
            item.SubItems.Add(new ListViewItem.ListViewSubItem(item, rights.ToString()) { Tag = rights });
            uxUsers.Items.Add(item);
        }

        void HandleAddClick(object sender, EventArgs e)
        {
            // Users already listed are passed as chosen so the dialog hides them and none is added
            // twice.
            List<User> listed = new List<User>();
            foreach (ListViewItem item in uxUsers.Items)
                listed.Add((User)item.Tag);
            using (ChooseUserDialog dialog = new ChooseUserDialog(listed))
            {
                if (dialog.ShowDialogRtl(this) != DialogResult.OK)
                    return;
                foreach (User user in dialog.SelectedUsers)
                    AddItem(user, ObjectAccessRights.Read);
            }
            IsModified = true;
            RefreshEnabledStates();
        }

        void HandleRemoveClick(object sender, EventArgs e)
        {
            // A copy, because removing items while enumerating SelectedItems would change the
            // collection being read.
            foreach (ListViewItem item in new List<ListViewItem>(SelectedItems()))
                uxUsers.Items.Remove(item);
            IsModified = true;
            ShowSelectedRights();
        }

        IEnumerable<ListViewItem> SelectedItems()
        {
            foreach (ListViewItem item in uxUsers.SelectedItems)
                yield return item;
        }

        /// <summary>The boxes show the rights of the first selected user.</summary>
        void ShowSelectedRights()
        {
            updatingChecks = true;
            // With no selection all boxes clear, since None has no flags set.
            ObjectAccessRights rights = uxUsers.SelectedItems.Count > 0 ? (ObjectAccessRights)uxUsers.SelectedItems[0].SubItems[1].Tag : ObjectAccessRights.None;
            uxRead.Checked = (rights & ObjectAccessRights.Read) != 0;
            uxWrite.Checked = (rights & ObjectAccessRights.Write) != 0;
            uxDelete.Checked = (rights & ObjectAccessRights.Delete) != 0;
            updatingChecks = false;
            RefreshEnabledStates();
        }

        void HandleRightCheckedChanged(object sender, EventArgs e)
        {
            if (updatingChecks)
                return;
            // For example, Read and Delete checked give Read | Delete. This value overwrites the
            // rights of every selected item, although the boxes showed only the first one's
            // rights.
            ObjectAccessRights rights = (uxRead.Checked ? ObjectAccessRights.Read : 0) | (uxWrite.Checked ? ObjectAccessRights.Write : 0) | (uxDelete.Checked ? ObjectAccessRights.Delete : 0);
            foreach (ListViewItem item in SelectedItems())
            {
                item.SubItems[1].Tag = rights;
                item.SubItems[1].Text = rights.ToString();
            }
            IsModified = true;
        }

        void RefreshEnabledStates()
        {
            bool selected = uxUsers.SelectedItems.Count > 0;
            uxAdd.Enabled = !readOnly;
            uxRemove.Enabled = !readOnly && selected;
            // The right boxes work only on a selection, so they are disabled without one.
            uxRead.Enabled = uxWrite.Enabled = uxDelete.Enabled = !readOnly && selected;
        }
    }
}
