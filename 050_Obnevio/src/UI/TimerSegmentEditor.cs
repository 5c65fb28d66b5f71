/*
 * Maps a TimerSegment to and from dialog controls. The Segment setter fills the start and end
 * pickers, the repeat box, the seven day boxes and an interval number with a unit, while the
 * getter builds a new TimerSegment from whatever the controls hold at that moment. The unit combo
 * holds minutes at index 0 and hours at index 1, and changing it rescales the interval's allowed
 * maximum by 60. The initialized flag and previousSelectedIndex keep that rescaling from running
 * during construction or twice for the same unit. The repeat box switches the interval and
 * end-time controls on or off.
 */
namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Obnevio.Collections;
    using Obnevio.Project.TaskScheduler;

    /// <summary>
    /// This class is a Windows Form that allows users to edit the timer segments of timer triggers.
    /// </summary>
    public class TimerSegmentEditor : AbstractDialogForm
    {
        /// <summary>
        /// Last unit index seen by uxIntervalUnit_SelectedIndexChanged. It starts at -1 so the
        /// first selection always counts as a change, and the comparison stops a repeated event for
        /// the same unit from scaling Maximum a second time.
        /// </summary>
        private int previousSelectedIndex = -1;
        /// <summary>
        /// Stays false until the constructor has added the unit items and selected minutes, so that
        /// first selection leaves the designer maximum of 720 minutes unscaled.
        /// </summary>
        private bool initialized = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox uxDialogIcon;
        private System.Windows.Forms.Label uxTitle;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.CheckBox uxSaturday;
        private System.Windows.Forms.CheckBox uxFriday;
        private System.Windows.Forms.CheckBox uxThursday;
        private System.Windows.Forms.CheckBox uxWednesday;
        private System.Windows.Forms.CheckBox uxTuesday;
        private System.Windows.Forms.CheckBox uxMonday;
        private System.Windows.Forms.CheckBox uxSunday;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.DateTimePicker uxStartTime;
        private System.Windows.Forms.Label uxStartAtLabel;
        private System.Windows.Forms.CheckBox uxRepeat;
        private System.Windows.Forms.NumericUpDown uxIntervalValue;
        private System.Windows.Forms.ComboBox uxIntervalUnit;
        private System.Windows.Forms.Label uxDurationLabel;
        private System.Windows.Forms.Label uxDaysOfWeekLabel;
        private FlowPanel uxRepeatContainer;
        private FlowPanel uxStartContainer;
        private System.Windows.Forms.DateTimePicker uxEndTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerSegmentEditor"/> class.
        /// </summary>
        public TimerSegmentEditor()
        {
            this.InitializeComponent();

            // Item order is a contract: Segment and the unit handler treat index 0 as minutes and
            // index 1 as hours.
            this.uxIntervalUnit.Items.Add(new Obnevio.Collections.Display<DateTimeUnit>(DateTimeUnit.Minutes, Obnevio.AttributeHelper.GetDisplayName<DateTimeUnit>(DateTimeUnit.Minutes)));
            this.uxIntervalUnit.Items.Add(new Obnevio.Collections.Display<DateTimeUnit>(DateTimeUnit.Hours, Obnevio.AttributeHelper.GetDisplayName<DateTimeUnit>(DateTimeUnit.Hours)));
            // This fires SelectedIndexChanged while initialized is still false, so the handler
            // only records 0 as the previous index.
            this.uxIntervalUnit.SelectedIndex = 0;
            initialized = true;
        }

        /// <summary>
        /// Gets or sets the timer segment title displayed in the editor.
        /// </summary>
        public string Title
        {
            get
            {
                return this.uxTitle.Text;
            }

            set
            {
                // Null, empty or whitespace-only values are ignored and the current title is kept.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.uxTitle.Text = value;
                }
            }
        }

        /// <summary>
        /// Sets the editor dialog image.
        /// </summary>
        /// <param name="image">The editor dialog image.</param>
        public void SetDialogImage(System.Drawing.Image image)
        {
            this.uxDialogIcon.Image = image;
        }

        /// <summary>
        /// Gets or sets the custom time format.
        /// </summary>
        public string CustomTimeFormat
        {
            get
            {
                // Only the start picker is checked, since the setter always gives both pickers the
                // same format.
                if (this.uxStartTime.Format == DateTimePickerFormat.Custom)
                {
                    return this.uxStartTime.CustomFormat;
                }

                return null;
            }

            set
            {
                // Comparing with the getter makes a repeated value a no-op; null returns both
                // pickers to the standard Time format.
                if (this.CustomTimeFormat != value)
                {
                    if (value == null)
                    {
                        this.uxStartTime.Format = DateTimePickerFormat.Time;
                        this.uxEndTime.Format = DateTimePickerFormat.Time;
                    }
                    else
                    {
                        this.uxStartTime.CustomFormat = value;
                        this.uxStartTime.Format = DateTimePickerFormat.Custom;
                        this.uxEndTime.CustomFormat = value;
                        this.uxEndTime.Format = DateTimePickerFormat.Custom;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a TimerSegment represented by the TimerSegmentEditor.
        /// </summary>
        public TimerSegment Segment
        {
            get
            {
                TimerSegment segment = new TimerSegment();
                // Only the time of day is kept; the picker's date part is dropped.
                segment.StartAt = this.uxStartTime.Value.TimeOfDay;
                if (this.uxRepeat.Checked)
                {
                    segment.EndAt = this.uxEndTime.Value.TimeOfDay;
                }
                else
                {
                    // With repeat off, EndAt equals StartAt, which the setter reads back as a
                    // non-repeating segment.
                    segment.EndAt = segment.StartAt;
                }

                segment.DaysOfTheWeek = this.CalculateDays();

                // The number is read in the selected unit, so 3 with hours gives a 3-hour
                // interval. If neither index is selected, Interval keeps the value new
                // TimerSegment gave it. The interval is read even when repeat is off.
                if (this.uxIntervalUnit.SelectedIndex == 0)
                {
                    segment.Interval = TimeSpan.FromMinutes(decimal.ToDouble(this.uxIntervalValue.Value));
                }
                else if (this.uxIntervalUnit.SelectedIndex == 1)
                {
                    segment.Interval = TimeSpan.FromHours(decimal.ToDouble(this.uxIntervalValue.Value));
                }

                return segment;
            }

            set
            {
                if (value != null)
                {
                    // The stored times are put on today's date because the pickers need a full
                    // DateTime.
                    this.uxStartTime.Value = DateTime.Now.Date.Add(value.StartAt);
                    // A differing EndAt is the only sign of a repeating segment.
                    if (value.EndAt != value.StartAt)
                    {
                        this.uxRepeat.Checked = true;
                        this.uxEndTime.Value = DateTime.Now.Date.Add(value.EndAt);
                    }
                    else
                    {
                        this.uxRepeat.Checked = false;
                        // Seeds the end picker with 17:00 so it holds a time if the user later
                        // turns repeat on.
                        this.uxEndTime.Value = DateTime.Now.Date.Add(TimeSpan.FromHours(17));
                    }

                    this.SetDays(value.DaysOfTheWeek);

                    // Intervals of 60 minutes or more that are a whole number of hours are shown
                    // in hours. For example, 120 minutes becomes 2 hours, while 45 or 90 minutes
                    // stays in minutes.
                    if (value.Interval.TotalMinutes % 60 == 0 && value.Interval.TotalMinutes >= 60)
                    {
                        // Selecting hours first runs the unit handler, which drops Maximum from
                        // 720 to 12 and clamps the old value. SetInterval then sets the real
                        // value: 180 minutes becomes 3.
                        this.uxIntervalUnit.SelectedIndex = 1;
                        this.SetInterval((decimal)value.Interval.TotalHours);
                    }
                    else
                    {
                        this.uxIntervalUnit.SelectedIndex = 0;
                        // A fractional or over-range value is clamped, so 0.5 becomes 1 and 1000
                        // becomes 720.
                        this.SetInterval((decimal)value.Interval.TotalMinutes);
                    }
                }
            }
        }

        /// <summary>
        /// Each box mirrors one flag, so any day missing from timerDays is unchecked.
        /// </summary>
        private void SetDays(TimerDays timerDays)
        {
            this.uxSunday.Checked = timerDays.HasFlag(TimerDays.Sunday);
            this.uxMonday.Checked = timerDays.HasFlag(TimerDays.Monday);
            this.uxTuesday.Checked = timerDays.HasFlag(TimerDays.Tuesday);
            this.uxWednesday.Checked = timerDays.HasFlag(TimerDays.Wednesday);
            this.uxThursday.Checked = timerDays.HasFlag(TimerDays.Thursday);
            this.uxFriday.Checked = timerDays.HasFlag(TimerDays.Friday);
            this.uxSaturday.Checked = timerDays.HasFlag(TimerDays.Saturday);
        }

        /// <summary>
        /// Clamps into the control's current Minimum..Maximum before assigning, because
        /// NumericUpDown.Value rejects anything outside that range. With a maximum of 12, 90
        /// becomes 12.
        /// </summary>
        private void SetInterval(decimal interval)
        {
            if (interval > this.uxIntervalValue.Maximum)
            {
                interval = this.uxIntervalValue.Maximum;
            }
            else if (interval < this.uxIntervalValue.Minimum)
            {
                interval = this.uxIntervalValue.Minimum;
            }

            this.uxIntervalValue.Value = interval;
        }

        /// <summary>
        /// Starts from no flags and ORs in one flag per checked box. Monday and Friday give
        /// Monday|Friday; no boxes give 0.
        /// </summary>
        private TimerDays CalculateDays()
        {
            TimerDays timerDays = 0;

            if (this.uxSunday.Checked)
            {
                timerDays |= TimerDays.Sunday;
            }

            if (this.uxMonday.Checked)
            {
                timerDays |= TimerDays.Monday;
            }

            if (this.uxTuesday.Checked)
            {
                timerDays |= TimerDays.Tuesday;
            }

            if (this.uxWednesday.Checked)
            {
                timerDays |= TimerDays.Wednesday;
            }

            if (this.uxThursday.Checked)
            {
                timerDays |= TimerDays.Thursday;
            }

            if (this.uxFriday.Checked)
            {
                timerDays |= TimerDays.Friday;
            }

            if (this.uxSaturday.Checked)
            {
                timerDays |= TimerDays.Saturday;
            }

            return timerDays;
        }

        /// <summary>
        /// Only the range is converted when the unit changes: minutes multiplies Maximum by 60 (12
        /// to 720), hours divides it by 60 (720 to 12). The number itself is not converted between
        /// units, only truncated to a whole number for hours and clamped. Switching 90 minutes to
        /// hours gives 12.
        /// </summary>
        private void uxIntervalUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.initialized && this.previousSelectedIndex != this.uxIntervalUnit.SelectedIndex)
            {
                if (this.uxIntervalUnit.SelectedIndex == 0)
                {
                    this.uxIntervalValue.Maximum = this.uxIntervalValue.Maximum * 60;
                    this.SetInterval(this.uxIntervalValue.Value);
                }
                else if (this.uxIntervalUnit.SelectedIndex == 1)
                {
                    this.uxIntervalValue.Maximum = this.uxIntervalValue.Maximum / 60;
                    this.SetInterval((int)this.uxIntervalValue.Value);
                }
            }

            // Recorded on every call, including before initialization, so later changes compare
            // against the actual current unit.
            this.previousSelectedIndex = this.uxIntervalUnit.SelectedIndex;
        }

        /// <summary>
        /// Turning repeat off greys out the interval and end-time controls without clearing their
        /// values.
        /// </summary>
        private void uxRepeat_CheckedChanged(object sender, EventArgs e)
        {
            this.uxIntervalValue.Enabled = this.uxRepeat.Checked;
            this.uxIntervalUnit.Enabled = this.uxRepeat.Checked;
            this.uxDurationLabel.Enabled = this.uxRepeat.Checked;
            this.uxEndTime.Enabled = this.uxRepeat.Checked;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // The editor disposes the picture box image, so an image passed to SetDialogImage
            // belongs to it after the call. This runs whether or not disposing is true.
            if (this.uxDialogIcon.Image != null)
            {
                this.uxDialogIcon.Image.Dispose();
                this.uxDialogIcon.Image = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the interval range is 1 to 720 with 60 as the default, matching the
        /// minutes unit the constructor selects; the unit combo starts empty as a drop-down list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimerSegmentEditor));
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxTitle = new System.Windows.Forms.Label();
            this.uxSaturday = new System.Windows.Forms.CheckBox();
            this.uxFriday = new System.Windows.Forms.CheckBox();
            this.uxThursday = new System.Windows.Forms.CheckBox();
            this.uxWednesday = new System.Windows.Forms.CheckBox();
            this.uxTuesday = new System.Windows.Forms.CheckBox();
            this.uxMonday = new System.Windows.Forms.CheckBox();
            this.uxSunday = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1 = new ThemedContextMenuStrip(this.components);
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxStartTime = new System.Windows.Forms.DateTimePicker();
            this.uxStartAtLabel = new System.Windows.Forms.Label();
            this.uxRepeat = new System.Windows.Forms.CheckBox();
            this.uxIntervalValue = new System.Windows.Forms.NumericUpDown();
            this.uxIntervalUnit = new System.Windows.Forms.ComboBox();
            this.uxDurationLabel = new System.Windows.Forms.Label();
            this.uxDaysOfWeekLabel = new System.Windows.Forms.Label();
            this.uxRepeatContainer = new Obnevio.UI.FlowPanel();
            this.uxEndTime = new System.Windows.Forms.DateTimePicker();
            this.uxStartContainer = new Obnevio.UI.FlowPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxIntervalValue)).BeginInit();
            this.uxRepeatContainer.SuspendLayout();
            this.uxStartContainer.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;

            resources.ApplyResources(this.uxTitle, "uxTitle");
            this.uxTitle.AutoEllipsis = true;
            this.uxTitle.Name = "uxTitle";

            resources.ApplyResources(this.uxSaturday, "uxSaturday");
            this.uxSaturday.Name = "uxSaturday";
            this.uxSaturday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxFriday, "uxFriday");
            this.uxFriday.Name = "uxFriday";
            this.uxFriday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxThursday, "uxThursday");
            this.uxThursday.Name = "uxThursday";
            this.uxThursday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxWednesday, "uxWednesday");
            this.uxWednesday.Name = "uxWednesday";
            this.uxWednesday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxTuesday, "uxTuesday");
            this.uxTuesday.Name = "uxTuesday";
            this.uxTuesday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxMonday, "uxMonday");
            this.uxMonday.Name = "uxMonday";
            this.uxMonday.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxSunday, "uxSunday");
            this.uxSunday.Name = "uxSunday";
            this.uxSunday.UseVisualStyleBackColor = true;

            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");

            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.uxStartTime, "uxStartTime");
            this.uxStartTime.Format = DateTimePickerFormat.Time;
            this.uxStartTime.Name = "uxStartTime";
            this.uxStartTime.ShowUpDown = true;

            resources.ApplyResources(this.uxStartAtLabel, "uxStartAtLabel");
            this.uxStartAtLabel.Name = "uxStartAtLabel";

            resources.ApplyResources(this.uxRepeat, "uxRepeat");
            this.uxRepeat.Name = "uxRepeat";
            this.uxRepeat.UseVisualStyleBackColor = true;
            this.uxRepeat.CheckedChanged += new System.EventHandler(this.uxRepeat_CheckedChanged);

            resources.ApplyResources(this.uxIntervalValue, "uxIntervalValue");
            this.uxIntervalValue.Maximum = new decimal(new int[] {
            720,
            0,
            0,
            0});
            this.uxIntervalValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxIntervalValue.Name = "uxIntervalValue";
            this.uxIntervalValue.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});

            this.uxIntervalUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.uxIntervalUnit, "uxIntervalUnit");
            this.uxIntervalUnit.FormattingEnabled = true;
            this.uxIntervalUnit.Name = "uxIntervalUnit";
            this.uxIntervalUnit.SelectedIndexChanged += new System.EventHandler(this.uxIntervalUnit_SelectedIndexChanged);

            resources.ApplyResources(this.uxDurationLabel, "uxDurationLabel");
            this.uxDurationLabel.Name = "uxDurationLabel";

            resources.ApplyResources(this.uxDaysOfWeekLabel, "uxDaysOfWeekLabel");
            this.uxDaysOfWeekLabel.Name = "uxDaysOfWeekLabel";

            resources.ApplyResources(this.uxRepeatContainer, "uxRepeatContainer");
            this.uxRepeatContainer.ArrangeByTabOrder = true;
            this.uxRepeatContainer.Controls.Add(this.uxEndTime);
            this.uxRepeatContainer.Controls.Add(this.uxRepeat);
            this.uxRepeatContainer.Controls.Add(this.uxIntervalValue);
            this.uxRepeatContainer.Controls.Add(this.uxIntervalUnit);
            this.uxRepeatContainer.Controls.Add(this.uxDurationLabel);
            this.uxRepeatContainer.Name = "uxRepeatContainer";

            resources.ApplyResources(this.uxEndTime, "uxEndTime");
            this.uxEndTime.Format = DateTimePickerFormat.Time;
            this.uxEndTime.Name = "uxEndTime";
            this.uxEndTime.ShowUpDown = true;

            resources.ApplyResources(this.uxStartContainer, "uxStartContainer");
            this.uxStartContainer.ArrangeByTabOrder = true;
            this.uxStartContainer.Controls.Add(this.uxStartAtLabel);
            this.uxStartContainer.Controls.Add(this.uxStartTime);
            this.uxStartContainer.Name = "uxStartContainer";

            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxTitle);
            this.Controls.Add(this.uxDaysOfWeekLabel);
            this.Controls.Add(this.uxWednesday);
            this.Controls.Add(this.uxTuesday);
            this.Controls.Add(this.uxFriday);
            this.Controls.Add(this.uxSaturday);
            this.Controls.Add(this.uxThursday);
            this.Controls.Add(this.uxMonday);
            this.Controls.Add(this.uxSunday);
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxStartContainer);
            this.Controls.Add(this.uxRepeatContainer);
            this.HelpButton = this.uxHelp;
            this.HelpTopic = "Timer Segment Editor";
            this.Name = "TimerSegmentEditor";
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxIntervalValue)).EndInit();
            this.uxRepeatContainer.ResumeLayout(false);
            this.uxRepeatContainer.PerformLayout();
            this.uxStartContainer.ResumeLayout(false);
            this.uxStartContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
