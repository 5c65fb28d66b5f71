using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The post-processing page of the SELDEVEX setup: one group control per post-processing
    /// group, and a link that adds a group.
    /// </summary>
    public class SELDEVEXPostProcessingTab : RtlUserControl
    {
        private readonly FlowLayoutPanel uxGroups;
        private readonly LinkLabel uxAddGroup;
        private string[] suggestedFolderPaths = new string[0];
        private bool isValid = true;

        public SELDEVEXPostProcessingTab()
        {
            uxAddGroup = new LinkLabel();
            uxAddGroup.AutoSize = true;
            uxAddGroup.Name = "uxAddGroup";
            uxAddGroup.Text = Resources.AddNewGroup;
            uxAddGroup.LinkClicked += HandleAddGroup_LinkClicked;

            uxGroups = new FlowLayoutPanel();
            uxGroups.AutoScroll = true;
            uxGroups.Dock = DockStyle.Fill;
            uxGroups.FlowDirection = FlowDirection.TopDown;
            uxGroups.Name = "uxGroups";
            uxGroups.WrapContents = false;
            uxGroups.Controls.Add(uxAddGroup);

            Controls.Add(uxGroups);
            AddGroup(null);
        }

        public event EventHandler IsValidChanged;

        /// <summary>
        /// The capture engine's confirm-deletion setting, handed to the groups' delete actions.
        /// </summary>
        public bool ConfirmDeletion { get; set; }

        /// <summary>
        /// True when every group is valid.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
            private set
            {
                if (isValid != value)
                {
                    isValid = value;
                    IsValidChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The groups as shown; a group without actions is left out. Setting it replaces the
        /// groups, keeping one empty group when there is none.
        /// </summary>
        public PostProcessingGroupCollection PostProcesses
        {
            get
            {
                PostProcessingGroupCollection groups = new PostProcessingGroupCollection();
                foreach (ProcessingGroupControl control in GroupControls())
                {
                    PostProcessingGroup group = control.Processes;
                    if (!group.IsEmpty)
                    {
                        groups.AddGroup(group);
                    }
                }
                return groups;
            }
            set
            {
                uxGroups.SuspendLayout();
                foreach (ProcessingGroupControl control in GroupControls())
                {
                    RemoveGroupControl(control);
                }
                if (value != null)
                {
                    foreach (PostProcessingGroup group in value.Groups)
                    {
                        AddGroup(group);
                    }
                }
                if (GroupControls().Length == 0)
                {
                    AddGroup(null);
                }
                uxGroups.ResumeLayout();
                UpdateIsValid();
            }
        }

        /// <summary>
        /// The folders offered to the move actions of groups added from now on.
        /// </summary>
        public void SetFolderPathSuggestions(string[] suggestions)
        {
            suggestedFolderPaths = suggestions ?? new string[0];
        }

        /// <summary>
        /// The SELDEVEX parent dialog's connection has changed.
        /// </summary>
        public void OnConnectionChanged()
        {
            foreach (ProcessingGroupControl group in GroupControls())
            {
                foreach (ProcessingBaseControl action in group.ActionControls)
                {
                    action.OnConnectionChanged();
                }
            }
        }

        /// <summary>
        /// The repository's metadata of the given kind has been loaded.
        /// </summary>
        public void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            foreach (ProcessingGroupControl group in GroupControls())
            {
                foreach (ProcessingBaseControl action in group.ActionControls)
                {
                    action.OnMetadataRefreshed(type);
                }
            }
        }

        private ProcessingGroupControl[] GroupControls()
        {
            System.Collections.Generic.List<ProcessingGroupControl> groups = new System.Collections.Generic.List<ProcessingGroupControl>();
            foreach (Control control in uxGroups.Controls)
            {
                ProcessingGroupControl group = control as ProcessingGroupControl;
                if (group != null)
                {
                    groups.Add(group);
                }
            }
            return groups.ToArray();
        }

        /// <summary>
        /// Adds a group control before the add link; a null group gives an empty one.
        /// </summary>
        private void AddGroup(PostProcessingGroup group)
        {
            ProcessingGroupControl control = new ProcessingGroupControl(suggestedFolderPaths, ConfirmDeletion);
            control.Width = Math.Max(control.Width, ClientSize.Width - SystemInformation.VerticalScrollBarWidth - control.Margin.Horizontal);
            control.IsValidChanged += HandleGroup_IsValidChanged;
            control.DeleteClicked += HandleGroup_DeleteClicked;
            uxGroups.Controls.Add(control);
            uxGroups.Controls.SetChildIndex(control, uxGroups.Controls.IndexOf(uxAddGroup));
            if (group != null)
            {
                control.Processes = group;
            }
        }

        private void RemoveGroupControl(ProcessingGroupControl control)
        {
            control.IsValidChanged -= HandleGroup_IsValidChanged;
            control.DeleteClicked -= HandleGroup_DeleteClicked;
            uxGroups.Controls.Remove(control);
            control.Dispose();
        }

        private void UpdateIsValid()
        {
            bool valid = true;
            foreach (ProcessingGroupControl group in GroupControls())
            {
                valid &= group.IsValid;
            }
            IsValid = valid;
        }

        private void HandleAddGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddGroup(null);
            UpdateIsValid();
        }

        private void HandleGroup_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        /// <summary>
        /// Deleting the last group leaves an empty one in its place.
        /// </summary>
        private void HandleGroup_DeleteClicked(object sender, EventArgs e)
        {
            RemoveGroupControl((ProcessingGroupControl)sender);
            if (GroupControls().Length == 0)
            {
                AddGroup(null);
            }
            UpdateIsValid();
        }
    }
}
