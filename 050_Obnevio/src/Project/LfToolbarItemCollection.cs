using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Util;
using Obnevio.Extensibility.Resources;
using System.Security.Permissions;

namespace Obnevio.Project
{
    /// <summary>
    /// Collection object for control items in toolbar.
    /// </summary>
    public class LfToolbarItemCollection : System.Collections.CollectionBase, IDisposable
    {
        private LfToolbar m_Toolbar;

        /// <summary>
        /// Constructor for LfToolbarItemCollection.
        /// </summary>
        /// <param name="toolbar"> the LfToolbar object associated with the collection.</param>
        public LfToolbarItemCollection(LfToolbar toolbar)
        {
            // Add, Insert and Remove all dereference this field, so the toolbar must not be null.
            m_Toolbar = toolbar;
        }

        /// <summary>
        /// Runs the same item disposal when the collection is collected without an explicit Dispose
        /// call.
        /// </summary>
        ~LfToolbarItemCollection()
        {
            Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Walks from the end so each RemoveAt leaves the unvisited lower indices in place.
            // Each item is disposed before it leaves the list. A second call finds Count at zero
            // and does nothing.
            for (int i = Count - 1; i >= 0; i--)
            {
                this[i].Dispose();
                RemoveAt(i);
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets an LfToolbarItem in the collection by its index.
        /// </summary>
        /// <param name="index"> the index of the LfToolbarItem</param>
        /// <value>The LfToolBarItem in the collection by its index.</value>
        public LfToolbarItem this[int index]
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (LfToolbarItem)List[index];
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                // Replacing an item through this setter neither marks the toolbar dirty nor links
                // the item to it, unlike Add and Insert.
                List[index] = value;
            }
        }

        /// <summary>
        /// Gets the LfToolbarItem in the collection by its name.
        /// </summary>
        /// <param name="name"> The name of the LfToolbarItem to retrieve.</param>
        /// <value> The LfToolbarItem that matches the name parameter.</value>
        public LfToolbarItem this[string name]
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                for (int i = 0; i < List.Count; i++ )
                {
                    // String == compares ordinally and is case-sensitive. The first item with that
                    // name is returned, or null when none matches.
                    if (this[i].Name == name)
                    {
                        return (LfToolbarItem)List[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the LfToolbarItem in the collection by its command.
        /// </summary>
        /// <param name="command"> The command of the LfToolbarItem to retrieve.</param>
        /// <value> The LfToolbarItem whos command matches the command parameter.</value>
        public LfToolbarItem this[Command command]
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                for (int i = 0; i < List.Count; i++)
                {
                    // The first item whose Command matches is returned, or null when none does.
                    if (this[i].Command == command)
                    {
                        return (LfToolbarItem)List[i];
                    }
                }
                return null;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds a new LfToolbarItem with the specified parameters.
        /// </summary>
        /// <param name="ToolbarItem"> The new LfToolbarItem to add to the collection.</param>
        /// <returns> The index to the new LfToolbarItem in the collection.</returns>
        public int Add(LfToolbarItem ToolbarItem)
        {
            // The toolbar is marked dirty and the item is linked to this toolbar before it is
            // stored. The result is the new last index, e.g. 3 when three items were already
            // present.
            m_Toolbar.Dirty = true;
            ToolbarItem.Toolbar = m_Toolbar;
            return List.Add(ToolbarItem);
        }

        /// <summary>
        /// Adds a new LfToolbarItem created from a given command.
        /// This function can be used to create toolbar buttons associated to the command manager.
        /// <param name="commandId"> The ID of the command tied to the new LfToolbarItem.</param>
        /// <returns> The index to the new LfToolbaritem.</returns>
        /// </summary>
        public int Add(string commandId)
        {
            return Add(new LfToolbarItem(BaseProject.CommandManager[commandId]));
        }

        /// <summary>
        /// Adds a new LfToolbarItem created from a given command.
        /// This function can be used to create toolbar buttons associated to the command manager.
        /// <param name="commandId"> The ID of the command tied to the new LfToolbarItem.</param>
        /// <param name="checkedItem"> Indicates if the item is toggle to a checked state.</param>
        /// <returns> The index to the new LfToolbarItem.</returns>
        /// </summary>
        public int Add(string commandId, bool checkedItem)
        {
            // The item is always created as a ToggleButton, and checkedItem does not affect it
            // here.
            LfToolbarItem tbItem = new LfToolbarItem(BaseProject.CommandManager[commandId]);
            tbItem.ItemType = LfToolbarItemType.ToggleButton;
            return Add(tbItem);
        }

        /// <summary>
        /// Add a LfToolbarItem of given type and an associated command.
        /// </summary>
        /// <param name="commandId">Id of an existed command.</param>
        /// <param name="itemType">The required toolbar item type.</param>
        /// <returns> The index to the new LfToolbarItem.</returns>
        public int Add(string commandId, LfToolbarItemType itemType)
        {
            // A separator is a plain item without a command, so commandId is ignored and never
            // looked up.
            if ( itemType == LfToolbarItemType.Separator )
            {
                return this.AddSeparator();
            }
            else
            {
                LfToolbarItem item = null;
                Command cmd = BaseProject.CommandManager[commandId];
                switch (itemType)
                {
                    case LfToolbarItemType.Button:
                    case LfToolbarItemType.ToggleButton:
                        item = new LfToolbarItem(cmd);
                        break;

                    case LfToolbarItemType.SplitButton:
                    case LfToolbarItemType.DropDown:
                        // The as cast gives null when the command is not a CommandGroup, and that
                        // null is passed on to the constructor.
                        item = new LfToolbarGroupItem(cmd as CommandGroup);
                        break;

                    case LfToolbarItemType.Label:
                        item = new LfToolbarItem();
                        break;

                    case LfToolbarItemType.ComboBox:
                        item = new LfToolbarComboBoxItem(cmd as CommandChoice);
                        break;

                    case LfToolbarItemType.EditBox:
                        item = new LfToolbarTextBoxItem(cmd);
                        break;

                    case LfToolbarItemType.SearchBox:
                        // The search box is built without a command, and the command is attached
                        // afterwards.
                        item = new LFToolbarSearchBoxItem();
                        item.Command = cmd;
                        break;

                    // Adds nothing and returns -1, the same value IndexOf uses for not found, so
                    // callers cannot tell these apart from an index.
                    default:    // None, ProgressBar, StatusLabel
                        return -1;
                }
                // ItemType is assigned after construction because Button and ToggleButton share a
                // constructor and are told apart only by this value.
                item.ItemType = itemType;
                return this.Add(item);
            }
        }

        /// <summary>
        /// Inserts a new LfToolbarItem in the collection at the specified index.
        /// </summary>
        /// <param name="index"> The index to insert the LfToolbarItem into.</param>
        /// <param name="ToolbarItem"> The LfToolbarItem to Add.</param>
        public void Insert(int index, LfToolbarItem ToolbarItem)
        {
            // Same order as Add. The index must lie in 0..Count, or List.Insert throws
            // ArgumentOutOfRangeException.
            m_Toolbar.Dirty = true;
            ToolbarItem.Toolbar = m_Toolbar;
            List.Insert(index, ToolbarItem);
        }

        /// <summary>
        /// Inserts a new LfToolbarItem from the given commandId in the collection at the specified index.
        /// </summary>
        /// <param name="index"> The index to insert the LfToolbarItem into.</param>
        /// <param name="commandId"> The id of the Command to convert to a new LfToolbarItem.</param>
        public void Insert(int index, string commandId)
        {
            Insert(index, new LfToolbarItem(BaseProject.CommandManager[commandId]));
        }

        /// <summary>
        /// Inserts a new LfToolbarItem as a ToggleButton from the given ToggleCommand in the collection at the specified index.
        /// </summary>
        /// <param name="index"> The index to insert the LfToolbarItem into.</param>
        /// <param name="commandId"> The id of the Command to convert to a new LfToolbarItem.</param>
        /// <param name="checkedItem"> Indicates if the item is toggle to a checked state.</param>
        public void Insert(int index, string commandId, bool checkedItem)
        {
            // The item is always created as a ToggleButton, and checkedItem does not affect it
            // here.
            LfToolbarItem tbItem = new LfToolbarItem(BaseProject.CommandManager[commandId]);
            tbItem.ItemType = LfToolbarItemType.ToggleButton;
            Insert(index, tbItem);
        }

        /// <summary>
        /// Insert a LfToolbarItem of given type and an associated command.
        /// </summary>
        /// <param name="commandId">Id of an existed command.</param>
        /// <param name="itemType">The required toolbar item type.</param>
        /// <param name="index"> The index to insert the LfToolbarItem into.</param>
        public void Insert(int index, string commandId, LfToolbarItemType itemType)
        {
            // A separator is inserted without looking up commandId.
            if (itemType == LfToolbarItemType.Separator)
                this.Insert(index, new LfToolbarItem());
            else
            {
                LfToolbarItem item = null;
                Command cmd = BaseProject.CommandManager[commandId];
                switch (itemType)
                {
                    case LfToolbarItemType.Button:
                    case LfToolbarItemType.ToggleButton:
                        item = new LfToolbarItem(cmd);
                        break;

                    case LfToolbarItemType.SplitButton:
                    case LfToolbarItemType.DropDown:
                        item = new LfToolbarGroupItem(cmd as CommandGroup);
                        break;

                    case LfToolbarItemType.Label:
                        item = new LfToolbarItem();
                        break;

                    case LfToolbarItemType.ComboBox:
                        item = new LfToolbarComboBoxItem(cmd as CommandChoice);
                        break;

                    case LfToolbarItemType.EditBox:
                        item = new LfToolbarTextBoxItem(cmd);
                        break;

                    case LfToolbarItemType.SearchBox:
                        item = new LFToolbarSearchBoxItem();
                        item.Command = cmd;
                        break;

                    // These return without inserting anything, and the caller gets no signal
                    // because the method is void.
                    case LfToolbarItemType.Separator:       // handled separately
                    case LfToolbarItemType.ProgressBar:     // ProgressBar should only be added using Item
                    case LfToolbarItemType.StatusLabel:     // StatusLabel should only be added using Item
                        return;

                    default:
                        return;
                }
                item.ItemType = itemType;
                this.Insert(index, item);
            }
        }

        /// <summary>
        /// Gets the index of the LfToolbarItem associated with the given commandId.
        /// </summary>
        /// <param name="commandId"> The id of the command.</param>
        /// <returns>The index of the LfToolbarItem or -1 if a LfToolbarItem associated to the commandId does not exist.</returns>
        public int IndexOf(string commandId)
        {
            Command cmd = BaseProject.CommandManager[commandId];
            // A null lookup result gives -1 without scanning the list.
            if (cmd != null)
            {
                return IndexOf(cmd);
            }
            return -1;
        }
        /// <summary>
        /// Gets the index of the LfToolbarItem associated with the given Command.
        /// </summary>
        /// <param name="cmd"> The Command object associated with the LfToolbarItem.</param>
        /// <returns>The index of the LfToolbarItem.</returns>
        public int IndexOf(Command cmd)
        {
            for (int i = 0; i < List.Count; i++)
            {
                // Entries that are not LfToolbarItem are skipped rather than cast, and the first
                // match wins.
                LfToolbarItem lfTbItem = List[i] as LfToolbarItem;
                if (null != lfTbItem && lfTbItem.Command == cmd)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds a separator to the end of the toolbar.
        /// </summary>
        /// <returns> The index to the new separator (LfToolbarItem).</returns>
        public int AddSeparator()
        {
            return this.Add(new LfToolbarItem());
        }

        /// <summary>
        /// Adds a separator to the end of the toolbar.
        /// </summary>
        /// <param name="id"> Id of the separator.</param>
        /// <returns> The index to the new separator (LfToolbarItem).</returns>
        public int AddSeparator(string id)
        {
            LfToolbarItem t = new LfToolbarItem();
            // This dereferences Command, so the parameterless item must carry one here. The id
            // becomes both the command id and the name, so the separator can later be found by
            // name or removed by command id.
            t.Command.ID = id;
            t.Name = id;
            return Add(t);
        }

        /// <summary>
        /// Removes the given LfToolbarItem from the collection.
        /// </summary>
        /// <param name="ToolbarItem"> The LfToolbarItem to Remove.</param>
        public void Remove(LfToolbarItem ToolbarItem)
        {
            // The toolbar is marked dirty before the removal. An item that is not in the
            // collection makes List.Remove throw ArgumentException.
            m_Toolbar.Dirty = true;
            List.Remove(ToolbarItem);
        }

        /// <summary>
        /// Removes an LfToolbarItem with the given commandId in the collection.
        /// </summary>
        /// <param name="commandId"> The id of the command associated with the LfToolbarItem to remove.</param>
        public void Remove(string commandId)
        {
            LfToolbarItem lfItem = null;
            // The match is only remembered inside the loop and removed afterwards, because
            // removing from the collection while enumerating it would invalidate the enumerator.
            // Items with a null Command are skipped. Only the first match is removed, and an
            // unknown id removes nothing.
            foreach (LfToolbarItem tbItem in this)
            {
                if (tbItem.Command != null && tbItem.Command.ID == commandId)
                {
                    lfItem = tbItem;
                    break;
                }
            }
            if (lfItem != null)
            {
                Remove(lfItem);
            }
        }

        /// <summary>
        /// Create a new LfToolbarItem. This item is not added to the collection, but it can
        /// be added to manu or context menu.
        /// </summary>
        /// <returns></returns>
        public LfToolbarItem New()
        {
            // The item is given the toolbar but is not stored in the list, so the toolbar is not
            // marked dirty.
            return new LfToolbarItem(m_Toolbar);
        }

        /// <summary>
        /// Determines if any of the LfToolbarItems in the collection are dirty.
        /// </summary>
        internal bool IsDirty()
        {
            // Returns on the first dirty item. An empty collection gives false. Only the items'
            // own flags are checked, not the toolbar's Dirty flag.
            foreach (LfToolbarItem item in this)
            {
                if (item.Dirty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets any dirty LfToolbarItems in the collection to Not Dirty
        /// after they've been added as a result from loading or UpdateToolbar.
        /// </summary>
        internal void SetNotDirty()
        {
            // Clears only the items' flags. The toolbar's own Dirty flag is left unchanged.
            foreach (LfToolbarItem item in this)
            {
                item.Dirty = false;
            }
        }
        #endregion
    }
}
