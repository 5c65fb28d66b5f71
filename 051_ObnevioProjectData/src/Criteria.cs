/*
 * Holds a list of Criterion objects tied to an optional Table, or instead a custom query string
 * with its own input parameters, together with a timeout and an identity-token flag. Add, Insert,
 * Remove, RemoveAt, Clear and the indexer set or clear IsMarked on each criterion's Column, so
 * columns record whether a criterion uses them. MergeColumns swaps each criterion's column for the
 * table's Column of the same name, so those marks land on the table's own objects. ReadXml and
 * WriteXml round-trip either form, writing only the one that HasCustomQuery selects. A read-only
 * flag fixed at construction turns the mutators into no-ops, and Empty is one shared read-only
 * instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using Obnevio.Serialization;
using Obnevio.Project.Data.Runtime;

namespace Obnevio.Project.Data
{
    [Serializable]
    public sealed class Criteria : IList<Criterion>, ILfSerializable, ICloneable
    {
        public const string XmlElementName = "Criteria";

        private List<Criterion> innerList = new List<Criterion>();
        /// <summary>
        /// ReadXml rebuilds this, and MergeColumns matches criterion columns against its Columns.
        /// </summary>
        private Table criteriaTable;

        private string customCriteriaQuery = string.Empty;
        private bool hasCustomQuery = false;
        /// <summary>
        /// Null until CustomCriteriaParameters is first read, because that getter creates it;
        /// HasCustomQueryParameters tests the field so that checking does not create it.
        /// </summary>
        private InputParameterCollection customQueryParameters;

        private int timeout = -1; //-1 means there's no value
        private bool isReadOnly = false;
        /// <summary>
        /// Built read-only, so adds to this shared instance are ignored and it stays empty.
        /// </summary>
        private static Criteria emptyCollection = new Criteria(true);
        private bool isCreateIdentityTokenEnabled = false;

        //first parameter is optional so it can be used in XmlSerializer
        public Criteria() : this(false) { }

        //copy constructor
        public Criteria(Criteria copy)
        {
            // The read-only flag is copied as well, so a clone of Empty is also read-only.
            this.isReadOnly = copy.isReadOnly;
            this.hasCustomQuery = copy.hasCustomQuery;
            this.customCriteriaQuery = copy.customCriteriaQuery;
            this.isCreateIdentityTokenEnabled = copy.isCreateIdentityTokenEnabled;
            this.timeout = copy.timeout;
            if (copy.Table != null)
            {
                // The table is copied through its own constructor rather than shared with the
                // source.
                this.criteriaTable = new Table(copy.Table, true);
            }

            foreach (Criterion cOriginal in copy)
            {
                // Each criterion is copied and added straight to innerList, bypassing Add, so the
                // read-only flag copied above does not block it and no IsMarked flag is touched
                // here.
                this.innerList.Add(new Criterion(cOriginal));
            }

            // Uses the field-backed check so that copying creates no parameter collection on the
            // source or on the copy when the source never had one.
            if (copy.HasCustomQueryParameters)
            {
                foreach (var param in copy.CustomCriteriaParameters)
                {
                    // Parameters are rebuilt field by field, so the copy's collection and its
                    // items are separate from the source's.
                    var newParam = new InputParameter();
                    newParam.Name = param.Name;
                    newParam.Value = param.Value;
                    newParam.DataType = param.DataType;

                    this.CustomCriteriaParameters.Add(newParam);
                }
            }
        }

        internal Criteria(bool readOnly)
        {
            this.isReadOnly = readOnly;
        }

        #region class members

        public static Criteria Empty
        {
            get { return emptyCollection; }
        }

        [Browsable(false)]
        public int Count
        {
            get { return innerList.Count; }
        }

		[Browsable(false)]
		public Table Table
		{
			get { return criteriaTable; }
			set { criteriaTable = value; }
		}

        [Browsable(false)]
        public bool IsEmpty
        {
            get { return (this.Count == 0); }
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        [Browsable(false)]
        public bool HasCustomQuery
        {
            get { return hasCustomQuery; }
            set { hasCustomQuery = value; }
        }

        [Browsable(false)]
        public bool IsCreateIdentityTokenEnabled
        {
            get { return isCreateIdentityTokenEnabled; }
            set { isCreateIdentityTokenEnabled = value; }
        }

        [Browsable(false)]
        public bool HasCustomQueryParameters
        {
            get
            {
                // Becomes true after any read of CustomCriteriaParameters, since that getter
                // creates the collection.
                return customQueryParameters != null;
            }
        }

        [Browsable(false)]
        public string CustomCriteriaQuery
        {
            get { return customCriteriaQuery; }
            set { customCriteriaQuery = value; }
        }

        [Browsable(false)]
        public InputParameterCollection CustomCriteriaParameters
        {
            get
            {
                // Created on first access so callers can Add to it without a null check.
                if(this.customQueryParameters == null)
                {
                    this.customQueryParameters = new InputParameterCollection();
                }

                return customQueryParameters;
            }
            set { customQueryParameters = value; }
        }

        [Browsable(false)]
        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        [Browsable(false)]
        public Criterion this[int index]
        {
            get
            {
                return innerList[index];
            }
            set
            {
                if (!IsReadOnly)
                {
                    Criterion oldCrit = innerList[index];
                    // The outgoing criterion's column is unmarked before the new one is marked, so
                    // if both criteria share one Column it ends up marked.
                    if (oldCrit != null) { oldCrit.Column.IsMarked = false; }
                    innerList[index] = value;
                    if (value != null) { value.Column.IsMarked = true; }
                }
            }
        }
        #endregion

        public Criteria Clone()
        {
            return new Criteria(this);
        }

        public Criterion[] ToArray()
        {
            return innerList.ToArray();
        }

        public override string ToString()
        {
            if (HasCustomQuery)
            {
                // When a custom query is set, its text stands for the whole criteria.
                return this.CustomCriteriaQuery;
            }
            else
            {
                return innerList.ToString();
            }
        }
        #region ILfSerializable Members

        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            // Query text and table are reset first; Clear empties the list and unmarks its
            // columns, except on a read-only instance, where it does nothing. If the reader is not
            // on a Criteria element, only this reset happens and the reader does not move.
            customCriteriaQuery = string.Empty;
            this.Clear();
            this.criteriaTable = null;

            if (xmlReader.Name == XmlElementName)
            {
                // A Criteria element with no children takes this branch, which reads only the
                // Table attribute and builds a Table from that name; the other attributes are not
                // read here.
                if (xmlReader.IsEmptyElement)
                {
                    string table = xmlReader.GetAttribute("Table");
                    if (!String.IsNullOrEmpty(table))
                    {
                        this.Table = new Table(table);
                    }
                    xmlReader.Read();
                    return;
                }

                // Attribute names match WriteXml, and the default of -1 restores the no-timeout
                // value.
                this.hasCustomQuery = xmlReader.GetAttributeAsBoolean("HasCustomQuery", false);
                this.IsCreateIdentityTokenEnabled = xmlReader.GetAttributeAsBoolean("IsCreateIdentityTokenEnabled", false);
                this.timeout = xmlReader.GetAttributeAsInt32("Timeout", -1);

                if (hasCustomQuery)
                {
                    // Moves from the Criteria start tag onto its first child; children are
                    // expected in WriteXml's order: an optional Table, then CustomQuery, then
                    // InputParameter elements.
                    xmlReader.Read();
                    if (xmlReader.Name == "Table")
                    {
                        this.Table = new Table();
                        this.Table.ReadXml(xmlReader, version, provider);
                    }

                    if (xmlReader.Name == "CustomQuery")
                    {
                        customCriteriaQuery = xmlReader.ReadElementString();
                        // Recomputed from the text, so HasCustomQuery="true" with an empty
                        // CustomQuery element ends with HasCustomQuery false.
                        this.HasCustomQuery = !String.IsNullOrEmpty(customCriteriaQuery);
                    }

                    if (xmlReader.Name == "InputParameter")
                    {
                        customQueryParameters = new InputParameterCollection();

                        // Relies on each InputParameter.ReadXml moving past its element; the loop
                        // stops at the first node with another name, normally the closing Criteria
                        // tag.
                        do
                        {
                            InputParameter param = new InputParameter();
                            param.ReadXml(xmlReader, version, provider);
                            this.customQueryParameters.Add(param);
                        }
                        while (xmlReader.Name == "InputParameter");
                    }
                }
                else
                {
                    if(xmlReader.IsEmptyElement)
                    {
                        xmlReader.Read();
                        return;
                    }
                    
                    // Enters the children; the first must be the Table element, and Criterion
                    // elements follow until the closing tag.
                    xmlReader.Read();
                    
                    this.Table = new Table();
                    this.Table.ReadXml(xmlReader, version, provider);
                    // Relies on each Criterion.ReadXml consuming its element, and Add marks each
                    // column; a Table followed by two Criterion elements adds two items and marks
                    // two columns.
                    while (xmlReader.NodeType != XmlNodeType.EndElement)
                    {
                        Criterion crit = new Criterion();
                        crit.ReadXml(xmlReader, version, provider);
                        Add(crit);
                    }
                }
                // Consumes the closing Criteria tag, leaving the reader on the next sibling.
                xmlReader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement(XmlElementName);
            xmlWriter.WriteAttributeString("HasCustomQuery", HasCustomQuery);
            xmlWriter.WriteAttributeString("IsCreateIdentityTokenEnabled", this.IsCreateIdentityTokenEnabled);
            xmlWriter.WriteAttributeString("Timeout", this.timeout);

            //If the Criteria has a custom query, don't write the standard
            //Criterion elements, as they will not be used.
            if (HasCustomQuery)
            {
                //emit "Table" attribute for backwards compatibility
                xmlWriter.WriteAttributeString("Table", string.Empty);

				// Written only when set; the custom branch of ReadXml also treats Table as
				// optional.
				if(this.Table != null)
				{
					this.Table.WriteXml(xmlWriter, provider);
				}

                // Written even when empty, in which case ReadXml turns HasCustomQuery off.
                xmlWriter.WriteElementString("CustomQuery", CustomCriteriaQuery);

                // Uses the field rather than the property so that writing does not create an empty
                // parameter collection.
                if (this.customQueryParameters != null)
                {
                    foreach (InputParameter param in this.customQueryParameters)
                    {
                        param.WriteXml(xmlWriter, provider);
                    }
                }
            }
            else
            {
				// With no table and no criterion the element is written with no children, and
				// ReadXml reads it back through its empty-element branch.
				if(this.Table != null)
				{
					this.Table.WriteXml(xmlWriter, provider);
				}
				
                foreach (Criterion criterion in innerList)
                {
                    criterion.WriteXml(xmlWriter, provider);
                }
            }
            xmlWriter.WriteEndElement();
        }

        public void MergeColumns()
        {
            // Needs at least one criterion and a table with a columns list; otherwise nothing
            // changes.
            if (Count > 0 && Table != null && Table.Columns != null)
            {
                foreach (Column column in Table.Columns)
                {
                    foreach (Criterion criterion in innerList)
                    {
                        // The match is exact and case-sensitive. With table columns Id and Name
                        // and a criterion holding its own Column named Name, the criterion ends up
                        // pointing at the table's Name object, which is then marked, while the
                        // replaced Column keeps whatever mark it had.
                        if (string.Equals(column.Name, criterion.Column.Name))
                        {
                            criterion.Column = column;
                            criterion.Column.IsMarked = true;
                        }
                    }
                }
            }
        }
        #endregion
		
		#region IList Members
		
		public int IndexOf(Criterion item)
		{
			return innerList.IndexOf(item);
		}
		
		public void Insert(int index, Criterion item)
		{
			if (!IsReadOnly)
			{
			// Dereferences item.Column, so the criterion needs a non-null Column; a read-only
			// instance skips both marking and inserting.
			item.Column.IsMarked = true; 
			innerList.Insert(index, item);}
		}
		
		public void RemoveAt(int index)
		{
			if (!IsReadOnly)
			{
			// Unmarks before removing, while the index still refers to the outgoing criterion.
			innerList[index].Column.IsMarked = false;
			innerList.RemoveAt(index);}
		}
		
		#endregion
				
        #region ICollection Members

        public void Add(Criterion item)
        {
            if (!IsReadOnly) 
			{
			item.Column.IsMarked = true;
			innerList.Add(item);
			}
        }

        /// <summary>
        /// Returns the new criterion, or null on a read-only instance, where the column is left
        /// unmarked.
        /// </summary>
        public Criterion Add(Column column, string value)
        {
            if (!IsReadOnly)
            {
                Criterion item = new Criterion(column, value);
                innerList.Add(item);
                column.IsMarked = true;
                return item;
            }
            else
                return null;
        }

        public void Clear()
        {
            if (!IsReadOnly)
            {
                // Every column is unmarked before the list is emptied, because afterwards the
                // criteria can no longer be reached.
                foreach (Criterion item in innerList)
                {
                    item.Column.IsMarked = false;
                }
                innerList.Clear();

            }
        }

        public bool Contains(Criterion item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(Criterion[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(Criterion item)
        {
            // The mark is cleared only when an item was actually removed; an absent item or a
            // read-only instance returns false and changes nothing.
            if (!IsReadOnly && innerList.Remove(item))
            {
                item.Column.IsMarked = false;
                return true;
            }
            return false;
        }
		#endregion 

		#region IEnumerable Members

		public IEnumerator<Criterion> GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return innerList.GetEnumerator();
		}
		#endregion

        #region ICloneable Members
        object ICloneable.Clone()
        {
            // Non-generic entry point returning the same copy as the typed Clone.
            return Clone();
        }
        #endregion
    }
}
