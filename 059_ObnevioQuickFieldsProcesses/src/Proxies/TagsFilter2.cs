/*
 * Provides the tag section of the setup dialog. When selected, it shows a list of tag rows and a
 * button that opens a tag chooser; when cleared, it collapses to its collapsed height. SetValue
 * and GetValue copy tag filters between the filter object and the row list, and each row add,
 * remove or edit raises OnValueChanged. Tag data comes from the parent dialog: the chooser waits
 * for tags to finish loading, and OnTagsRefreshed and OnConnectionChanged push the loaded list, or
 * null while loading, down to the rows so they can be validated. Validity and height are
 * recomputed when the selection state or the list changes.
 */
using Obnevio.Base;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.QuickFields.UI;
using Obnevio.UI;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control to let the user specify tags.
    /// </summary>
    public class TagsFilter2 : FilterBaseControl, ILFCEFilterControl
    {
        private IContainer components;
        private Button uxChooseTags;
        private TagsFilterControl2 uxTags;

        ///<inheritdoc/>
        public override bool IsConfigured => uxTags.ItemCount > 0;

        /// <summary>
        /// Constructs a control to modify tags.
        /// </summary>
        public TagsFilter2()
        {
            InitializeComponent();
            this.FilterName = Resources.SELDEVEX_FilterByTags;
            this.uxTags.ItemAdded += HandleTags_ItemAdded;
            this.uxTags.ItemRemoved += HandleTags_ItemRemoved;
            this.uxTags.ItemValueChanged += HandleTags_ItemValueChanged;
            this.uxTags.HeightChanged += HandleTags_HeightChanged;
            this.uxTags.IsValidChanged += HandleTags_IsValidChanged;
            // Runs after the handlers are wired so the starting height matches the initial
            // selection state rather than the designer size.
            UpdateHeight();

        }

        ///<inheritdoc/>
        public override void GetValue(SELDEVEXFilter value)
        {
            List<TagFilter> tags = new List<TagFilter>(this.uxTags.Values);
            // The filter is switched on only when it is selected and holds at least one tag. The
            // list is still written when it is off, so the chosen tags survive a round trip
            // through SetValue.
            value.UseTagsFilter = this.IsSelected && (tags.Count > 0);
            value.Tags = tags;
        }

        ///<inheritdoc/>
        public override void SetValue(SELDEVEXFilter value)
        {
            this.IsSelected = value.UseTagsFilter && value.Tags.Count > 0;
            // The rows are replaced even when the filter ends up unselected, which keeps the tags
            // ready for when the user selects it again.
            this.uxTags.Values = value.Tags.ToArray();
        }

        /// <summary>
        /// Called when the tags are loaded from the repository.
        /// </summary>
        public void OnTagsRefreshed()
        {
            SELDEVEXSetupDialog pd = this.ParentDialog;
            // Passes null when there is no parent dialog or its tags are not loaded yet, which
            // makes each row report "still loading" instead of "tag not found".
            List<TagProperties> tagsForRepository = pd is not null && pd.AreTagsLoaded ? 
                pd.Tags : null;
            
            this.uxTags.RefreshTags(tagsForRepository);
        }

        /// <summary>
        /// Called when an asynchronous connection is established and the dialogs tags/folders are refreshed.
        /// </summary>
        public void OnConnectionChanged()
        {
            // Do not refresh the tags for repository to preserve the current value in case no tags load
            this.uxTags.RefreshTags(null);
        }


        ///<inheritdoc/>
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            this.uxChooseTags.Visible = this.IsSelected;
            this.uxTags.Visible = this.IsSelected;
            UpdateHeight();
            // A hidden, unselected filter never blocks the dialog; when it is selected, validity
            // follows the tag list's own state.
            this.IsValid = !this.IsSelected || this.uxTags.IsValid;
        }

        private void HandleTags_ItemAdded(object sender, EventArgs e)
        {
            this.OnValueChanged();
        }

        private void HandleTags_ItemRemoved(object sender, EventArgs<TagFilter> e)
        {
            this.OnValueChanged();
        }

        private void HandleTags_ItemValueChanged(object sender, ChangedEventArgs<TagFilter> e)
        {
            this.OnValueChanged();
        }

        private void HandleTags_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateHeight();
        }

        private void HandleTags_IsValidChanged(object sender, EventArgs e)
        {
            this.IsValid = !this.IsSelected || this.uxTags.IsValid;
        }

        private void HandleChooseTags_Click(object sender, EventArgs e)
        {
            SELDEVEXSetupDialog pd = this.ParentDialog;
            // Returns early if the user cancels the wait box, so the chooser is never shown with
            // an incomplete tag list.
            if (pd is null || !ShowWaitDialog())
            {
                return;
            }

            using(ChooseTagsDialog dlg = new ChooseTagsDialog())
            {
                Dictionary<string, TagFilter> oldTags = new Dictionary<string, TagFilter>();
                List<string> oldTagNames = new List<string>();
                foreach(TagFilter tag in this.uxTags.Values)
                {
                    if (tag is not null)
                    {
                        oldTagNames.Add(tag.Name);
                        // Keys are lowercased so that a tag picked again in the chooser matches
                        // its existing row regardless of case. If two rows share a name, the later
                        // row wins.
                        oldTags[tag.Name.ToLower()] = tag;
                    }
                }

                dlg.SetAllTags(pd.Tags, oldTagNames);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    List<string> tagNames = new List<string>();
                    List<TagFilter> chosenTags = new List<TagFilter>();
                    foreach (TagProperties tag in dlg.Tags)
                    {
                        tagNames.Add(tag.Name);
                        // Reusing the old TagFilter keeps its existing settings. For example, old
                        // rows [A, b] and chosen tags [B, c] give B the old b filter, while c gets
                        // a fresh filter that starts toggled on.
                        if (oldTags.ContainsKey(tag.Name.ToLower()))
                        {
                            TagFilter oldTag = oldTags[tag.Name.ToLower()];
                            chosenTags.Add(oldTag);
                        }
                        else
                        {
                            TagFilter newTag = new TagFilter();
                            newTag.Name = tag.Name;
                            newTag.Id = tag.Id;
                            newTag.Toggled = true;
                            chosenTags.Add(newTag);
                        }
                    }
                    // Rows are replaced only when the chosen names differ from the previous ones,
                    // so confirming an unchanged selection does not raise a value change.
                    if (!oldTagNames.HasSameContents(tagNames, false, false))
                    {
                        this.uxTags.Values = chosenTags.ToArray();
                        // Matches the new rows against the dialog's loaded tags so that they
                        // validate immediately.
                        OnTagsRefreshed();
                        OnValueChanged();
                    }
                }
            }
        }

        private bool ShowWaitDialog()
        {
            // Skips the wait box entirely when tags are already available or there is no parent
            // dialog.
            if (IsDone())
            {
                return true;
            }
            using (LfMessageBoxForm box = new LfMessageBoxForm())
            {
                box.Text = Obnevio.Project.BaseProject.Name;
                box.Message = Resources.SELDEVEX_WaitingForTags;
                box.Configure(LfMessageBoxConfiguration.OKCancel);

                BackgroundWorker worker = new BackgroundWorker();
                // Loops until the parent dialog reports its tags as loaded. The completion handler
                // then closes the box with OK, which the caller treats the same as the user
                // pressing OK.
                worker.DoWork += (object sender, DoWorkEventArgs e) =>
                {
                    while (!IsDone())
                    {
                        Application.DoEvents();
                    }                    
                };
                worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
                {
                    box.DialogResult = DialogResult.OK;
                };
                worker.RunWorkerAsync(box);

                return box.ShowDialog() == DialogResult.OK;
            }
        }

        private bool IsDone()
        {
            SELDEVEXSetupDialog pd = this.ParentDialog;
            return pd is null || pd.AreTagsLoaded;
        }

        private void UpdateHeight()
        {
            if (this.IsSelected)
            {
                // Sizes the control to end just below the button that follows the list. For
                // example, with the list bottom at 120, margins of 3 and 3, and a button height of
                // 23, the height becomes 149.
                this.Height = this.uxTags.Bottom + this.uxTags.Margin.Bottom +
                    this.uxChooseTags.Margin.Top + this.uxChooseTags.Height;
            }
            else
            {
                this.Height = this.CollapsedHeight;
            }            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TagsFilter2));
            this.uxChooseTags = new Button();
            this.uxTags = new TagsFilterControl2();
            this.SuspendLayout();
            // 
            // uxChooseTags
            // 
            resources.ApplyResources(this.uxChooseTags, "uxChooseTags");
            this.uxChooseTags.Name = "uxChooseTags";
            this.uxChooseTags.UseVisualStyleBackColor = true;
            this.uxChooseTags.Click += new EventHandler(this.HandleChooseTags_Click);
            // 
            // uxTags
            // 
            this.uxTags.AllowReordering = false;
            resources.ApplyResources(this.uxTags, "uxTags");
            this.uxTags.AutomaticallyAddNewRow = false;
            this.uxTags.AutoSizeHeight = true;
            this.uxTags.HasControlLeftMargin = true;
            this.uxTags.HideMoveButtons = false;
            this.uxTags.IsFrozen = false;
            this.uxTags.ItemSpacing = 0;
            this.uxTags.LeaveSpaceForHiddenDeleteButton = false;
            this.uxTags.Name = "uxTags";
            this.uxTags.ReadOnly = false;
            this.uxTags.RightToLeftLayout = false;
            this.uxTags.WrapEnterKeyNavigation = false;
            // 
            // TagsFilter2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxChooseTags);
            this.Controls.Add(this.uxTags);
            this.Name = "TagsFilter2";
            this.Controls.SetChildIndex(this.uxTags, 0);
            this.Controls.SetChildIndex(this.uxChooseTags, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
