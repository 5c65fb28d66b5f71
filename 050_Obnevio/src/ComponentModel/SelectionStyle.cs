namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Defines the styles for display of the '.' in the time.
    /// </summary>
    public enum SelectionStyle
    {
        /// <summary>
        /// '.' Selection based on last 
        /// selected item that remains in the selection and can be toggled.
        /// </summary>
        Selected = 0,
        /// <summary>
        /// '.' and A/P always cause a seleciton.
        /// </summary>
        Always = 1,
        /// <summary>
        /// '.' and A/P are always deselected.
        /// </summary>
        Never = 2
    }
}
