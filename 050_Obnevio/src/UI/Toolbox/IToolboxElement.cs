/*
 * Contract for a toolbox element: its position, size, parent and index, moves guarded by CanMoveUp
 * and CanMoveDown, and an editing flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI.Toolbox
{
    public interface IToolboxElement
    {
        void Refresh();
        void MoveUp();
        void MoveDown();

        bool CanMoveUp();
        bool CanMoveDown();

        Point Location { get;}
        Size Size { get;}

        Control Parent { get;}

        int Index { get;}

        event EventHandler EditingChanged;
        bool Editing { get;}
    }
}
