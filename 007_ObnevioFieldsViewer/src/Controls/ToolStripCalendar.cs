/*
 * Hosts a MonthCalendar as a tool strip item so that a single date can be picked from a menu.
 * Picking a date records it and closes the owning context menu. DateSelected stays null until
 * then, and ResetDateSelected clears it again.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    internal class ToolStripCalendar : ToolStripControlHost
    {
        #region Fields (1) 

        private DateTime? dateSelected;

        #endregion Fields 

        #region Constructors (1) 

        public ToolStripCalendar()
            : base(new MonthCalendar())
        {
            // Only one day can be selected, so e.Start in the handler is the picked date.
            this.Calendar.MaxSelectionCount = 1;
            this.Calendar.DateSelected += new DateRangeEventHandler(this.Calendar_DateSelected);
        }

        #endregion Constructors 

        #region Properties (2) 

        public MonthCalendar Calendar
        {
            get { return (MonthCalendar)this.Control; }
        }

        public DateTime? DateSelected
        {
            get { return this.dateSelected; }
        }

        #endregion Properties 

        #region Methods (2) 

        // Public Methods (1) 

        public void ResetDateSelected()
        {
            this.dateSelected = null;
        }

        // Private Methods (1) 

        private void Calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            // Owner is cast to ContextMenuStrip, so this item must be placed in one.
            this.dateSelected = e.Start;
            ((ContextMenuStrip)this.Owner).Close(ToolStripDropDownCloseReason.ItemClicked);
        }

        #endregion Methods 
    }
}
