using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Interface for Obnevio main library to interact with DWManagement properly.
    /// </summary>
    public interface IContextMenuHandler //published interface
    {
        /// <summary>
        /// Handle MenuOpening event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">CancelEventArgs.</param>
        void HandleMenuOpening(object sender, CancelEventArgs e); //published method

        /// <summary>
        /// Handle MenuItemClicked event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">ToolStripItemClickedEventArgs.</param>
        void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e); //published method
    } //interface IContextMenuHandler
} //namespace Obnevio.Metadata
