/*
 * Edits a removal criterion that pairs a choice, either page count or PDF size, with two integers:
 * one for each choice. The radio buttons pick the criterion, and each enables its own numeric
 * up-down. Both numbers are always read and stored together as a Pair inside an EnumWithData. Save
 * writes EnumValue to Value; Load and OnValueChanged read it back. The updatingControls flag stops
 * the radio handlers from saving while Load is still setting the controls. Layout is computed by
 * hand in UpdateLayout, mirroring positions for right-to-left display and rerunning when rbSize
 * changes height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// EditControl for the CriteriaType property.
    /// </summary>
    public class PageRemovalCriteriaEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rbPage;
        private Obnevio.UI.AutoSizingRadioButton rbSize;
        private Obnevio.UI.LfNumericUpDown nudPage;
        private Obnevio.UI.LfNumericUpDown nudSize;
        private System.Windows.Forms.Label bytesLabel;

        /// <summary>
        /// True only while the EnumValue setter is changing the controls.
        /// </summary>
        bool updatingControls = false;

        /// <summary>
        /// Constructor for PageRemovalCriteriaEditControl
        /// </summary>
        public PageRemovalCriteriaEditControl()
        {
            this.InitializeComponent();

            // Capping the maximum at Int32.MaxValue keeps the (int) casts in EnumValue's getter
            // from overflowing.
            this.nudPage.Maximum = Int32.MaxValue;
            this.nudSize.Maximum = Int32.MaxValue;
            this.nudPage.LostFocus += new EventHandler(this.nudPage_LostFocus);
            this.nudSize.LostFocus += new EventHandler(this.nudSize_LostFocus);

            // rbSize sizes itself to fit, so a change in its height must push nudSize and
            // bytesLabel down.
            rbSize.HeightChanged += rbSize_HeightChanged;
        }

        void rbSize_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            this.UpdateLayout();
        }

        #region Public Functions
        /// <inheritdoc />
        public override int GetHeight(int proposedWidth)
        {
            // Stacks rbSize's height at the proposed width, a 3-pixel gap and the size up-down,
            // below rbSize's current top.
            return this.rbSize.Top + this.rbSize.GetHeight(proposedWidth) + 3 + this.nudSize.Height;
        }

        /// <inheritdoc/>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A selects the digits of the active up-down, for example 4 characters for 1500.
            // Returning true consumes the key.
            if (keyData == (Keys.Control | Keys.A))
            {
                if (this.rbPage.Checked)
                {
                    this.nudPage.Select(0, this.nudPage.Value.ToString().Length);
                }
                else
                {
                    this.nudSize.Select(0, this.nudSize.Value.ToString().Length);
                }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #region Controller Methods

        /// <summary>
        /// Gets and sets Enum Type RemovalCriteria,  int value representing 
        /// the number of pages that need to be removed 
        /// or the size of a PDF in MB.
        /// </summary>
        public EnumWithData<RemovalCriteria, Pair<int, int>> EnumValue
        {
            get
            {
                // Page count is the fallback when neither radio is checked.
                RemovalCriteria removalCriteria = RemovalCriteria.FromPageCount;
                if (rbPage.Checked)
                {
                    removalCriteria = RemovalCriteria.FromPageCount;
                }
                else if (rbSize.Checked)
                {
                    removalCriteria = RemovalCriteria.FromPDFSize;
                }

                // Both numbers are returned whatever the criterion, so the inactive one is kept as
                // well.
                int pageCount = (int)nudPage.Value;
                int pdfSize = (int)nudSize.Value;
                
                return new EnumWithData<RemovalCriteria, Pair<int, int>>(removalCriteria, new Pair<int,int>(pageCount, pdfSize));
            }
            set
            {
                // Skipping equal values keeps OnValueChanged-driven loads from resetting the
                // controls needlessly. The check also ignores the inactive number, so it can stay
                // stale here.
                if (!this.EnumWithDataEquals(this.EnumValue, value))
                {
                    // Checking a radio button runs its CheckedChanged handler; the flag keeps it
                    // from saving the old numbers with the new criterion before the numbers below
                    // are assigned.
                    updatingControls = true;

                    switch (value.EnumValue)
                    {
                        case RemovalCriteria.FromPageCount:  // 0 
                            this.rbPage.Checked = true;
                            break;

                        case RemovalCriteria.FromPDFSize:  // 1  
                            this.rbSize.Checked = true;
                            break;
                    }

                    this.nudPage.Value = value.EnumData.First;
                    this.nudSize.Value = value.EnumData.Second;

                    updatingControls = false;
                }
            }
        }

        /// <summary>
        /// Equal means same criterion and same active number. Example: (FromPageCount, (5, 100))
        /// equals (FromPageCount, (5, 200)), but (FromPDFSize, (5, 100)) does not equal
        /// (FromPDFSize, (5, 200)).
        /// </summary>
        private bool EnumWithDataEquals(EnumWithData<RemovalCriteria, Pair<int, int>> first, EnumWithData<RemovalCriteria, Pair<int, int>> second)
        {
            if (first.EnumValue == second.EnumValue)
            {
                if (first.EnumValue == RemovalCriteria.FromPageCount)
                {
                    return first.EnumData.First == second.EnumData.First;
                }
                else
                {
                    return first.EnumData.Second == second.EnumData.Second;
                }
            }
            return false;
        }

        /// <inheritdoc cref="EditPanelControlBase.EditProperty" />
        public override void EditProperty()
        {
            if (this.rbPage.Checked)
            {
                this.rbPage.Focus();
            }
            else
            {
                this.rbSize.Focus();
            }
        }

        /// <inheritdoc cref="EditPanelControlBase.EditValue" />
        public override void EditValue()
        {
            // Same stepping as EditValue elsewhere: a focused radio passes focus to its up-down
            // with the digits selected, and any other state moves to the next property.
            if (this.rbPage.Checked)
            {
                if (this.rbPage.Focused)
                {
                    this.nudPage.Select(0, this.nudPage.Value.ToString().Length);
                    this.nudPage.Select();
                }
                else
                {
                    this.SelectNextProperty();
                }
            }
            else
            {
                if (this.rbSize.Focused)
                {
                    this.nudSize.Select(0, this.nudSize.Value.ToString().Length);
                    this.nudSize.Select();
                }
                else
                {
                    this.SelectNextProperty();
                }
            }
        }

        #region Control Events
        /// <inheritdoc cref="EditPanelControlBase.OnReadOnlyChanged"/>
        protected override void OnReadOnlyChanged()
        {
            // Disabling the whole control covers the radio buttons, the up-downs and the label
            // together.
            this.Enabled = !this.ReadOnly;
        }

        /// <inheritdoc cref = "EditPanelControlBase.Save" />
        public override void Save()
        {
            this.Value = this.EnumValue;
        }

        /// <inheritdoc cref="EditPanelControlBase.Load" />
        public override void Load()
        {
            // The cast assumes Value already holds this exact type, as ExpectedValueType declares.
            this.EnumValue = (EnumWithData<RemovalCriteria, Pair<int, int>>)this.Value;
        }

        /// <inheritdoc cref = "EditPanelControlBase.OnValueChanged" />
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads the controls after the base class has handled the change.
            this.Load();
        }

        /// <inheritdoc cref="EditPanelControlBase.ExpectedValueType" />
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(EnumWithData<RemovalCriteria, Pair<int, int>>);
            }
        }
        #endregion
        #endregion

        #region ICustomSelectionFocus Members

        /// <summary>
        /// Focuses the checked radio button. fromBack does not affect which one.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (this.rbPage.Checked)
            {
                this.rbPage.Focus();
            }
            else if (this.rbSize.Checked)
            {
                this.rbSize.Focus();
            }
        }

        #endregion

        #region Events
        private void rbPage_CheckedChanged(object sender, EventArgs e)
        {
            // Saving only on the checked side means one switch saves once, not twice.
            // updatingControls suppresses the save while Load is still setting the numbers.
            if (this.rbPage.Checked && !this.updatingControls)
            {
                this.Save();
            }
            this.nudPage.Enabled = this.rbPage.Checked;
        }

        private void rbSize_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbSize.Checked && !this.updatingControls)
            {
                this.Save();
            }
            this.nudSize.Enabled = this.rbSize.Checked;
        }

        private void nudPage_LostFocus(object sender, EventArgs e)
        {
            // ContainsFocus also counts child controls, so this saves only once focus has left the
            // up-down entirely.
            if (!this.nudPage.ContainsFocus)
            {
                this.Save();
            }
        }

        private void nudSize_LostFocus(object sender, EventArgs e)
        {
            if (!this.nudSize.ContainsFocus)
            {
                this.Save();
            }
        }
        #endregion

        #region Composite Layout
        /// <inheritdoc />
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                // Right-to-left placement is done by UpdateLayout, not by automatic mirroring.
                return false;
            }
        }

        /// <inheritdoc />
        protected override void OnRightToLeftLayoutChanged()
        {
            base.OnRightToLeftLayoutChanged();

            // Anchors move to the leading edge so that resizing keeps the controls on the reading
            // side.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.rbPage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.nudPage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.nudSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.bytesLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
            else
            {
                this.rbPage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.nudPage.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.nudSize.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.bytesLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Example for left-to-right: with rbPage 17 pixels high and nudPage.Margin.Top 3, nudPage
        /// is placed at (20, 20). Right-to-left example: with Width 200 and nudPage 80 wide,
        /// nudPage is placed at x = 100.
        /// </summary>
        private void UpdateLayout()
        {
            bool rtl = this.RightToLeft == RightToLeft.Yes;

            int indent = 20;

            this.rbPage.Location = new Point(rtl ? Width - rbPage.Width : 0, 0);
            this.nudPage.Location = new Point(rtl ? Width - indent - this.nudPage.Width : indent, rbPage.Bottom + this.nudPage.Margin.Top);
            this.rbSize.Location = new Point(rtl ? Width - this.rbSize.Width : 0, this.nudPage.Bottom + this.nudPage.Margin.Bottom + this.rbSize.Margin.Top);
            this.nudSize.Location = new Point(rtl ? Width - indent - this.nudSize.Width : indent, rbSize.Bottom + this.nudSize.Margin.Top);
            // bytesLabel sits on the trailing side of nudSize, offset by its margin and 2 pixels
            // lower than the up-down's top.
            this.bytesLabel.Location = new Point(rtl ? this.nudSize.Left - this.bytesLabel.Width - this.bytesLabel.Margin.Right : this.nudSize.Right + this.bytesLabel.Margin.Left, this.nudSize.Top + 2);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// rbPage starts checked, so a fresh control shows the page-count criterion. BeginInit and
        /// EndInit group the up-down setup.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageRemovalCriteriaEditControl));
            this.rbPage = new System.Windows.Forms.RadioButton();
            this.rbSize = new Obnevio.UI.AutoSizingRadioButton();
            this.nudPage = new Obnevio.UI.LfNumericUpDown();
            this.nudSize = new Obnevio.UI.LfNumericUpDown();
            this.bytesLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSize)).BeginInit();
            this.SuspendLayout();
            // 
            // rbPage
            // 
            resources.ApplyResources(this.rbPage, "rbPage");
            this.rbPage.Checked = true;
            this.rbPage.Name = "rbPage";
            this.rbPage.TabStop = true;
            this.rbPage.UseVisualStyleBackColor = true;
            this.rbPage.CheckedChanged += new System.EventHandler(this.rbPage_CheckedChanged);
            // 
            // rbSize
            // 
            resources.ApplyResources(this.rbSize, "rbSize");
            this.rbSize.Name = "rbSize";
            this.rbSize.TabStop = true;
            this.rbSize.UseVisualStyleBackColor = true;
            this.rbSize.CheckedChanged += new System.EventHandler(this.rbSize_CheckedChanged);
            // 
            // nudPage
            // 
            resources.ApplyResources(this.nudPage, "nudPage");
            this.nudPage.Name = "nudPage";
            // 
            // nudSize
            // 
            resources.ApplyResources(this.nudSize, "nudSize");
            this.nudSize.Name = "nudSize";
            // 
            // bytesLabel
            // 
            resources.ApplyResources(this.bytesLabel, "bytesLabel");
            this.bytesLabel.Name = "bytesLabel";
            // 
            // PageRemovalCriteriaEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bytesLabel);
            this.Controls.Add(this.nudSize);
            this.Controls.Add(this.nudPage);
            this.Controls.Add(this.rbSize);
            this.Controls.Add(this.rbPage);
            this.MinimumSize = new System.Drawing.Size(115, 86);
            this.Name = "PageRemovalCriteriaEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.nudPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
