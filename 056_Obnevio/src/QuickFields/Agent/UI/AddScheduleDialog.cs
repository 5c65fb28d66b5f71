using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.QuickFields.Agent.Nodes;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Adds a schedule (name, session reference, when it runs) or shows and edits an existing one.
    /// </summary>
    internal class AddScheduleDialog : Form
    {
        readonly TextBox uxName = new TextBox();
        readonly ComboBox uxSession = new ComboBox();
        readonly ComboBox uxFrequency = new ComboBox();
        readonly DateTimePicker uxStart = new DateTimePicker();
        readonly NumericUpDown uxInterval = new NumericUpDown();
        readonly CheckBox uxEnabled = new CheckBox();
        readonly Schedule original;

        /// <summary>
        /// This order must match the items "Once", "Daily", "Weekly" in Build: a selected index
        /// into one is used as an index into the other.
        /// </summary>
        static readonly TriggerType[] frequencies = { TriggerType.RunOnce, TriggerType.RunDaily, TriggerType.RunWeekly };

        /// <summary>
        /// A new schedule, on one of the agent's session references.
        /// </summary>
        public AddScheduleDialog(BaseNode node, IAgentClient client)
        {
            this.Build();
            foreach (SessionReference reference in ServiceHelper.GetItems<SessionReference>(client, ItemTransferCategory.SessionReference, null))
            {
                this.uxSession.Items.Add(reference.name);
            }
            // Setting SelectedIndex to 0 on an empty list throws, so with no session references
            // nothing is selected and SessionReferenceName is null.
            if (this.uxSession.Items.Count > 0)
            {
                this.uxSession.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// An existing schedule: its name stays.
        /// </summary>
        public AddScheduleDialog(BaseNode node, Schedule schedule, SessionReference session)
        {
            this.Build();
            this.original = schedule;
            this.uxName.Text = schedule.name;
            this.uxName.ReadOnly = true;
            // Only the schedule's own session is listed, so its session cannot be changed here.
            this.uxSession.Items.Add(schedule.sessionReferenceName);
            this.uxSession.SelectedIndex = 0;
            StartableTrigger trigger = schedule.trigger as StartableTrigger;
            if (trigger != null)
            {
                // IndexOf gives -1 for a trigger type not in frequencies, and Math.Max turns that
                // into 0, so it shows as Once.
                this.uxFrequency.SelectedIndex = Math.Max(0, Array.IndexOf(frequencies, trigger.type));
                // Start parts of -1 are unset: the picker then keeps its default, and a minute of
                // -1 is taken as 0 (startHour 9, startMinute -1 gives 09:00).
                if (trigger.beginYear > 0 && trigger.startHour >= 0)
                {
                    this.uxStart.Value = new DateTime(trigger.beginYear, trigger.beginMonth, trigger.beginDay, trigger.startHour, Math.Max(0, trigger.startMinute), 0);
                }
                DailyTrigger daily = trigger as DailyTrigger;
                if (daily != null && daily.daysInterval > 0)
                {
                    this.uxInterval.Value = daily.daysInterval;
                }
                this.uxEnabled.Checked = !trigger.disabled;
            }
        }

        void Build()
        {
            this.Text = Resources.ScheduleNode_Add;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(360, 210);
            string[] labels = { "Name", "Session", "Runs", "Start", "Every (days)" };
            Control[] fields = { this.uxName, this.uxSession, this.uxFrequency, this.uxStart, this.uxInterval };
            for (int i = 0; i < labels.Length; i++)
            {
                Label label = new Label { Text = labels[i] };
                // Rows are 28 pixels apart, and each label sits 3 pixels below its field to line
                // up with the field's text: row 2 puts the label at 71 and the field at 68.
                label.SetBounds(12, 15 + i * 28, 90, 20);
                fields[i].SetBounds(108, 12 + i * 28, 240, 21);
                this.Controls.Add(label);
                this.Controls.Add(fields[i]);
            }
            this.uxSession.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxFrequency.Items.AddRange(new object[] { "Once", "Daily", "Weekly" });
            this.uxFrequency.SelectedIndex = 1;
            this.uxStart.Format = DateTimePickerFormat.Custom;
            this.uxStart.CustomFormat = "yyyy-MM-dd HH:mm";
            this.uxInterval.Minimum = 1;
            this.uxInterval.Maximum = 365;
            this.uxEnabled.Text = "Enabled";
            this.uxEnabled.Checked = true;
            this.uxEnabled.SetBounds(108, 152, 240, 20);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(192, 178, 75, 23);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(273, 178, 75, 23);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Controls.AddRange(new Control[] { this.uxEnabled, ok, cancel });
        }

        public string ScheduleName
        {
            get { return this.uxName.Text; }
            set { this.uxName.Text = value; }
        }

        public string SessionReferenceName
        {
            get { return this.uxSession.SelectedItem as string; }
            // A DropDownList can select only a listed item, so the value is added first. Each set
            // adds one more entry.
            set { this.uxSession.Items.Add(value); this.uxSession.SelectedItem = value; }
        }

        public DateTime Start
        {
            get { return this.uxStart.Value; }
            set { this.uxStart.Value = value; }
        }

        /// <summary>
        /// The schedule as entered: a run-once, daily or weekly (on the start's week day) trigger at the start time.
        /// Unset end and repetition parts are -1, as the agent's triggers keep them.
        /// </summary>
        public Schedule CreateSchedule()
        {
            // With no selection, index -1 is taken as 0 and gives RunOnce.
            TriggerType type = frequencies[Math.Max(0, this.uxFrequency.SelectedIndex)];
            StartableTrigger trigger;
            if (type == TriggerType.RunDaily)
            {
                trigger = new DailyTrigger { daysInterval = (int)this.uxInterval.Value };
            }
            else if (type == TriggerType.RunWeekly)
            {
                // One bit per week day, shifted by DayOfWeek (Sunday 0 to Saturday 6): a Wednesday
                // start (3) gives 8.
                trigger = new WeeklyTrigger { daysOfWeek = (DaysOfTheWeek)(1 << (int)this.Start.DayOfWeek), weeklyInterval = 1 };
            }
            else
            {
                trigger = new RunOnceTrigger();
            }
            trigger.type = type;
            trigger.beginYear = this.Start.Year;
            trigger.beginMonth = this.Start.Month;
            trigger.beginDay = this.Start.Day;
            trigger.startHour = this.Start.Hour;
            trigger.startMinute = this.Start.Minute;
            trigger.endYear = trigger.endMonth = trigger.endDay = trigger.endHour = trigger.endMinute = -1;
            trigger.duration = trigger.interval = -1;
            trigger.killProcessAtEnd = true;
            trigger.disabled = !this.uxEnabled.Checked;

            Schedule schedule = new Schedule();
            schedule.name = this.uxName.Text;
            schedule.sessionReferenceName = this.SessionReferenceName;
            schedule.trigger = trigger;
            // When editing, the options, priority and task flag the dialog doesn't show are kept
            // from the original. A new schedule leaves them at their defaults.
            if (this.original != null)
            {
                schedule.options = this.original.options;
                schedule.schedulePriority = this.original.schedulePriority;
                schedule.isTask = this.original.isTask;
            }
            return schedule;
        }

        /// <summary>
        /// Only the name, the session and the trigger's type, start date and time and disabled flag
        /// are compared. Two schedules that differ only in day interval, week days, end parts or
        /// options count as equal.
        /// </summary>
        public bool AreSchedulesEqual(Schedule a, Schedule b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            StartableTrigger x = a.trigger as StartableTrigger;
            StartableTrigger y = b.trigger as StartableTrigger;
            // When either trigger is not a StartableTrigger, the two are equal only when neither
            // is one.
            bool sameTrigger = x == null || y == null
                ? x == y
                : x.type == y.type && x.beginYear == y.beginYear && x.beginMonth == y.beginMonth && x.beginDay == y.beginDay
                  && x.startHour == y.startHour && x.startMinute == y.startMinute && x.disabled == y.disabled;
            return a.name == b.name && a.sessionReferenceName == b.sessionReferenceName && sameTrigger;
        }
    }
}
