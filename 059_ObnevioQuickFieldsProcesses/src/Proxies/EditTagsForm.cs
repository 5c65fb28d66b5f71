using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Chooses the tags that a post-processing action adds to or removes from the retrieved
    /// entry: one row per repository tag, with the action and, for an added tag, a comment that
    /// may hold tokens.
    /// </summary>
    public class EditTagsForm : Form
    {
        private const int ColumnForAction = 1;
        private const int ColumnForComment = 2;
        private readonly ReadOnlyCollection<TokenListMenuItem> tokens;
        private readonly string noAction;
        private readonly string addAction;
        private readonly string removeAction;

        public EditTagsForm(ReadOnlyCollection<TokenListMenuItem> tokens)
        {
            this.tokens = tokens;
            InitializeComponent();
            // The actions are told apart by their resource text in this order: none, add, remove.
            // The designer's item order must match.
            noAction = (string)uxAction.Items[0];
            addAction = (string)uxAction.Items[1];
            removeAction = (string)uxAction.Items[2];
            uxTags.EditingControlShowing += HandleTags_EditingControlShowing;
            uxTags.CellValueChanged += HandleTags_CellValueChanged;
            // Committing on every change makes a combo box choice raise CellValueChanged at once,
            // not only when the cell is left.
            uxTags.CurrentCellDirtyStateChanged += (sender, e) => uxTags.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// The tags with an action, in the order of the list.
        /// </summary>
        public List<PostProcessTag> Tags
        {
            get
            {
                List<PostProcessTag> tags = new List<PostProcessTag>();
                foreach (DataGridViewRow row in uxTags.Rows)
                {
                    // A row whose action is empty counts as having no action.
                    string action = row.Cells[ColumnForAction].Value as string;
                    if (string.IsNullOrEmpty(action) || action == noAction)
                        continue;
                    PostProcessTag tag = new PostProcessTag();
                    // The row's Tag holds the tag name that AddRow stored.
                    tag.Name = (string)row.Tag;
                    tag.ShouldSet = action == addAction;
                    // A comment left in the cell after switching to remove is not returned.
                    tag.Comment = tag.ShouldSet ? row.Cells[ColumnForComment].Value as string : null;
                    tags.Add(tag);
                }
                return tags;
            }
        }

        /// <summary>
        /// Lists the repository's tags with the actions already chosen; a chosen tag that the
        /// repository lacks is listed too.
        /// </summary>
        public void SetAllTags(IEnumerable<TagProperties> allTags, IEnumerable<PostProcessTag> selectedTags)
        {
            // Chosen tags match repository tags regardless of case. Of two chosen tags with the
            // same name, the last one wins.
            Dictionary<string, PostProcessTag> selected = new Dictionary<string, PostProcessTag>(StringComparer.CurrentCultureIgnoreCase);
            foreach (PostProcessTag tag in selectedTags ?? new PostProcessTag[0])
            {
                selected[tag.Name] = tag;
            }

            uxTags.Rows.Clear();
            foreach (TagProperties tag in allTags ?? new TagProperties[0])
            {
                PostProcessTag chosen;
                selected.TryGetValue(tag.Name, out chosen);
                // Removing matched names leaves only chosen tags the repository lacks. These are
                // listed after the repository's tags.
                selected.Remove(tag.Name);
                AddRow(tag.Name, chosen);
            }
            foreach (PostProcessTag missing in selected.Values)
            {
                AddRow(missing.Name, missing);
            }
        }

        private void AddRow(string name, PostProcessTag chosen)
        {
            string action = chosen == null ? noAction : (chosen.ShouldSet ? addAction : removeAction);
            int index = uxTags.Rows.Add(name, action, chosen != null ? chosen.Comment : null);
            uxTags.Rows[index].Tag = name;
            // The comment is editable only for an added tag.
            uxTags.Rows[index].Cells[ColumnForComment].ReadOnly = action != addAction;
        }

        /// <summary>
        /// A tag that becomes added gets the default comment; only an added tag takes a comment.
        /// </summary>
        private void HandleTags_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != ColumnForAction)
                return;
            DataGridViewRow row = uxTags.Rows[e.RowIndex];
            bool isSet = (row.Cells[ColumnForAction].Value as string) == addAction;
            row.Cells[ColumnForComment].ReadOnly = !isSet;
            // An existing comment is kept when a row returns to add; only an empty one gets the
            // default.
            if (isSet && string.IsNullOrEmpty(row.Cells[ColumnForComment].Value as string))
            {
                row.Cells[ColumnForComment].Value = Resources.SELDEVEX_PostProcessing_DefaultTagComment;
            }
        }

        private void HandleTags_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridViewControlWithTokens control = e.Control as DataGridViewControlWithTokens;
            if (control != null)
            {
                // Only the comment column's editor takes tokens; other editors, such as the action
                // combo box, are left as they are.
                control.Tokens = tokens;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditTagsForm));
            this.uxTags = new System.Windows.Forms.DataGridView();
            this.uxName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxAction = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.uxComment = new Obnevio.UI.DataGridViewColumnWithTokens();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxTags)).BeginInit();
            this.SuspendLayout();
            // 
            // uxTags
            // 
            this.uxTags.AllowUserToAddRows = false;
            this.uxTags.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.uxTags, "uxTags");
            this.uxTags.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxName,
            this.uxAction,
            this.uxComment});
            this.uxTags.Name = "uxTags";
            this.uxTags.RowHeadersVisible = false;
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.ReadOnly = true;
            // 
            // uxAction
            // 
            resources.ApplyResources(this.uxAction, "uxAction");
            this.uxAction.Items.AddRange(new object[] {
            resources.GetString("uxAction.Items"),
            resources.GetString("uxAction.Items1"),
            resources.GetString("uxAction.Items2")});
            this.uxAction.Name = "uxAction";
            // 
            // uxComment
            // 
            resources.ApplyResources(this.uxComment, "uxComment");
            this.uxComment.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.uxComment.Name = "uxComment";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // EditTagsForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxTags);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditTagsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.uxTags)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView uxTags;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxName;
        private System.Windows.Forms.DataGridViewComboBoxColumn uxAction;
        private Obnevio.UI.DataGridViewColumnWithTokens uxComment;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;

        #endregion
    }
}
