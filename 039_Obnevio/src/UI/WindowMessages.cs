namespace Obnevio.UI
{
    /// <summary>
    /// Windows messages the controls send to themselves.
    /// </summary>
    public enum WindowMessages
    {
        WM_SETREDRAW = 0x000B
    }
}
