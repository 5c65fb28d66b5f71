/*
 * Holds an ordered list of Column objects behind IList<Column>, with a read-only flag fixed at
 * construction. When the flag is set, each mutating member does nothing instead of throwing, and
 * Empty is one shared read-only instance. GetFilteredList selects columns by their IsMarked flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    [Serializable]
    public class ColumnCollection : IList<Column>
    {
        private List<Column> innerList = new List<Column>();
        private bool isReadOnly = false;
        /// <summary>
        /// Returned exactly as assigned; nothing in this class sets it.
        /// </summary>
        private DateTime generatedTime;
        /// <summary>
        /// Built read-only, so adds to this shared instance are ignored and it stays empty for
        /// every caller.
        /// </summary>
        private static ColumnCollection emptyCollection = new ColumnCollection(true);

        //first parameter is optional so it can be used in XmlSerializer
        public ColumnCollection() : this(false) { }

        protected ColumnCollection(bool readOnly)
        {
            isReadOnly = readOnly;
        }

        public static ColumnCollection Empty
        {
            get { return emptyCollection; }
        }

        public int Count
        {
            get { return innerList.Count; }
        }

        public bool IsEmpty
        {
            get { return (this.Count == 0); }
        }

        public DateTime GeneratedTime
        {
            get { return this.generatedTime;  }
            set { this.generatedTime = value; }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public Column this[int index]
        {
            get
            {
                return innerList[index];
            }
            set
            {
                // On a read-only instance the assignment is dropped without error.
                if (!IsReadOnly)
                { innerList[index] = value; }
           }
        }

        public Column[] ToArray()
        {
            return innerList.ToArray();
        }

        /// <summary>
        /// Returns a new list holding the same Column objects in collection order. Passing (true,
        /// false) gives only marked columns, (false, true) only unmarked ones, (true, true) all of
        /// them, and (false, false) an empty list.
        /// </summary>
        public List<Column> GetFilteredList(bool includeMarked, bool includeUnmarked)
        {
            List<Column> list = new List<Column>();

            foreach (Column column in this.innerList)
            {
                if (column.IsMarked && includeMarked)
                { list.Add(column); }
                else if (!column.IsMarked && includeUnmarked)
                { list.Add(column); }
            }

            return list;
        }

        #region IList Members

        public int IndexOf(Column item)
        {
            return innerList.IndexOf(item);
        }

        public void Insert(int index, Column item)
        {
            if (!IsReadOnly)
            { innerList.Insert(index, item); }
        }

        public void RemoveAt(int index)
        {
            if (!IsReadOnly)
            { innerList.RemoveAt(index); }
        }

        #endregion

        #region ICollection Members

		public void Add(Column item)
        {
            if (!IsReadOnly)
            { innerList.Add(item); }
        }

        public void Clear()
        {
            if (!IsReadOnly)
            { innerList.Clear(); }
        }

        public bool Contains(Column item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(Column[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(Column item)
        {
            // False both when the item is absent and when the collection is read-only; the &&
            // skips the list entirely in the read-only case.
            return (!IsReadOnly && innerList.Remove(item) ? true : false);
        }

		#endregion

		#region IEnumerable Members

		public IEnumerator<Column> GetEnumerator()
		{
			// Hands out the inner List's enumerator, so changing the collection during a foreach
			// makes the next MoveNext throw InvalidOperationException.
			return innerList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return innerList.GetEnumerator();
		}
		#endregion
	}
}
