/*
 * A WinForms setup control that configures an AssignTagsAction, whose tags are each either
 * assigned to or removed from an entry. The control keeps a private list of tags. The Action
 * property wraps that list in a new action on read, and on write copies the action's tags back in
 * and rebuilds the display. Activate opens EditTagsForm with the parent dialog's known tags and
 * the current list; when the user confirms a changed set, it replaces the list and marks the
 * control modified. UpdateTags splits the list by ShouldSet into name-and-comment rows and plain
 * name rows, reusing existing labels and adding or disposing the difference. Validate flags tag
 * names that the loaded tags lack, and the control's height follows the flow panel through
 * HeightChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [ToolboxItem(false)]
    public class SetTagsControl : ProcessingBaseControl, IHeightDependsOnWidth
    {
        private IContainer components;
        private FlowPanel uxFlowPanel;
        private Label uxAssignTagsLabel;
        private Label uxRemoveTagsLabel;
        private FlowPanelWithLabels uxAssignTags;
        private FlowPanel uxRemoveTags;
        private ValidationButton uxValidation;
        private EvsaTroLabel uxEdit;
        private FlowPanel uxAssignTagsContainer;
        private FlowPanel uxRemoveTagsContainer;
        private EvsaTroLabel uxEdit2;

        /// <summary>
        /// Backing list for Tags; the Tags setter replaces it with a fresh List built from the
        /// given sequence, so later changes to the caller's collection are not seen here.
        /// </summary>
        List<PostProcessTag> tags = new List<PostProcessTag>();

        /// <summary>
        /// Creates a new instance of the SetTagsControl control
        /// </summary>
        /// <param name="parentDialog"></param>
        public SetTagsControl(SELDEVEXSetupDialog parentDialog)
            : base(parentDialog)
        {
            // Must run first, because the labels and the flow panel used below are created inside
            // InitializeComponent.
            InitializeComponent();

            // Add images to the labels
            SetImage(uxAssignTagsLabel);
            SetImage(uxRemoveTagsLabel);

            // Resize the control if the flow panel changes heights
            uxFlowPanel.HeightChanged += HandleFlowPanel_HeightChanged;

            // Set this control to activate the edit field when the dialog opens
            ActivateBeforeAdding = true;
        }

        /// <summary>
        /// Gets the SELDEVEXPostProcessBase action to add to the document processor
        /// </summary>
        override public SELDEVEXPostProcessBase Action
        {
            get
            {
                // A new action is built on every read, carrying this control's current tags.
                return new AssignTagsAction()
                {
                    Tags = Tags,
                };
            }
            set
            {
                // The cast uses "as", so a value that is not an AssignTagsAction gives null and
                // reading Tags from it throws; the Tags setter then copies the list and redraws
                // both sections.
                Tags = (value as AssignTagsAction).Tags;
            }
        }

        /// <summary>
        /// Gets or sets the tags to assign to or remove from the entry
        /// </summary>
        IEnumerable<PostProcessTag> Tags
        {
            get
            {
                return tags;
            }
            set
            {
                tags = new List<PostProcessTag>(value);

                // Update the UI
                UpdateTags();
            }
        }

        /// <summary>
        /// Shows the edit tags window
        /// </summary>
        /// <returns></returns>
        override public bool Activate()
        {
            // Make sure that we have a parent
            SELDEVEXSetupDialog parentDialog = this.ParentDialog;
            // No parent, or a failed wait for metadata, returns false and leaves the tags
            // untouched.
            if (parentDialog == null)
                return false;

            // Show the waiting form if necessary
            if (!this.ShowWaitingForMetadataDialog(true))
                return false;

            // Create a new form
            using (var form = new EditTagsForm(BaseTokens))
            {
                // Assign the values
                form.SetAllTags(parentDialog.Tags, tags);

                // If the user hit OK
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // If the tags don't match what they were before
                    if (!form.Tags.HasSameContents(tags, false, this.TagEquals))
                    {
                        // Set the new fields
                        Tags = form.Tags;

                        // Mark this as modified
                        this.MarkModified();
                    }

                    // Return true
                    return true;
                }
                else
                {
                    // Return false because op was canceled
                    return false;
                }
            }
        }

        public override void OnConnectionChanged()
        {
            base.OnConnectionChanged();
            // Tag existence depends on the connected dialog's tag list, so the check is repeated
            // whenever the connection changes.
            Validate();
        }

        /// <summary>
        /// Lets the control know that a bit of metadata was refreshed
        /// </summary>
        /// <param name="type"></param>
        public override void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            // Call the base
            base.OnMetadataRefreshed(type);

            // React to specific changes
            if (type == SELDEVEXConnectionControl.MetadataType.Tags)
            {
                // Only a refresh of tag metadata can change which names exist, so other metadata
                // types skip validation.
                this.Validate();
            }
        }

        /// <summary>
        /// Gets the height given a specific width
        /// </summary>
        /// <param name="proposedWidth"></param>
        /// <returns></returns>
        public int GetHeight(int proposedWidth)
        {
            // The panel is asked for its height at the width left after its own margins; for
            // example, 300 wide with margins of 3 and 3 measures at 294.
            return uxFlowPanel.GetHeight(proposedWidth - uxFlowPanel.Margin.Horizontal);
        }

        /// <summary>
        /// Validates the configuration given
        /// </summary>
        override protected void Validate()
        {
            var errorText = string.Empty;
            bool loading = false;

            // Make sure that we have a parent dialog
            var parentDialog = this.ParentDialog;
            // Until a parent exists and its tags have loaded, the loading message is shown and the
            // control still counts as valid below.
            if (parentDialog == null || !parentDialog.AreTagsLoaded)
            {
                // They may still be loading
                loading = true;

                errorText = Resources.SELDEVEX_StillLoadingTags_Validation;
            }
            else
            {
                // Verify that all of these tags exist
                var existingTags = parentDialog.Tags;
                var badTags = new List<string>();
                foreach (var tag in this.Tags)
                {
                    // Names match ignoring case under the current culture, so "Invoice" is
                    // accepted when "invoice" exists.
                    if (!existingTags.Any(x => x.Name.Equals(tag.Name, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        badTags.Add(tag.Name);
                    }
                }
                // Unknown names are joined for the message; missing "A" and "B" produce "A, B".
                errorText = badTags.Count > 0 ? string.Format(Resources.SELDEVEX_TagsDontExist, string.Join(", ", badTags)) : string.Empty;
            }

            // Update the UI
            uxValidation.IsLoading = loading;
            // Because loading counts as valid, an unknown-tag error only makes the control invalid
            // after the tag list has loaded.
            uxValidation.ErrorMessage = errorText;

            // See if this is valid
            this.IsValid = string.IsNullOrEmpty(errorText) || loading;
        }

        /// <summary>
        /// Resizes the control if the height of the flow panel changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleFlowPanel_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            // The control's height is recomputed from its current width so it tracks the panel as
            // rows are added or removed.
            this.Height = this.GetHeight(this.Width);
        }

        /// <summary>
        /// A click handler for the labels used to edit these values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both edit links, uxEdit and uxEdit2, share this handler, and the result of Activate
            // is ignored.
            this.Activate();
        }

        /// <summary>
        /// Same reference, or both null, is equal; exactly one null is not. Name and ShouldSet must
        /// match exactly. Comments that are null, empty or whitespace all count as equal, so null
        /// and "  " match, while "a" and "A" differ.
        /// </summary>
        bool TagEquals(PostProcessTag tag1, PostProcessTag tag2)
        {
            if (tag1 == tag2)
                return true;
            else if (tag1 == null || tag2 == null)
                return false;
            else if (tag1.Name == tag2.Name && tag1.ShouldSet == tag2.ShouldSet)
            {
                if (string.IsNullOrWhiteSpace(tag1.Comment) && string.IsNullOrWhiteSpace(tag2.Comment))
                {
                    return true;
                }
                else
                {
                    return tag1.Comment == tag2.Comment;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Updates the UI to reflect the new list of tagss
        /// </summary>
        void UpdateTags()
        {
            // Tags are split by ShouldSet, keeping their order within each section.
            var newAssignedTags = new List<PostProcessTag>();
            var newRemovedTags = new List<PostProcessTag>();

            foreach (var tag in this.tags)
            {
                if (tag.ShouldSet)
                    newAssignedTags.Add(tag);
                else
                    newRemovedTags.Add(tag);
            }

            // Layout of the outer panel is suspended so both sections are rebuilt before one
            // layout pass.
            uxFlowPanel.SuspendLayout();
            UpdateAssignedTags(newAssignedTags);
            UpdateRemovedTags(newRemovedTags);
            uxFlowPanel.ResumeLayout(true);
        }

        void UpdateAssignedTags(List<PostProcessTag> assignedTags)
        {
            // Each assign row holds two controls, a name label and a comment label, so for example
            // 6 controls give 3 rows.
            int numberOfRows = this.uxAssignTags.Controls.Count / 2;

            // Update the visible control of uxAssignTagsContainer
            uxAssignTagsContainer.Visible = assignedTags.Count > 0;

            uxAssignTags.SuspendLayout();

            // When shrinking, rows from the new count upward are detached from the panel before
            // their controls are disposed; for example, 3 rows and 1 tag remove rows 1 and 2.
            if (assignedTags.Count < numberOfRows)
            {
                for (int i = assignedTags.Count; i < numberOfRows; i++)
                {
                    Control label = uxAssignTags.GetLabel(i);
                    Control cb = uxAssignTags.GetControl(i);
                    uxAssignTags.SetLabel(i, null);
                    uxAssignTags.SetControl(i, null);
                    label.Dispose();
                    cb.Dispose();
                }
            }
            else
            {
                // When growing, rows are created from the old count up to the new count, so equal
                // counts create nothing.
                for (int i = numberOfRows; i < assignedTags.Count; i++)
                {
                    // The first row sits flush at the top, and later rows get a 3-pixel gap.
                    int topMargin = i == 0 ? 0 : 3;

                    // Create and add the label
                    var label = new Label();
                    label.Margin = new Padding(0, topMargin, 0, 0);
                    label.AutoSize = true;
                    // With mnemonics off, an "&" in a tag name is shown literally instead of
                    // underlining the next letter.
                    label.UseMnemonic = false;
                    uxAssignTags.SetLabel(i, label);

                    // Create and add the comment label
                    var comboBox = new Label();
                    comboBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    comboBox.AutoEllipsis = true;
                    comboBox.UseMnemonic = false;
                    comboBox.Margin = new Padding(6, topMargin, 0, 0);
                    comboBox.ForeColor = System.Drawing.SystemColors.GrayText;
                    // A fixed one-line height, together with AutoEllipsis, truncates long comments
                    // instead of wrapping them.
                    comboBox.Height = this.Font.Height;
                    uxAssignTags.SetControl(i, comboBox);
                }
            }

            // Every row is rewritten after the counts match, so reused rows take on the new names
            // and comments.
            for (int i = 0; i < assignedTags.Count; i++)
            {
                var label = uxAssignTags.GetLabel(i);
                var cb = uxAssignTags.GetControl(i);

                label.Text = assignedTags[i].Name;
                cb.Text = assignedTags[i].Comment;
            }

            uxAssignTags.ResumeLayout(true);
        }

        void UpdateRemovedTags(List<PostProcessTag> removedTags)
        {
            // The remove section holds one label per tag, so its control count equals its row
            // count.
            int numberOfRemovedTags = this.uxRemoveTags.Controls.Count;

            // Update the visible control of uxRemoveTagsContainer
            uxRemoveTagsContainer.Visible = removedTags.Count > 0;

            this.uxRemoveTags.SuspendLayout();

            if (removedTags.Count < numberOfRemovedTags)
            {
                for (int i = removedTags.Count; i < numberOfRemovedTags; i++)
                {
                    // The index stays at removedTags.Count because each removal shifts later
                    // labels down; 4 labels and 2 tags remove index 2 twice.
                    Control label = this.uxRemoveTags.Controls[removedTags.Count];
                    this.uxRemoveTags.Controls.Remove(label);
                    label.Dispose();
                }
            }
            else
            {
                for (int i = numberOfRemovedTags; i < removedTags.Count; i++)
                {
                    var label = new Label();
                    label.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    label.AutoEllipsis = true;
                    label.UseMnemonic = false;
                    label.Margin = new Padding(0);
                    // A new label starts at the section's current width and one font line high.
                    label.Size = new System.Drawing.Size(uxRemoveTags.Width, this.Font.Height);
                    this.uxRemoveTags.Controls.Add(label);
                }
            }

            for (int i = 0; i < removedTags.Count; i++)
            {
                // Labels are reused by position, so only their text changes.
                this.uxRemoveTags.Controls[i].Text = removedTags[i].Name;
            }

            this.uxRemoveTags.ResumeLayout(true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetTagsControl));
            this.uxFlowPanel = new FlowPanel();
            this.uxRemoveTags = new FlowPanel();
            this.uxAssignTagsContainer = new FlowPanel();
            this.uxEdit = new EvsaTroLabel();
            this.uxAssignTagsLabel = new Label();
            this.uxAssignTags = new FlowPanelWithLabels();
            this.uxRemoveTagsContainer = new FlowPanel();
            this.uxEdit2 = new EvsaTroLabel();
            this.uxRemoveTagsLabel = new Label();
            this.uxValidation = new ValidationButton();
            this.uxFlowPanel.SuspendLayout();
            this.uxAssignTagsContainer.SuspendLayout();
            this.uxRemoveTagsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFlowPanel
            // 
            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.ArrangeByTabOrder = true;
            this.uxFlowPanel.AutoSizeHeight = true;
            this.uxFlowPanel.Controls.Add(this.uxRemoveTags);
            this.uxFlowPanel.Controls.Add(this.uxAssignTagsContainer);
            this.uxFlowPanel.Controls.Add(this.uxAssignTags);
            this.uxFlowPanel.Controls.Add(this.uxRemoveTagsContainer);
            this.uxFlowPanel.Name = "uxFlowPanel";
            this.uxFlowPanel.Orientation = Orientation.Vertical;
            this.uxFlowPanel.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.Grow | FlowPanel.AutoResize.Shrink;
            // 
            // uxRemoveTags
            // 
            resources.ApplyResources(this.uxRemoveTags, "uxRemoveTags");
            this.uxRemoveTags.ArrangeByTabOrder = true;
            this.uxRemoveTags.AutoSizeHeight = true;
            this.uxRemoveTags.Name = "uxRemoveTags";
            this.uxRemoveTags.Orientation = Orientation.Vertical;
            this.uxRemoveTags.TabStop = false;
            // 
            // uxAssignTagsContainer
            // 
            resources.ApplyResources(this.uxAssignTagsContainer, "uxAssignTagsContainer");
            this.uxAssignTagsContainer.ArrangeByTabOrder = true;
            this.uxAssignTagsContainer.AutoSizeHeight = true;
            this.uxAssignTagsContainer.AutoSizeWidth = true;
            this.uxAssignTagsContainer.Controls.Add(this.uxEdit);
            this.uxAssignTagsContainer.Controls.Add(this.uxAssignTagsLabel);
            this.uxAssignTagsContainer.Name = "uxAssignTagsContainer";
            // 
            // uxEdit
            // 
            resources.ApplyResources(this.uxEdit, "uxEdit");
            this.uxEdit.Cursor = Cursors.Hand;
            this.uxEdit.LookStupidLikeStandardLinkLabel = true;
            this.uxEdit.Name = "uxEdit";
            this.uxEdit.SpaceClicksLink = true;
            this.uxEdit.TabStop = true;
            this.uxEdit.UseSystemPainting = true;
            this.uxEdit.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleEdit_LinkClicked);
            // 
            // uxAssignTagsLabel
            // 
            resources.ApplyResources(this.uxAssignTagsLabel, "uxAssignTagsLabel");
            this.uxAssignTagsLabel.Name = "uxAssignTagsLabel";
            // 
            // uxAssignTags
            // 
            resources.ApplyResources(this.uxAssignTags, "uxAssignTags");
            this.uxAssignTags.AutoSizeHeight = true;
            this.uxAssignTags.MinimumControlWidth = 0;
            this.uxAssignTags.Name = "uxAssignTags";
            this.uxAssignTags.TabStop = false;
            // 
            // uxRemoveTagsContainer
            // 
            this.uxRemoveTagsContainer.ArrangeByTabOrder = true;
            resources.ApplyResources(this.uxRemoveTagsContainer, "uxRemoveTagsContainer");
            this.uxRemoveTagsContainer.AutoSizeHeight = true;
            this.uxRemoveTagsContainer.AutoSizeWidth = true;
            this.uxRemoveTagsContainer.Controls.Add(this.uxEdit2);
            this.uxRemoveTagsContainer.Controls.Add(this.uxRemoveTagsLabel);
            this.uxRemoveTagsContainer.Name = "uxRemoveTagsContainer";
            // 
            // uxEdit2
            // 
            resources.ApplyResources(this.uxEdit2, "uxEdit2");
            this.uxEdit2.Cursor = Cursors.Hand;
            this.uxEdit2.LookStupidLikeStandardLinkLabel = true;
            this.uxEdit2.Name = "uxEdit2";
            this.uxEdit2.SpaceClicksLink = true;
            this.uxEdit2.TabStop = true;
            this.uxEdit2.UseSystemPainting = true;
            this.uxEdit2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleEdit_LinkClicked);
            // 
            // uxRemoveTagsLabel
            // 
            resources.ApplyResources(this.uxRemoveTagsLabel, "uxRemoveTagsLabel");
            this.uxRemoveTagsLabel.Name = "uxRemoveTagsLabel";
            // 
            // uxValidation
            // 
            resources.ApplyResources(this.uxValidation, "uxValidation");
            this.uxValidation.DisabledAlpha = 200;
            this.uxValidation.Name = "uxValidation";
            this.uxValidation.RightToLeftLayout = false;
            // 
            // SetTagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxValidation);
            this.Controls.Add(this.uxFlowPanel);
            this.Name = "SetTagsControl";
            this.Controls.SetChildIndex(this.uxFlowPanel, 0);
            this.Controls.SetChildIndex(this.uxValidation, 0);
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.uxAssignTagsContainer.ResumeLayout(false);
            this.uxAssignTagsContainer.PerformLayout();
            this.uxRemoveTagsContainer.ResumeLayout(false);
            this.uxRemoveTagsContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
