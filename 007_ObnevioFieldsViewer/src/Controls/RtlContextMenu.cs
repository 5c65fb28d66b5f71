/*
 * Shows a context menu with no check or image margins that can open under a control on the side
 * its reading direction starts from. It also keeps a weak reference to an object set as its
 * context. Sub-menus copy the margin settings, and the parameterless constructor installs the
 * rounded renderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    internal class RtlContextMenu : ContextMenuStrip
    {
        public RtlContextMenu()
        {
            this.ShowCheckMargin = false;
            this.ShowImageMargin = false;
            this.Renderer = new RtlContextMenuRenderer();
        }
        public RtlContextMenu(System.ComponentModel.IContainer container) : base(container)
        {
            this.ShowCheckMargin = false;
            this.ShowImageMargin = false;
        }
        /// <summary>
        /// A weak reference lets the menu point at a target without keeping it alive; the getter
        /// yields null once the target is collected or when none was set.
        /// </summary>
        private System.WeakReference context;
        public object Context
        {
            get { return context != null && context.IsAlive ? context.Target : null; }
            set
            {
                if (value != null)
                    context = new System.WeakReference(value);
                else
                    context = null;
            }
        }
        public void Show(Control control)
        {
            // Anchors at the bottom-right corner in right-to-left and at the bottom-left
            // otherwise; an 80 by 24 control opens the menu at (80, 24) or at (0, 24).
            int x = control.RightToLeft == RightToLeft.Yes ? control.Width : 0;
            base.Show(control, new Point(x, control.Height));
        }
        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);
            if (e.Item is ToolStripMenuItem)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)e.Item;
                // Only sub-menus that already hold items when their parent item is added get the
                // margin settings copied.
                if (item.HasDropDownItems)
                {
                    ((ToolStripDropDownMenu)item.DropDown).ShowCheckMargin = this.ShowCheckMargin;
                    ((ToolStripDropDownMenu)item.DropDown).ShowImageMargin = this.ShowImageMargin;
                }
            }
        }
    }
}
