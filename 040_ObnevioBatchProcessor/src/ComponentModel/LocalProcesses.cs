/*
 * Holds an ordered list of process proxies and exposes it three ways: as a plain
 * `IList<ProcessProxy>`, as a composite tree node, and as a sequence of `ISessionItem`. Every view
 * reads and writes the same private list, so changes made through one view show up at once in the
 * others. Lookup by name or key is a linear scan that returns the first match. The tree-node
 * members hand their work on to the list members, and the session-item enumeration uses
 * `SessionItemEnumerator`.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [BPItem(false)]
    public class LocalProcesses : BaseTreeItemImpl,
        IList<ProcessProxy>,
        ICompositeTreeItem, IEnumerable<ISessionItem>
    {
        #region IList<ProcessProxy> Members
        /// <summary>
        /// Single backing store for every member of this class; nothing else in the class holds
        /// proxies.
        /// </summary>
        private List<ProcessProxy> innerList = new List<ProcessProxy>();

        [Browsable(false)]
        public int Count
        {
            get
            {
                return innerList.Count;
            }
        }

        /// <summary>
        /// Recounted on every read by walking the whole list, so the cost grows with `Count`; an
        /// empty list gives 0.
        /// </summary>
        [Browsable(false)]
        public int EnabledCount
        {
            get 
            {
                int enabledCount = 0;
                foreach (ProcessProxy proxy in innerList)
                {
                    if (proxy.Enabled)
                    {
                        ++enabledCount;
                    }
                }

                return enabledCount;
            }
        }

        [Browsable(false)]
        bool ICollection<ProcessProxy>.IsReadOnly
        {
            get { return false; }
        }

        [Browsable(false)]
        public ProcessProxy this[int index]
        {
            get
            {
                return innerList[index];
            }
            set
            {
                innerList[index] = value;
            }
        }

        public int IndexOf(ProcessProxy item)
        {
            return innerList.IndexOf(item);
        }

        public void Insert(int index, ProcessProxy item)
        {
            innerList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            innerList.RemoveAt(index);
        }

        [Browsable(false)]
        public ProcessProxy this[string name]
        {
            get
            {
                return FindProcess(name);
            }
        }

        /// <summary>
        /// Compares names with ordinal `==` in index order, so if two proxies share a name the one
        /// with the lower index wins; returns null when nothing matches, including for an empty
        /// list.
        /// </summary>
        public virtual ProcessProxy FindProcess(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-match scan as `FindProcess`, but it compares each proxy's `ISessionItem.Key`
        /// instead of its `Name`; returns null when nothing matches.
        /// </summary>
        public ProcessProxy FindProcessByKey(string key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (((ISessionItem)this[i]).Key == key)
                {
                    return this[i];
                }
            }

            return null;
        }

        public void Add(ProcessProxy item)
        {
            innerList.Add(item);
        }

        public void Clear()
        {
            innerList.Clear();
        }

        public bool Contains(ProcessProxy item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(ProcessProxy[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(ProcessProxy item)
        {
            return innerList.Remove(item);
        }

        public IEnumerator<ProcessProxy> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        #endregion

        #region ICompositeTreeItem Members

        /// <summary>
        /// Returns the collection itself, so enumerating the children goes through the explicit
        /// `IEnumerable&lt;ISessionItem&gt;` enumerator below.
        /// </summary>
        IEnumerable<ISessionItem> ICompositeTreeItem.Children
        {
            get { return this; }
        }

        [Browsable(false)]
        int ICompositeTreeItem.ChildCount
        {
            get { return Count; }
        }

        ISessionItem ICompositeTreeItem.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        /// <summary>
        /// A null child, or one that is not a `ProcessProxy`, gives -1 without touching the list;
        /// any other child is looked up by the list's own `IndexOf`.
        /// </summary>
        public int IndexOf(ISessionItem child)
        {
            ProcessProxy item = child as ProcessProxy;
            if (item != null)
            {
                return IndexOf(item);
            }

            return -1;
        }
        #endregion

        #region IEnumerable<ISessionItem> Members

        /// <summary>
        /// Wraps the live backing list, so items added or removed while enumerating are seen by
        /// later `MoveNext` calls.
        /// </summary>
        IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
        {
            return new SessionItemEnumerator<ProcessProxy>(innerList);
        }

        #endregion

        #region BaseTreeItemImpl Members

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.ProcessCollection; }
        }

        #endregion
    }

}
