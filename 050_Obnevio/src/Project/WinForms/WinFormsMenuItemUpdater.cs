using System;
using System.Windows.Forms;

namespace Obnevio.Project.WinForms
{
    /// <summary>
    /// A winForms menu item updater for setting winforms menu item values from LfMenuItem.
    /// </summary>
    public class WinFormsMenuItemUpdater 
    {
        /// <summary>
        /// Updater key.
        /// </summary>
        public static string UpdateKey
        {
            get { return updaterKey; }
        }
        #region IMenuItemUpdater Members
        /// <summary>
        /// Update item's values to its actual item.
        /// </summary>
        /// <param name="item"></param>
        public void UpdateItem(LfMenuItem item)
        {
            // Only ToolStripMenuItem targets are updated. Any other ActualItem type, or null, is
            // skipped and left unchanged.
            var winFormsItem = item.ActualItem as ToolStripMenuItem;
            if (winFormsItem != null)
            {
                 UpdateName(winFormsItem, item);
                 UpdateText(winFormsItem, item);
                 UpdateImage(winFormsItem, item);
                 UpdateTooltip(winFormsItem, item);
                 UpdateShortcutKey(winFormsItem, item);
            }
        }
        #endregion

        #region Protected virtual methods
        /// <summary>
        /// Set winform menu item's value from item.
        /// </summary>
        /// <param name="stripItem"></param>
        /// <param name="item"></param>
        protected internal virtual void UpdateName(ToolStripMenuItem stripItem, LfMenuItem item)
        {
            stripItem.Name = item.Name;
        }
        /// <summary>
        /// Set winform menu item's value from item.
        /// </summary>
        /// <param name="stripItem"></param>
        /// <param name="item"></param>
        protected internal virtual void UpdateText(ToolStripMenuItem stripItem, LfMenuItem item)
        {
            stripItem.Text = item.Text;
            // Text is applied first, so it is set either way. Null, empty, or text with no '&'
            // mnemonic marker has no keyboard access key, and that case is reported.
            if (string.IsNullOrEmpty(item.Text) || !item.Text.Contains("&"))
            {
                LfMenuItem.NotifyMissingAccessor(item);
            }
        }

        /// <summary>
        /// Set winForm menu item's value.
        /// </summary>
        /// <param name="stripItem"></param>
        /// <param name="item"></param>
        protected internal virtual void UpdateImage(ToolStripMenuItem stripItem, LfMenuItem item)
        {
            stripItem.Image = item.Icon;
        }
        /// <summary>
        /// Set winForm menu item's value.
        /// </summary>
        /// <param name="stripItem"></param>
        /// <param name="item"></param>
        protected internal virtual void UpdateTooltip(ToolStripMenuItem stripItem, LfMenuItem item)
        {
            stripItem.ToolTipText = item.Tooltip;
        }
        /// <summary>
        /// Set winForm menu item's value.
        /// </summary>
        /// <param name="stripItem"></param>
        /// <param name="item"></param>
        protected internal virtual void UpdateShortcutKey(ToolStripMenuItem stripItem, LfMenuItem item)
        {
            stripItem.ShortcutKeys = item.ShortcutKey;
            // The display string is built only for a real shortcut. Keys.None resets it to null so
            // a string from an earlier shortcut does not stay on screen.
            if (item.ShortcutKey != Keys.None)
            {   
                stripItem.ShortcutKeyDisplayString = AcceleratorKey.FormatKey(item.ShortcutKey); 
            }
            else
            {
                stripItem.ShortcutKeyDisplayString = null;
            }
        }
        #endregion

        private static string updaterKey = "ItemUpdater";
    }
}
