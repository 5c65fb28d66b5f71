using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A status strip painted double buffered, so the frequent updates of its labels and
    /// progress bar do not flicker.
    /// </summary>
    public class FlickerFreeStatusStrip : StatusStrip
    {
        public FlickerFreeStatusStrip()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}
