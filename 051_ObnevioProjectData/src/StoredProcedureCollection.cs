/*
 * Holds an ordered list of StoredProcedure objects behind IList<StoredProcedure>, with a read-only
 * flag fixed at construction. On a read-only instance each mutator does nothing and Remove returns
 * false. Empty is one shared read-only instance, which Adapter.StoredProcedures returns when there
 * is no wrapped adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    [Serializable]
    public class StoredProcedureCollection : IList<StoredProcedure>
    {
        private List<StoredProcedure> innerList = new List<StoredProcedure>();
        private bool isReadOnly = false;
        /// <summary>
        /// Built read-only, so adds to this shared instance are ignored and it stays empty for
        /// every caller.
        /// </summary>
        private static StoredProcedureCollection emptyCollection = new StoredProcedureCollection(true);

        //first parameter is optional so it can be used in XmlSerializer
        public StoredProcedureCollection() : this(false) { }

        protected StoredProcedureCollection(bool readOnly)
        {
            isReadOnly = readOnly;
        }

        public static StoredProcedureCollection Empty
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
        
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }
        
        public StoredProcedure this[int index]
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
        
        #region class methods

        public StoredProcedure[] ToArray()
        {
            // Returns a new array, so changes to that array do not reach the collection.
            return innerList.ToArray();
        }

        #endregion

        #region IList Members

        public int IndexOf(StoredProcedure item)
        {
            return innerList.IndexOf(item);
        }

        public void Insert(int index, StoredProcedure item)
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

        public void Add(StoredProcedure item)
        {
            // Silently ignored when read-only, like Insert, RemoveAt and Clear.
            if (!IsReadOnly)
            { innerList.Add(item); }
        }

        public void Clear()
        {
            if (!IsReadOnly)
            { innerList.Clear(); }
        }

        public bool Contains(StoredProcedure item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(StoredProcedure[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(StoredProcedure item)
        {
            // False both when the item is absent and when the collection is read-only; the &&
            // skips the list entirely in the read-only case.
            return (!IsReadOnly && innerList.Remove(item) ? true : false);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<StoredProcedure> GetEnumerator()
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
