/*
 * Contract for a control that takes a keystroke and returns a bool.
 */
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    internal interface ICommandControl
    {
        bool ProcessCommandKey(Keys keydata);
    }
}
