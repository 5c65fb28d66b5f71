using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The window calls of the library's own dialogs: holding back the painting of a control while
    /// many of its rows change, through the shared control helpers.
    /// </summary>
    internal static class WinAPI
    {
        /// <summary>Stops the control from painting until ResumeDrawing.</summary>
        internal static void SuspendDrawing(Control control)
        {
            control.SuspendDrawing();
        }

        /// <summary>Lets the control paint again and repaints it.</summary>
        internal static void ResumeDrawing(Control control)
        {
            control.ResumeDrawing();
        }
    }
}
