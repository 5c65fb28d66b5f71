namespace Obnevio.Project
{
    /// <summary>
    /// Toolbar item that shows a text label, optionally linked to another toolbar item.
    /// </summary>
    public class LfToolbarLabel : LfToolbarItem
    {
        #region Methods

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarLabel"/> class.
        /// </summary>
        public LfToolbarLabel()
        {
            // The base constructor has already created a placeholder command, so Text set on a
            // label goes to that command.
            ItemType = LfToolbarItemType.Label;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarLabel"/> class.
        /// </summary>
        /// <param name="text">Text to show on the label.</param>
        public LfToolbarLabel(string text) : this() 
        {
            Text = text;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="LfToolbarLabel"/> class.
        /// </summary>
        /// <param name="text">Text to show on the label.</param>
        /// <param name="linkedItem">Item linked to this label.</param>
        public LfToolbarLabel(string text, LfToolbarItem linkedItem) : this(text)
        {
            // Stored weakly; the label does not keep the linked item alive.
            LinkedItem = linkedItem;
        }
        #endregion
        #endregion
    }
}
