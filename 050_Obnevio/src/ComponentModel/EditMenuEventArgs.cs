/*
 * Event arguments that carry an EditMenuEvent value along with a Handled flag. The update variant
 * adds CanPerformEvent.
 */
using System;

namespace Obnevio.ComponentModel
{
    public class EditMenuEventArgs : EventArgs<EditMenuEvent>
    {
        #region Constructor

        public EditMenuEventArgs(EditMenuEvent evnt) : base(evnt) { }
        
        #endregion Constructor

        #region Member

        private bool handled;

        #endregion Member

        #region Properties

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        #endregion Properties
    }

    public class EditMenuUpdateEventArgs : EditMenuEventArgs
    {
        #region Constructor

        public EditMenuUpdateEventArgs(EditMenuEvent evnt) : base(evnt) { }

        #endregion Constructor
       
        #region Members

        bool canPerformEvent;

        #endregion Members

        #region Properties

        public bool CanPerformEvent
        {
            get { return canPerformEvent; }
            // Any assignment, true or false, also sets Handled to true, so answering the query
            // marks the event handled.
            set { canPerformEvent = value; Handled = true; }
        }         

        #endregion Properties
    }

}
