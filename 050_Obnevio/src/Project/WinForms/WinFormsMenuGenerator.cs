using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.Project.WinForms
{
    /// <summary>
    /// This class is used to generate Windows Forms menus from a LfMenu.
    /// </summary>
    public class WinFormsMenuGenerator : LfMenuGenerator
    {
        private Stack<LfMenu> menuStack = new Stack<LfMenu>();
        private LfMenu topLevelMenu;

        /// <summary>
        /// The LfMenu that is on the top of the stack.  This is the currently being processed menu.  Typically, the
        /// the CurrentMenu and TopLevelMenu are the same.
        /// </summary>
        protected virtual LfMenu CurrentMenu
        {
            // This throws InvalidOperationException when no generation is in progress, because the
            // stack is empty.
            get { return menuStack.Peek(); }
        }

        /// <summary>
        /// Indicates that we are processing the topmost menu.
        /// </summary>
        protected virtual bool IsTopLevelMenu
        {
            get { return menuStack.Count == 1; }
        }

        /// <summary>
        /// Gets the topmost LfMenu.
        /// </summary>
        protected virtual LfMenu TopLevelMenu
        {
            get { return topLevelMenu; }
        }

        /// <summary>
        /// Gets/Sets the instance of the WinFormsMenuEventHandler that is stored in the topmost LfMenu by its key.  This method
        /// ensures that an EventHandler is created and set if it does does not already exist in the topmost LfMenus
        /// UIProperties dictionary.  The EventHandler may be used to handle events that need to be subscribed to in the
        /// call to CreateNormalMenuItem or SubscribeItemsToHandler.  A derived class could create its own WinFormsMenuEventHandler, override
        /// one or more of the WinFormsMenuEventHandler methods and replace this property.  When the derived class is used
        /// to generate menus replacement methods will be called.
        /// </summary>
        protected virtual WinFormsMenuEventHandler EventHandler
        {
            set
            {
                // These values live in the top-level menu's UIProperties, so they are usable only
                // during GenerateMenuItem while topLevelMenu is set. Outside it this throws
                // NullReferenceException.
                TopLevelMenu.UIProperties[EventHandlerKey] = value;
            }
            get
            {
                if (!TopLevelMenu.UIProperties.ContainsKey(EventHandlerKey))
                {
                    TopLevelMenu.UIProperties[EventHandlerKey] = CreateEventHandler();
                }
                // If a value of another type is stored under this key, this returns null.
                return TopLevelMenu.UIProperties[EventHandlerKey] as WinFormsMenuEventHandler;
            }
        }

        /// <summary>
        /// Gets/Sets the instance of the WinFormsMenuItemUpdater that is stored in the topmost LfMenu by its key.  This method
        /// ensures that an ItemUpdater is created and set if it does does not already exist in the topmost LfMenus
        /// UIProperties dictionary.
        /// </summary>
        protected virtual WinFormsMenuItemUpdater ItemUpdater
        {
            set
            {
                TopLevelMenu.UIProperties[ItemUpdaterKey] = value;
            }
            get
            {
                if (!TopLevelMenu.UIProperties.ContainsKey(ItemUpdaterKey))
                {
                    TopLevelMenu.UIProperties[ItemUpdaterKey] = CreateItemUpdater();
                }
                return TopLevelMenu.UIProperties[ItemUpdaterKey] as WinFormsMenuItemUpdater;
            }
        }

        /// <summary>
        /// Entry point for creating a Windows Forms menu from a LfMenu
        /// </summary>
        /// <param name="menu">The source LfMenu </param>
        public override object GenerateMenuItem(LfMenu menu)
        {
            if (menu == null)
            {
                // A null menu yields an empty item without touching the stack. Only this overload
                // guards against null.
                return new ToolStripMenuItem();
            }
            return GenerateMenuItem(menu, null, null);
        }

        /// <summary>
        /// Entry point for creating a Windows Forms Menu from a LfMenu while supplying an already
        /// initialized updater and event handler.
        /// </summary>
        /// <param name="menu">The source LfMenu</param>
        /// <param name="updater">A corresponding updater</param>
        /// <param name="handler">A corresponding event handler</param>
        public ToolStripMenuItem GenerateMenuItem(LfMenu menu, WinFormsMenuItemUpdater updater, WinFormsMenuEventHandler handler)
        {
            // Nested submenu generation through CreateSubmenuItem re-enters here. The stack keeps
            // CurrentMenu correct, and only the outermost call sets topLevelMenu.
            menuStack.Push(menu);
            if (menuStack.Count == 1)
            {
                topLevelMenu = menu;
            }

            if (updater != null)
            {
                ItemUpdater = updater;
            }

            if (handler != null)
            {
                EventHandler = handler;
                // A supplied handler is rebound to this generator and updater, replacing whatever
                // it held.
                EventHandler.Generator = this;
                EventHandler.Updater = ItemUpdater;
            }

            ToolStripMenuItem parent = null;
            OnBeforeGenerateMenu(menu);
            parent = GenerateParentMenuItem();
            OnAfterGenerateMenu(menu, parent);

            // There is no try/finally. If generation throws, the stack keeps the menu and
            // topLevelMenu stays set, so later calls run as nested.
            menuStack.Pop();
            if (menuStack.Count == 0)
            {
                topLevelMenu = null;
            }
            return parent;
        }

        internal void CleanupGeneratedDropDown(ToolStripDropDown toolStripDropDown)
        {
        }

        /// <summary>
        /// Creates a new WinFormsMenuItemUpdater.
        /// </summary>
        protected virtual WinFormsMenuItemUpdater CreateItemUpdater()
        {
            return new WinFormsMenuItemUpdater();
        }

        /// <summary>
        /// Creates a new WinFormsMenuEventHandler.
        /// </summary>
        protected virtual WinFormsMenuEventHandler CreateEventHandler()
        {
            return new WinFormsMenuEventHandler
            {
                Generator = this,
                Updater = ItemUpdater
            };
        }

        /// <summary>
        /// Allows pre-processing prior to the call to GenerateParentMenuItem to generate a Windows Forms menu
        /// </summary>
        /// <param name="menu">The root menu</param>
        protected virtual void OnBeforeGenerateMenu(LfMenu menu)
        {
        }

        /// <summary>
        /// Allows post-processing after the call to GenerateParentMenuItem to generate a Windows Forms menu
        /// </summary>
        /// <param name="menu">The root menu</param>
        /// <param name="generatedMenuItem">The generated root of the Windows Forms menu</param>
        protected virtual void OnAfterGenerateMenu(LfMenu menu, ToolStripMenuItem generatedMenuItem)
        {
        }

        /// <summary>
        /// When creating a new submenu, this method will help make it compatible with the internal Menu generator.
        /// </summary>
        /// <param name="menuitem">The LfMenuItem containing menu in its LfMenu.Menu Property</param>
        /// <param name="submenuItem">The newly generated Windows Forms menu</param>
        /// <returns>A new ToolStripMenuItem with the same data as submenuItem but now created from
        /// CreateSubMenuObject and initialized with InitializeSubMenuObject</returns>
        protected ToolStripMenuItem ProcessGeneratedSubmenu(LfMenuItem menuitem, ToolStripMenuItem submenuItem)
        {
            // The items are copied out first, because AddRange into the new menu moves them out of
            // submenuItem's collection while it is being read.
            ToolStripItem[] tempItems = new ToolStripItem[submenuItem.DropDownItems.Count];
            for (int i = 0; i < submenuItem.DropDownItems.Count; i++)
            {
                tempItems[i] = submenuItem.DropDownItems[i];
            }
            ToolStripMenuItem newMenu = CreateSubMenuObject(menuitem);
            InitializeSubMenuObject(menuitem, newMenu, tempItems);
            return newMenu;
        }

        /// <summary>
        /// Creates a new ToolStripMenuItem and sets its name to the LfMenuItem name..
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        protected virtual ToolStripMenuItem CreateSubMenuObject(LfMenuItem item)
        {
            return new ToolStripMenuItem(item.Name);
        }

        /// <summary>
        /// Initializes an instance of a ToolStripMenuItem -- if its DropDownItems.Count is 0 then its enabled
        /// state is set to false;  DropDown.AddRange is called with DropDownItems; 
        /// the ToolStripMenuItem.DropDownOpeening event is subscribed to MenuDropDownOpening if LfMenu.AutoUpdateWhenOpened
        /// is true.
        /// </summary>
        protected virtual void InitializeSubMenuObject(LfMenuItem item, ToolStripMenuItem subMenu, ToolStripItem[] subMenuItems)
        {
            // item.Menu must not be null. CreateSubmenuItem is reached only when
            // ContainsSubmenuItem holds, or for dynamic submenus.
            if (item.Menu.Items.Count == 0)
            {
                subMenu.Enabled = false;
            }
            subMenu.DropDownItems.AddRange(subMenuItems);
            if (item.Menu.AutoUpdateWhenOpened)
            {
                // The nested generation already subscribed the discarded parent. This subscribes
                // the replacement item that is actually shown.
                subMenu.DropDownOpening += new EventHandler(EventHandler.MenuDropDownOpening);
            }
        }

        /// <summary>
        /// Creates a new ToolStripMenuItem 
        /// </summary>
        protected virtual ToolStripMenuItem CreateMenuItem()
        {
            return new ToolStripMenuItem();
        }

        /// <summary>
        /// Initializes a ToolStripMenuItem upon its creation.  CurrentMenu.Name is assigned to the ToolStripMenuItems name and text and its
        /// CurrentMenu to its '.Tag' property.
        /// </summary>
        /// <param name="parent">A new ToolStripMenuItem</param>
        protected virtual void InitializeParentMenuItem(ToolStripMenuItem parent)
        {
            if (CurrentMenu != null)
            {
                parent.Name = CurrentMenu.Name;
                parent.Text = CurrentMenu.Name;
                parent.Tag = CurrentMenu;
            }
        }

        /// <summary>
        /// Gets the next LfMenuItem from a menu.  The default returns the same as menu.Items.
        /// </summary>
        /// <param name="menu">The source LfMenu</param>
        protected virtual IEnumerable<LfMenuItem> GetMenuItems(LfMenu menu)
        {
            return menu.Items;
        }

        /// <summary>
        /// Allows pre-processing prior to the call to GenerateSubItem to calling a Generator's GenerateMenuItem method.
        /// </summary>
        /// <param name="item">The LfMenuItem that will next be generated</param>
        protected virtual void OnBeforeGenerateSubItem(LfMenuItem item)
        {
        }

        /// <summary>
        /// Allows post-processing after a LfMenuItem with a ToolStripMenuItem association has been generated.
        /// </summary>
        /// <param name="item">The LfMenuItem that will next be generated</param>
        /// <param name="uiItem">The ToolStripMenuItem associated with the LfMenuItem</param>
        protected virtual void OnAfterGenerateSubItem(LfMenuItem item, ToolStripItem uiItem)
        {
        }

        /// <summary>
        /// Determines if a LfMenuItem contains a subItem.
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        protected virtual bool ContainsSubmenuItem(LfMenuItem item)
        {
            return ((item != null) && (item.Menu != null));
        }

        /// <summary>
        /// Gets the submenu generator of a LfMenuItem which contains a Menu in its Item.Menu property.
        /// This method may be used to change the source of the menu if desired.
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        protected virtual WinFormsMenuGenerator GetSubmenuGenerator(LfMenuItem item)
        {
            return this;
        }

        /// <summary>
        /// Creates a new ToolStripMenuItem associated with a LfMenuItem
        /// </summary>
        /// <param name="menuitem">The LfMenuItem to create a ToolStripMenuItem for</param>
        /// <returns>A ToolStripMenuItem that is the same as though GenerateMenuItem and ProcessGeneratedSubmenu had been called</returns>
        protected virtual ToolStripMenuItem CreateSubmenuItem(LfMenuItem menuitem)
        {
            ToolStripMenuItem generatedItem = null;
            // The nested call pushes menuitem.Menu, so EventHandler and ItemUpdater still resolve
            // through the outer top-level menu.
            generatedItem = GetSubmenuGenerator(menuitem).GenerateMenuItem(menuitem.Menu) as ToolStripMenuItem;
            generatedItem = ProcessGeneratedSubmenu(menuitem, generatedItem);
            return generatedItem;
        }

        /// <summary>
        /// Sends a LfDynamicSubMenuItem to CreateSubMenuItem
        /// </summary>
        /// <param name="menuitem">a LfMenuItem that has been determined to be a LfDynamicSubMenuItem</param>
        protected virtual ToolStripMenuItem CreateDynamicSubMenuItem(LfMenuItem menuitem)
        {
            return CreateSubmenuItem(menuitem);
        }

        /// <summary>
        /// Creates a new ToolStripSeparator
        /// </summary>
        /// <param name="item">The LfMenuItem that may eventually have an association with this</param>
        /// <returns>A ToolStripSeparator that needs to be 'InitializeSeparatorItem'ed'</returns>
        protected virtual ToolStripItem CreateSeparatorItem(LfMenuItem item)
        {
            ToolStripSeparator separator = new ToolStripSeparator();
            InitializeSeparator(item, separator);
            return separator;
        }

        /// <summary>
        /// Initializes a ToolStripSeparator
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        /// <param name="separator">A ToolStripSeparator created as a result of a call from CreateSeparatorItem</param>
        protected virtual void InitializeSeparator(LfMenuItem item, ToolStripItem separator)
        {
            separator.Visible = item.Visible;
        }

        /// <summary>
        /// Creates a new ToolStripMenuItem that will not have any subsequent subscriptions to methods or events
        /// in the EventHandler.
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        /// <returns>A new ToolStripMenuItem created with the name LfMenuItem.Text and initialized by InitializeNormalMenuItem</returns>
        protected virtual ToolStripMenuItem CreateNormalMenuItem(LfMenuItem item)
        {
            ToolStripMenuItem normalItem = new ToolStripMenuItem(item.Name);
            InitializeNormalMenuItem(item, normalItem);
            return normalItem;
        }

        /// <summary>
        /// Initializes the newly created ToolStripMenuItem created by CreateNormalMenuItem
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        /// <param name="normalItem">A newly created ToolStripMenuItem</param>
        protected virtual void InitializeNormalMenuItem(LfMenuItem item, ToolStripMenuItem normalItem)
        {
        }

        /// <summary>
        /// Processes a LfMenuItem that has the ItemType Custom in its ItemType property.
        /// </summary>
        /// <param name="item">The LfMenuItem with an ItemType of Custom</param>
        /// <returns>A new ToolStripMenuItem initializedby CreateNormalMenuItem and InitializeCustomMenuItem</returns>
        protected virtual ToolStripMenuItem CreateCustomMenuItem(LfMenuItem item)
        {
            ToolStripMenuItem customItem = CreateNormalMenuItem(item);
            InitializeCustomMenuItem(item, customItem);
            return customItem;
        }

        /// <summary>
        /// Intializes the ToolStripMenuItem created in CreateCustomMenuItem
        /// </summary>
        /// <param name="item">The LfMenuItem</param>
        /// <param name="customItem">The created ToolStripMenuItem</param>
        protected virtual void InitializeCustomMenuItem(LfMenuItem item, ToolStripMenuItem customItem)
        {
        }

        /// <summary>
        /// This is the entry point into the menu generation process.  The following events occur:
        /// CreateMenuItem() is called to create an instance of the toplevel ToolStripMenu
        /// InitializeParentMenuItem(parent) is called to initialize the top level ToolStripMenu
        /// GetMenuItems(CurrentMenu) is called to get the an IEnumerable of LfMenuItems in the CurrentMenu
        /// For each menu item the following calls are used to process each item
        /// OnBeforeGenerateSubItem(menuitem)
        /// if( !SkipProcessingItem(menuitem) )
        /// {
        ///     ToolStripMenuItem subItem = null;
        ///     if( PreProcessSubitem(menuitem, ref subItem) )
        ///     {
        ///         if (ContainsSubmenuItem(menuitem))
        ///         {
        ///             subItem = CreateSubmenuItem(menuitem);
        ///         }
        ///         else if (menuitem.ItemType == LfMenuItemType.Separator)
        ///         {
        ///             InitializeSeparatorItem(parent, menuitem, CreateSeparatorItem(menuitem));
        ///             continue with the next item;
        ///         }
        ///         else if (menuitem.ItemType == LfMenuItemType.Custom)
        ///         {
        ///             subItem = CreateCustomMenuItem(menuitem);
        ///         }
        ///         else if (menuitem.ItemType == LfMenuItemType.DynamicSubMenu)
        ///         {
        ///             subItem = CreateDynamicSubMenuItem(menuitem);
        ///         }
        ///         else
        ///         {
        ///             subItem = CreateNormalMenuItem(menuitem);
        ///         }
        ///     }
        ///     AssociateItems(menuitem, subItem);
        ///     SubscribeItemClickEvent(menuitem, subItem);
        ///     AssignItemIcon(menuitem, subItem);
        ///     AssignItemShortcut(menuitem, subItem);
        ///     AssignItemVisualProperties(menuitem, subItem);
        ///     AssignCustomProperties(menuitem, subItem);
        ///     int rank = ProcessItemRank(menuitem, parent);
        ///     InsertToolStripItemToParent(parent, subItem, rank);
        ///     SubscribeSubItemToMenuItem(menuitem, subItem);
        /// }
        /// After the process is complete the generator sets menu.IsDirty = false and if AutoUpdateWhenOpened
        /// is true registers the ToolStripMenus.DropDownOpening event to EventHandler.MenuDropDownOpening
        /// </summary>
        /// <returns>A ToolStripMenu with its DropDownItems populated for each item in the CurrentMenu</returns>
        protected virtual ToolStripMenuItem GenerateParentMenuItem()
        {
            ToolStripMenuItem parent = CreateMenuItem();
            InitializeParentMenuItem(parent);
            foreach (LfMenuItem menuitem in GetMenuItems(CurrentMenu))
            {
                ToolStripMenuItem subItem = null;
                OnBeforeGenerateSubItem(menuitem);
                if (!SkipProcessingItem(menuitem))
                {
                    if (PreProcessSubitem(menuitem, ref subItem))
                    {
                        if (ContainsSubmenuItem(menuitem))
                        {
                            subItem = CreateSubmenuItem(menuitem);
                        }
                        else if (menuitem.ItemType == LfMenuItemType.Separator)
                        {
                            ToolStripItem separatorItem = CreateSeparatorItem(menuitem);
                            InitializeSeparatorItem(parent, menuitem, separatorItem);
                            // Separators bypass association, ranking and event subscriptions. They
                            // are appended in source order regardless of Rank.
                            continue;
                        }
                        else if (menuitem.ItemType == LfMenuItemType.Custom)
                        {
                            subItem = CreateCustomMenuItem(menuitem);
                        }
                        else if (menuitem.ItemType == LfMenuItemType.DynamicSubMenu)
                        {
                            subItem = CreateDynamicSubMenuItem(menuitem);
                        }
                        else
                        {
                            subItem = CreateNormalMenuItem(menuitem);
                        }
                    }
                    // A PreProcessSubitem override that returns false must supply subItem itself.
                    // A null subItem throws in AssociateItems.
                    AssociateItems(menuitem, subItem);
                    SubscribeItemClickEvent(menuitem, subItem);
                    AssignItemIcon(menuitem, subItem);
                    AssignItemShortcut(menuitem, subItem);
                    AssignItemVisualProperties(menuitem, subItem);
                    AssignCustomProperties(menuitem, subItem);
                    // Rank lookup casts every existing child's Tag to LfMenuItem. Separators and
                    // items are always tagged, but a Tag of another type would throw.
                    int rank = ProcessItemRank(menuitem, parent);
                    InsertToolStripItemToParent(parent, subItem, rank);
                    SubscribeSubItemToMenuItem(menuitem, subItem);

                    if (String.IsNullOrEmpty(menuitem.Text) || !menuitem.Text.Contains("&"))
                    {
                        LfMenuItem.NotifyMissingAccessor(menuitem);
                    }
                }
            }

            // The menu is marked clean only after all items are built, so the drop-down handler
            // will not regenerate it needlessly.
            CurrentMenu.IsDirty = false;
            if (CurrentMenu.AutoUpdateWhenOpened)
            {
                parent.DropDownOpening += EventHandler.MenuDropDownOpening;
            }

            return parent;
        }

        protected virtual bool PreProcessSubitem(LfMenuItem menuitem, ref ToolStripMenuItem subItem)
        {
            return true;
        }

        protected virtual bool SkipProcessingItem(LfMenuItem menuitem)
        {
            return false;
        }

        protected virtual void InitializeSeparatorItem(ToolStripMenuItem parent, LfMenuItem menuitem, ToolStripItem separatorItem)
        {
            parent.DropDownItems.Add(separatorItem);
            menuitem.ActualItem = separatorItem;
            separatorItem.Tag = menuitem;
        }

        protected virtual void AssociateItems(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
            subItem.Tag = menuitem;
            menuitem.ActualItem = subItem;
        }

        protected virtual void SubscribeItemClickEvent(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
            subItem.Click += EventHandler.HandleSubItemClick;
        }

        protected virtual void AssignItemIcon(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
            if (menuitem.Icon != null)
            {
                subItem.Image = menuitem.Icon;
                subItem.RightToLeftAutoMirrorImage = menuitem.RightToLeftAutoMirrorImage;
            }
        }

        protected virtual void AssignItemShortcut(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
            subItem.ShortcutKeyDisplayString = GetShortcutKeyDisplayString(menuitem);
        }

        protected virtual string GetShortcutKeyDisplayString(LfMenuItem menuitem)
        {
            if (menuitem.ShortcutKey != Keys.None)
            {
                return AcceleratorKey.FormatKey(menuitem.ShortcutKey);
            }
            else
            {
                return null;
            }
        }

        protected virtual void AssignItemVisualProperties(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
            subItem.Enabled = menuitem.Enabled;
            subItem.Checked = menuitem.Checked;
            subItem.Visible = menuitem.Visible;
        }

        protected virtual void AssignCustomProperties(LfMenuItem menuitem, ToolStripMenuItem subItem)
        {
        }

        protected virtual int ProcessItemRank(LfMenuItem menuitem, ToolStripMenuItem item)
        {
            int rank = 0;
            // This scans from the end for the last child with Rank at or below the new item's
            // rank, so equal ranks keep insertion order. For example, with ranks [1, 3, 5] and a
            // new 3, it stops at index 1 and the item goes to index 2. It returns -1 when every
            // child ranks higher.
            rank = item.DropDownItems.Count - 1;
            for (; rank >= 0; rank--)
            {
                if (((LfMenuItem)item.DropDownItems[rank].Tag).Rank <= menuitem.Rank)
                {
                    break;
                }
            }
            return rank;
        }

        protected virtual void InsertToolStripItemToParent(ToolStripMenuItem item, ToolStripMenuItem subItem, int rank)
        {
            // A result of -1 means no child ranks at or below the new item, so the item is
            // placed at the front.
            if (rank == -1)
            {
                item.DropDownItems.Insert(0, subItem);
            }
            else
            {
                item.DropDownItems.Insert(rank+1, subItem);
            }
        }

        protected virtual void SubscribeSubItemToMenuItem(LfMenuItem menuitem, ToolStripItem subItem)
        {
            // The DirtyChanged subscription is never removed. Regenerating a dirty menu adds
            // another handler, and the old ToolStripItems stay reachable.
            menuitem.DirtyChanged += EventHandler.HandleMenuItemDirty;
            subItem.MouseEnter += EventHandler.HandleMouseEnter;
            subItem.MouseLeave += EventHandler.HandleMouseLeave;
        }

        /// <summary>
        /// UIPropertyDictionary key associated with an instance of WinFormsMenuEventHandler
        /// </summary>
        public static readonly string EventHandlerKey = "EVENTHANDLER";

        /// <summary>
        /// UIPropertyDictionary key associated with an instance of LfMenuItem
        /// </summary>
        public static readonly string ItemKey = "ITEM";

        /// <summary>
        /// UIPropertyDictionary key associated with an instance of WinFormsMenuItemUpdater
        /// </summary>
        public static readonly string ItemUpdaterKey = "ITEMUPDATER";
    }
}
