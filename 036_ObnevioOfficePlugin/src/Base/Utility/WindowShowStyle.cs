// How SystemMethod.ShowWindowAsync shows a window: the Win32 SW_* values.
namespace Obnevio.OfficePlugin.Base.Utility
{
    public enum WindowShowStyle
    {
        Hide = 0,
        ShowNormal = 1,
        ShowMinimized = 2,
        ShowMaximized = 3,
        ShowNoActivate = 4,
        Show = 5,
        Minimize = 6,
        Restore = 9
    }
}
