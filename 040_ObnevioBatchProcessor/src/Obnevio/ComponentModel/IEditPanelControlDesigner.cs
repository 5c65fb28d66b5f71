namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Marks a designer that serves the edit controls of an edit panel; the controls' own designer interfaces
    /// derive from it, and designers register themselves under it as a service.
    /// </summary>
    public interface IEditPanelControlDesigner
    {
    }
}
