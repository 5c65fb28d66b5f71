namespace Obnevio.UI
{
    /// <summary>
    /// Marks a control that lays out its own children for right-to-left reading; RtlConverter
    /// leaves its children to it.
    /// </summary>
    public interface ICustomRtl
    {
    }
}
