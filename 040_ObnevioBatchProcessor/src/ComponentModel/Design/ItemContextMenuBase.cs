using System;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.BatchProcessor.UI;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Abstract class that tracks its active context menu instance for designers.
    /// </summary>
    public abstract class ItemContextMenuBase : IDisposable
    {
        private bool autoDisposeOnClose = true;
        protected abstract LfContextMenuStrip GenerateContextMenu();

        public ItemContextMenuBase(object contextItem)
        {
            this.contextItem = contextItem;
        }

        public bool AutoDisposeOnClose
        {
            get { return autoDisposeOnClose; }
            set { autoDisposeOnClose = value; }
        }

        protected Object ContextItem
        {
            get { return contextItem; }
            set { contextItem = value; }
        }

        public void Dispose()
        {
            // Dispose only clears the menu items; the next Show generates the menu again.
            if (generatedContextMenu != null)
            {
                generatedContextMenu.Items.Clear();
            }
        }

        /// <summary>
        /// Shows the menu at the point given, opening in the default direction.
        /// </summary>
        public void Show(int x, int y, Control control)
        {
            Show(x, y, control, ToolStripDropDownDirection.Default);
        }

        public void Show(int x, int y, Control control, ToolStripDropDownDirection direction)
        {
            // The menu is generated once and reused on later Shows until its items are cleared.
            if (generatedContextMenu == null || generatedContextMenu.Items.Count == 0)
            {
                generatedContextMenu = GenerateContextMenu();
            }

            OnBeforeShowContextMenu();
            // The Closed handler is attached on every Show and detached only when this instance is
            // still the active menu, so a superseded instance can keep its handler.
            generatedContextMenu.Closed += HandleGeneratedContextMenuClosed;
            // Only one instance is tracked as the active menu, in a static field shared by all
            // instances.
            activeItemContextMenu = this;
            generatedContextMenu.Show(control, new System.Drawing.Point(x, y), direction);
        }


        protected virtual void HandleGeneratedContextMenuClosed(Object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Errors in close handling are swallowed because, as noted below, an exception here
            // might make the host exit.
            try
            {
                if (activeItemContextMenu == this)
                {
                    activeItemContextMenu.generatedContextMenu.Closed -= HandleGeneratedContextMenuClosed;
                    activeItemContextMenu = null;
                }
                OnAfterShowContextMenu();
                if(autoDisposeOnClose)
                {
                    Dispose();
                }
            }
            catch (Exception)
            {
                // If there is an unhandled exception and AttachToParent is false,
                // the host (e.g. Mobility Client) might exit. Therefore, we ignore the error here.
            }
        }

        protected virtual void OnBeforeShowContextMenu()
        {
        }

        protected virtual void OnAfterShowContextMenu()
        {
        }

        static ItemContextMenuBase activeItemContextMenu;
        Object contextItem;
        LfContextMenuStrip generatedContextMenu;
    }
}
