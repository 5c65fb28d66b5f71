namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Defines a COM visible managed callback functions for new ribbon.
    /// </summary>
    public interface ISellaDexRibbon
    {
        /// <summary>
        /// Each callback receives the ribbon control object from the host and returns the matching
        /// property, mirroring the members of ILfRibbonOperation.
        /// </summary>
        string GetContent(object ribbon);
        string GetDescription(object ribbon);
        bool GetEnabled(object ribbon);
        object GetImage(object ribbon);
        string GetLabel(object ribbon);
        string GetSupertip(object ribbon);
        bool GetVisible(object ribbon);
        void Action(object ribbon);
    }
}
