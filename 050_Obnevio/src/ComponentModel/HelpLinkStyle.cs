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
        Custom
    }
}
