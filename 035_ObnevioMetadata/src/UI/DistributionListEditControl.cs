/*
 * Binds a distribution value to two check boxes, a link-type combo and a counterpart label,
 * writing each user change straight into the value. LoadValue fills the controls with the change
 * handlers detached and reattaches them at the end, so only user changes reach the value. It runs
 * again on every value change. The file-distribution box gates the link box, which in turn gates
 * the combo.
 */
namespace Obnevio.Metadata.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Obnevio.Metadata;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI.Error;
    using Obnevio.Metadata.UI.EditPanel;

    /// <summary>
    /// Edits a ObnevioDistribution in place. Every check box and combo change is written straight
    /// to the value, so SaveValue has nothing to do.
    /// </summary>
    public class DistributionListEditControl : MetadataEditPanelControlBase
    {
        private IContainer components;
    private CheckBox uxFileDistributionList;
    private CheckBox uxShouldLink;
    private Label uxMsgToAttTitle;
    private Label uxAttToMsgTitle;
    private Label uxAttToMsgValue;
    private ComboBox uxMsgToAttValue;
    /// <summary>
    /// True while the combo is filled and the change handlers are attached.
    /// </summary>
    private bool loaded = false;

        /// <summary>
        /// Positions are computed after InitializeComponent because the label sizes come from the
        /// resources applied there.
        /// </summary>
        public DistributionListEditControl()
        {
            InitializeComponent();

            // VoodooLogic: get the left right most edge of the attachment to message title label
            //              or the attachment to message value label. Set the left edge of the
            //              neither label to the same right most edge.

            int left = uxMsgToAttTitle.Left + uxMsgToAttTitle.Width + uxMsgToAttTitle.Margin.Right;;
            // Example: the first title ends at 10+60+3 = 73 and the second at 10+80+3 = 93. Both
            // value controls then start at 93 plus their left margin, and the combo stretches to
            // the right edge less its margin.
            if (left < uxAttToMsgTitle.Left + uxAttToMsgTitle.Width + uxAttToMsgTitle.Margin.Right)
                left = uxAttToMsgTitle.Left + uxAttToMsgTitle.Width + uxAttToMsgTitle.Margin.Right;

            uxMsgToAttValue.Left = left + uxMsgToAttValue.Margin.Left;
            uxMsgToAttValue.Width = this.Width - uxMsgToAttValue.Left - uxMsgToAttValue.Margin.Right;
            uxAttToMsgValue.Left = left + uxAttToMsgValue.Margin.Left;
        }

    [Browsable(false)]
        public override Type ExpectedValueType
        {
            get { return typeof(ObnevioDistribution); }
        }

        /// <summary>
        /// This is null when Value is not a ObnevioDistribution.
        /// </summary>
        private ObnevioDistribution Distribution
        {
            get
            {
                return this.Value as ObnevioDistribution;
            }
        }

        /// <summary>
        /// The combo is usable only while the message link is on.
        /// </summary>
        private void uxShouldLink_CheckedChanged(object sender, EventArgs e)
        {
            Distribution.LinkToMessage = uxShouldLink.Checked;
            uxMsgToAttValue.Enabled = uxShouldLink.Checked;
        }

        /// <summary>
        /// Unchecking disables and unchecks the link box; that raises uxShouldLink_CheckedChanged,
        /// which writes LinkToMessage false and disables the combo.
        /// </summary>
        private void uxFileDistributionList_CheckedChanged(object sender, EventArgs e)
        {
            Distribution.FileDistribution = this.uxFileDistributionList.Checked;
            uxShouldLink.Enabled = this.uxFileDistributionList.Checked;
            if (!uxShouldLink.Enabled)
                uxShouldLink.Checked = false;
        }

        /// <summary>
        /// Only a different link type is written, and the label then shows that type's counterpart
        /// name.
        /// </summary>
        private void uxMsgToAtt_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newLinkType = this.uxMsgToAttValue.SelectedItem as ObnevioLinkType;
            if (!newLinkType.Equals(Distribution.LinkType))
            {
                Distribution.LinkType = newLinkType;
                this.uxAttToMsgValue.Text = newLinkType.CounterpartName;
            }
        }

        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        public override void EditProperty()
        {
            this.uxFileDistributionList.Focus();
        }

        /// <summary>
        /// Moves focus in a cycle: from the file box to the link box, from the link box to the
        /// combo, and from anywhere else back to the file box.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxFileDistributionList.ContainsFocus)
                this.uxShouldLink.Focus();
            else if (this.uxShouldLink.ContainsFocus)
                this.uxMsgToAttValue.Focus();
            else
                EditProperty();
        }

        public override void SaveValue()
        {
            // Since there are no user inputs there is no explict save event.
            // Value is kept concurrently.
        }

        public override void LoadValue()
        {
            // Each call fills the controls from the current Value. Handlers from an earlier
            // load are detached first, so refilling does not write back to the distribution.
            if (loaded)
            {
                this.uxMsgToAttValue.SelectedIndexChanged -= this.uxMsgToAtt_SelectedIndexChanged;
                this.uxFileDistributionList.CheckedChanged -= this.uxFileDistributionList_CheckedChanged;
                this.uxShouldLink.CheckedChanged -= this.uxShouldLink_CheckedChanged;
                uxMsgToAttValue.Items.Clear();
                uxAttToMsgValue.Text = string.Empty;
                loaded = false;
            }

            if (!loaded)
            {
                // The combo lists the distribution's own link types, and the entry equal to
                // LinkType is selected. With no match nothing is selected and the label is left as
                // it was, which is empty after a reload.
                foreach (ObnevioLinkType linkType in Distribution.LinkTypes)
                    uxMsgToAttValue.Items.Add(linkType);

                foreach (ObnevioLinkType item in uxMsgToAttValue.Items)
                {
                    if (item.Equals(Distribution.LinkType))
                    {
                        uxMsgToAttValue.SelectedItem = item;
                        uxAttToMsgValue.Text = item.CounterpartName;

                        // VoodooLogic: first time through we break off. We only really care about the one
                        //              selected item. For the future if they want more data this can change.
                        break;
                    }
                }

                // Example: FileDistribution false with LinkToMessage true gives an unchecked,
                // disabled link box and a disabled combo. No handlers are attached yet, so the
                // value keeps LinkToMessage true.
                uxFileDistributionList.Checked = Distribution.FileDistribution;
                this.uxShouldLink.Enabled = this.uxFileDistributionList.Checked;

                this.uxShouldLink.Checked = this.uxShouldLink.Enabled && Distribution.LinkToMessage;

                this.uxMsgToAttValue.Enabled = this.uxShouldLink.Checked;

                // Handlers are attached only after all of the programmatic changes above.
                this.uxMsgToAttValue.SelectedIndexChanged += this.uxMsgToAtt_SelectedIndexChanged;
                this.uxFileDistributionList.CheckedChanged += this.uxFileDistributionList_CheckedChanged;
                this.uxShouldLink.CheckedChanged += this.uxShouldLink_CheckedChanged;
                loaded = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, positions and sizes come from the resources; DropDownList limits the combo to the
        /// listed link types.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistributionListEditControl));
            this.uxFileDistributionList = new System.Windows.Forms.CheckBox();
            this.uxShouldLink = new System.Windows.Forms.CheckBox();
            this.uxMsgToAttTitle = new System.Windows.Forms.Label();
            this.uxAttToMsgTitle = new System.Windows.Forms.Label();
            this.uxAttToMsgValue = new System.Windows.Forms.Label();
            this.uxMsgToAttValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // uxFileDistributionList
            // 
            resources.ApplyResources(this.uxFileDistributionList, "uxFileDistributionList");
            this.uxFileDistributionList.Name = "uxFileDistributionList";
            this.uxFileDistributionList.UseVisualStyleBackColor = true;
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
            this.uxMsgToAttValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxMsgToAttValue.FormattingEnabled = true;
            this.uxMsgToAttValue.Name = "uxMsgToAttValue";
            // 
            // DistributionListEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxMsgToAttValue);
            this.Controls.Add(this.uxAttToMsgValue);
            this.Controls.Add(this.uxAttToMsgTitle);
            this.Controls.Add(this.uxMsgToAttTitle);
            this.Controls.Add(this.uxShouldLink);
            this.Controls.Add(this.uxFileDistributionList);
            this.Name = "DistributionListEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
