/*
 * Describes one stored procedure parameter by name, value text, CLR data type and direction. Two
 * parameters are equal when all four properties match. It writes itself as a Parameter element
 * with four child elements in a fixed order and reads them back by position in that same order.
 * Clone copies the four properties into a new instance.
 */
using System;
using Obnevio.Serialization;
using Obnevio.Project;
using Obnevio.Project.Data.Runtime;
using System.Xml;

namespace Obnevio.Project.Data
{
    [Serializable]
    public class StoredProcedureParameter : IEquatable<StoredProcedureParameter>, ILfSerializable, ICloneable
    {
        public const string XmlElementName = "Parameter";

        public string Name { get; set; }
        public string Value { get; set; }
        public Type DataType { get; set; }
        public ParameterType ParaType { get; set; }

        public enum ParameterType
        {
            [SRDisplayName("StoredProcedure_InParameter")]
            In,
            [SRDisplayName("StoredProcedure_OutParameter")]
            Out,
            [SRDisplayName("StoredProcedure_InOutParameter")]
            InOut,
            [SRDisplayName("StoredProcedure_ReturnValue")]
            ReturnValue
        }

        #region IEquatable Members

        public bool Equals(StoredProcedureParameter other)
        {
            if (other == null)
            {
                return false;
            }
            // Both sides need DataType set; types are compared by FullName with ordinal string
            // comparison, so same-named types from different assemblies count as equal.
            return string.Equals(Name, other.Name) && string.Equals(Value, other.Value) && 
                   string.Equals(DataType.FullName, other.DataType.FullName) && ParaType == other.ParaType;
        }

        #endregion

        #region ILfSerializable Members
        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement(XmlElementName);
            xmlWriter.WriteElementString("Name", Name);
            xmlWriter.WriteElementString("Value", Value);
            // FullName leaves out the assembly, unlike the assembly-qualified name that Column
            // writes.
            xmlWriter.WriteElementString("DataType", DataType.FullName);
            xmlWriter.WriteElementString("ParaType", ParaType);

            xmlWriter.WriteEndElement();
        }

        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            if (xmlReader.Name.Equals(XmlElementName))
            {
                // Steps onto the first child; children are then read by position, not by name, so
                // they must come in WriteXml's order: Name, Value, DataType, ParaType.
                xmlReader.Read();
                Name = xmlReader.ReadElementContentAsString();
                Value = xmlReader.ReadElementContentAsString();
                string dataTypeString = xmlReader.ReadElementContentAsString();
                // Type.GetType given a name without an assembly finds only types in the calling
                // assembly or the core library, and returns null for anything else.
                DataType = Type.GetType(dataTypeString);
                ParaType = xmlReader.ReadElementContentAsEnum<ParameterType>();
                // Consumes the closing Parameter tag, leaving the reader on the next sibling.
                xmlReader.ReadEndElement();
            }
        }
        #endregion

        #region ICloneable Members

        public StoredProcedureParameter Clone()
        {
            // The strings and the Type object are shared rather than copied, since none of them
            // can be changed in place.
            return new StoredProcedureParameter()
            {
                Name = Name,
                Value = Value,
                DataType = DataType,
                ParaType = ParaType
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
