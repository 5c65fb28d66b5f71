using Obnevio.Project;


namespace Obnevio.Project
{
	/// <summary>
	/// Represents a Obnevio Dynamic Drop-down toolbar item.
	/// </summary>
	public class LfDynamicDropDownToolbarItem : LfToolbarItem
	{
        /// <summary>
        /// Held so the toolbar can reach the same dynamic menu whose Command it was built from; the
        /// drop-down is filled from this item at runtime.
        /// </summary>
        private LfDynamicSubMenuItem dynamicItem;

        /// <summary>
        /// Creates an instance of LfDynamicDropDownToolbarItem with the given menu 
        /// containing a list of callbacks for initializing the menu.
        /// </summary>
        /// <param name="menuItem">the menu containing a list of callbacks for initializing the menu.</param>
        public LfDynamicDropDownToolbarItem(LfDynamicSubMenuItem menuItem) : base(menuItem.Command)
        {
            // Marks this toolbar item as a drop-down, which also keeps the status bar from wiring
            // a Click handler to it.
            ItemType = LfToolbarItemType.DropDown;
            dynamicItem = menuItem;
        }

        /// <summary>
        /// Gets the dynamic menu for filling the drop-down menu items at runtime.
        /// </summary>
        public LfDynamicSubMenuItem DynamicItem
        {
            get
            {
                return dynamicItem;
            }
        }
    } // class LfDynamicDropDownToolbarItem
}
