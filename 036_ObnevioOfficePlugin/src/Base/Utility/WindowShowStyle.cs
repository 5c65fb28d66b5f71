// How SystemMethod.ShowWindowAsync shows a window: the Win32 SW_* values.
namespace Obnevio.OfficePlugin.Base.Utility
{
    public enum WindowShowStyle
    {
        ShowMaximized = 3
    }
}
