using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>The volume a document class stores into, chosen from the repository's volumes.</summary>
    public class VolumeControl : UserControl
    {
        readonly ComboBox uxVolumes = new ComboBox();
        bool readOnly;
        /// <summary>
        /// Starts valid although nothing is chosen. Only UpdateIsValid, run by a user choice or the
        /// Volume setter, can turn it invalid.
        /// </summary>
        bool isValid = true;

        public event EventHandler ValueChanged;
        public event EventHandler IsValidChanged;
        public event EventHandler<EventArgs<Exception>> ConnectionErrorOccurred;

        public VolumeControl()
        {
            uxVolumes.DropDownStyle = ComboBoxStyle.DropDownList;
            uxVolumes.Dock = DockStyle.Top;
            Controls.Add(uxVolumes);
            Height = uxVolumes.Height;
            // SelectionChangeCommitted fires only for user choices, so setting Volume in code
            // never raises ValueChanged.
            uxVolumes.SelectionChangeCommitted += (s, e) =>
            {
                UpdateIsValid();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public bool RightToLeftLayout { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; uxVolumes.Enabled = !value; }
        }

        public bool IsValid { get { return isValid; } }

        /// <summary>The chosen volume; null while none is chosen.</summary>
        public VolumeProperties Volume
        {
            get { return uxVolumes.SelectedItem as VolumeProperties; }
            set
            {
                // A volume that is not among the items is matched by Id, so the listed instance
                // gets selected. Without a match it is appended so that it can be shown.
                if (value != null && !uxVolumes.Items.Contains(value))
                {
                    VolumeProperties same = uxVolumes.Items.OfType<VolumeProperties>().FirstOrDefault(v => v.Id == value.Id);
                    if (same != null)
                        value = same;
                    else
                        uxVolumes.Items.Add(value);
                }
                // Null clears the selection, which makes the control invalid.
                uxVolumes.SelectedItem = value;
                UpdateIsValid();
            }
        }

        /// <summary>Lists the volumes of the document class's repository; a failed connection is reported through ConnectionErrorOccurred.</summary>
        public void Initialize(QF8DocumentClass docClass)
        {
            // The list is rebuilt on each call. If the connection fails it stays empty and the
            // error goes to ConnectionErrorOccurred instead of being thrown.
            uxVolumes.Items.Clear();
            try
            {
                foreach (VolumeProperties volume in ObnevioDocumentClassHelper.GetVolumes(docClass.ConnectionFactory, docClass.ConnectionInfo))
                    uxVolumes.Items.Add(volume);
            }
            catch (Exception ex)
            {
                ConnectionErrorOccurred?.Invoke(this, new EventArgs<Exception>(ex));
            }
        }

        void UpdateIsValid()
        {
            bool valid = Volume != null;
            // IsValidChanged fires only when validity actually flips.
            if (valid != isValid)
            {
                isValid = valid;
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>The repository connection of a document class, with links to refresh it and to move it to another repository.</summary>
    public class ConnectionProfileControl : UserControl
    {
        readonly Label uxProfile = new Label();
        readonly LinkLabel uxRefresh = new LinkLabel();
        readonly LinkLabel uxMigrate = new LinkLabel();
        bool readOnly;

        public event EventHandler RefreshRequested;
        public event EventHandler MigrateRequested;

        public ConnectionProfileControl()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            uxProfile.AutoSize = true;
            uxRefresh.AutoSize = true;
            uxRefresh.Text = "Refresh";
            uxMigrate.AutoSize = true;
            uxMigrate.Text = "Change repository...";
            panel.Controls.Add(uxProfile);
            panel.Controls.Add(uxRefresh);
            panel.Controls.Add(uxMigrate);
            Controls.Add(panel);
            Height = 24;
            uxRefresh.LinkClicked += (s, e) => RefreshRequested?.Invoke(this, EventArgs.Empty);
            uxMigrate.LinkClicked += (s, e) => MigrateRequested?.Invoke(this, EventArgs.Empty);
        }

        public bool RightToLeftLayout { get; set; }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; uxRefresh.Enabled = uxMigrate.Enabled = !value; }
        }

        /// <summary>Shows the document class's connection (repository@server).</summary>
        public void Initialize(QF8DocumentClass docClass)
        {
            ConnectionProfile profile = docClass.ConnectionProfile;
            // Without a profile the label is empty.
            uxProfile.Text = profile != null ? profile.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// The grid of a document class's tags: each tag with its comment, which may hold tokens. A reset and the
    /// token list are asked of the owner.
    /// </summary>
    public class TagsGridView : System.Windows.Forms.DataGridView
    {
        readonly ToolStripMenuItem uxInsertToken = new ToolStripMenuItem("Insert token");

        public event EventHandler RequestReset;
        public event EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>> GetAvailableTokens;

        public TagsGridView()
        {
            // Rows come only from InitializeTags. The user cannot add rows and can edit only the
            // comment.
            AllowUserToAddRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Columns.Add(new DataGridViewTextBoxColumn { Name = "Tag", HeaderText = "Tag", ReadOnly = true });
            Columns.Add(new DataGridViewTextBoxColumn { Name = "Comment", HeaderText = "Comment" });
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(uxInsertToken);
            menu.Items.Add("Reset", null, (s, e) => RequestReset?.Invoke(this, EventArgs.Empty));
            // The token menu is rebuilt on every opening, so the tokens and the enabled state are
            // current.
            menu.Opening += (s, e) => FillTokenMenu();
            ContextMenuStrip = menu;
        }

        void FillTokenMenu()
        {
            uxInsertToken.DropDownItems.Clear();
            RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> args = new RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>();
            // With no handler, or no value set, the menu gets no tokens and the item is disabled
            // below.
            GetAvailableTokens?.Invoke(this, args);
            foreach (ControlWithTokens.TokenListMenuItem token in args.Value ?? new ControlWithTokens.TokenListMenuItem[0])
                AddTokenItem(uxInsertToken.DropDownItems, token);
            // ReadOnly is the grid's own property. A row must be current for an insert to have a
            // target.
            uxInsertToken.Enabled = !ReadOnly && CurrentRow != null && uxInsertToken.DropDownItems.Count > 0;
        }

        void AddTokenItem(ToolStripItemCollection items, ControlWithTokens.TokenListMenuItem token)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(token.Display);
            // Items with a submenu only group tokens. Only leaves insert.
            if (token.SubMenu != null)
                foreach (ControlWithTokens.TokenListMenuItem child in token.SubMenu)
                    AddTokenItem(item.DropDownItems, child);
            else
                item.Click += (s, e) => InsertToken(Convert.ToString(token.Value));
            items.Add(item);
        }

        /// <summary>Appends the token to the current row's comment.</summary>
        void InsertToken(string tokenName)
        {
            if (CurrentRow == null || tokenName == null)
                return;
            DataGridViewCell cell = CurrentRow.Cells["Comment"];
            // The token is appended to the end, not at the caret: comment "Scan" and token Date
            // give "Scan%(Date)". An empty cell starts from an empty string.
            cell.Value = Convert.ToString(cell.Value) + "%(" + tokenName + ")";
        }
    }

    /// <summary>Hosts the tags grid and reads and writes a <see cref="Tags"/> object through it.</summary>
    public class TagsControlHost : UserControl
    {
        readonly TagsGridView uxTagsControl = new TagsGridView();

        public TagsControlHost()
        {
            uxTagsControl.Dock = DockStyle.Fill;
            Controls.Add(uxTagsControl);
        }

        public TagsGridView TagsControl { get { return uxTagsControl; } }
        public bool RightToLeftLayout { get; set; }

        /// <summary>One row per tag definition, with its comment.</summary>
        public void InitializeTags(Tags tags)
        {
            // Cleared first, so null tags leave an empty grid.
            uxTagsControl.Rows.Clear();
            if (tags == null)
                return;
            foreach (TagProperties tag in tags.Definitions)
            {
                int index = uxTagsControl.Rows.Add(tag.Name, tags.GetTagComment(tag.Name));
                // The row keeps its definition so ApplyTags can write it back.
                uxTagsControl.Rows[index].Tag = tag;
            }
        }

        /// <summary>Writes the rows, in their order, into tags: its definitions and comments.</summary>
        public void ApplyTags(Tags tags)
        {
            // Commits a cell still being edited so the typed comment is written too.
            uxTagsControl.EndEdit();
            // Definitions are rebuilt in row order, so moving rows reorders the tags.
            tags.Definitions.Clear();
            foreach (DataGridViewRow row in uxTagsControl.Rows)
            {
                TagProperties tag = (TagProperties)row.Tag;
                tags.Definitions.Add(tag);
                tags.SetTagValue(tag.Name, true, Convert.ToString(row.Cells["Comment"].Value));
            }
        }

        /// <summary>
        /// Example: with 3 rows, up is allowed at indexes 1 and 2 and down at 0 and 1.
        /// </summary>
        public bool CanMoveUp() { return uxTagsControl.CurrentRow != null && uxTagsControl.CurrentRow.Index > 0; }
        public bool CanMoveDown() { return uxTagsControl.CurrentRow != null && uxTagsControl.CurrentRow.Index < uxTagsControl.Rows.Count - 1; }
        public void MoveUp() { Move(-1); }
        public void MoveDown() { Move(1); }

        /// <summary>
        /// Requires a current row and a target inside the grid, which CanMoveUp and CanMoveDown
        /// check first.
        /// </summary>
        void Move(int offset)
        {
            DataGridViewRow row = uxTagsControl.CurrentRow;
            // The target index is taken before removal. Row 2 moving up is inserted at 1. Row 0
            // moving down is inserted at 1, after the row that shifted to 0.
            int index = row.Index + offset;
            uxTagsControl.Rows.Remove(row);
            uxTagsControl.Rows.Insert(index, row);
            // Keeps the moved row current so the selection and the next CanMove check follow it.
            uxTagsControl.CurrentCell = row.Cells[0];
        }
    }
}
