using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Project.WinForms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>A context menu generated from an <see cref="LfMenu"/>, remembering the item it was opened for.</summary>
    public class LfContextMenuStrip : ContextMenuStrip
    {
        public LfMenu Menu { get; set; }

        public object ContextItem { get; set; }
    }
}

namespace Obnevio.Project
{
    using Obnevio.BatchProcessor.UI;

    /// <summary>Builds context menus from menu definitions; <see cref="Context"/> is the item the commands act on.</summary>
    public static class LfContextMenu
    {
        public static object Context { get; set; }

        public static LfContextMenuStrip GenerateContextMenuStrip(LfMenu menu, object context)
        {
            Context = context;
            LfContextMenuStrip strip = new LfContextMenuStrip();
            strip.Menu = menu;
            strip.ContextItem = context;
            ToolStripMenuItem root = new WinFormsMenuGenerator().GenerateMenuItem(menu) as ToolStripMenuItem;
            if (root != null)
            {
                ToolStripItem[] items = new ToolStripItem[root.DropDownItems.Count];
                root.DropDownItems.CopyTo(items, 0);
                strip.Items.AddRange(items);
            }
            strip.Opening += (sender, e) => Context = ((LfContextMenuStrip)sender).ContextItem;
            return strip;
        }
    }
}
