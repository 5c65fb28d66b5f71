namespace Obnevio.QuickFields
{
    /// <summary>
    /// This is a list of all of the Standard Tool Windows included in the Base Project.
    /// </summary>
    public class ToolWindows
    {
    }
}
