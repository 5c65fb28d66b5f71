namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The theme of the metadata dialog: the colours of its edit panels and of its tab strip.
    /// </summary>
    public interface IMetadataTheme : IEditPanelTheme, IEditPanelTabTheme
    {
    }
}
