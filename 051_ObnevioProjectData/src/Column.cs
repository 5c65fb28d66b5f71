/*
 * Describes one table column by name, data type and read-only flag, plus an IsMarked flag that
 * Criteria sets while a criterion uses the column. It writes itself as one attribute-only Column
 * element, reads that same shape back, and sorts by name.
 */
using System;
using System.Xml;
using Obnevio.Serialization;
using Obnevio.Project.Data.Runtime;

namespace Obnevio.Project.Data
{
    [Serializable]
    public sealed class Column : IComparable<Column>, IComparable
    {
        private string name = string.Empty;
        /// <summary>
        /// Defaults to object when a constructor is given no type.
        /// </summary>
        private Type type = typeof(object);
        private bool readOnly = false;
        /// <summary>
        /// Set and cleared by Criteria's Add, Insert, Remove, RemoveAt, Clear and indexer;
        /// ColumnCollection.GetFilteredList selects on it.
        /// </summary>
        private bool isMarked = false;
        
        public Column() { }

        public Column(string name)
        {
            this.name = name;
        }

        public Column(string name, Type type)
        {
            this.name = name;
            this.type = type;
        }

        public Column(string name, Type type, bool readOnly)
        {
            this.name = name;
            this.type = type;
            this.readOnly = readOnly;
        }

        public Column(Column column)
        {
            // Copies all four fields, IsMarked included, so a clone keeps the marked state; the
            // Type object is shared.
            this.name = column.name;
            this.type = column.type;
            this.readOnly = column.readOnly;
            this.isMarked = column.isMarked;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set { isMarked = value; }
        }
		
		public Column Clone()
		{
			return new Column(this); 
		}
		
		public override string ToString()
		{
			return this.Name;
		}

        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement("Column");
            xmlWriter.WriteAttributeString("Name", name);
            // The assembly-qualified name is stored, so Type.GetType on reading resolves types
            // outside the calling assembly and mscorlib too.
            xmlWriter.WriteAttributeString("Type", type.AssemblyQualifiedName);
            xmlWriter.WriteAttributeString("ReadOnly", readOnly.ToString());
            xmlWriter.WriteEndElement();
        }

        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            // When the reader is not on a Column element nothing is read and the reader does not
            // move.
            if(xmlReader.Name == "Column")
            {
                name = xmlReader.GetAttribute("Name");
				
				string temp = xmlReader.GetAttribute("Type");
				// Turns the assembly-qualified name written by WriteXml back into a Type.
				type = Type.GetType(temp);
				
                readOnly = xmlReader.GetAttributeAsBoolean("ReadOnly", false);
                // WriteXml writes attributes only, so one Read moves past the element to the next
                // node.
                xmlReader.Read();
            }
        }

        #region IComparable Members

        public int CompareTo(Column other)
        {
            // Orders by name with string.CompareTo, which compares using the current culture.
            return name.CompareTo(other.name);
        }

        public int CompareTo(object obj)
        {
            // The cast makes a non-Column argument throw InvalidCastException.
            Column column = (Column)obj;
            return this.CompareTo(column);
        }

        #endregion
    }
}
