/*
 * Holds an ordered list of StoredProcedureParameter objects with a read-only flag fixed at
 * construction, under which each mutator does nothing. Two collections are equal when they hold
 * pairwise-equal parameters in the same order, and a static Equals also accepts nulls. The
 * collection writes itself as a Parameters element wrapping one Parameter element per item, and
 * ReadXml reads that shape back. Clone copies every parameter into a new writable collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    [Serializable]
    public class StoredProcedureParameterCollection : IList<StoredProcedureParameter>, IEquatable<StoredProcedureParameterCollection>, ILfSerializable, ICloneable
    {
        public const string XmlElementName = "Parameters";

        private List<StoredProcedureParameter> innerList = new List<StoredProcedureParameter>();
        private bool isReadOnly = false;
        /// <summary>
        /// Built read-only, so adds to this shared instance are ignored and it stays empty.
        /// </summary>
        private static StoredProcedureParameterCollection emptyCollection = new StoredProcedureParameterCollection(true);

        //first parameter is optional so it can be used in XmlSerializer
        public StoredProcedureParameterCollection() : this(false) { }

        protected StoredProcedureParameterCollection(bool readOnly)
        {
            this.isReadOnly = readOnly;
        }

        public static StoredProcedureParameterCollection Empty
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
        
        public StoredProcedureParameter this[int index]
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

        public StoredProcedureParameter[] ToArray()
        {
            return innerList.ToArray();
        }

        public static bool Equals(StoredProcedureParameterCollection obj1, StoredProcedureParameterCollection obj2)
        {
            // (null, null) gives true and (null, x) gives false; (x, null) reaches the instance
            // Equals, which returns false for a null argument.
            if (obj1 == null && obj2 == null)
            {
                return true;
            }
            else if (obj1 == null)
            {
                return false;
            }
            else
            {
                return obj1.Equals(obj2);
            }
        }

        #endregion

        #region IList Members

        public int IndexOf(StoredProcedureParameter item)
        {
            return innerList.IndexOf(item);
        }

        public void Insert(int index, StoredProcedureParameter item)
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

        public void Add(StoredProcedureParameter item)
        {
            if (!IsReadOnly)
            { innerList.Add(item); }
        }

        public void Clear()
        {
            if (!IsReadOnly)
            { innerList.Clear(); }
        }

        public bool Contains(StoredProcedureParameter item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(StoredProcedureParameter[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(StoredProcedureParameter item)
        {
            // False both when the item is absent and when the collection is read-only.
            return (!IsReadOnly && innerList.Remove(item) ? true : false);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<StoredProcedureParameter> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }
        #endregion

        #region IEquatable Members

        public bool Equals(StoredProcedureParameterCollection other)
        {
            // A difference in count ends the check before any items are compared.
            if (other == null || Count != other.Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                // The comparison is order-sensitive, so [a, b] and [b, a] are not equal; each pair
                // goes through StoredProcedureParameter.Equals, which needs DataType set on both.
                if (!this[i].Equals(other[i]))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region ILfSerializable Members

        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            // With no parameters this writes an empty Parameters element, which ReadXml handles
            // through its isEmptyElement path.
            xmlWriter.WriteStartElement(XmlElementName);

            foreach (StoredProcedureParameter parameter in this)
            {
                parameter.WriteXml(xmlWriter, provider);
            }

            xmlWriter.WriteEndElement();
        }

        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            // The list is emptied before the element check, so it ends empty even when the reader
            // is not on a Parameters element; in that case the reader does not move.
            innerList.Clear();
            
            if (xmlReader.Name == XmlElementName)
            {
                // Captured before Read because afterwards the reader sits on the next node and
                // IsEmptyElement no longer describes Parameters.
                bool isEmptyElement = xmlReader.IsEmptyElement;
                xmlReader.Read();
                if (!isEmptyElement)
                {
                    // Stops on the closing Parameters tag, which has the same name; every child
                    // must be a Parameter element, because StoredProcedureParameter.ReadXml reads
                    // and advances only on that name.
                    while (xmlReader.Name != XmlElementName)
                    {
                        StoredProcedureParameter parameter = new StoredProcedureParameter();
                        parameter.ReadXml(xmlReader, version, provider);
                        innerList.Add(parameter);
                    }

                    // Consumes the closing Parameters tag.
                    xmlReader.ReadEndElement();
                }
                
                // Also consumes the next end tag, which belongs to the element enclosing
                // Parameters, so Parameters must be followed directly by its parent's closing tag,
                // and the reader is left after it.
                xmlReader.ReadEndElement();
            }
        }

        #endregion

        #region ICloneable Members

        public StoredProcedureParameterCollection Clone()
        {
            // Made through the public constructor, so a clone is writable even when cloned from
            // Empty.
            StoredProcedureParameterCollection collection = new StoredProcedureParameterCollection();
            foreach (var parameter in this)
            {
                // Each parameter is cloned, so editing the copy's items leaves the original's
                // unchanged.
                collection.Add(parameter.Clone());
            }
            return collection;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        
        #endregion
    }
}
