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

        /// <summary>
        /// The referenced tag as the repository knows it (by id, else by what the reference
        /// matches); for a full reference the repository doesn't know, the tag it names.
        /// </summary>
        public TagProperties GetTagProperties(RepositoryInfo repository)
        {
            TagProperties tag = null;
            if (repository != null)
            {
                tag = repository.GetTag(referencedId);
                if (tag == null)
                {
                    foreach (TagProperties candidate in repository.Tags)
                        if (IsReferenceTo(candidate)) { tag = candidate; break; }
                }
            }
            FullTagReference full = this as FullTagReference;
            if (tag == null && full != null)
                tag = new TagProperties(referencedId, full.TagName);
            return tag;
        }

        /// <summary>The referenced tag in the repository of the document class (see <see cref="GetTagProperties(RepositoryInfo)"/>).</summary>
        public TagProperties GetTagProperties(DocumentClass documentClass)
        {
            ISupportConnections connections = documentClass as ISupportConnections;
            return GetTagProperties(connections != null ? connections.Repository : null);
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
