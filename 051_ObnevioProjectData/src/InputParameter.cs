/*
 * A named value with an optional DbType, written to and read back from an InputParameter element.
 * InputParameterCollection is a serializable list of these with no added members.
 */
using System;
using System.Data;
using System.Xml;
using Obnevio.Collections;
using Obnevio.Project.Collections;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// InputParameter Class
    /// </summary>
    [Serializable()]
    public class InputParameter
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }

        private Nullable<DbType> dataType;
        public Nullable<DbType> DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        #region Serialization

        /// <summary>
        /// Serializes to an XMl node
        /// </summary>
        public virtual void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement("InputParameter");
            // A null Value is written as an empty Value element, which reads back as empty text.
            // This attribute is what lets ReadXml restore null.
            if (Value == null)
                XmlUtility.WriteAttributeString(xmlWriter, "NullValue", true);

            if(DataType!=null)
                XmlUtility.WriteAttributeString(xmlWriter, "DbType", DataType);
            
            // ReadXml reads the two children by position, so Name must be written before Value.
            xmlWriter.WriteElementString("Name", this.Name);
            xmlWriter.WriteElementString("Value", this.Value);

            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Deserializes from an XMl node
        /// </summary>
        internal void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            if (xmlReader.Name == "InputParameter")
            {
                DataType = XmlUtility.GetAttributeAsNullableEnum<DbType>(xmlReader, "DbType");
                bool isNull = XmlUtility.GetAttributeAsBoolean(xmlReader, "NullValue", false);
                // Moves off the start tag to the Name child. The attributes above have to be read
                // before this step, because the reader leaves the element here.
                xmlReader.Read();
                Name = xmlReader.ReadElementContentAsString();
                Value = xmlReader.ReadElementContentAsString();
                // Consumes the closing InputParameter tag, so the caller's reader sits after this
                // element.
                xmlReader.ReadEndElement();
                if (isNull)
                    Value = null;
            }
        }
        #endregion
    }
    /// <summary>
    /// InputParameterCollection
    /// </summary>
    [Serializable()]
    public class InputParameterCollection : ListBase<InputParameter>
    {
    }
}
