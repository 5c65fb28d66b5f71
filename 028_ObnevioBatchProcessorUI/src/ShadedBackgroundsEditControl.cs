/*
 * Edits a pair made of a ShadedBackgroundCompensation level and an integer sensitivity, using a
 * check box, four radio buttons and a numeric box, and writes user changes back to the inherited
 * Value through Save. Load pushes Value into the controls through the EnumValue setter. That
 * setter raises updatingControls, so the CheckedChanged handlers fired by its own writes skip
 * Save. OnValueChanged calls Load, so outside changes to Value refresh the controls. Positions are
 * set by hand in UpdateLayout, which stacks the controls below the check box and mirrors their x
 * positions when RightToLeft is Yes.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The edit control used for editing values of type EnumWithData<ShadedBackgroundCompensation, int>.
    /// The int is the Sensitivity percentage.
    /// </summary>
    public partial class ShadedBackgroundsEditControl : EditPanelControlBase
    {
        #region Fields

        /// <summary>
        /// Stays false until InitializeComponent has returned, so any resize raised while the
        /// designer code applies sizes does not run UpdateLayout on half-built controls.
        /// </summary>
        bool initialized = false;

        /// <summary>
        /// Extra height that GetHeight adds at the end: one more row the height of the numeric box,
        /// measured once in the constructor.
        /// </summary>
        int fudgeFactor;

        /// <summary>
        /// True only while the EnumValue setter writes to the controls. The CheckedChanged handlers
        /// test it so that loading a value does not immediately save it back.
        /// </summary>
        bool updatingControls = false;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShadedBackgroundsEditControl()
        {
            InitializeComponent();
            initialized = true;

            // The numeric box has no value-changed handler, so a typed or spun sensitivity reaches
            // Value only when focus leaves the box.
            nudSpecified.LostFocus += new EventHandler(nudSpecified_LostFocus);

            // Read after InitializeComponent so that it holds the height applied from resources.
            fudgeFactor = nudSpecified.Height;
            // The check box can change height, for example when its text wraps. The controls below
            // it are then restacked.
            cbCompensate.HeightChanged += new EventHandler<ChangedEventArgs<int>>(Compensate_HeightChanged);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShadedBackgroundsEditControl(int minSensitivity, int maxSensitivity) : this()
        {
            // NumericUpDown pulls its current Value into the new range. With the designer value of
            // 84 and a range of 1 to 50, Value becomes 50.
            nudSpecified.Minimum = minSensitivity;
            nudSpecified.Maximum = maxSensitivity;
        }

        #region Private Methods

        /// <summary>
        /// Only right-to-left mode needs a re-layout on resize, because only there do the x
        /// positions in UpdateLayout depend on Width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (RightToLeft == RightToLeft.Yes && initialized)
            {
                UpdateLayout();
            }
        }

        void Compensate_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateLayout();
        }

        /// <summary>
        /// Mirrors the vertical stacking in UpdateLayout, where each control's top margin is added
        /// to its height. Only the check box is measured at the proposed width, because only it
        /// reports a width-dependent height. Keep this method and UpdateLayout in step.
        /// </summary>
        public override int GetHeight(int proposedWidth)
        {
            return cbCompensate.GetHeight(proposedWidth)
                + lblSensitivity.Margin.Top + lblSensitivity.Height
                + rbLow.Margin.Top + rbLow.Height
                + rbMedium.Margin.Top + rbMedium.Height
                + rbHigh.Margin.Top + rbHigh.Height
                + rbSpecified.Margin.Top + rbSpecified.Height
                + nudSpecified.Margin.Top + nudSpecified.Height
                + fudgeFactor;
        }

        /// <summary>
        /// Gets/sets the enumed value that the edit control is viewing/editing.
        /// </summary>
        public EnumWithData<ShadedBackgroundCompensation, int> EnumValue
        {
            // The level is None whenever the check box is clear, whatever radio button is checked.
            // The sensitivity is always read from the numeric box, for every level. For example,
            // checked with High selected and the box at 84 gives (High, 84).
            get
            {
                ShadedBackgroundCompensation value = ShadedBackgroundCompensation.None;

                if (cbCompensate.Checked)
                {
                    if (rbLow.Checked)
                    {
                        value = ShadedBackgroundCompensation.Low;
                    }
                    else if (rbMedium.Checked)
                    {
                        value = ShadedBackgroundCompensation.Medium;
                    }
                    else if (rbHigh.Checked)
                    {
                        value = ShadedBackgroundCompensation.High;
                    }
                    else if (rbSpecified.Checked)
                    {
                        value = ShadedBackgroundCompensation.Specified;
                    }
                }

                return new EnumWithData<ShadedBackgroundCompensation, int>(value, (int)nudSpecified.Value);
            }
            set
            {
                // do not fire unnecessary events
                if (EnumWithDataEquals(this.EnumValue, value))
                {
                    return;
                }

                updatingControls = true;

                switch (value.EnumValue)
                {
                    // None still checks Low, so the radio group always has a selection and turning
                    // compensation on later yields Low.
                    case ShadedBackgroundCompensation.None:
                        {
                            cbCompensate.Checked = false;
                            rbLow.Checked = true;
                            break;
                        }
                    case ShadedBackgroundCompensation.Low:
                        {
                            cbCompensate.Checked = true;
                            rbLow.Checked = true;
                            break;
                        }
                    case ShadedBackgroundCompensation.Medium:
                        {
                            cbCompensate.Checked = true;
                            rbMedium.Checked = true;
                            break;
                        }
                    case ShadedBackgroundCompensation.High:
                        {
                            cbCompensate.Checked = true;
                            rbHigh.Checked = true;
                            break;
                        }
                    case ShadedBackgroundCompensation.Specified:
                        {
                            cbCompensate.Checked = true;
                            rbSpecified.Checked = true;
                            break;
                        }
                }
                // The data must lie between the box's Minimum and Maximum; NumericUpDown throws
                // for values outside that range.
                nudSpecified.Value = value.EnumData;

                updatingControls = false;
            }
        }

        /// <summary>
        /// Two values are equal when their levels match, and for Specified only when their
        /// sensitivities match too. For example, (Specified, 50) against (Specified, 84) is
        /// unequal.
        /// </summary>
        bool EnumWithDataEquals(EnumWithData<ShadedBackgroundCompensation, int> first, EnumWithData<ShadedBackgroundCompensation, int> second)
        {
            return (first.EnumValue == second.EnumValue
                && !(first.EnumValue == ShadedBackgroundCompensation.Specified && first.EnumData != second.EnumData));
        }

        /// <summary>
        /// LostFocus can fire while focus only moves inside the numeric box, so the value is saved
        /// only when focus has left the box entirely.
        /// </summary>
        void nudSpecified_LostFocus(object sender, EventArgs e)
        {
            if (!nudSpecified.ContainsFocus)
            {
                this.Save();
            }
        }

        #endregion

        #region EditPanelControlBase implementation

        /// <summary>
        /// Focuses in the control to begin editing the property.
        /// </summary>
        public override void EditProperty()
        {
            cbCompensate.Focus();
        }

        /// <summary>
        /// Focuses in the control to begin editing the value.
        /// </summary>
        public override void EditValue()
        {
            // Each call moves one step forward. With compensation on, focus goes from the check
            // box to the checked radio button, then to the numeric box (only for Specified), then
            // to the next property. With compensation off, focus goes from the check box to the
            // next property.
            if (cbCompensate.Checked)
            {
                if (cbCompensate.Focused)
                {
                    if (rbLow.Checked)
                    {
                        rbLow.Focus();
                    }
                    else if (rbMedium.Checked)
                    {
                        rbMedium.Focus();
                    }
                    else if (rbHigh.Checked)
                    {
                        rbHigh.Focus();
                    }
                    else if (rbSpecified.Checked)
                    {
                        rbSpecified.Focus();
                    }
                }
                else    // cbCompensate doesn't have focus
                {
                    if (rbSpecified.Checked
                        && rbSpecified.Focused)
                    {
                        // Highlights the whole number so that typing replaces it; for a value of
                        // 84 this selects two characters. Select() then gives the box focus.
                        nudSpecified.Select(0, nudSpecified.Value.ToString().Length);
                        nudSpecified.Select();
                    }
                    else
                    {
                        this.SelectNextProperty();
                    }
                }
            }
            else    // !cbCompensate.Checked
            {
                if (cbCompensate.Focused)
                {
                    this.SelectNextProperty();
                }
                else
                {
                    cbCompensate.Focus();
                }
            }
        }

        /// <summary>
        /// Sets the Value property to what is in the control.
        /// </summary>
        public override void Save()
        {
            this.Value = this.EnumValue;
        }

        /// <summary>
        /// Loads the Value property into the control.
        /// </summary>
        public override void Load()
        {
            this.EnumValue = (EnumWithData<ShadedBackgroundCompensation, int>)this.Value;
        }

        /// <summary>
        /// If Save's write to Value leads back here, the equality check in the EnumValue setter
        /// turns the reload into a no-op.
        /// </summary>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(EnumWithData<ShadedBackgroundCompensation, int>); }
        }

        #endregion

        /// <summary>
        /// Runs even while updatingControls is set, so the enabled states always follow loaded
        /// values. Only the Save call is suppressed.
        /// </summary>
        void cbCompensate_CheckedChanged(object sender, EventArgs e)
        {
            rbLow.Enabled = cbCompensate.Checked;
            rbMedium.Enabled = cbCompensate.Checked;
            rbHigh.Enabled = cbCompensate.Checked;
            rbSpecified.Enabled = cbCompensate.Checked;
            nudSpecified.Enabled = cbCompensate.Checked && rbSpecified.Checked;

            if (!updatingControls)
            {
                this.Save();
            }
        }

        /// <summary>
        /// A radio button being unchecked also raises CheckedChanged. Saving only on the newly
        /// checked button gives one Save per switch.
        /// </summary>
        void rbLow_CheckedChanged(object sender, EventArgs e)
        {
            if (rbLow.Checked && !updatingControls)
            {
                this.Save();
            }
        }

        void rbMedium_CheckedChanged(object sender, EventArgs e)
        {
            if (rbMedium.Checked && !updatingControls)
            {
                this.Save();
            }
        }

        void rbHigh_CheckedChanged(object sender, EventArgs e)
        {
            if (rbHigh.Checked && !updatingControls)
            {
                this.Save();
            }
        }

        void rbSpecified_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSpecified.Checked && !updatingControls)
            {
                this.Save();
            }
            // Outside the if, so that unchecking Specified also disables the numeric box.
            nudSpecified.Enabled = cbCompensate.Checked && rbSpecified.Checked;
        }

        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// In right-to-left layout the stacked controls anchor to the right edge and keep their
        /// mirrored positions on resize. The check box keeps its designer anchor.
        /// </summary>
        protected override void OnRightToLeftLayoutChanged()
        {
            base.OnRightToLeftLayoutChanged();
            AnchorStyles newAnchorStyles = AnchorStyles.Top | (this.RightToLeftLayout ? AnchorStyles.Right : AnchorStyles.Left);
            lblSensitivity.Anchor = newAnchorStyles;
            rbLow.Anchor = newAnchorStyles;
            rbMedium.Anchor = newAnchorStyles;
            rbHigh.Anchor = newAnchorStyles;
            rbSpecified.Anchor = newAnchorStyles;
            nudSpecified.Anchor = newAnchorStyles;
            UpdateLayout();
        }

        /// <summary>
        /// The label sits 25 pixels from the leading edge, the radio buttons 28, and the numeric
        /// box 20 further in than rbSpecified. In right-to-left mode with Width 200 and rbLow 80
        /// wide, rbLow's x is 200 - 28 - 80 = 92, so its right edge is 28 from the control's right
        /// edge.
        /// </summary>
        void UpdateLayout()
        {
            var rtl = this.RightToLeft == RightToLeft.Yes;
            cbCompensate.Location = new System.Drawing.Point(0, 0);
            lblSensitivity.Location = new System.Drawing.Point(
                    rtl ? this.Width - 25 - lblSensitivity.Width : 25,
                    cbCompensate.Bottom + lblSensitivity.Margin.Top);
            rbLow.Location = new System.Drawing.Point(
                    rtl ? this.Width - 28 - rbLow.Width : 28,
                    lblSensitivity.Bottom + rbLow.Margin.Top);
            rbMedium.Location = new System.Drawing.Point(
                    rtl ? this.Width - 28 - rbMedium.Width : 28,
                    rbLow.Bottom + rbMedium.Margin.Top);
            rbHigh.Location = new System.Drawing.Point(
                    rtl ? this.Width - 28 - rbHigh.Width : 28,
                    rbMedium.Bottom + rbHigh.Margin.Top);
            rbSpecified.Location = new System.Drawing.Point(
                    rtl ? this.Width - 28 - rbSpecified.Width : 28,
                    rbHigh.Bottom + rbSpecified.Margin.Top);
            nudSpecified.Location = new System.Drawing.Point(
                    rtl ? rbSpecified.Right - 20 - nudSpecified.Width : rbSpecified.Left + 20,
                    rbSpecified.Bottom + nudSpecified.Margin.Top);

        }

        /// <summary>
        /// Keeps the numeric box attached below rbSpecified whenever the radio button moves,
        /// including moves caused by its anchor on resize. In left-to-right mode, rbSpecified.Left
        /// 28 places the box at x 48.
        /// </summary>
        void rbSpecified_LocationChanged(object sender, EventArgs e)
        {
            var rtl = this.RightToLeft == RightToLeft.Yes;
            nudSpecified.Location = new System.Drawing.Point(
                    rtl ? rbSpecified.Right - 20 - nudSpecified.Width : rbSpecified.Left + 20,
                    rbSpecified.Bottom + nudSpecified.Margin.Top);
        }
    }
}
