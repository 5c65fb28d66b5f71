using System;
using System.Windows.Forms;

namespace Obnevio.Project.WinForms
{
    /// <summary>
    /// This class handles the updating and navigation of events that occur involving the Windows Forms Menu Generation and Updating.
    /// It is instanciated when LfMenu generates a Windows Forms Menu
    /// </summary>
    public class WinFormsMenuEventHandler
    {
        private WinFormsMenuItemUpdater updater;
        private WinFormsMenuGenerator generator;

        /// <summary>
        /// Initializes a new instance of the WinFormsMenuEventHandler.  The updater and generator are
        /// created on demand if and when they are needed.
        /// </summary>
        public WinFormsMenuEventHandler()
        {
        }

        /// <summary>
        /// Initializes a new instance of the WinFormsMenuEventHandler with the given updater and generator.
        /// </summary>
        /// <param name="generator">An instance of a WinFormsMenuGenerator derived class.</param>
        /// <param name="updater">An instance of a WinFormsMenuItemUpdater derived class</param>
        public WinFormsMenuEventHandler(WinFormsMenuGenerator generator, WinFormsMenuItemUpdater updater)
        {
            this.generator = generator;
            this.updater = updater;
        }

        /// <summary>
        /// The instance of the WinFormsMenuItemUpdater to use when updating menu properties.
        /// </summary>
        public WinFormsMenuItemUpdater Updater
        {
            set
            {
                updater = value;
            }
            get
            {
                if (updater == null)
                {
                    updater = CreateItemUpdater();
                }
                return updater;
            }
        }

        /// <summary>
        /// The instance of the WinFormsMenuGenerator to use in generating Windows Forms menus.
        /// </summary>
        public WinFormsMenuGenerator Generator
        {
            set
            {
                generator = value;
            }
            get
            {
                if (generator == null)
                {
                    generator = CreateGenerator();
                }
                return generator;
            }
        }

        /// <summary>
        /// Handles the actual Click event of a menu item when it has be determined that this item has a Tag 
        /// containing a LfMenuItem.
        /// </summary>
        /// <param name="sender">A System.Windows.Forms.ToolStripMenu item that supports a Tag containing a LfMenuItem</param>
        /// <param name="e">System.EventArgs</param>
        protected internal virtual void HandleSubItemClick(object sender, EventArgs e)
        {
            // These casts throw if the sender is not a ToolStripMenuItem or its Tag is not an
            // LfMenuItem. Only items wired through SubscribeItemClickEvent should use this
            // handler.
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            LfMenuItem menuItem = (LfMenuItem)item.Tag;
            menuItem.Click();
        }

        /// <summary>
        /// Handles the Dirty event on a LfMenuItem with does not itself have a drop down menu and which
        /// has a corresponding ToolStripMenuItem that has attached a LfMenuItem.  This is typically in
        /// response to some state of the LfMenuItem changing.
        /// </summary>
        /// <param name="sender">A LfMenuItem</param>
        /// <param name="e">System.EventArgs</param>
        protected internal virtual void HandleMenuItemDirty(object sender, EventArgs e)
        {
            LfMenuItem item = sender as LfMenuItem;
            if (item != null)
            {
                Updater.UpdateItem(item);
            }
        }

        /// <summary>
        /// Handles the statusbar message when the mouse hovers over an item
        /// </summary>
        /// <param name="sender">the WinForms menu item</param>
        /// <param name="e">not used</param>
        protected internal virtual void HandleMouseEnter(object sender, EventArgs e)
        {
            var winFormsItem = sender as ToolStripItem;
            // This throws a NullReferenceException if the sender is not a ToolStripItem.
            var lfMenuItem = winFormsItem.Tag as LfMenuItem;

            if (lfMenuItem != null && !LfMenu.SupressToolTipInStatusMessage)
            {
                if (lfMenuItem.AutoShowToolTipInStatus && !String.IsNullOrEmpty(lfMenuItem.Tooltip))
                {
                    BaseProject.SetStatusMessage(sender, lfMenuItem.Tooltip);
                }
            }
        }

        /// <summary>
        /// Resets the statusbar (when the mouse is no longer over a menu item).
        /// </summary>
        /// <param name="sender">the WinForms menu item</param>
        /// <param name="e">not used</param>
        protected internal virtual void HandleMouseLeave(object sender, EventArgs e)
        {
            // This clears the message even when no tooltip was shown on enter.
            if (!LfMenu.SupressToolTipInStatusMessage)
            {
                BaseProject.SetStatusMessage();
            }
        }

        /// <summary>
        /// Handles the DropDownOpening event on a ToolStripMenuItem that contains a valid LfMenuItem or
        /// LfMenuItem Tag.
        /// </summary>
        /// <param name="sender">A ToolStripMenuItem</param>
        /// <param name="e">System.EventArgs</param>
        protected internal virtual void MenuDropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                LfMenu menu = item.Tag as LfMenu;
                if (menu != null)
                {
                    HandleMenuDropDownOpening(item, menu);
                }
                else
                {
                    LfMenuItem menuitem = item.Tag as LfMenuItem;
					// Dynamic submenus are told they are opening before the refresh below, so they
					// can rebuild their items first.
					if (menuitem != null && menuitem.ItemType == LfMenuItemType.DynamicSubMenu)
					{
						((LfDynamicSubMenuItem)menuitem).NotifyMenuOpening();
					}

                    if (menuitem != null)
                    {
                        HandleMenuDropDownOpening(item, menuitem);
                    }
                    else
                    {
                        // A Tag that is neither an LfMenu nor an LfMenuItem, including null, is
                        // handed to the overridable object overload.
                        HandleMenuDropDownOpening(item, item.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an instance of a WinFormsMenuGenerator.  Override this method to create a custom generator that is
        /// created by default as needed when the Generator property has not been explicitly set.
        /// </summary>
        protected virtual WinFormsMenuGenerator CreateGenerator()
        {
            return new WinFormsMenuGenerator();
        }

        /// <summary>
        /// Creates an instance of a WinFormsMenuItemUpdater.  Override this method to create a custom updater that
        /// is created by default as needed when the Updater property has not been explicitly set.
        /// </summary>
        protected virtual WinFormsMenuItemUpdater CreateItemUpdater()
        {
            return new WinFormsMenuItemUpdater();
        }

        /// <summary>
        /// Handles the actual DropDownOpening event when it has be determined that the items Tag property is not a registered
        /// LfMenu or LfMenuItem type.  
        /// </summary>
        /// <remarks>
        /// This method is intended to be overridden.  For example, if Item1 in LfMenu.Items Tag contains MenuType.MRU
        /// then a derived class can implement dropdown code for this unknown type by substituting this method in the derived class.
        /// </remarks>
        /// <param name="item">A ToolStripMenuItem</param>
        /// <param name="unknownItem">A object that is contained in the ToolStripMenuItem Tag property</param>
        protected virtual void HandleMenuDropDownOpening(ToolStripMenuItem item, Object unknownItem)
        {
        }
        
        /// <summary>
        /// Handles the actual DropDownOpening event when it has be determined that a LfMenu is contained in the item.Tag Property.
        /// </summary>
        /// <param name="item">A ToolStripMenuItem</param>
        /// <param name="menu">The source menu</param>
        protected virtual void HandleMenuDropDownOpening(ToolStripMenuItem item, LfMenu menu)
        {
            if (menu.IsDirty)
            {
                // A dirty menu is regenerated completely, and the new drop-down replaces the old
                // one. Items not reachable from menu.Items will not be refreshed.
                Generator.CleanupGeneratedDropDown(item.DropDown);
                ToolStripMenuItem newItems = Generator.GenerateMenuItem(menu, Updater, this);
                // Only the drop-down is reused. The generated parent item itself is discarded.
                item.DropDown = newItems.DropDown;
            }

            foreach (LfMenuItem menuitem in menu.Items)
            {
                UpdateMenuItem(menuitem);
            }

            // This runs after the updates, because UpdateMenuItem can change Visible, and that
            // decides which separators are redundant.
            Utils.StripSeperators(item.DropDownItems);
        }

        /// <summary>
        /// Handles the actual DropDownOpening event when it has been determined that menu is contained in LfMenuItem.Menu
        /// </summary>
        /// <param name="toolStripItem">The Windows Forms ToolStripItem</param>
        /// <param name="menuItem">The LfMenuItem containing the menu</param>
        protected virtual void HandleMenuDropDownOpening(ToolStripMenuItem toolStripItem, LfMenuItem menuItem)
        {
            LfMenu menu = menuItem.Menu;
            if (menu != null)
            {
                if (menu.IsDirty)
                {
                    // Unlike the LfMenu overload, this passes no updater or handler, and it
                    // neither cleans up the old drop-down nor strips separators.
                    ToolStripMenuItem newItems = Generator.GenerateMenuItem(menu) as ToolStripMenuItem;
                    if (newItems != null)
                    {
                        toolStripItem.DropDown = newItems.DropDown;
                    }
                }
                foreach (LfMenuItem subitem in menu.Items)
                {
                    UpdateMenuItem(subitem);
                }
            }
        }

        /// <summary>
        /// Updates a LfMenuItem by calling Update.  If the LfMenuItem has not yet been associated with a Windows Forms menu
        /// based on the LfMenuGenerator then no action is taken.  If the LfMenuItem has been dirty since the last update
        /// then the Windows Forms menu is updated by calling UpdateToolStripitem.
        /// </summary>
        /// <param name="menuitem">A LfMenuItem</param>
        protected virtual void UpdateMenuItem(LfMenuItem menuitem)
        {
            // Separators are skipped. Their visibility is left to StripSeperators and the
            // generator.
            if (menuitem.ItemType != LfMenuItemType.Separator)
            {
                menuitem.Update();
                ToolStripMenuItem uiitem = menuitem.ActualItem as ToolStripMenuItem;
                if (uiitem != null)
                {
                    UpdateToolStripitem(menuitem, uiitem);
                }
            }
        }

        /// <summary>
        /// Updates the corresponding ToolStripMenuItem (uiitem) with state information from the LfMenuItem.  State information
        /// includes Text, Enabled, Visible, Checked, ShortCutKeys, and an accelerator assertion.
        /// </summary>
        /// <param name="menuitem">A LfMenuItem</param>
        /// <param name="uiitem">A ToolStripMenuItem that corresponds to the LfMenuItem as a result of a call to WinFormsMenuGenerator.GenerateMenuItem</param>
        protected virtual void UpdateToolStripitem(LfMenuItem menuitem, ToolStripMenuItem uiitem)
        {
            Updater.UpdateName(uiitem, menuitem);
            uiitem.Enabled = menuitem.Enabled;
            uiitem.Visible = menuitem.Visible;
            uiitem.Checked = menuitem.Checked;
            uiitem.Text = menuitem.Name;
            Keys itemshortcut = menuitem.ShortcutKey;

            // The display string is refreshed only when the item's real ShortcutKeys differ from
            // the item's key. The generator sets only the display string, so this holds whenever
            // the key is not None.
            if (uiitem.ShortcutKeys != itemshortcut)
            {
                if (itemshortcut != Keys.None)
                {
                    uiitem.ShortcutKeyDisplayString = AcceleratorKey.FormatKey(menuitem.ShortcutKey);
                }
                else
                {
                    uiitem.ShortcutKeyDisplayString = null;
                }
            }

            // A label without '&' has no access key. Reporting is left to LfMenuItem.
            if (String.IsNullOrEmpty(uiitem.Text) || !uiitem.Text.Contains("&"))
            {
                LfMenuItem.NotifyMissingAccessor(menuitem);
            }
        }
    }
}
