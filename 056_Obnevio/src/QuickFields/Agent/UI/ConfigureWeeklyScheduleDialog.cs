/*
 * Edits a weekly schedule as a set of days, held as DaysOfTheWeek flags, plus a repeat interval in
 * weeks. The constructor tags each day checkbox with its flag and adds it to checkboxes, which
 * SelectedDays walks both to combine the checked flags and to tick boxes from a given value. Every
 * checkbox change enables OK only while at least one day is selected, except while the setter is
 * running, which the loading field marks.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class ConfigureWeeklyScheduleDialog : Form
    {
        /// <summary>
        /// True only while the SelectedDays setter is updating checkboxes, so HandleDayChecked
        /// skips recomputing OK for each intermediate box.
        /// </summary>
        bool loading = false;

        public ConfigureWeeklyScheduleDialog()
        {
            InitializeComponent();

            // SelectedDays casts each Tag back to DaysOfTheWeek, so every checkbox in the list
            // needs its flag set here.
            uxMonday.Tag = DaysOfTheWeek.Monday;
            uxTuesday.Tag = DaysOfTheWeek.Tuesday;
            uxWednesday.Tag = DaysOfTheWeek.Wednesday;
            uxThursday.Tag = DaysOfTheWeek.Thursday;
            uxFriday.Tag = DaysOfTheWeek.Friday;
            uxSaturday.Tag = DaysOfTheWeek.Saturday;
            uxSunday.Tag = DaysOfTheWeek.Sunday;

			checkboxes.Add(uxMonday);
			checkboxes.Add(uxTuesday);
			checkboxes.Add(uxWednesday);
			checkboxes.Add(uxThursday);
			checkboxes.Add(uxFriday);
			checkboxes.Add(uxSaturday);
			checkboxes.Add(uxSunday);
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this list already exists when the
		/// constructor adds to it.
		/// </summary>
		private List<CheckBox> checkboxes = new List<CheckBox>();

        public DaysOfTheWeek SelectedDays
        {
            get
            {
                DaysOfTheWeek value = DaysOfTheWeek.None;

                foreach (CheckBox cb in checkboxes)
                {
                    if (cb.Checked)
                    {
                        // For example, Monday and Friday checked gives Monday | Friday; with
                        // nothing checked the result stays None.
                        value |= (DaysOfTheWeek)cb.Tag;
                    }
                }
                return value;
            }

            set 
            {
                loading = true;

                foreach (CheckBox checkbox in checkboxes)
                {
                    DaysOfTheWeek day = (DaysOfTheWeek)checkbox.Tag;
                    // A box is ticked only when all bits of its flag are in value; Monday | Friday
                    // ticks those two boxes and clears the other five.
                    checkbox.Checked = ((value & day) == day);
                }

                // OK is set once after all boxes change, because HandleDayChecked ignores their
                // events while loading is true.
                uxOK.Enabled = (value != DaysOfTheWeek.None);
                
                loading = false;
            }
        }

        public Int32 WeekInterval
        {
            get { return (Int32)uxWeekInterval.Value; }
            // The spin box allows 1–999, so values outside that range throw
            // ArgumentOutOfRangeException.
            set { uxWeekInterval.Value = value; }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            ShowHelp();
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }
        
        private void ShowHelp()
        {
            DordaRio.ShowHelp(this, HelpNavigator.Topic, "Adding a Schedule.htm");
        }

        private void HandleDayChecked(object sender, EventArgs e)
        {
            // SelectedDays is recomputed from all seven boxes on each change.
            if (!loading)
                uxOK.Enabled = (SelectedDays != DaysOfTheWeek.None);
        }
        
		private void HandleOkClicked(object sender, System.EventArgs e)
		{

		}

		private void HandleCancelClicked(object sender, System.EventArgs e)
		{

		}

		private void HandleHelpClicked(object sender, System.EventArgs e)
        {
            ShowHelp();
        }
    }
}
