namespace Obnevio.ComponentModel
{
    /// <summary>
    /// A control whose width and height may change and that tells of each change.
    /// </summary>
    public interface IResizable : IResizableWidth, IResizableHeight
    {
    }
}
