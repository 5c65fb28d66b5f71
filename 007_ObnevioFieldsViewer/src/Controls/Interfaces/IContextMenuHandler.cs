/*
 * Contract with two handler methods whose signatures fit a context menu's cancellable Opening
 * event and its ItemClicked event.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    internal interface IContextMenuHandler
    {
        void HandleMenuOpening(object sender, CancelEventArgs e);

        void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e);
    }
}
