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
            set
            {
                tagValueStore = value;
                tagsChanged = DateTime.Now;
                OnValueStoreChanged();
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

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Tags Clone()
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
            if (designs.Count > 0)
            {
                writer.WriteStartElement("Designs");
                foreach (KeyValuePair<string, TagDesign> design in designs)
                {
                    writer.WriteStartElement("Design");
                    writer.WriteAttributeString("Name", design.Key);
                    writer.WriteAttributeString("Hidden", design.Value.IsHidden.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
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
            designs.Clear();
            if (reader.Name == "Designs")
            {
                bool empty = reader.IsEmptyElement;
                reader.Read();
                if (!empty)
                {
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "Design")
                    {
                        designs[reader.GetAttribute("Name") ?? String.Empty] = new TagDesign { IsHidden = reader.GetAttribute("Hidden") == Boolean.TrueString };
                        reader.Skip();
                    }
                    reader.ReadEndElement();
                }
            }
            base.OnReadSessionXmlProperties(reader, version, provider);
        }

        /// <summary>
        /// References to the tags known for the document (by id and name), in their order.
        /// </summary>
        public IList<TagReference> References
        {
            get
            {
                List<TagReference> references = new List<TagReference>();
                for (int i = 0; i < definitions.Count; i++)
                    references.Add(new FullTagReference(definitions[i], i));
                return references;
            }
        }

        /// <summary>
        /// Makes the referenced tags the ones known for the document, in place of those known.
        /// </summary>
        public void SetTagReferences(IEnumerable<TagReference> references)
        {
            List<TagProperties> tags = new List<TagProperties>();
            if (references != null)
            {
                foreach (TagReference reference in references)
                {
                    TagProperties known = definitions.Find(reference.IsReferenceTo);
                    FullTagReference full = reference as FullTagReference;
                    tags.Add(known ?? new TagProperties(reference.ReferencedId, full != null ? full.TagName : null));
                }
            }
            Definitions = tags;
            tagsChanged = DateTime.Now;
        }

        /// <summary>
        /// Sets the tag with its comment, or clears it (through <see cref="OnSetValue"/>).
        /// </summary>
        public void SetTagValue(TagProperties tag, bool isSet, string comment)
        {
            OnSetValue(tag, isSet, comment);
        }

        public string GetTagComment(TagProperties tag)
        {
            return GetTagComment(tag.Name);
        }

        /// <summary>
        /// Gives another tags object these tags' definitions and values, in place of its own.
        /// </summary>
        protected void CloneReferencesAndValues(Tags clone)
        {
            clone.definitions.Clear();
            clone.definitions.AddRange(definitions);
            clone.tagValueStore = null;
            if (tagValueStore != null)
                clone.TagValueStore.Assign(tagValueStore);
            foreach (KeyValuePair<string, TagDesign> design in designs)
                clone.designs[design.Key] = design.Value;
        }

        /// <summary>Marks the document (or other stored item) the tags belong to as changed.</summary>
        public void MarkModified()
        {
            tagsChanged = DateTime.Now;
            IStorageItem owner = Parent as IStorageItem;
            if (owner != null)
                owner.MarkModified();
        }

        readonly Dictionary<string, TagDesign> designs = new Dictionary<string, TagDesign>(StringComparer.OrdinalIgnoreCase);

        /// <summary>How a tag is shown (by its name); null when no design was made for it.</summary>
        public TagDesign GetDesignProperties(TagProperties tag)
        {
            TagDesign design;
            return tag != null && designs.TryGetValue(tag.Name, out design) ? design : null;
        }

        /// <summary>Writes the tags as the session keeps them.</summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            OnWriteSessionXml(writer, provider);
        }

        /// <summary>Reads what <see cref="WriteXml"/> wrote.</summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            OnReadSessionXml(reader, version, provider);
        }
    }

    /// <summary>How a tag is shown to the user.</summary>
    [Serializable]
    public class TagDesign
    {
        /// <summary>Whether the tag is hidden from the user.</summary>
        public bool IsHidden { get; set; }
    }

    /// <summary>Compares tag values, each given as the tag, whether it is set, and its comment.</summary>
    public static class TagValueUtility
    {
        /// <summary>
        /// Whether the two values differ: one is set and the other not, or both are set with
        /// different comments (an empty comment and none count as the same).
        /// </summary>
        public static bool CheckIfTagValueDiffers(Obnevio.Collections.Tuple<TagProperties, bool, string> oldValue, Obnevio.Collections.Tuple<TagProperties, bool, string> newValue)
        {
            if (oldValue.Second != newValue.Second)
                return true;
            return oldValue.Second && !String.Equals(oldValue.Third ?? String.Empty, newValue.Third ?? String.Empty, StringComparison.Ordinal);
        }
    }
}
