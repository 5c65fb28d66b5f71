using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>Tells that a collapsible item has collapsed.</summary>
    public class CollapsedEventArgs : EventArgs
    {
    }

    /// <summary>Tells that a collapsible item is about to collapse; Cancel keeps it open.</summary>
    public class CollapsingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>Tells that a collapsible item has expanded.</summary>
    public class ExpandedEventArgs : EventArgs
    {
    }

    /// <summary>Tells that a collapsible item is about to expand; Cancel keeps it closed.</summary>
    public class ExpandingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>
    /// A key pressed in a window before the command manager runs its command.
    /// </summary>
    public class PreProcessCommandArgs : EventArgs
    {
    }

    /// <summary>
    /// Shows a message box in silent mode instead of the real one and returns its answer.
    /// </summary>
    public delegate DialogResult ShowMessageBoxCallback(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
}
