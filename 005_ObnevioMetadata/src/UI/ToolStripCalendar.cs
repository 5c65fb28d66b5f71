namespace Obnevio.Metadata.UI
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A month calendar hosted in a drop-down menu; picking a day closes the menu.
    /// </summary>
    public class ToolStripCalendar : ToolStripControlHost
    {
        private DateTime? dateSelected;

        public ToolStripCalendar()
            : base(new MonthCalendar())
        {
            this.Calendar.MaxSelectionCount = 1;
            this.Calendar.DateSelected += new DateRangeEventHandler(Calendar_DateSelected);
        }

        public MonthCalendar Calendar
        {
            get { return (MonthCalendar)this.Control; }
        }

        /// <summary>
        /// Gets the day picked since the last reset, or null.
        /// </summary>
        public DateTime? DateSelected
        {
            get { return this.dateSelected; }
        }

        /// <summary>
        /// Clears the picked day and shows the date of the text, or today when the text is no
        /// date.
        /// </summary>
        public void ResetDateSelected(string text)
        {
            this.dateSelected = null;
            DateTime date;
            if (!DateTime.TryParse(text, out date) || date < this.Calendar.MinDate || date > this.Calendar.MaxDate)
                date = DateTime.Today;
            this.Calendar.SetDate(date);
        }

        private void Calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            this.dateSelected = e.Start;
            ToolStripDropDown owner = this.Owner as ToolStripDropDown;
            if (owner != null)
                owner.Close(ToolStripDropDownCloseReason.ItemClicked);
        }
    }
}
