/*
 * A named value with an optional document-class name, written to and read from XML as a `Variable`
 * element. The element carries `Name` and `DocumentClass` attributes, and the value is stored
 * under `Data` through the shared `ObjectSerializer`.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class SessionVariable : IXmlSerializable
    {
        public SessionVariable()
        {
        }

        public SessionVariable(string name, object value)
        {
            Name = name;
            VariableValue = value;
        }

        public SessionVariable(string name, object value, string documentClassName) : this (name, value)
        {
            DocumentClass = documentClassName;
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string documentClass;
        public string DocumentClass
        {
            get { return documentClass; }
            set { documentClass = value; }
        }

        private object variableValue;
        public object VariableValue
        {
            get { return variableValue; }
            set { variableValue = value;}
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Does nothing unless the reader is positioned on a `Variable` element; the attributes
            // are read before `Read` moves past the start tag.
            if (reader.Name == "Variable")
            {
                this.Name = reader.GetAttribute("Name");
                this.DocumentClass = reader.GetAttribute("DocumentClass");
                reader.Read();
                variableValue = ObjectSerializer.Instance.Deserialize<object>(reader, "Data");
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes exactly the shape `ReadXml` expects: attributes first, then the serialized
            // value under `Data`.
            writer.WriteStartElement("Variable");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("DocumentClass", DocumentClass);
            ObjectSerializer.Instance.Serialize(variableValue, writer, "Data");
            writer.WriteEndElement();
        }
        
        #endregion
    
        public override string ToString()
        {
            // Null parts format as empty text and `Trim` removes the outer spaces; for example,
            // name "x" with no class and no value gives "x".
            return String.Format("{0} {1} {2}", Name, DocumentClass, variableValue).Trim();
        }
    }
}
