/*
 * Hosts a MonthCalendar as a tool strip item with single-day selection. Picking a day stores it
 * and closes the owning menu. A caller reads DateSelected after the menu closes and clears it with
 * ResetDateSelected before the next use.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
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
            get
            {
                return (MonthCalendar)this.Control;
            }
        }

        public DateTime? DateSelected
        {
            get
            {
                return this.dateSelected;
            }
        }

        public void ResetDateSelected()
        {
            this.dateSelected = null;
        }

        private void Calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            // Only the start of the range is kept, since the selection is limited to one day. The
            // Owner cast requires the item to sit in a ContextMenuStrip.
            this.dateSelected = e.Start;
            ((ContextMenuStrip)this.Owner).Close(ToolStripDropDownCloseReason.ItemClicked);
        }
    }
}
