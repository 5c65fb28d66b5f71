using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Obnevio.Metadata.UI
{
  /// <summary>
  /// Helpful when creating a custom lightweight version of a RTL aware <see cref="ContextMenuStrip"/>.
  /// </summary>
  public class RtlContextMenu : ContextMenuStrip
  {
    /// <summary>
    /// Initializes a new instance of RtlContextMenu.
    /// </summary>
    public RtlContextMenu()
    {
      // Both margins start hidden; OnItemAdded copies these settings to the submenus.
      ShowCheckMargin = false;
      ShowImageMargin = false;
    }

    /// <summary>
    /// Initializes a new instance of RtlContextMenu with the parent containner.
    /// </summary>
    /// <param name="container">A <see cref="IContainer"/> containing the RtlContextMenu.</param>
    public RtlContextMenu(IContainer container) : base(container)
    {
      ShowCheckMargin = false;
      ShowImageMargin = false;
    }

    /// <summary>
    /// Helper class that keeps track of the object that uses this context menu.
    /// </summary>
    public object Context
    {
      get
      {
        //If the object has ben collected then we will return NULL.
        if (context != null && context.IsAlive)
          return context.Target;
        return null;
      }
      set
      {
        // Holds the user weakly, so the menu alone does not keep that object alive.
        if (value != null)
        {
          context = new WeakReference(value);
          return;
        }
        context = null;
      }
    }
    WeakReference context;
    /// <summary>
    /// Allows the user to show the context menu.
    /// </summary>
    /// <param name="control">A <see cref="Control"/> whose origin will be used when showing the
    /// context menu.</param>
    public void Show(Control control)
    {
      int x = 0;
      // Anchors the menu below the control, at its right edge when RightToLeft is Yes and at its
      // left edge otherwise.
      x = control.RightToLeft == RightToLeft.Yes ? control.Width : 0;
      Show(control, new Point(x, control.Height));
    }

    /// <summary>
    /// Raises the <see cref="ToolStripDropDown.ItemAdded"/> event.
    /// Allows for showing of check and image margin as <see cref="RtlContextMenu"/> only exposes
    /// the property <see cref="ToolStripDropDown.ShowCheckMargin"/> and <see cref="ToolStripDropDown.ShowImageMargin"/>.
    /// </summary>
    /// <param name="e">An <see cref="ToolStripItemEventArgs"/> that contains the event data. </param>
    protected override void OnItemAdded(ToolStripItemEventArgs e)
    {
      base.OnItemAdded(e);
      if (e.Item is ToolStripMenuItem)
      {
        ToolStripMenuItem item = (ToolStripMenuItem)e.Item;
        // Margins are copied only when the item is added, so drop-down items added later, or
        // margin changes made later, are not passed on.
        if (item.HasDropDownItems)
        {
          ((ToolStripDropDownMenu)item.DropDown).ShowCheckMargin = ShowCheckMargin;
          ((ToolStripDropDownMenu)item.DropDown).ShowImageMargin = ShowImageMargin;
        }
      }
    }
  }
}
