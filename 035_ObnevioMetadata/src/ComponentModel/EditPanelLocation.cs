namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents possible locations of an edit panel.
    /// </summary>
    public enum EditPanelLocation
    {
        /// <summary>
        /// The header.
        /// </summary>
        Header,
        /// <summary>
        /// The footer.
        /// </summary>
        Footer,
        /// <summary>
        /// The properties.
        /// </summary>
        Properties
    }
}
