using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// A reference from a document class to a repository tag, kept by id (and by name for a full
    /// reference) and written as a TagRef element.
    /// </summary>
    public abstract class TagReference : ILfSerializable
    {
        int referencedId = -1;

        public abstract MetadataReferenceType ReferenceType { get; }

        public abstract bool IsReferenceTo(TagProperties tagProperties);

        public int ReferencedId
        {
            get { return referencedId; }
            set { referencedId = value; }
        }

        /// <summary>Called when a name is read, for references that keep the tag's name.</summary>
        protected virtual void OnAssignTagName(string tagName)
        {
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "TagRef")
            {
                referencedId = XmlUtility.GetAttributeAsInt32(reader, "Id", -1);
                string name = reader.GetAttribute("Name");
                if (name != null)
                    OnAssignTagName(name);
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("TagRef");
            XmlUtility.WriteAttributeString(writer, "Id", referencedId);
            if (this is FullTagReference full && full.TagName != null)
                writer.WriteAttributeString("Name", full.TagName);
            writer.WriteEndElement();
        }
    }
}
