using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.PDF;
using System;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// PageSizeError information 
    /// </summary>
    public partial class PageSizeErrorEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        #region Private Members
        /// <summary>
        /// Set while Load copies a value into the controls, so the change handlers it triggers do
        /// not call Save and write the half-loaded state back.
        /// </summary>
        bool loading = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public PageSizeErrorEditControl()
        {
            InitializeComponent();

            // Startup defaults: 2.54 with unit index 0, which Save treats as inches, and a ratio
            // of 5.
            uxFixedNumber.Value = (decimal)2.54;
            uxRatioNumber.Value = 5;
            uxUnit.SelectedIndex = 0;
            // LostFocus is the point where typed or spun values are pushed to Value, because
            // change notification from the numeric boxes does not propagate reliably.
            uxFixedNumber.LostFocus += new EventHandler(FixedNumber_LostFocus);
            uxRatioNumber.LostFocus += new EventHandler(RatioNumber_LostFocus);
        }
        #endregion

        #region EditPanelControlBase Methods
        /// <summary>
        /// Changes the controls enabled state.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            uxUnit.Enabled = !ReadOnly;
            uxRatioNumber.Enabled = !ReadOnly;
            uxFixedNumber.Enabled = !ReadOnly;
            uxRatio.Enabled = !ReadOnly;
            uxFixed.Enabled = !ReadOnly;
        }

        /// <summary>
        /// Returns the object type supported by this control.
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(PageSizeIDErrorInformation); }
        }

        /// <summary>
        /// Applies the edit control's expected effect on the item being edited.
        /// </summary>
        public override void EditValue()
        {
            // Each call moves focus one step: into the control, then to the number box, then to
            // the unit list in fixed mode, then on to the next property.
            if (uxFixed.Checked)
            {
                if (!ContainsFocus)
                {
                    uxFixed.Focus();
                    return;
                }
                else if (uxFixed.ContainsFocus)
                {
                    uxFixedNumber.SelectAll();
                    uxFixedNumber.Focus();
                    return;
                }
                else if (uxFixedNumber.ContainsFocus)
                {
                    uxUnit.Focus();
                    return;
                }
                else
                {
                    SelectNextProperty();
                    return;
                }
            }

            if (!ContainsFocus)
            {
                uxRatio.Focus();
                return;
            }
            else if (uxRatio.ContainsFocus)
            {
                uxRatioNumber.SelectAll();
                uxRatioNumber.Focus();
                return;
            }
            else
            {
                SelectNextProperty();
                return;
            }
        }

        /// <summary>
        /// Applies the edit control's expected effect on the item being edited.
        /// </summary>
        public override void EditProperty()
        {
            if (uxFixed.Checked)
            {
                uxFixedNumber.SelectAll();
                uxFixedNumber.Focus();
            }
            else
            {
                uxRatioNumber.SelectAll();
                uxRatioNumber.Focus();
            }
        }

        /// <summary>
        /// Loads the data from the property being edited
        /// </summary>
        public override void Load()
        {
            // Save sets Value, OnValueChanged calls Load, and Load sets the radio buttons, whose
            // handlers can call Save again; this guard breaks that loop.
            if (loading)
            {
                return;
            }

            PageSizeIDErrorInformation info = (PageSizeIDErrorInformation)Value;
            if (info != null)
            {
                loading = true;

                // Index 0 means inches and index 1 means millimetres; Save and OnUnitChanged read
                // the index the same way.
                uxUnit.SelectedIndex = info.UseInches ? 0 : 1;
                uxFixedNumber.Value = (decimal)info.FixedError;
                uxRatioNumber.Value = (decimal)info.RatioError;
                // Both radio buttons are set explicitly, so whichever one was previously checked
                // ends up cleared while loading is still true.
                uxFixed.Checked = info.UseFixed;
                uxRatio.Checked = !info.UseFixed;
                uxFixedNumber.SelectAll();
                uxRatioNumber.SelectAll();

                loading = false;
            }
        }

        /// <summary>
        /// Saves the changes back to the property being edited
        /// </summary>
        public override void Save()
        {
            // A new information object is built on every save rather than changing the current
            // one, so the OnValueChanged that follows sees a real change.
            bool useInches = uxUnit.SelectedIndex == 0;
            double fixedError = (double)uxFixedNumber.Value;
            double ratioError = (double)uxRatioNumber.Value;
            bool useFixed = uxFixed.Checked;

            Value = new PageSizeIDErrorInformation(useFixed, fixedError, ratioError, useInches);
        }

        /// <summary>
        /// Fires when the <see cref="P:Obnevio.UI.EditPanel.EditPanelControlBase.Value" /> property changes.
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>This will also load data when value changes due to cancel or dropdown</remarks>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        /// <summary>
        /// Processes a command key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Event Handlers / Methods

        /// <summary>
        /// Handle the unit change
        /// </summary>
        private void OnUnitChanged()
        {
            //Update the range on the edit control.
            double value = (double)uxFixedNumber.Value;
            // The number already shown is converted so that the distance stays the same: 2.54 mm
            // switched to inches gives 0.1, and 1 inch switched to millimetres gives 25.4. Four
            // decimals are kept before the box rounds to its own precision.
            bool convertToInches = (uxUnit.SelectedIndex == 0);
            if (convertToInches)
            {
                value = Math.Round(value / 25.4, 4);
            }
            else
            {
                value = Math.Round(value * 25.4, 4);
            }
            // The maximum is reset before the value is assigned, so a converted millimetre value
            // up to 2540 (100 inches) is accepted.
            uxFixedNumber.Maximum = (decimal)(convertToInches ? 100 : 2540);
            // Small inch values can fall below the box minimum of 0.01 after converting to inches,
            // so they are clamped to it rather than assigned.
            if ((decimal)value < uxFixedNumber.Minimum)
            {
                uxFixedNumber.Value = uxFixedNumber.Minimum;
            }
            else
            {
                uxFixedNumber.Value = (decimal)value;
            }
        }

        /// <summary>
        /// Handle the fixed check
        /// </summary>
        private void Fixed_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button fires CheckedChanged both when it becomes checked and when it is
            // cleared; only the one that becomes checked saves, so a mode switch is written once.
            if (uxFixed.Checked && !loading)
            {
                Save();
            }
            //Since the combo doesn't receive keyboard focus, make sure it's enabled just like the num edit.
            uxUnit.Enabled = uxFixed.Checked;
            uxFixedNumber.Enabled = uxFixed.Checked;
        }

        /// <summary>
        /// Handle the ratio check
        /// </summary>
        private void Ratio_CheckedChanged(object sender, EventArgs e)
        {
            if (uxRatio.Checked && !loading)
            {
                Save();
            }
            uxRatioNumber.Enabled = uxRatio.Checked;
        }

        /// <summary>
        /// Handle ratio lost focus
        /// </summary>
        private void RatioNumber_LostFocus(object sender, EventArgs e)
        {
            // A LostFocus can fire while focus is still inside the box, for example moving into
            // its spin buttons; saving waits until focus has really left.
            if (uxRatioNumber.ContainsFocus == false)
            { //changes due to numeric element change, spin, or keyboard input, without change notification propigating reliably.
                PageSizeIDErrorInformation info = Value as PageSizeIDErrorInformation;
                if (info != null)
                {
                    // Save runs only when the shown number differs from the stored one, which
                    // avoids a save and reload on every focus change.
                    if (((decimal)info.RatioError != uxRatioNumber.Value))
                    {
                        Save();
                    }
                }
                else
                {
                    Save();
                }
            }
        }
        
        /// <summary>
        /// Handle Fixed lost focus
        /// </summary>
        private void FixedNumber_LostFocus(object sender, EventArgs e)
        {
            if (uxFixedNumber.ContainsFocus == false)
            {   // changes due to numeric element change, spin, or keyboard input, without change notification propagating reliably.
                PageSizeIDErrorInformation info = Value as PageSizeIDErrorInformation;
                if (info != null)
                {
                    if ((decimal)info.FixedError != uxFixedNumber.Value)
                    {
                        Save();
                    }
                }
                else
                {
                    Save();
                }
                // Reselects the text after a save, since the Load that the save triggers can move
                // the value.
                uxFixedNumber.SelectAll();
            }
        }
        private void uxUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tag keeps the last index that was handled, so a repeated SelectedIndexChanged for
            // the same index does not convert the number twice.
            if (uxUnit.Tag == null ||
                    (int)uxUnit.Tag != uxUnit.SelectedIndex)
            {
                OnUnitChanged();
                uxUnit.Tag = uxUnit.SelectedIndex;
                if (!loading)
                {
                    this.Save();
                }
            }

        }
        #endregion
    }
}
