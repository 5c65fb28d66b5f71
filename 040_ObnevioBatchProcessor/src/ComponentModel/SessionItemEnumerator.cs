/*
 * Enumerates a `List<T>` of session items as `ISessionItem`, by index over the live list, with no
 * check for changes made while enumerating.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class SessionItemEnumerator<T> : IEnumerator<ISessionItem>
        where T : ISessionItem
    {
        public SessionItemEnumerator(List<T> list)
        {
            this.innerList = list;
            index = 0;
            currentItem = null;
        }

        private List<T> innerList;
        private ISessionItem currentItem;
        private int index;

        #region IEnumerator<ISessionItem> Members

        public ISessionItem Current
        {
            get { return currentItem; }
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return currentItem; }
        }

        public bool MoveNext()
        {
            // Sets `Current` before advancing the index, so after the last item `Current` is null
            // and `MoveNext` keeps returning false.
            if (index < innerList.Count)
            {
                currentItem = innerList[index];
                ++index;
                return true;
            }

            currentItem = null;
            return false;
        }

        /// <summary>
        /// Returns to before the first item, so the next `MoveNext` starts at index 0 again.
        /// </summary>
        public void Reset()
        {
            index = 0;
            currentItem = null;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
