/*
 * Shows the processes of a ProcessProfile, taken from the edit panel's Value, in a list box, and
 * lets the user reorder them with up and down buttons. Load, RefreshValue, OnValueChanged and
 * OnContextChanged all lead to RefreshProcessList. RefreshProcessList rebuilds the list, restores
 * the earlier selection by name and then calls UpdateUI to set the button state. The up and down
 * handlers ask the batch processor's item processor to move the selected process one slot, then
 * rebuild the list so it shows the new order. Save does nothing, because each move is passed to
 * MoveItem at the moment the button is clicked.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.Collections;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// This control is used for editing the Process Profile on the working area. It is equipped to use the ProcessProfile class.
    /// </summary>
    public partial class ProcessProfileEditControl : EditPanelControlBase
    {
        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessProfileEditControl"/> class.
        /// </summary>
        public ProcessProfileEditControl()
        {
            InitializeComponent();
            // The button images come from icon resources rather than from the designer, so
            // SetupIcons must run after InitializeComponent has created the buttons.
            SetupIcons();
        }

        protected virtual void SetupIcons()
        {
            // Each icon is drawn at 16x16 and copied into a bitmap. The icon is disposed at the
            // end of the using block, while the bitmap stays on the button.
            using (System.Drawing.Icon UpArrowIcon = new System.Drawing.Icon(Resources.UpArrow, 16, 16))
            {
                uxUp.Image = UpArrowIcon.ToBitmap();
            }
            using (System.Drawing.Icon DownArrowIcon = new System.Drawing.Icon(Resources.DownArrow, 16, 16))
            {
                uxDown.Image = DownArrowIcon.ToBitmap();
            }
        }

        #endregion

        #region EditPanelControlBase Overrides

        /// <summary>
        /// Re-displays the current value.
        /// </summary>
        public override void RefreshValue()
        {
            this.RefreshProcessList();
            base.RefreshValue();
        }

        /// <summary>
        /// Saved the control's UI to the designated value
        /// </summary>
        public override void Save()
        {
            // nothing to save.
        }

        public override void Load()
        {
            this.RefreshProcessList();
        }

        /// <summary>
        /// Raises the <see cref="E:Obnevio.UI.EditPanel.EditPanelControlBase.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // A new Value is a different profile, so the list is rebuilt through Load after the
            // base class has handled the change.
            this.Load();
        }

        /// <summary>
        /// Called when [read only changed].
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // UpdateUI overwrites these values on the next list refresh or selection change, and
            // it also checks where the selection sits.
            this.uxUp.Enabled = !this.ReadOnly;
            this.uxDown.Enabled = !this.ReadOnly;
        }

        public override void EditProperty()
        {
            this.uxUp.Focus();
        }

        public override void EditValue()
        {
            // select next control.
            this.SelectNextProperty();
        }

        #endregion

        #region EditPanelControlBase Protected Overrides

        /// <summary>
        /// Raises the <see cref="E:ContextChanged"/> event.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            this.RefreshProcessList();
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Gets the process file manager.
        /// </summary>
        /// <value>The process file manager.</value>
        protected virtual ProcessProfile ProfileManager
        {
            get { return this.Value as ProcessProfile; }
        }

        #endregion

        #region GUI
        private void RefreshProcessList()
        {
            // The current selection is saved before the list is cleared so it can be found again
            // among the new display items, which are new objects.
            Display<ProcessProxy> selection = this.uxProcessList.SelectedItem as Display<ProcessProxy>;
            Display<ProcessProxy> newSelection = null;

            this.uxProcessList.Items.Clear();

            ProcessProfile profile = this.Value as ProcessProfile;
            if (profile != null)
            {
                foreach (ProcessProxy process in profile)
                {
                    Display<ProcessProxy> processDisplay = new Display<ProcessProxy>(process, process.Name);
                    // Matching is by process name, so if two processes share a name, the later one
                    // in the profile is the one reselected.
                    if (selection != null && selection.DisplayValue == process.Name)
                    {
                        newSelection = processDisplay;
                    }

                    this.uxProcessList.Items.Add(processDisplay);
                }
            }

            // Reordering needs at least two entries, so with zero or one process both buttons are
            // hidden.
            this.uxUp.Visible =
            this.uxDown.Visible = this.uxProcessList.Items.Count > 1;

            if (newSelection != null)
            {
                this.uxProcessList.SelectedItem = newSelection;
            }

            UpdateUI();
        }


        private void uxUp_Click(object sender, EventArgs e)
        {
            Display<ProcessProxy> selection = this.uxProcessList.SelectedItem as Display<ProcessProxy>;
            if (selection != null)
            {
                // The position is read from the profile rather than the list box, so it is the
                // index MoveItem works with. The first item, at index 0, cannot move up.
                int index = this.ProfileManager.IndexOf(selection.Value);
                if (index != 0)
                {
                    BPManager.Instance.ItemProcessor.MoveItem(selection.Value, this.ProfileManager, index - 1);
                }
            }

            // After the rebuild the moved process stays selected. For example, a process moved
            // from index 2 to index 1 is still selected, and UpdateUI leaves Up enabled because 1
            // > 0.
            this.RefreshProcessList();
        }

        private void uxDown_Click(object sender, EventArgs e)
        {
            Display<ProcessProxy> selection = this.uxProcessList.SelectedItem as Display<ProcessProxy>;
            if (selection != null)
            {
                int index = this.ProfileManager.IndexOf(selection.Value);
                // The last item, at index Count - 1, cannot move down.
                if (index != this.ProfileManager.Count - 1)
                {
                    BPManager.Instance.ItemProcessor.MoveItem(selection.Value, this.ProfileManager, index + 1);
                }
            }

            this.RefreshProcessList();
        }

        private void UpdateUI()
        {
            ProcessProfile profile = this.ProfileManager;

            Display<ProcessProxy> selection = this.uxProcessList.SelectedItem as Display<ProcessProxy>;

            // -1 means there is no selection or no profile, and it disables both buttons. Because
            // index only changes when profile is non-null, index != -1 also ensures profile is
            // non-null before profile.Count is read below.
            int index = -1;
            if (selection != null && profile != null)
            {
                index = profile.IndexOf(selection.Value);
            }

            this.uxUp.Enabled = !this.ReadOnly && index != -1 && index > 0;
            this.uxDown.Enabled = !this.ReadOnly && index != -1 && index < profile.Count - 1;

        }


        private void uxProcessList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }
        #endregion
    }
}
