using Obnevio.Project;

using System.ComponentModel;

namespace Obnevio.Project
{
	/// <summary>
	/// Represents a Obnevio menu item that has a sub menu and creates sub menu items on demand.
	/// </summary>
	public class LfDynamicSubMenuItem : LfMenuItem
	{
        /// <summary>
        /// Projects should use this event to perform dynamic menu creation.
        /// </summary>
        public event CancelEventHandler MenuOpening;

        /// <summary>
        /// Create an instance of LfDynamicSubMenuItem.
        /// </summary>
        public LfDynamicSubMenuItem()
            : base()
        {
            // Only this constructor sets the dynamic sub-menu item type; the handler-taking
            // constructor leaves ItemType as the base class sets it.
            ItemType = LfMenuItemType.DynamicSubMenu;
        }

        /// <summary>
        /// Create an instance of LfDynamicSubMenuItem with a callback delegate.
        /// </summary>
        /// <param name="menuOpeningHandler">the callback delegate</param>
        public LfDynamicSubMenuItem(CancelEventHandler menuOpeningHandler) : base()
        {
            // The handler is added, not assigned, so more subscribers can still be attached later
            // through MenuOpening.
            this.MenuOpening += menuOpeningHandler;
        }

        /// <summary>
        /// Fires the MenuOpening event.
        /// </summary>
        /// <returns>True if the subitems should be displayed. False if the operation should be cancelled.</returns>
        public bool NotifyMenuOpening()
        {
            // A fresh args object starts with Cancel false, so with no subscribers the sub-items
            // are shown.
            CancelEventArgs args = new CancelEventArgs();
            OnMenuOpening(args);
            // Any handler setting Cancel to true stops the sub-menu from opening; the result is
            // inverted to mean "show".
            return !args.Cancel;
        }

		/// <summary>
		/// Passes the MenuOpening event to registered event handlers.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnMenuOpening( CancelEventArgs args )
		{
			// With no subscribers the event is null, so it is checked before raising.
			if( MenuOpening != null )
				MenuOpening( this, args );
		}
    } // class LfDynamicSubMenuItem
}
