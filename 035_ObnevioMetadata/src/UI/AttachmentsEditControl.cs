/*
 * Shows the attachments of an ObnevioMailItem in a three-column grid (name with file-type icon, a
 * leave-in-message check box and a save-separately check box), next to options for auto-apply,
 * linking and link type, and writes each user change straight back into the item. LoadValue builds
 * one grid row per entry of Attachments.Attachments and tags the row with its ObnevioAttachment.
 * It then fills the link-type combo box, sets the options, and only then subscribes the change
 * handlers, so loading itself never writes back into the item. After that, the handlers push check
 * box and combo box changes into the item. The cell handler also checks again whether any
 * attachment is saved separately, and enables or disables the three option controls to match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI.DataGridView;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Utility;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Edits the attachment settings of a ObnevioMailItem. Every change is written straight into
    /// the value by the event handlers.
    /// </summary>
    public class AttachmentsEditControl : MetadataEditPanelControlBase, IDynamicInstructionsControl
    {
        /// <summary>
        /// Pixel size for the file-type icons cached in imageList; it is applied in the
        /// constructor, before any icon is added.
        /// </summary>
        static readonly Size SMALL_ICON_SIZE = new Size(16, 16);

        /// <summary>
        /// Grid column positions, matching the order in which InitializeComponent adds the columns
        /// (0 file name, 1 leave in message, 2 save separately). CellValueChanged uses them to pick
        /// the attachment property that a changed cell maps to, so reordering the columns means
        /// changing these values too.
        /// </summary>
        private const int LeaveInIndex = 1;
        private const int SeparatedIndex = 2;
        /// <summary>
        /// Set to true when the grid has been properly loaded
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// Icons keyed by file extension, kept for the life of the control, so each extension's
        /// icon is fetched only once even when the grid is rebuilt.
        /// </summary>
        private ImageList imageList = new ImageList();

        private System.ComponentModel.IContainer components;
        private DataGridViewEx uxAttachments;
        private AutoSizingCheckBox uxApplySettings;
        private CheckBox uxShouldLink;
        private Label uxMsgToAttTitle;
        private Label uxAttToMsgTitle;
        private Label uxAttToMsgValue;
        private ComboBox uxMsgToAttValue;
        private DataGridViewTextAndImageColumn uxFiles;
        private DataGridViewDisableCheckBoxColumn uxInMessage;
        private DataGridViewDisableCheckBoxColumn uxSeparateDoc;

        public AttachmentsEditControl()
        {
            InitializeComponent();

            // Locate controls
            int valueLabelRight = uxMsgToAttTitle.Left + uxMsgToAttTitle.Width + uxMsgToAttTitle.Margin.Right;
            // Both value controls share a left edge just past the wider of the two title labels,
            // right margin included. For example, if the first title ends at 90 with margin 3 and
            // the second ends at 110 with margin 3, the edge is 113, plus each value control's own
            // left margin.
            if (valueLabelRight < uxAttToMsgTitle.Left + uxAttToMsgTitle.Width + uxAttToMsgTitle.Margin.Right)
            {
                valueLabelRight = uxAttToMsgTitle.Left + uxAttToMsgTitle.Width + uxAttToMsgTitle.Margin.Right;
            }

            uxMsgToAttValue.Left = valueLabelRight + uxMsgToAttValue.Margin.Left;
            // Stretches the combo box to the panel's current right edge, less its own right
            // margin.
            uxMsgToAttValue.Width = this.Width - uxMsgToAttValue.Left - uxMsgToAttValue.Margin.Right;

            uxAttToMsgValue.Left = valueLabelRight + uxAttToMsgValue.Margin.Left;

            // Set here, before LoadValue adds any icon, so every cached icon is stored at 16 by 16
            // with 32-bit colour.
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = SMALL_ICON_SIZE;
        }

        #region common events

        /// <summary>
        /// Declared for IDynamicInstructionsControl; nothing in this class raises it, because
        /// ShowInstructions is a constant true.
        /// </summary>
        public event EventHandler ShowInstructionsChanged;

        /// <summary>
        /// Reports ObnevioMailItem as the value type this control edits, and hides the property
        /// from design-time browsing.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Type ExpectedValueType { get { return typeof(ObnevioMailItem); } }

        public bool ShowInstructions { get { return true; } }

        /// <summary>
        /// Null when Value is not a ObnevioMailItem. The handlers below dereference it.
        /// </summary>
        private ObnevioMailItem Attachments
        {
            get { return Value as ObnevioMailItem; }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Sizes every column to fit all of its cells, records the resulting widths, then switches
        /// auto-sizing off and sets the recorded widths again. The columns keep their fitted size
        /// as fixed widths and do not re-fit when cell values change later.
        /// </summary>
        private void ResizeColumns()
        {
            foreach (DataGridViewColumn column in uxAttachments.Columns)
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            int cnt = uxAttachments.Columns.Count;
            int[] sizes = new int[cnt];
            for (int i = 0; i < cnt; i++)
                sizes[i] = uxAttachments.Columns[i].Width;

            foreach (DataGridViewColumn column in uxAttachments.Columns)
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;

            for (int i = 0; i < cnt; i++)
                uxAttachments.Columns[i].Width = sizes[i];
        }
        #endregion

        #region events for check boxes

        /// <summary>
        /// Stores the link flag in the item, and enables the link-type combo box only while linking
        /// is checked.
        /// </summary>
        private void uxShouldLink_CheckedChanged(object sender, EventArgs e)
        {
            Attachments.LinkToMessage = uxShouldLink.Checked;
            uxMsgToAttValue.Enabled = uxShouldLink.Checked;
        }

        private void uxApplySettings_CheckedChanged(object sender, EventArgs e)
        {
            Attachments.AutoApply = uxApplySettings.Checked;
        }

        /// <summary>
        /// Stores a newly chosen link type, and shows its counterpart name in the label opposite,
        /// only when it differs (by Equals) from the item's current LinkType. Choosing the current
        /// type again does nothing.
        /// </summary>
        private void uxMsgToAtt_SelectedIndexChanged(object sender, EventArgs e)
        {
            ObnevioLinkType newType = uxMsgToAttValue.SelectedItem as ObnevioLinkType;
            if (!newType.Equals(Attachments.LinkType))
            {
                Attachments.LinkType = newType;
                uxAttToMsgValue.Text = newType.CounterpartName;
            }
        }


        /// <summary>
        /// Toggles a check box on a single click of its content, and ignores header clicks, which
        /// come with a negative row or column index. A disable-type cell is toggled only while it
        /// is Enabled, so attachments that cannot be deleted or separated keep their value; a plain
        /// check box cell is always toggled. Setting Value raises CellValueChanged, which writes
        /// the new state into the attachment.
        /// </summary>
        private void uxAttachments_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewDisableCheckBoxCell checkCell = uxAttachments.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewDisableCheckBoxCell;
            if (checkCell != null)
            {
                if (checkCell.Enabled)
                {
                    // The cast holds because LoadValue puts a bool from the attachment into every
                    // check box cell.
                    bool value = (bool)checkCell.Value;
                    checkCell.Value = !value;
                }
            }
            else
            {
                DataGridViewCheckBoxCell normalCheckCell = uxAttachments.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                if (normalCheckCell != null)
                {
                    bool value = (bool)normalCheckCell.Value;
                    normalCheckCell.Value = !value;
                }
            }
        }

        /// <summary>
        /// Maps an edited cell back onto the attachment kept in the row's Tag: column 1 sets
        /// LeaveInMsg, column 2 sets SeparatedFile, and any other column leaves the attachment
        /// unchanged. It then repaints the grid and works out the option state from all
        /// attachments, using the same rule as LoadValue.
        /// </summary>
        private void uxAttachments_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            ObnevioAttachment att = uxAttachments.Rows[e.RowIndex].Tag as ObnevioAttachment;
            if (e.ColumnIndex == LeaveInIndex)
            {
                att.LeaveInMsg = (bool)uxAttachments.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            }
            else if (e.ColumnIndex == SeparatedIndex)
            {
                att.SeparatedFile = (bool)uxAttachments.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            }
            uxAttachments.Invalidate();

            // check whether to enable "save attachments separately" 
            bool enable = false;
            // Stops at the first attachment with SeparatedFile set; with none, or with an empty
            // list, enable stays false.
            foreach (ObnevioAttachment a in Attachments.Attachments)
            {
                if (a.SeparatedFile)
                {
                    enable = true;
                    break;
                }
            }
            // For example, clearing the last checked save-separately box disables all three
            // options. Checking any box enables auto-apply and linking again, but the combo box
            // stays disabled while linking is unchecked.
            if (!enable)
            {
                uxApplySettings.Enabled = false;
                uxShouldLink.Enabled = false;
                uxMsgToAttValue.Enabled = false;
            }
            else
            {
                uxApplySettings.Enabled = true;
                uxShouldLink.Enabled = true;
                uxMsgToAttValue.Enabled = uxShouldLink.Checked;
            }
        }
        #endregion

        /// <summary>
        /// Value has changed; load it into the controls
        /// </summary>
        /// <param name="e">Value change arguments</param>
        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            // Base handling runs first, then the grid and the options are rebuilt from the new
            // value.
            base.OnValueChanged(e);
            LoadValue();
        }

        /// <summary>
        /// Moves focus to the grid; EditValue also falls back to this from any control outside its
        /// rotation.
        /// </summary>
        public override void EditProperty()
        {
            uxAttachments.Focus();
        }
        /// <summary>
        /// Rotate - ApplySetting, ShouldLink, MsgToAttach
        /// </summary>
        public override void EditValue()
        {
            // The full cycle is grid, auto-apply box, link box, combo box, and back to the grid,
            // since focus in the combo box reaches the else branch.
            if (uxAttachments.ContainsFocus)
            {
                uxApplySettings.Focus();
            }
            else if (uxApplySettings.ContainsFocus)
            {
                uxShouldLink.Focus();
            }
            else if (uxShouldLink.ContainsFocus)
            {
                uxMsgToAttValue.Focus();
            }
            else
                EditProperty();
        }

        public override void SaveValue()
        {
        }

        /// <summary>
        /// load value into the controls
        /// </summary>
        public override void LoadValue()
        {
            // A later Value change clears the grid and options and loads them again.
            if (loaded)
            {
                // Handlers are detached before the grid and the combo box are cleared and
                // refilled, so rebuilding does not fire them and write load-time values back into
                // the item. It also keeps the later += from subscribing them twice.
                this.uxAttachments.CellContentClick -= new DataGridViewCellEventHandler(this.uxAttachments_CellContentClick);
                this.uxAttachments.CellValueChanged -= new DataGridViewCellEventHandler(this.uxAttachments_CellValueChanged);
                this.uxMsgToAttValue.SelectedIndexChanged -= new EventHandler(this.uxMsgToAtt_SelectedIndexChanged);
                this.uxApplySettings.CheckedChanged -= new EventHandler(this.uxApplySettings_CheckedChanged);
                this.uxShouldLink.CheckedChanged -= new EventHandler(this.uxShouldLink_CheckedChanged);
                uxAttachments.Rows.Clear();
                uxMsgToAttValue.Items.Clear();
                loaded = false;
            }
            if (!loaded)
            {
                bool enableSaveSeparatedMode = false;
                foreach (ObnevioAttachment att in Attachments.Attachments)
                {
                    // An extension's icon is fetched once and stored under the extension as key;
                    // later attachments with the same extension reuse it.
                    if (!imageList.Images.ContainsKey(att.Extension))
                    {
                        Icon icon = IconsUtil.GetIconByFileExtension(att.Extension, false);
                        imageList.Images.Add(att.Extension, icon);
                    }
                    DataGridViewRow newRow = new DataGridViewRow();
                    // The Tag links the row to its attachment; CellValueChanged reads it back to
                    // apply edits.
                    newRow.Tag = att;

                    // file name
                    DataGridViewTextAndImageCell nameCell = new DataGridViewTextAndImageCell();
                    // Cells are added in column order, which must match LeaveInIndex and
                    // SeparatedIndex.
                    newRow.Cells.Add(nameCell);
                    nameCell.Image = imageList.Images[att.Extension];
                    nameCell.Value = att.Name;

                    // leave in message check box
                    DataGridViewDisableCheckBoxCell leaveInMsgCell = new DataGridViewDisableCheckBoxCell();
                    newRow.Cells.Add(leaveInMsgCell);
                    // Attachments that cannot be deleted get a disabled cell, which
                    // CellContentClick will not toggle.
                    leaveInMsgCell.Enabled = att.CanBeDeleted;
                    leaveInMsgCell.Value = att.LeaveInMsg;

                    // save separately check box
                    DataGridViewDisableCheckBoxCell saveSeparately = new DataGridViewDisableCheckBoxCell();
                    newRow.Cells.Add(saveSeparately);
                    // Likewise, attachments that cannot be separated get a disabled
                    // save-separately cell.
                    saveSeparately.Enabled = att.CanBeSeparated;
                    saveSeparately.Value = att.SeparatedFile;

                    // add to grid
                    uxAttachments.Rows.Add(newRow);

                    // Records whether any attachment is saved separately; this decides the option
                    // enabling below.
                    enableSaveSeparatedMode |= att.SeparatedFile;
                }

                //auto size all columns to fit the data in the grid.
                ResizeColumns();

                // Fills the combo box with the item's link types, then selects the entry equal to
                // the current LinkType and shows its counterpart name. If no entry matches,
                // nothing is selected and the label keeps its earlier text.
                foreach (ObnevioLinkType linkType in Attachments.LinkTypes)
                {
                    uxMsgToAttValue.Items.Add(linkType);
                }

                foreach (ObnevioLinkType linkType in uxMsgToAttValue.Items)
                {
                    if (linkType.Equals(Attachments.LinkType))
                    {
                        uxMsgToAttValue.SelectedItem = linkType;
                        uxAttToMsgValue.Text = linkType.CounterpartName;
                        break;
                    }
                }

                // These assignments run while the handlers are detached, so they do not write back
                // into the item.
                uxApplySettings.Checked = Attachments.AutoApply;
                uxShouldLink.Checked = Attachments.LinkToMessage;

                if (!enableSaveSeparatedMode)
                {
                    uxApplySettings.Enabled = false;
                    uxShouldLink.Enabled = false;
                    uxMsgToAttValue.Enabled = false;
                }
                else
                {
                    uxApplySettings.Enabled = true;
                    uxShouldLink.Enabled = true;
                    uxMsgToAttValue.Enabled = uxShouldLink.Checked;
                }

                // Subscribed last, once the controls reflect the item, so only later changes reach
                // the handlers; loaded marks them as attached for the next call.
                this.uxAttachments.CellContentClick += new DataGridViewCellEventHandler(this.uxAttachments_CellContentClick);
                this.uxAttachments.CellValueChanged += new DataGridViewCellEventHandler(this.uxAttachments_CellValueChanged);
                this.uxMsgToAttValue.SelectedIndexChanged += new EventHandler(this.uxMsgToAtt_SelectedIndexChanged);
                this.uxApplySettings.CheckedChanged += new EventHandler(this.uxApplySettings_CheckedChanged);
                this.uxShouldLink.CheckedChanged += new EventHandler(this.uxShouldLink_CheckedChanged);
                loaded = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the grid with its three columns in the order the index constants rely on,
        /// together with the option controls. Sizes and texts come from the resource file, and the
        /// grid's change handlers are wired in LoadValue, not here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentsEditControl));
            this.uxAttachments = new DataGridViewEx();
            this.uxFiles = new DataGridViewTextAndImageColumn();
            this.uxInMessage = new DataGridViewDisableCheckBoxColumn();
            this.uxSeparateDoc = new DataGridViewDisableCheckBoxColumn();
            this.uxApplySettings = new AutoSizingCheckBox();
            this.uxShouldLink = new CheckBox();
            this.uxMsgToAttTitle = new Label();
            this.uxAttToMsgTitle = new Label();
            this.uxAttToMsgValue = new Label();
            this.uxMsgToAttValue = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxAttachments)).BeginInit();
            this.SuspendLayout();
            // 
            // uxAttachments
            // 
            this.uxAttachments.AllowUserToAddRows = false;
            this.uxAttachments.AllowUserToDeleteRows = false;
            this.uxAttachments.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxAttachments, "uxAttachments");
            this.uxAttachments.BackgroundColor = SystemColors.Window;
            this.uxAttachments.BorderStyle = BorderStyle.Fixed3D;
            this.uxAttachments.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.uxAttachments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.uxAttachments.ColumnIndexForNavigation = 0;
            this.uxAttachments.Columns.AddRange(new DataGridViewColumn[] {
                this.uxFiles,
                this.uxInMessage,
                this.uxSeparateDoc});
            this.uxAttachments.CustomSecondarySortColumn = null;
            this.uxAttachments.CustomSecondarySortDescending = true;
            this.uxAttachments.CustomSortColumn = null;
            this.uxAttachments.CustomSortDescending = true;
            this.uxAttachments.DefaultCustomSortOrder = SortOrder.Descending;
            this.uxAttachments.MultiSelect = false;
            this.uxAttachments.Name = "uxAttachments";
            this.uxAttachments.RowHeadersVisible = false;
            this.uxAttachments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // uxFiles
            // 
            resources.ApplyResources(this.uxFiles, "uxFiles");
            this.uxFiles.Name = "uxFiles";
            this.uxFiles.ReadOnly = true;
            this.uxFiles.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // uxInMessage
            // 
            resources.ApplyResources(this.uxInMessage, "uxInMessage");
            this.uxInMessage.Name = "uxInMessage";
            this.uxInMessage.Resizable = DataGridViewTriState.False;
            // 
            // uxSeparateDoc
            // 
            resources.ApplyResources(this.uxSeparateDoc, "uxSeparateDoc");
            this.uxSeparateDoc.Name = "uxSeparateDoc";
            this.uxSeparateDoc.Resizable = DataGridViewTriState.False;
            // 
            // uxApplySettings
            // 
            resources.ApplyResources(this.uxApplySettings, "uxApplySettings");
            this.uxApplySettings.Name = "uxApplySettings";
            this.uxApplySettings.UseVisualStyleBackColor = true;
            // 
            // uxShouldLink
            // 
            resources.ApplyResources(this.uxShouldLink, "uxShouldLink");
            this.uxShouldLink.Name = "uxShouldLink";
            this.uxShouldLink.UseVisualStyleBackColor = true;
            // 
            // uxMsgToAttTitle
            // 
            resources.ApplyResources(this.uxMsgToAttTitle, "uxMsgToAttTitle");
            this.uxMsgToAttTitle.Name = "uxMsgToAttTitle";
            // 
            // uxAttToMsgTitle
            // 
            resources.ApplyResources(this.uxAttToMsgTitle, "uxAttToMsgTitle");
            this.uxAttToMsgTitle.Name = "uxAttToMsgTitle";
            // 
            // uxAttToMsgValue
            // 
            resources.ApplyResources(this.uxAttToMsgValue, "uxAttToMsgValue");
            this.uxAttToMsgValue.Name = "uxAttToMsgValue";
            // 
            // uxMsgToAttValue
            // 
            resources.ApplyResources(this.uxMsgToAttValue, "uxMsgToAttValue");
            this.uxMsgToAttValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxMsgToAttValue.FormattingEnabled = true;
            this.uxMsgToAttValue.Name = "uxMsgToAttValue";
            // 
            // AttachmentsEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxMsgToAttValue);
            this.Controls.Add(this.uxAttToMsgValue);
            this.Controls.Add(this.uxAttToMsgTitle);
            this.Controls.Add(this.uxMsgToAttTitle);
            this.Controls.Add(this.uxShouldLink);
            this.Controls.Add(this.uxApplySettings);
            this.Controls.Add(this.uxAttachments);
            this.Name = "AttachmentsEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxAttachments)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
