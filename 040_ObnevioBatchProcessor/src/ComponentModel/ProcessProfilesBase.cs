using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents the a collection of profiles
    /// </summary>
    public class ProcessProfilesBase
: BaseTreeItemImpl, ICompositeTreeItem, IList<ProcessProfile>, IEnumerable<ISessionItem>
    {
        /// <summary>
        /// Backing store for the profiles; every list member reads or writes this list.
        /// </summary>
        private List<ProcessProfile> innerList = new List<ProcessProfile>();

        #region ICompositeTreeItem Members

        /// <summary>
        /// The tree walks this collection itself as its children, so tree order is list order.
        /// </summary>
        IEnumerable<ISessionItem> ICompositeTreeItem.Children
        {
            get { return this; }
        }

        [Browsable(false)]
        int ICompositeTreeItem.ChildCount
        {
            get { return this.Count; }
        }

        #endregion

        #region IList<ProcessDef> Members

        /// <summary>
        /// Looks for the given profile in the collection.
        /// </summary>
        /// <param name="item">Identifies the profile to find.</param>
        /// <returns>The index of the profile if found.</returns>
        [Browsable(false)]
        public int IndexOf(ProcessProfile item)
        {
            // Matches by reference equality unless ProcessProfile overrides Equals; a distinct
            // profile with the same name returns -1.
            return innerList.IndexOf(item);
        }

        /// <summary>
        /// Inserts a profile into the collection.
        /// </summary>
        /// <param name="index">The position for the new profile.</param>
        /// <param name="item">The profile to be added.</param>
        public void Insert(int index, ProcessProfile item)
        {
            ((ISessionItem)item).Parent = this;
            // Insert parents the profile but raises no OnItemAdded, unlike Add, so derived classes
            // see no notification for inserts.
            innerList.Insert(index, item);
        }

        /// <summary>
        /// Removes the profile at the given index
        /// </summary>
        /// <param name="index">The position of the profile to remove</param>
        public void RemoveAt(int index)
        {
            // RemoveAt raises no OnItemRemoved and leaves Parent pointing here; only Remove(item)
            // notifies.
            innerList.RemoveAt(index);
        }

        /// <summary>
        /// Gets or sets the profile at the indexed location
        /// </summary>
        /// <param name="index">The position of thee item</param>
        /// <returns>The process definition at the indexed location</returns>
        [Browsable(false)]
        public ProcessProfile this[int index]
        {
            get { return innerList[index]; }
            set {
                // The replaced profile keeps its old Parent; only the new value is attached. A
                // null value throws when its Parent is set, after it is already stored.
                innerList[index] = value;
                (value as ISessionItem).Parent = this;    //attach to self
            }
        }

        /// <summary>
        /// Gets the profile with the given process name
        /// </summary>
        /// <param name="name">The process name of the profile to find</param>
        /// <returns>The matching profile or null</returns>
        [Browsable(false)]
        public ProcessProfile this[string name]
        {
            // Lookup is by ProcessCollectionName, not by Name, so every profile using the default
            // "Processes" matches the first one.
            get { return FindProfile(name); }
        }

        /// <summary>
        /// Looks for a profile by the given name
        /// </summary>
        /// <param name="name">The process name of the profile to find</param>
        /// <returns>The matching profile or null</returns>
        public ProcessProfile FindProfile(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Linear scan returning the first match; duplicate collection names make later
                // profiles unreachable through this lookup.
                if (this[i].ProcessCollectionName == name)
                    return this[i];
            }

            return null;
        }

        /// <summary>
        /// Looks for a process by the given key
        /// </summary>
        /// <param name="key">The key to search with</param>
        /// <returns>The process found, or null if failure</returns>
        public ProcessProfile FindProcessByKey(string key)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Keys are per-profile GUID strings assigned at construction, so at most one
                // profile normally matches.
                if (((ISessionItem)this[i]).Key == key)
                    return this[i];
            }

            return null;
        }
        #endregion

        #region ICollection<ProcessDef> Members

        /// <summary>
        /// Adds a new process profile to the collection.
        /// </summary>
        /// <param name="item">The new profile.</param>
        public void Add(ProcessProfile item)
        {
            ((ISessionItem)item).Parent = this;
            innerList.Add(item);

            // The notification follows the list change, so an override already sees the profile in
            // the collection.
            OnItemAdded(item);
        }

        /// <summary>
        /// Adds a new process profile to the collection.
        /// </summary>
        /// <param name="item">The new profile.</param>
        /// <param name="save">If true, it will save right away.</param>
        public void Add(ProcessProfile item, bool save)
        {
            ((ISessionItem)item).Parent = this;
            innerList.Add(item);
            // With save false the profile is added and parented but no OnItemAdded fires; used
            // when the caller must not trigger the added hook, such as during loading.
            if (save)
            {
                OnItemAdded(item);
            }
        }

        /// <summary>
        /// Removes all profiles from the collection.
        /// </summary>
        public void Clear()
        {
            // Clears without OnItemRemoved for each profile and without resetting their Parent.
            innerList.Clear();
        }

        /// <summary>
        /// Checks if a given profile exists in the collection
        /// </summary>
        /// <param name="item">The profile to look for</param>
        /// <returns>Returns true if the item is within the collection</returns>
        public bool Contains(ProcessProfile item)
        {
            return innerList.Contains(item);
        }

        /// <summary>
        /// Copies all of the profiles to the given destination array.
        /// </summary>
        /// <param name="array">The array to insert into.</param>
        /// <param name="arrayIndex">The index at which to insert the array.</param>
        public void CopyTo(ProcessProfile[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of process profiles in the collection.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get { return innerList.Count; }
        }

        /// <summary>
        /// Gets the number of profiles that are enabled.
        /// </summary>
        [Browsable(false)]
        public int EnabledCount
        {
            // Returns the total count; no enabled filter is applied.
            get { return innerList.Count; }
        }

        [Browsable(false)]
        bool ICollection<ProcessProfile>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the input profile from the collection.
        /// </summary>
        /// <param name="item">The process profile to remove.</param>
        /// <returns>True if the item is removed.</returns>
        public bool Remove(ProcessProfile item)
        {
            // The hook fires only when the profile was actually present.
            bool ret = innerList.Remove(item);
            if (ret)
            {
                OnItemRemoved(item);
            }

            return ret;
        }

        #endregion

        #region IEnumerable<IProcessProfile> Members


        /// <summary>
        /// Gets the enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<ProcessProfile> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region ICompositeTreeItem Members

        /// <summary>
        /// Non-profile children, including null, report -1 instead of throwing.
        /// </summary>
        public int IndexOf(ISessionItem child)
        {
            ProcessProfile profile = child as ProcessProfile;
            if (profile != null)
            {
                return IndexOf(profile);
            }
            else
            {
                return -1;
            }
        }

        ISessionItem ICompositeTreeItem.this[int index]
        {
            get { return this[index]; }
        }

        IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
        {
            // Wraps the list so the tree enumerates profiles as ISessionItem.
            return new SessionItemEnumerator<ProcessProfile>(innerList);
        }

        #endregion



        /// <summary>
        /// Gets the type for the item.
        /// </summary>
        protected override SessionItemType ItemType
        {
            // Subclasses override this to report their own item type.
            get { return ((ISessionItem)this).ItemType; }
        }


        /// <summary>
        /// Use this method to create a new profile.
        /// </summary>
        /// <returns>The newly created profile.</returns>
        public virtual ProcessProfile CreateProfile()
        {
            // Base collection creates nothing; callers must handle null unless a subclass
            // overrides.
            return null;
        }


        /// <summary>
        /// Raised when a profile is added.
        /// </summary>
        /// <param name="item">Identifies the profile being added.</param>
        protected virtual void OnItemAdded(ProcessProfile item)
        {
        }

        /// <summary>
        /// Raised when a profile is removed.
        /// </summary>
        /// <param name="item">Identifies the process profile.</param>
        protected virtual void OnItemRemoved(ProcessProfile item)
        {
        }

    }




}
