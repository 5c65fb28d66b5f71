/*
 * Edits a TimeSpan property through five counters, from days down to milliseconds, plus a negative
 * check box. Load reads base.Value, clamps it to the minimum and maximum, and UpdateCounters
 * writes its parts into the controls. GetValue rebuilds a TimeSpan from the controls and clamps it
 * again, and Save stores the result in base.Value. Saves happen when focus leaves the whole
 * control, when the sign box changes, and when visibility changes. The updatingCounters flag stops
 * the writes made by UpdateCounters from saving half-updated values, and the Allow properties hide
 * optional rows and resize the control to fit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.UI
{
    public partial class TimeSpanEditControl : EditPanelControlBase
    {
        /// <summary>
        /// True only while UpdateCounters writes the controls; the check box and LostFocus handlers
        /// skip saving while it is set.
        /// </summary>
        bool updatingCounters = false;

        /// <summary>
        /// Bounds used to clamp in both Load and GetValue. They default to the full TimeSpan range,
        /// so nothing is clamped unless the string constructor supplies limits.
        /// </summary>
        System.TimeSpan minimum = System.TimeSpan.MinValue;
        System.TimeSpan maximum = System.TimeSpan.MaxValue;

        #region Variables

        private bool allowNegative = true;
        private bool allowMilliseconds = true;
        private bool allowSeconds = true;

        /// <summary>
        /// Heights of the optional rows. Each hidden row's height is subtracted from defaultHeight
        /// to get the new minimum height; with all three hidden, 145 - 26 - 26 - 21 = 72.
        /// </summary>
        private int negativeHeight = 21;
        private int millisecondsHeight = 26;
        private int secondsHeight = 26;

        private int defaultHeight = 145;
        private int defaultWidth = 125;

        #endregion

        #region Methods

        public TimeSpanEditControl()
        {
            InitializeComponent();
            // All counters share one LostFocus handler, which saves only once focus has left the
            // whole control.
            this.daysCounter.LostFocus += new EventHandler(Counter_LostFocus);
            this.hoursCounter.LostFocus += new EventHandler(Counter_LostFocus);
            this.minutesCounter.LostFocus += new EventHandler(Counter_LostFocus);
            this.secondsCounter.LostFocus += new EventHandler(Counter_LostFocus);
            this.millisecondsCounter.LostFocus += new EventHandler(Counter_LostFocus);

            //Must set the heights of the object before hiding
            this.AllowNegative = false;
            // The fields start true, so each setter sees a change and runs its resize. After the
            // three calls the control is 72 pixels high with the seconds, milliseconds and
            // negative rows hidden, and callers must set the Allow properties to true to show
            // those rows.
            this.AllowMilliseconds = false;
            this.AllowSeconds = false;
        }

        public TimeSpanEditControl(string minimum, string maximum)
            : this()
        {
            // A null or empty string keeps the unlimited default. Otherwise TimeSpan.Parse is used
            // and throws on text it cannot parse; for example, "1.02:00:00" gives one day and two
            // hours.
            if (!String.IsNullOrEmpty(minimum))
            {
                this.minimum = System.TimeSpan.Parse(minimum);
            }
            if (!String.IsNullOrEmpty(maximum))
            {
                this.maximum = System.TimeSpan.Parse(maximum);
            }
        }
       
        /// <summary>
        /// TimeSpan parts share the sign of the whole value, so each counter takes the magnitude
        /// and the check box takes the sign. For example, -1.02:03:00 gives days 1, hours 2,
        /// minutes 3, and the box checked.
        /// </summary>
        private void UpdateCounters(System.TimeSpan newValue)
        {
            updatingCounters = true;
            negativeCheckBox.Checked = newValue.Ticks < 0;
            this.daysCounter.Value = Math.Abs(newValue.Days);
            this.hoursCounter.Value = Math.Abs(newValue.Hours);
            this.minutesCounter.Value = Math.Abs(newValue.Minutes);
            this.secondsCounter.Value = Math.Abs(newValue.Seconds);
            this.millisecondsCounter.Value = Math.Abs(newValue.Milliseconds);
            updatingCounters = false;
        }

        private void SelectNumericUpDown(LfNumericUpDown nud)
        {
            // The text is selected before focusing, so typing replaces the old number.
            nud.SelectAll();
            nud.Focus();
        }

        public override void EditProperty()
        {
            //Select focus on Edit Property
            SelectNumericUpDown(this.daysCounter);
        }

        /// <summary>
        /// Moves focus one field along the order days, hours, minutes, seconds, milliseconds,
        /// negative, skipping hidden fields. After the last visible field it moves on to the next
        /// property, and when no field has focus it starts again at days.
        /// </summary>
        public override void EditValue()
        {
            //If the control of the current key is focus, select focus for the next control
            if (this.daysCounter.ContainsFocus)
            {
                SelectNumericUpDown(this.hoursCounter);
            }
            else if (this.hoursCounter.ContainsFocus)
            {
                SelectNumericUpDown(this.minutesCounter);
            }
            else if (this.minutesCounter.ContainsFocus)
            {
                if (this.secondsCounter.Visible)
                {
                    SelectNumericUpDown(this.secondsCounter);
                }
                else if (this.millisecondsCounter.Visible)
                {
                    SelectNumericUpDown(this.millisecondsCounter);
                }
                else if (this.negativeCheckBox.Visible)
                {
                    this.negativeCheckBox.Select();
                }
                else
                {
                    SelectNextProperty();
                }
            }
            else if (this.secondsCounter.ContainsFocus)
            {
                if (this.millisecondsCounter.Visible)
                {
                    SelectNumericUpDown(this.millisecondsCounter);
                }
                else if (this.negativeCheckBox.Visible)
                {
                    this.negativeCheckBox.Select();
                }
                else
                {
                    SelectNextProperty();
                }
            }
            else if (this.millisecondsCounter.ContainsFocus)
            {
                if (this.negativeCheckBox.Visible)
                {
                    this.negativeCheckBox.Select();
                }
                else
                {
                    SelectNextProperty();
                }
            }
            //If the check box has focus, go next one
            else if (this.negativeCheckBox.Focused)
            {
                SelectNextProperty();
            }
            else
            {
                EditProperty();
            }
        }

        public override void Save()
        {
            // GetValue may also rewrite the counters if it had to clamp the value.
            base.Value = GetValue();
        }

        #endregion

        #region Load Data

        public override void Load()
        {
            // The unboxing cast throws if the property holds anything other than a TimeSpan.
            System.TimeSpan value = (System.TimeSpan)base.Value;

            //Check and correct the value against the instance-level dynamic Minimum and Maximum
            if (value < this.minimum)
            {
                base.Value = this.minimum;
                return; // Load() will be called by OnValueChanged
            }
            else if (value > this.maximum)
            {
                base.Value = this.maximum;
                return; // Load() will be called by OnValueChanged
            }

            UpdateCounters(value);
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // The base handler runs first, then the counters are reloaded from the new value.
            Load();
        }

        #endregion

        #region Values

        /// <summary>
        /// Get user input value
        /// </summary>
        public System.TimeSpan GetValue()
        {
            // These casts drop any fractional part a counter holds.
            int days = (int)this.daysCounter.Value;
            int hours = (int)this.hoursCounter.Value;
            int minutes = (int)this.minutesCounter.Value;
            int seconds = (int)this.secondsCounter.Value;
            int milliseconds = (int)this.millisecondsCounter.Value;

            System.TimeSpan value;
            if (!this.negativeCheckBox.Checked)
            {
                value = new System.TimeSpan(days, hours, minutes, seconds, milliseconds);
            }
            else
            {
                // Counters hold magnitudes, and the sign comes from the check box; for example, 1
                // day 2 h 3 min 4 s 5 ms checked gives -1.02:03:04.005.
                value = new System.TimeSpan(days, hours, minutes, seconds, milliseconds).Negate();
            }

            // If the value is less than the Minimum or more than the Maximum, correct it
            if (value < this.minimum)
            {
                value = this.minimum;   // Fix up the value to the minimum value
                // Writing the bound back under the updatingCounters guard keeps the display in
                // step with the returned value.
                this.UpdateCounters(value);
            }
            // This is a separate check after the minimum clamp, so if minimum were above maximum
            // the result would be maximum.
            if (value > this.maximum)
            {
                value = this.maximum;   // Fix up the value to the maximum value
                this.UpdateCounters(value);
            }

            return value;
        }

        #endregion

        #region AllowSeconds, AllowMilliseconds, AllowNegative

        /// <summary>
        /// Determine whether the Seconds counter will be visible or not
        /// </summary>
        public bool AllowSeconds
        {
            get { return this.allowSeconds; }
            set
            {
                if (this.allowSeconds != value)
                {
                    this.allowSeconds = value;
                    // The height is recomputed from all three flags, so the result does not depend
                    // on which setter ran last; with only seconds hidden it is 145 - 26 = 119.
                    var newHeight = this.defaultHeight - (this.allowSeconds ? 0 : this.secondsHeight) - (this.allowMilliseconds ? 0 : this.millisecondsHeight) - (this.allowNegative ? 0 : this.negativeHeight);
                    this.MinimumSize = new Size(this.defaultWidth, newHeight);
                    // The height is set to exactly the new minimum, which can grow the control as
                    // well as shrink it.
                    if (this.MinimumSize.Height != this.Height)
                    {
                        this.Height = this.MinimumSize.Height;
                    }
                    this.secondsCounter.Visible = this.allowSeconds;
                    this.secondsLabel.Visible = this.allowSeconds;
                    //Seconds affects Milliseconds
                    if (!this.allowMilliseconds)
                    {
                        // The hidden seconds value is zeroed only while milliseconds are also off;
                        // otherwise it still counts in GetValue.
                        this.secondsCounter.Value = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Determine whether the Milliseconds counter will be visible or not.
        /// </summary>
        public bool AllowMilliseconds
        {
            get { return this.allowMilliseconds; }
            set
            {
                if (this.allowMilliseconds != value)
                {
                    this.allowMilliseconds = value;
                    var newHeight = this.defaultHeight - (this.allowSeconds ? 0 : this.secondsHeight) - (this.allowMilliseconds ? 0 : this.millisecondsHeight) - (this.allowNegative ? 0 : this.negativeHeight);
                    this.MinimumSize = new Size(this.defaultWidth, newHeight);
                    if (this.MinimumSize.Height != this.Height)
                    {
                        this.Height = this.MinimumSize.Height;
                    }
                    this.millisecondsCounter.Visible = this.allowMilliseconds;
                    this.millisecondsLabel.Visible = this.allowMilliseconds;
                    if (!this.allowMilliseconds)
                    {
                        // Zeroing a hidden milliseconds counter keeps an invisible amount out of
                        // GetValue.
                        this.millisecondsCounter.Value = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Determine whether the negative check box will be visible or not
        /// </summary>
        public bool AllowNegative
        {
            get { return this.allowNegative; }
            set
            {
                if (this.allowNegative != value)
                {
                    this.allowNegative = value;
                    var newHeight = this.defaultHeight - (this.allowSeconds ? 0 : this.secondsHeight) - (this.allowMilliseconds ? 0 : this.millisecondsHeight) - (this.allowNegative ? 0 : this.negativeHeight);
                    this.MinimumSize = new Size(this.defaultWidth, newHeight);
                    if (this.MinimumSize.Height != this.Height)
                    {
                        this.Height = this.MinimumSize.Height;
                    }
                    this.negativeCheckBox.Visible = this.allowNegative;
                    this.negativeLabel.Visible = this.allowNegative;
                    if (!this.allowNegative)
                    {
                        // Unchecking raises CheckedChanged, which saves the now-positive value
                        // unless UpdateCounters is running.
                        this.negativeCheckBox.Checked = false;
                    }
                }
            }
        }

        #endregion

        #region Events

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Saves on both showing and hiding, so the counters are written back, and clamped,
            // each time visibility flips.
            Save();
        }

        protected override void OnReadOnlyChanged()
        {
            // Read-only disables every editing control, hidden ones included.
            this.daysCounter.Enabled = !this.ReadOnly;
            this.hoursCounter.Enabled = !this.ReadOnly;
            this.minutesCounter.Enabled = !this.ReadOnly;
            this.secondsCounter.Enabled = !this.ReadOnly;
            this.millisecondsCounter.Enabled = !this.ReadOnly;
            this.negativeCheckBox.Enabled = !this.ReadOnly;
        }

        private void Counter_LostFocus(object sender, EventArgs e)
        {
            if (!updatingCounters)
            {
                // Moving focus between this control's own counters does not save; only leaving the
                // control does.
                if (!this.ContainsFocus)
                {
                    Save();
                }
            }
        }

        private void negativeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // A sign change saves right away unless UpdateCounters caused it.
            if (!updatingCounters)
            {
                Save();
            }
        }

        #endregion
    }
}
