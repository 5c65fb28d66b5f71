namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Defines the possible positions for a toolbar panel.
    /// </summary>
    public enum LfToolbarPosition
    {
        /// <summary>
        /// The top of the page.
        /// </summary>
        Top = 0,
        /// <summary>
        /// The left of the page.
        /// </summary>
        Left = 1,
        /// <summary>
        /// The right of the page.
        /// </summary>
        Right = 2,
        /// <summary>
        /// The bottom of the page.
        /// </summary>
        Bottom = 3,
    }
}
