/*
 * Models a database table as a name, a column collection and an identity flag. It is written or
 * read as a Table element whose Columns child holds one element per column, each handled by
 * Column's own WriteXml and ReadXml. Equality and ordering use only the name. TableCollection
 * wraps a List of tables behind IList<Table>. When it is built read-only, as the shared Empty
 * instance is, it silently ignores every change.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// Represents a table in a database.
    /// </summary>
    [Serializable()]
    public class Table : IComparable<Table>, IEquatable<Table>, IComparable
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Table()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the table</param>
        public Table(string name)
        {
            fName = name;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="table">The table to copy the properties from.</param>
        public Table(Table table)
        {
            // Copies only the name. Columns keeps the empty collection from the field initializer,
            // and HasIdentityColumn stays false.
            fName = table.Name;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="table">The table to copy from.</param>
        /// <param name="copyColumns">Copye the the columns from <paramref name="table"/>.</param>
        public Table(Table table, bool copyColumns)
        {
            fName = table.Name;
            // The identity flag is copied only together with the columns. A source with null
            // Columns leaves the copy with an empty collection and a false flag.
            if (copyColumns && table.Columns != null)
            {
                HasIdentityColumn = table.HasIdentityColumn;
                Columns = new ColumnCollection();
                foreach (Column column in table.Columns)
                {
                    // Each column is copied with Column's copy constructor, so the two tables do
                    // not share Column instances.
                    Columns.Add(new Column(column));
                }
            }
        }
        #endregion
        #region Member Variables
        private string fName = string.Empty;
        /// <summary>
        /// Starts out non-null, but the setter and ReadXml can replace it, and the setter accepts
        /// null.
        /// </summary>
        private ColumnCollection fColumns = new ColumnCollection();
        private bool fHasIdentityColumn;
        #endregion
        #region Public Properties

        /// <summary>
        /// Name of the table.
        /// </summary>
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }
        /// <summary>
        /// Columns in the table.
        /// </summary>
        public ColumnCollection Columns
        {
            get { return fColumns; }
            set { fColumns = value; }
        }
        /// <summary>
        /// Determines whether an identity column value is obtained on execution.
        /// </summary>
        public bool HasIdentityColumn
        {
            get { return fHasIdentityColumn; }
            set { fHasIdentityColumn = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Null on both sides counts as equal, and the XOR catches the case where exactly one side
        /// is null.
        /// </summary>
        public static bool Equals(Table leftValue, Table rightValue)
        {
            if (leftValue == null && rightValue == null)
                return true;
            if ((leftValue == null) ^ (rightValue == null))
                return false;
            return leftValue.Equals(rightValue);
        }
        /// <summary>
        /// Provides a nice string representation of the table.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion


        #region IComparable Members

        /// <summary>
        /// A null or non-Table argument gives -1 rather than throwing.
        /// </summary>
        public int CompareTo( object obj )
        {
            Table t = obj as Table;
            if (t != null)
                return CompareTo(t);
            return -1;
        }

        #endregion

        #region IComparable<Table> Members

        public int CompareTo(Table other)
        {
            // The arguments are reversed, so sorting runs in descending name order, for example
            // "B" before "A". Other must not be null.
            return string.Compare(other.fName, fName);
        }

        #endregion

        #region IEquatable<Table> Members

        public bool Equals(Table other)
        {
            // An ordinal, case-sensitive name match that ignores the columns and the identity
            // flag. Other must not be null.
            return (string.Equals(fName, other.fName));
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Serializes this object to an XmlElement
        /// </summary>
        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement("Table");
            xmlWriter.WriteAttributeString("Name", Name);
            XmlUtility.WriteAttributeString(xmlWriter, "HasIdentityColumn", HasIdentityColumn);
            // Columns is always written, even when the collection is null. It then appears as an
            // empty element, which reads back as an empty collection.
            xmlWriter.WriteStartElement("Columns");
            if (fColumns != null)
            {
                // ReadXml does not read this attribute back.
                xmlWriter.WriteAttributeString("Generated", fColumns.GeneratedTime.ToString());
                foreach (Column column in fColumns)
                {
                    column.WriteXml(xmlWriter, provider);
                }
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Deserializes from an XmlElement
        /// </summary>
        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            if (xmlReader.Name == "Table")
            {
                this.fName = xmlReader.GetAttribute("Name");
                // The attributes must be read before Read moves the reader off the Table start
                // tag.
                fHasIdentityColumn = XmlUtility.GetAttributeAsBoolean(xmlReader, "HasIdentityColumn", false);
                xmlReader.Read();
                // When there is no Columns element, the existing collection is kept unchanged.
                if (xmlReader.Name == "Columns")
                {
                    this.fColumns = new ColumnCollection();
                    // A self-closing Columns element yields an empty collection, with nothing
                    // further to consume.
                    if (xmlReader.IsEmptyElement)
                        xmlReader.Read();
                    else
                    {
                        xmlReader.Read();
                        // Reads at least one column. Each Column.ReadXml must leave the reader on
                        // the next column or on the Columns end tag, which ends the loop.
                        do
                        {
                            Column col = new Column();
                            col.ReadXml(xmlReader, version, provider);
                            this.fColumns.Add(col);
                        } while (xmlReader.Name != "Columns");
                        // Consumes the Columns end tag; the ReadEndElement after it then consumes
                        // the Table end tag.
                        xmlReader.ReadEndElement();
                    }
                }
                xmlReader.ReadEndElement();
            }
        }

        #endregion
    }
    /// <summary>
    /// A table collection
    /// </summary>
    public class TableCollection : IList<Table>
    {
        #region Static Members, Constructors
        /// <summary>
        /// An empty TableCollection.
        /// </summary>
        public static TableCollection Empty { get { return emptyCollection; } }

        #endregion
        #region IList<Table> Members

        public TableCollection()
            : this(false)
        {
        }

        /// <summary>
        /// The shared read-only instance returned by Empty; any change made through it has no
        /// effect.
        /// </summary>
        private static TableCollection emptyCollection = new TableCollection(true);

        private List<Table> innerList = new List<Table>();

        /// <summary>
        /// Protected Constructor.
        /// </summary>
        /// <param name="readOnly">Whether the collection can be changed.</param>
        protected TableCollection(bool readOnly)
        {
            // Fixed for the life of the instance. Only this protected constructor sets it, and the
            // public constructor passes false.
            this.isReadOnly = readOnly;
        }

        #region Properties
        /// <summary>
        /// The number of tables in the collection.
        /// </summary>
        public int Count
        {
            get { return innerList.Count; }
        }
        /// <summary>
        /// Determines if the collection is empty.
        /// </summary>
        public bool IsEmpty { get { return ( Count == 0 ); } }
        #endregion

        #region Implementation
        private bool isReadOnly;
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public Table this[ int index ]
        {
            get
            {
                return innerList[ index ];
            }
            set
            {
                // A read-only collection ignores the assignment without raising any error.
                if (!IsReadOnly)
                    innerList[ index ] = value;
            }
        }

        public Table[] ToArray()
        {
            return innerList.ToArray();
        }

        public int IndexOf( Table item )
        {
            // Matches through Table.Equals, so any table with the same name counts as found.
            return innerList.IndexOf( item );
        }

        public void Insert( int index, Table item )
        {
            if (!IsReadOnly)
                innerList.Insert( index, item );
        }

        public void RemoveAt( int index )
        {
            if (!IsReadOnly)
                innerList.RemoveAt( index );
        }

        public void Add( Table item )
        {
            if (!IsReadOnly)
                innerList.Add( item );
        }

        /// <summary>
        /// Creates and appends a new table. A read-only collection adds nothing and returns null.
        /// </summary>
        public Table Add( string tableName )
        {
            if (!IsReadOnly)
            {
                Table table = new Table( tableName );
                innerList.Add( table );
                return table;
            }
            return null;
        }

        public void Clear()
        {
            if (!IsReadOnly)
                innerList.Clear();
        }

        /// <summary>
        /// Like IndexOf, this matches by name rather than by reference.
        /// </summary>
        public bool Contains( Table item )
        {
            return innerList.Contains( item );
        }

        public void CopyTo( Table[] array, int arrayIndex )
        {
            innerList.CopyTo( array, arrayIndex );
        }

        /// <summary>
        /// Returns false on a read-only collection without checking the item.
        /// </summary>
        public bool Remove( Table item )
        {
            return (!IsReadOnly && innerList.Remove( item ));
        }



        public IEnumerator<Table> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }
        #endregion

        #endregion
    }
}
