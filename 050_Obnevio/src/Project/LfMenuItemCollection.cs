/*
 * Keeps the ordered items of one LfMenu in a list created on first use, and most changes set that
 * menu's IsDirty to true. Items can be added directly, built from a command ID looked up in
 * BaseProject.CommandManager, or created without a command through the separator and AddNew
 * helpers. The owning menu combines its own flag with IsDirty() here, and clearing the menu's flag
 * calls SetNotDirty() to reset every item.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

namespace Obnevio.Project
{
    /// <summary>
    /// Summary description for LfMenuItemCollection.
    /// </summary>
    public class LfMenuItemCollection : IList<LfMenuItem>
    {
        /// <summary>
        /// Stays null until InnerList is first read, so members go through InnerList rather than
        /// this field.
        /// </summary>
        private List<LfMenuItem> innerList = null;
        private LfMenu parentMenu = null;

        public LfMenuItemCollection(LfMenu menu)
        {
            parentMenu = menu;
        }

        protected List<LfMenuItem> InnerList {
            get {
                if (innerList == null) {
                    innerList = new List<LfMenuItem>();
                }
                return innerList;
            }
        }

        /// <summary>
        /// Returns the new item's position, which is Count - 1 after the append, e.g. 2 when the
        /// list held two items.
        /// </summary>
        public int Add(LfMenuItem menuItem)
        {
            parentMenu.IsDirty = true;
            InnerList.Add(menuItem);
            return InnerList.Count - 1;
        }

        public void AddSeparator() {
            AddNew();
        }

        /// <summary>
        /// Returns -1 and leaves the list and dirty flag unchanged when CommandManager has no
        /// command for the ID.
        /// </summary>
        public int Add(string commandId) {
            Command command = BaseProject.CommandManager[commandId];
            if (command != null)
                return Add(new LfMenuItem(command));

            return -1;
        }

        public void Insert(int index, LfMenuItem item) {
            parentMenu.IsDirty = true;
            InnerList.Insert(index, item);
            return;
        }

        /// <summary>
        /// An unknown ID leaves the list and dirty flag unchanged, and the caller gets null instead
        /// of an item.
        /// </summary>
        public LfMenuItem Insert(int index, string commandId) {
            Command command = BaseProject.CommandManager[commandId];
            if (command != null) {
                parentMenu.IsDirty = true;
                LfMenuItem item = new LfMenuItem(command);
                InnerList.Insert(index, item);
                return item;
            }
            return null;
        }

        public void InsertSeparator(int index) {
            parentMenu.IsDirty = true;
            InnerList.Insert(index, new LfMenuItem());
        }

        public void Remove(LfMenuItem menuItem) {
            parentMenu.IsDirty = true;
            InnerList.Remove(menuItem);
        }

        public LfMenuItem this[int index] {
            [DebuggerStepThrough]
            get { return InnerList[index]; }
            set {
                // Sets the parent dirty only when != reports a different item, so assigning the
                // same item back is not a change.
                if (InnerList[index] != value) {
                    InnerList[index] = value;
                    parentMenu.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Creates an item without adding it, so the list and dirty flag stay as they are.
        /// </summary>
        public LfMenuItem New() {
            return new LfMenuItem();
        }

        public LfMenuItem AddNew() {
            LfMenuItem item = new LfMenuItem();
            Add(item);
            return item;
        }

        /// <summary>
        /// True as soon as one item reports Dirty; an empty collection is never dirty.
        /// </summary>
        internal bool IsDirty() {
            foreach (LfMenuItem item in this) {
                if (item.Dirty)
                    return true;
            }
            return false;
        }

        internal void SetNotDirty() {
            foreach (LfMenuItem item in this)
            {
                item.Dirty = false;
            }
        }

        #region IList<LfMenuItem> Members

        public int IndexOf(LfMenuItem item)
        {
            return InnerList.IndexOf(item);
        }

        public void RemoveAt(int index)
        {
            InnerList.RemoveAt(index);
            parentMenu.IsDirty = true;
        }

        #endregion

        #region ICollection<LfMenuItem> Members

        /// <summary>
        /// Calls through the ICollection interface append without setting the parent dirty, unlike
        /// the public Add.
        /// </summary>
        void ICollection<LfMenuItem>.Add(LfMenuItem item)
        {
            InnerList.Add(item);
        }

        public void Clear()
        {
            InnerList.Clear();
            parentMenu.IsDirty = true;
        }

        public bool Contains(LfMenuItem item)
        {
            return InnerList.Contains(item);
        }

        public void CopyTo(LfMenuItem[] array, int arrayIndex)
        {
            InnerList.CopyTo(array, arrayIndex);
        }

        public Int32 Count
        {
            get { return InnerList.Count; }
        }

        bool ICollection<LfMenuItem>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<LfMenuItem>.Remove(LfMenuItem item)
        {
            if (InnerList.Remove(item))
            {
                parentMenu.IsDirty = true;
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<LfMenuItem> Members

        public IEnumerator<LfMenuItem> GetEnumerator()
        {
            return InnerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return InnerList.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Matches with case-sensitive ordinal equality and removes the first match only; with no
        /// match, Remove(null) still sets the parent dirty while removing nothing.
        /// </summary>
        public void Remove(string commandId) {
            LfMenuItem found = null;
            foreach (LfMenuItem item in InnerList) {
                if (item.Command != null && item.Command.ID == commandId) {
                    found = item;
                    break;
                }
            }

            Remove(found);
        }

		/// <summary>
		/// List.Sort is not stable, so items of equal Rank may change order; no dirty flag is set.
		/// </summary>
		public void Sort()
		{
			InnerList.Sort(new MenuItemSorter());
		}

		public class MenuItemSorter : System.Collections.Generic.IComparer<LfMenuItem>
		{
			/// <summary>
			/// Ascending by Rank: x.Rank 2 and y.Rank 5 give a negative result, so x comes first.
			/// </summary>
			public int Compare(LfMenuItem x, LfMenuItem y)
			{
				return x.Rank.CompareTo(y.Rank);
			}
		}
	}
}
