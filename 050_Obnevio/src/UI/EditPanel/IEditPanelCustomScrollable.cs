using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// Represents an edit panel that handles its own scrolling.  A LtTab scrolls an EditPanel by testing to see
    /// if the control that the user clicked on implments IEditPanelCustomScrollable, and then either calling
    /// DoScroll if the method is defined or DefaultDoScroll if the method is not.  The default do scroll method
    /// performs a very simple scroll, checking to see if there is something above or below the current client bounds,
    /// and then scrolling the control by the scroll line size.
    /// </summary>
    public interface IEditPanelCustomScrollable
    {
        /// <summary>
        /// Controls how the current panel is scrolled.
        /// </summary>
        /// <returns>Returns whether successful.</returns>
        /// <param name="childControl">The child control that the user interacted with.  If childControl is equal to the EditPanel that
        /// this method is called on, the user performed some sort of non scroll wheel interaction (such as clicking on a collapsed button).
        /// If childControl is not equal to the EditPanel (is the user scrolled using a scroll wheel), childControl is when the mouse was positioned
        /// when the scroll occurred.
        /// </param>
        bool DoScroll(Control childControl);

        /// <summary>
        /// Gets the scroll bounds in screen coordinates for the subcontrol.  Scrollbars appear and disappear from
        /// this area, and the control is automatically invalidated when this area changes.
        /// </summary>
        /// <param name="childControl">The control that is being scrolled.</param>
        /// <returns>The coordinates of the scroll usable area, in screen coordinates, relative to the control who's subcontrol bounds are being tested.</returns>
        Rectangle GetScrollBounds(Control childControl);
    }
}
