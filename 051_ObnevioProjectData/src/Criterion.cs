using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Xml;
using Obnevio.Configuration;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// Represents a query criterion.
    /// </summary>
    [Serializable()]
    public sealed class Criterion
	{
		#region Constants
        /// <summary>
        /// Attribute name under which WriteXml stores the flags and ReadXml reads them back.
        /// </summary>
        public const string XmlAttributeFlags = "Flags";
		#endregion
		
        #region Properties
        /// <summary>
        /// Data type for where clause object.
        /// </summary>
        public DbType? DataType
        {
            get { return fDataType; }
            set { fDataType = value; }
        }
        #endregion
		
		#region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
		public Criterion()
		{
			fColumn = null;
			fValue = string.Empty;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="column">The column that is the subject of this criterion.</param>
        /// <param name="value">The value of the criterion (ex. >45, "City01").</param>
		public Criterion(Column column, string value)
		{
			fColumn = column;
			fValue = value;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="column">The column that is the subject of this criterion.</param>
        /// <param name="value">The value of the criterion (ex. >45, "City01").</param>
        /// <param name="flags">Indicates how the criterion should be interpreted.</param>
		public Criterion(Column column, string value, CriterionFlags flags)
			: this(column, value)
		{
			fFlags = flags;
		}

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="criterion">The criterion to copy.</param>
		public Criterion(Criterion criterion)
		{
			// A new Column is built from the source column rather than sharing the reference, so
			// later changes to the clone's Column object do not reach the original.
			fColumn = new Column(criterion.fColumn);
			fValue = criterion.fValue;
            fFlags = criterion.fFlags;
            fDataType = criterion.fDataType;
		}
		#endregion
		
		#region Public Propeties
        /// <summary>
        /// Column that is the subject of the criterion.
        /// </summary>
		public Column Column
		{
			get
			{
				return fColumn;
			}
			set
			{
				fColumn = value;
			}
		}
	
        /// <summary>
        /// Value of the criterion (ex. ">45").
        /// </summary>
		public string Value
		{
			get
			{
				return fValue;
			}
			set
			{
				fValue = value;
			}
		}
		
        /// <summary>
        /// Flags that indicate how the criterion should be interpreted.
        /// </summary>
        public CriterionFlags Flags
        {
            get { return fFlags; }
            set { fFlags = value; }
        }
		#endregion

        #region Public Methods
        /// <summary>
        /// Makes a copy of the criterion.
        /// </summary>
        /// <returns>The copy of the criterion.</returns>
        public Criterion Clone()
        {
            return new Criterion(this);
        }
        
        /// <summary>
        /// Determine if the specified flag has been set for this object.
        /// </summary>
        /// <param name="flag">The flag to be checked.</param>
        /// <returns><c>true</c> if the specified flag is set in the flags property;
        /// otherwise, <c>false</c>.</returns>
        public bool HasFlag(CriterionFlags flag)
        {
            return fFlags.HasFlag(flag);
        }

        /// <summary>
        /// Sets and unsets a flag in the <see cref="Flags"/> property.
        /// </summary>
        /// <param name="flag">The flag to be set or unset.</param>
        /// <param name="isSet">Set the flag.</param>
        public void SetFlag(CriterionFlags flag, bool isSet)
        {
            // Example: with flags A set, SetFlag(B, true) gives A|B, and SetFlag(A, false) then
            // leaves only B.
            if (isSet)
                fFlags |= flag;
            else
                fFlags &= ~flag;
        }

		/// <summary>
		/// Provides a nice string representation of the criterion.
		/// </summary>
		public override string ToString()
		{
			// The column text is shown only when the value is null or empty and a column exists;
			// otherwise the value is returned, even if it is null.
			if(string.IsNullOrEmpty(fValue) && fColumn!=null)
			{
				return fColumn.ToString();
			}
			return fValue;
		}
	    #endregion

        #region Serialization

        /// <summary>
        /// Writes the criterion as XML.
        /// </summary>
        /// <param name="xmlWriter">The writer to persist the xml data to.</param>
        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement("Criterion");
            if(DataType.HasValue)
                XmlUtility.WriteAttributeString(xmlWriter, "DbType", DataType);
            
            XmlUtility.WriteAttributeString(xmlWriter, XmlAttributeFlags, fFlags);
            // XmlWriter writes a null element value as an empty element, so this attribute is the
            // only way ReadXml can tell null apart from an empty string.
            if (fValue == null)
                XmlUtility.WriteAttributeString(xmlWriter, "NullValue", true);
            // Type and Column are always written, as empty strings when absent, so the reader
            // always finds both attributes.
            if(fColumn!=null && fColumn.Type!=null)
                xmlWriter.WriteAttributeString("Type", fColumn.Type.AssemblyQualifiedName);
            else
                xmlWriter.WriteAttributeString("Type", string.Empty);
            
            if(fColumn!=null && fColumn.Name!=null)
                xmlWriter.WriteAttributeString("Column", fColumn.Name);
            else
                xmlWriter.WriteAttributeString("Column", string.Empty);

            if(fColumn!=null)
                XmlUtility.WriteAttributeString(xmlWriter, "ReadOnly",fColumn.ReadOnly);
            else
                XmlUtility.WriteAttributeString(xmlWriter, "ReadOnly",false);

            // Value is the only child element, and it must be the first one, because ReadXml reads
            // it straight after stepping into the element.
            xmlWriter.WriteElementString("Value", fValue);
            xmlWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Reads the XML data as a criterion.
        /// </summary>
        /// <param name="xmlReader">The reader to parse.</param>
        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            if (xmlReader.Name == "Criterion")
            {
                // All attributes must be read here, while the reader is still on the Criterion
                // element and before Read() moves it to the child.
                DataType = XmlUtility.GetAttributeAsNullableEnum<DbType>(xmlReader, "DbType");
             
                bool nullValue = XmlUtility.GetAttributeAsBoolean(xmlReader, "NullValue", false);
                fFlags = XmlUtility.GetAttributeAsEnum<CriterionFlags>(xmlReader, XmlAttributeFlags, CriterionFlags.None);
                string strTypeName = xmlReader.GetAttribute("Type");
                string strColumnName = xmlReader.GetAttribute("Column");
                bool isReadOnly = XmlUtility.GetAttributeAsBoolean(xmlReader, "ReadOnly", false);

                Type type = null;
                if (!string.IsNullOrEmpty(strTypeName))
                {
                    // With throwOnError set to false, a type name that cannot be resolved gives a
                    // null type instead of an exception.
                    type = Type.GetType(strTypeName, false);
                }
                fColumn = new Column(strColumnName, type, isReadOnly);
                // Step onto Value, consume it, then consume the closing Criterion tag, leaving the
                // reader after this element.
                xmlReader.Read();
                fValue = xmlReader.ReadElementContentAsString();
                xmlReader.ReadEndElement();

                // The element content has already come back as an empty string, so null is
                // restored afterwards from the flag.
                if (nullValue)
                    fValue = null;  
            }
        }

        #endregion

        #region Member Variables

        private Column fColumn;
        private string fValue;
        private DbType? fDataType;
        private CriterionFlags fFlags;
        
        #endregion
    }
}
