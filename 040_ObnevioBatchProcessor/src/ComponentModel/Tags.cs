using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// The tags of a document: the tag definitions known for it and the value (comment) put on each
    /// tag. Saved in the session as a Tags element.
    /// </summary>
    public class Tags : BaseTreeItemImpl, ICloneable
    {
        readonly List<TagProperties> definitions = new List<TagProperties>();
        TagValueStore tagValueStore;

        DateTime tagsChanged = DateTime.Now;

        /// <summary>When a tag was last set or cleared; editors compare it to know whether to rebuild.</summary>
        public DateTime TagsChanged
        {
            get { return tagsChanged; }
        }

        /// <summary>Whether the tags may not be changed.</summary>
        public bool IsReadOnly { get; set; }

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.Tags; }
        }

        public List<TagProperties> Definitions
        {
            get { return definitions; }
            set
            {
                definitions.Clear();
                if (value != null)
                    definitions.AddRange(value);
            }
        }

        public bool HasValueStore
        {
            get { return tagValueStore != null && tagValueStore.TagCount > 0; }
        }

        public TagValueStore TagValueStore
        {
            get
            {
                if (tagValueStore == null)
                    tagValueStore = (TagValueStore)CreateValueStore();
                return tagValueStore;
            }
        }

        /// <summary>
        /// Makes the store of the tag values on first use.
        /// </summary>
        protected virtual Obnevio.Metadata.Services.ITagValueStore CreateValueStore()
        {
            return new TagValueStore();
        }

        /// <summary>
        /// Sets the tag with its comment, or clears it.
        /// </summary>
        public void SetTagValue(string tagName, bool isSet, string comment)
        {
            if (isSet)
                TagValueStore[tagName] = comment ?? String.Empty;
            else if (tagValueStore != null)
                tagValueStore.Remove(tagName);
            tagsChanged = DateTime.Now;
            OnValueStoreChanged();
        }

        /// <summary>
        /// Sets or clears a tag given by its definition.
        /// </summary>
        protected virtual void OnSetValue(TagProperties tag, bool set, string comment)
        {
            SetTagValue(tag.Name, set, comment);
        }

        /// <summary>
        /// Called after a tag value is set or cleared.
        /// </summary>
        protected virtual void OnValueStoreChanged()
        {
        }

        /// <summary>
        /// Drops a tag definition and its value.
        /// </summary>
        public virtual void RemoveReference(TagProperties tagToDelete)
        {
            definitions.Remove(tagToDelete);
            if (tagValueStore != null)
                tagValueStore.Remove(tagToDelete.Name);
        }

        /// <summary>
        /// Copies the tags, for a document or for a class; both copies are alike here.
        /// </summary>
        public virtual Tags Clone(bool forDocument)
        {
            return (Tags)Clone();
        }


        public string GetTagComment(string tagName)
        {
            return tagValueStore == null ? null : tagValueStore[tagName];
        }

        public object Clone()
        {
            Tags copy = new Tags();
            copy.definitions.AddRange(definitions);
            if (tagValueStore != null)
                foreach (string name in tagValueStore.TagNames)
                    copy.TagValueStore[name] = tagValueStore[name];
            return copy;
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            TagProperties.WriteTagList(writer, provider, "Definitions", definitions);
            writer.WriteStartElement("Values");
            if (tagValueStore != null)
            {
                foreach (string name in tagValueStore.TagNames)
                {
                    writer.WriteStartElement("Tag");
                    writer.WriteAttributeString("Name", name);
                    writer.WriteString(tagValueStore[name] ?? String.Empty);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            base.OnWriteSessionXmlProperties(writer, provider);
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            definitions.Clear();
            definitions.AddRange(TagProperties.ReadTagList(reader, version, provider, "Definitions"));
            tagValueStore = null;
            if (reader.Name == "Values")
            {
                bool empty = reader.IsEmptyElement;
                reader.Read();
                if (!empty)
                {
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "Tag")
                    {
                        string name = reader.GetAttribute("Name");
                        TagValueStore[name] = reader.ReadElementContentAsString();
                    }
                    reader.ReadEndElement();
                }
            }
            base.OnReadSessionXmlProperties(reader, version, provider);
        }
    }
}
