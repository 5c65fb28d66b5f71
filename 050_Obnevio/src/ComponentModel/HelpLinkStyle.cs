namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Enumeration for help link styles
    /// </summary>
    public enum HelpLinkStyle
    {
        /// <summary>
        /// Standard tool tip
        /// </summary>
        ToolTip,

        /// <summary>
        /// Video link
        /// </summary>
        Video,

        /// <summary>
        /// Link to a help file
        /// </summary>
        HelpFile,

        /// <summary>
        /// Link to a help website
        /// </summary>
        Website,

        /// <summary>
        /// Custom link type
        /// </summary>
        Custom,

        /// <summary>
        /// Second names that other callers use: an icon or information mark shows its text as a
        /// tool tip; the default style opens the help file.
        /// </summary>
        Icon = ToolTip,
        Information = ToolTip,
        Default = HelpFile
    }
}
