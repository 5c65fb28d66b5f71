/*
 * Keeps an ordered list of tool-window notification targets and passes session events to them.
 * Each Notify method walks the list through this class's enumerator, which is the inner List's,
 * and calls one callback on each entry in insertion order. All list members hand straight off to
 * the private List, so its rules on indexes, nulls and duplicates apply unchanged.
 */
using System;
using System.Collections.Generic;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A collection of <see cref="IToolWindowNotifications"/>  that can be easily notified when an action occurs.
    /// </summary>
    public class ToolWindowNotificationManager : IList<IToolWindowNotifications>
    {
        #region IList<IToolWindowNotifications> Members

        public int Count
        {
            get { return this.innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// An index outside 0 to Count - 1 makes the inner List throw ArgumentOutOfRangeException.
        /// </summary>
        public IToolWindowNotifications this[int index]
        {
            get { return innerList[index]; }
            set { innerList[index] = value; }
        }

        public int IndexOf(IToolWindowNotifications item)
        {
            return this.innerList.IndexOf(item);
        }

        public void Insert(int index, IToolWindowNotifications item)
        {
            this.innerList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.innerList.RemoveAt(index);
        }

        /// <summary>
        /// Duplicates are allowed, so an entry added twice gets every notification twice. Remove
        /// takes out only the first occurrence.
        /// </summary>
        public void Add(IToolWindowNotifications item)
        {
            this.innerList.Add(item);
        }

        public void Clear()
        {
            this.innerList.Clear();
        }

        public bool Contains(IToolWindowNotifications item)
        {
            return this.innerList.Contains(item);
        }

        public void CopyTo(IToolWindowNotifications[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(IToolWindowNotifications item)
        {
            return this.innerList.Remove(item);
        }

        public IEnumerator<IToolWindowNotifications> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion

        public void NotifyItemUpdated(ISessionItem item, string property)
        {
            // Changing the list from inside a callback, such as adding or removing an entry, makes
            // the List enumerator throw InvalidOperationException on the next step. An exception
            // from any callback also ends the loop, so the entries after it are not notified.
            foreach (IToolWindowNotifications item2 in this)
            {
                item2.ItemUpdated(item, property);
            }
        }

        public void NotifyStartProcessing()
        {
            foreach (IToolWindowNotifications item in this)
            {
                item.ProcessingStarted();
            }
        }

        public void NotifyStopProcessing()
        {
            foreach (IToolWindowNotifications item in this)
            {
                item.ProcessingStopped();
            }
        }

        public void NotifyCustomEvent(String customEvent, Object data)
        {
            foreach (IToolWindowNotifications item in this)
            {
                item.CustomNotification(customEvent, data);
            }
        }

        /// <summary>
        /// Created by the field initializer, so it exists before any member runs even though it is
        /// declared last. It is never handed out directly.
        /// </summary>
        private List<IToolWindowNotifications> innerList = new List<IToolWindowNotifications>();
    }
}
