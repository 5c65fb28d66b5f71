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
        Never = 2,
        /// <summary>Second names that other callers use: the title follows the selection.</summary>
        Follow = Selected,
        SelectEntireRow = Selected,
        TitleAndContent = Selected,
        /// <summary>Second names: the title always looks selected.</summary>
        NoTitleBorder = Always,
        /// <summary>Second names: the title never looks selected.</summary>
        Unselected = Never,
        Display = Never
    }
}
