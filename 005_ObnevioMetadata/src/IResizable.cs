namespace Obnevio.Metadata
{
    /// <summary>
    /// Marks a control whose size the edit panel container may change (see IResizableWidth and
    /// IResizableHeight).
    /// </summary>
    public interface IResizable
    {
    }
}
