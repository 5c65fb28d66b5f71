/*
 * Edits a daily schedule's repeat rule as one integer: 1 for every day, -1 for weekdays only, or
 * an N-day interval taken from the spin box. DayInterval maps between that integer and the three
 * radio buttons, and both the help button and F1 pass the same help topic to DordaRio.ShowHelp.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    public partial class ConfigureDailyScheduleDialog : Form
    {
        /// <summary>
        /// Sentinel returned for the weekdays choice; it is negative so it cannot match a real
        /// interval, which the spin box limits to 1–999.
        /// </summary>
        public const int Weekdays = -1;
        public const int EveryDay = 1;

        public ConfigureDailyScheduleDialog()
        {
            InitializeComponent();
        }

        public Int32 DayInterval
        {
            get
            {
                if (uxEveryDay.Checked)
                    return EveryDay;

                if (uxWeekdays.Checked)
                    return Weekdays;

                // Reached whenever neither of the first two radios is checked, including when no
                // radio is checked at all; the cast truncates the decimal.
                return (Int32)uxDayInterval.Value;
            }
            set
            {
                // A value of 1 always selects the every-day radio, so an interval of 1 reads back
                // the same as every day.
                if (value == EveryDay)
                    uxEveryDay.Checked = true;
				else if (value == Weekdays)
					uxWeekdays.Checked = true;
				else
				{
					uxEveryNDays.Checked = true;
					// NumericUpDown throws ArgumentOutOfRangeException outside 1–999, so 0 or 1000
					// fails here after the N-days radio has already been switched on.
					uxDayInterval.Value = value;
				}
				
			}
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

        private void HandleEveryNDaysCheckChanged(object sender, EventArgs e)
        {
            // Keeps the spin box and its label usable only while the N-days option is chosen.
            uxDayInterval.Enabled = uxEveryNDays.Checked;
            lblDays.Enabled = uxEveryNDays.Checked;
        }
        
		private void HandleHelpClicked(object sender, System.EventArgs e)
        {
            ShowHelp();
        }
    }
}
