namespace Obnevio.Utility
{
    /// <summary>
    /// The service type under which a host registers the designer of its edit-panel controls; each control
    /// asks for it and casts it to its own IDesigner interface.
    /// </summary>
    public interface IEditPanelControlDesigner
    {
    }
}
