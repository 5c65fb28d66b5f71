using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Base of the repository items a session refers to (template, field, volume, tag): an id and a name.
    /// An id of -1 means "none chosen".
    /// </summary>
    [Serializable]
    public class ObnevioItemProperties
    {
        int id = -1;
        string name = String.Empty;

        /// <summary>The name shown for an item that is not chosen, where the default one is used.</summary>
        public const string DefaultItemName = "(Default)";

        public ObnevioItemProperties()
        {
        }

        public ObnevioItemProperties(int id, string name)
        {
            this.id = id;
            this.name = name ?? String.Empty;
        }

        public virtual int Id
        {
            get { return id; }
            set { id = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value ?? String.Empty; }
        }

        string displayName;

        /// <summary>The name the repository shows for the item; its name when it has none of its own.</summary>
        public virtual string DisplayName
        {
            get { return String.IsNullOrEmpty(displayName) ? Name : displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// The item as it was before it was brought over (migrated) from another repository
        /// version, under its name then; null for an item that was not migrated.
        /// </summary>
        public ObnevioItemProperties OriginalItem { get; set; }

        /// <summary>A copy of the item that names the given item as its original (the item as it was before).</summary>
        internal ObnevioItemProperties CopyMigratedFrom(ObnevioItemProperties original)
        {
            ObnevioItemProperties copy = (ObnevioItemProperties)MemberwiseClone();
            copy.OriginalItem = original;
            return copy;
        }

        /// <summary>Whether the item was brought over from another repository version (see <see cref="OriginalItem"/>).</summary>
        public bool IsMigrated
        {
            get { return OriginalItem != null; }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>Writes the item as an element named after its type, holding its id and name.</summary>
        public virtual void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(GetType().Name);
            WriteXmlAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>Reads what <see cref="WriteXml"/> wrote; an element without attributes leaves the item unset.</summary>
        public virtual void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != GetType().Name) return;
            if (reader.GetAttribute("Id") != null)
                ReadXmlAttributes(reader);
            reader.Skip();
        }

        protected virtual void WriteXmlAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("Id", Id.ToString());
            writer.WriteAttributeString("Name", Name);
        }

        protected virtual void ReadXmlAttributes(XmlReader reader)
        {
            int value;
            if (int.TryParse(reader.GetAttribute("Id"), out value))
                Id = value;
            Name = reader.GetAttribute("Name");
        }
    }

    /// <summary>
    /// A field of a repository template: its type, constraints and default value.
    /// </summary>
    [Serializable]
    public class FieldProperties : ObnevioItemProperties
    {
        [NonSerialized]
        List<string> validationErrors;

        public FieldType Type { get; set; }

        /// <summary>The field's name in lower case (invariant culture), the key field lists match by.</summary>
        public string InvariantName
        {
            get { return Name == null ? null : Name.ToLowerInvariant(); }
        }

        /// <summary>The messages of the last validation of the field's value.</summary>
        public List<string> ValidationErrors
        {
            get { return validationErrors ?? (validationErrors = new List<string>()); }
        }
        public int Size { get; set; }
        public bool IsRequired { get; set; }
        public string Regex { get; set; }
        public string RegexError { get; set; }
        public object DefaultValue { get; set; }
        public int GroupId { get; set; }
        public bool IsFormField { get; set; }
        public bool IsParentFormField { get; set; }
        public bool IsMultiValued { get; set; }
        public int Rank { get; set; }
        public string GroupName { get; set; }
        public string Format { get; set; }
        /// <summary>The allowed values of a list field.</summary>
        public IList<string> ListValues { get; set; } = new List<string>();
        /// <summary>A field whose values the user may not see or change (its security forbids it).</summary>
        public bool IsRestricted { get; set; }
        public FieldSecurity FieldSecurity { get; set; }
        /// <summary>The ids of the form fields whose values choose this form field's list.</summary>
        public List<int> ParentFormFieldIds { get; } = new List<int>();

        public bool ContainsValue(string value)
        {
            return ListValues.Contains(value);
        }

        /// <summary>Whether the field's security grants all the rights given.</summary>
        public bool HasRight(FieldSecurity right)
        {
            return (FieldSecurity & right) == right;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Field");
            WriteXmlAttributes(writer);
            writer.WriteAttributeString("Type", Obnevio.AttributeHelper.GetEnumName(typeof(FieldType), Type));
            writer.WriteAttributeString("Size", Size.ToString());
            writer.WriteAttributeString("Required", IsRequired.ToString());
            writer.WriteAttributeString("MultiValue", IsMultiValued.ToString());
            writer.WriteAttributeString("GroupId", GroupId.ToString());
            if (!String.IsNullOrEmpty(Regex)) writer.WriteAttributeString("Regex", Regex);
            if (!String.IsNullOrEmpty(RegexError)) writer.WriteAttributeString("RegexError", RegexError);
            if (DefaultValue != null) writer.WriteAttributeString("Default", DefaultValue.ToString());
            foreach (string value in ListValues)
                writer.WriteElementString("ListValue", value);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            ReadXmlAttributes(reader);
            FieldType type;
            if (Enum.TryParse(reader.GetAttribute("Type"), out type)) Type = type;
            int number;
            if (int.TryParse(reader.GetAttribute("Size"), out number)) Size = number;
            if (int.TryParse(reader.GetAttribute("GroupId"), out number)) GroupId = number;
            IsRequired = reader.GetAttribute("Required") == Boolean.TrueString;
            IsMultiValued = reader.GetAttribute("MultiValue") == Boolean.TrueString;
            Regex = reader.GetAttribute("Regex");
            RegexError = reader.GetAttribute("RegexError");
            DefaultValue = reader.GetAttribute("Default");
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty) return;
            while (reader.NodeType == XmlNodeType.Element && reader.Name == "ListValue")
                ListValues.Add(reader.ReadElementContentAsString());
            if (reader.NodeType == XmlNodeType.EndElement) reader.Read();
        }
    }

    /// <summary>
    /// A repository template: a named, ordered set of fields.
    /// </summary>
    [Serializable]
    public class TemplateProperties : ObnevioItemProperties
    {
        readonly List<FieldProperties> fields = new List<FieldProperties>();

        public TemplateProperties()
        {
        }

        public TemplateProperties(int id, string name)
            : base(id, name)
        {
        }

        /// <summary>
        /// A copy of a template: its id, names, settings and (the same) fields, in a list of its own.
        /// </summary>
        public TemplateProperties(TemplateProperties template)
            : base(template.Id, template.Name)
        {
            DisplayName = template.DisplayName;
            OriginalItem = template.OriginalItem;
            fields.AddRange(template.fields);
            TemplateRequiredFields.AddRange(template.TemplateRequiredFields);
            DefaultFieldName = template.DefaultFieldName;
            IsInitialized = template.IsInitialized;
            IsReadOnly = template.IsReadOnly;
            Repository = template.Repository;
            User = template.User;
            TimeStamp = template.TimeStamp;
        }

        public static TemplateProperties Create(int id, string name, string displayName)
        {
            return new TemplateProperties(id, name) { DisplayName = displayName };
        }

        /// <summary>
        /// 0 when both stand for the same template (see <see cref="TemplatesAreEquivalent"/>), else
        /// the order of their ids (then names).
        /// </summary>
        public int CompareTo(TemplateProperties other)
        {
            if (TemplatesAreEquivalent(this, other))
                return 0;
            if (other == null)
                return 1;
            int result = Id.CompareTo(other.Id);
            return result != 0 ? result : String.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when a field's list depends on the values of other fields (a form field).</summary>
        public bool ContainsFormFields()
        {
            return fields.Exists(f => f.IsFormField);
        }

        public IList<FieldProperties> Fields
        {
            get { return fields; }
        }

        public int Count
        {
            get { return fields.Count; }
        }

        /// <summary>The invariant names of the fields the template requires.</summary>
        public List<string> TemplateRequiredFields { get; } = new List<string>();

        /// <summary>The template's default field, by name.</summary>
        public string DefaultFieldName { get; set; }

        public FieldProperties this[int index]
        {
            get { return fields[index]; }
        }

        public FieldProperties this[string name]
        {
            get { return fields.Find(f => f.Name == name); }
        }

        /// <summary>True for the "no template" choice, which has no fields by design.</summary>
        public bool IsEmptyTemplate
        {
            get { return Id == -1 || Id == 0 && String.IsNullOrEmpty(Name); }
        }

        public bool ContainsField(string name)
        {
            return this[name] != null;
        }

        public FieldProperties GetFieldByName(string name)
        {
            return this[name];
        }

        /// <summary>True once the fields of the template have been read from the repository (or the session).</summary>
        public bool IsInitialized { get; set; }

        /// <summary>Whether the template may not be changed, nor its field values edited.</summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Whether two values stand for the same template: both none, or templates of the same id
        /// and name.
        /// </summary>
        public static bool TemplatesAreEquivalent(object first, object second)
        {
            TemplateProperties a = first as TemplateProperties;
            TemplateProperties b = second as TemplateProperties;
            if (a == null || b == null)
                return ReferenceEquals(first, second) || (first == null && b != null && b.IsEmptyTemplate) || (second == null && a != null && a.IsEmptyTemplate);
            return a.Id == b.Id && String.Equals(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The repository, user and time the template was read with (together they name its field types).</summary>
        public string Repository { get; set; }
        public string User { get; set; }
        public DateTime TimeStamp { get; set; }

        public override void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Template");
            WriteXmlAttributes(writer);
            foreach (FieldProperties field in fields)
                field.WriteXml(writer);
            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != "Template") return;
            fields.Clear();
            ReadXmlAttributes(reader);
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty) return;
            while (reader.NodeType == XmlNodeType.Element && reader.Name == "Field")
            {
                FieldProperties field = new FieldProperties();
                field.ReadXml(reader);
                fields.Add(field);
            }
            reader.ReadEndElement();
            IsInitialized = true;
        }
    }

    /// <summary>A repository volume documents are stored in.</summary>
    [Serializable]
    public class VolumeProperties : ObnevioItemProperties
    {
        public VolumeProperties()
        {
        }

        public VolumeProperties(int id, string name)
            : base(id, name)
        {
        }

        public static VolumeProperties Create(int id, string name)
        {
            return new VolumeProperties(id, name);
        }

        /// <summary>The repository the volume belongs to.</summary>
        public string Repository { get; set; }

        /// <summary>The "no volume chosen" entry (id -1): a document goes to the volume of its folder.</summary>
        public bool IsFolderVolumeTemplate
        {
            get { return Id == -1; }
        }
    }

    /// <summary>A repository tag that may be put on a stored document.</summary>
    [Serializable]
    public class TagProperties : ObnevioItemProperties
    {
        public TagProperties()
        {
        }

        public TagProperties(int id, string name)
            : base(id, name)
        {
        }

        public static TagProperties Create(int id, string name, string description, bool isSecurityTag, string displayName)
        {
            return new TagProperties(id, name) { Description = description, IsSecurityTag = isSecurityTag, DisplayName = displayName };
        }

        public string Description { get; set; }
        public bool IsSecurityTag { get; set; }

        /// <summary>A security tag is Secure, any other Informational.</summary>
        public TagType TagType
        {
            get { return IsSecurityTag ? TagType.Secure : TagType.Informational; }
        }

        /// <summary>Writes a named list of tags (an empty element for none).</summary>
        public static void WriteTagList(XmlWriter writer, IServiceProvider provider, string elementName, IEnumerable<TagProperties> tags)
        {
            writer.WriteStartElement(elementName);
            if (tags != null)
                foreach (TagProperties tag in tags)
                    tag.WriteXml(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>Reads a list written by <see cref="WriteTagList"/>; an absent element gives an empty list.</summary>
        public static List<TagProperties> ReadTagList(XmlReader reader, Version version, IServiceProvider provider, string elementName)
        {
            List<TagProperties> tags = new List<TagProperties>();
            reader.MoveToContent();
            if (reader.Name != elementName)
                return tags;
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
                return tags;
            while (reader.NodeType == XmlNodeType.Element && reader.Name == typeof(TagProperties).Name)
            {
                TagProperties tag = new TagProperties();
                tag.ReadXml(reader, version, provider);
                tags.Add(tag);
            }
            reader.ReadEndElement();
            return tags;
        }
    }

    /// <summary>The values of the tags put on a document, by tag; by name, tags compare case-insensitively.</summary>
    [Serializable]
    public class TagValueStore : Obnevio.Metadata.Services.ITagValueStore
    {
        IDictionary<TagProperties, string> internalStore;

        /// <summary>The values by tag, made by CreateInternalStore on first use.</summary>
        protected IDictionary<TagProperties, string> InternalStore
        {
            get
            {
                if (internalStore == null)
                    internalStore = CreateInternalStore();
                return internalStore;
            }
        }

        /// <summary>Makes the dictionary that holds the values; tags compare as its comparer says.</summary>
        protected virtual IDictionary<TagProperties, string> CreateInternalStore()
        {
            return new Dictionary<TagProperties, string>();
        }

        /// <summary>The stored tag of that name, or null.</summary>
        TagProperties FindTag(string tagName)
        {
            foreach (TagProperties tag in InternalStore.Keys)
            {
                if (String.Equals(tag.Name, tagName, StringComparison.OrdinalIgnoreCase))
                    return tag;
            }
            return null;
        }

        public string this[string tagName]
        {
            get
            {
                TagProperties tag = FindTag(tagName);
                return tag == null ? null : InternalStore[tag];
            }
            set
            {
                TagProperties tag = FindTag(tagName);
                if (tag == null)
                {
                    tag = new TagProperties();
                    tag.Name = tagName;
                }
                InternalStore[tag] = value;
            }
        }

        public bool ContainsTag(string tagName)
        {
            return FindTag(tagName) != null;
        }

        public int TagCount

        {
            get { return InternalStore.Count; }
        }

        public IList<string> TagNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (TagProperties tag in InternalStore.Keys)
                    names.Add(tag.Name);
                return names.AsReadOnly();
            }
        }

        public bool Remove(string tagName)
        {
            TagProperties tag = FindTag(tagName);
            return tag != null && InternalStore.Remove(tag);
        }

        /// <summary>
        /// The value of a tag (the stored tag the store's comparer matches, else the one of its
        /// name); setting it replaces the value kept under the tag's name.
        /// </summary>
        public string this[TagProperties tag]
        {
            get
            {
                string value;
                return InternalStore.TryGetValue(tag, out value) ? value : this[tag.Name];
            }
            set
            {
                if (!InternalStore.ContainsKey(tag))
                {
                    TagProperties named = FindTag(tag.Name);
                    if (named != null)
                        InternalStore.Remove(named);
                }
                InternalStore[tag] = value;
            }
        }

        /// <summary>The tags that have a value.</summary>
        public IEnumerable<TagProperties> Tags
        {
            get { return new List<TagProperties>(InternalStore.Keys).AsReadOnly(); }
        }

        /// <summary>Takes the values of another store, in place of these.</summary>
        public void Assign(TagValueStore other)
        {
            Clear();
            if (other == null)
                return;
            foreach (KeyValuePair<TagProperties, string> value in other.InternalStore)
                InternalStore[value.Key] = value.Value;
        }

        public void Clear()
        {
            InternalStore.Clear();
        }

        /// <summary>Removes the tag's value (found as by the indexer).</summary>
        public bool RemoveTag(TagProperties tag)
        {
            return InternalStore.Remove(tag) || Remove(tag.Name);
        }

        /// <summary>
        /// Each tag with its value: all of them, or those of the tags given (a tag without a value
        /// is left out).
        /// </summary>
        public IList<Obnevio.Collections.Pair<TagProperties, string>> GetAssignedTagValues(IEnumerable<TagProperties> tags)
        {
            List<Obnevio.Collections.Pair<TagProperties, string>> values = new List<Obnevio.Collections.Pair<TagProperties, string>>();
            if (tags == null)
            {
                foreach (KeyValuePair<TagProperties, string> value in InternalStore)
                    values.Add(new Obnevio.Collections.Pair<TagProperties, string>(value.Key, value.Value));
            }
            else
            {
                foreach (TagProperties tag in tags)
                {
                    string value;
                    if (InternalStore.TryGetValue(tag, out value) || (FindTag(tag.Name) != null && (value = this[tag.Name]) != null))
                        values.Add(new Obnevio.Collections.Pair<TagProperties, string>(tag, value));
                }
            }
            return values;
        }
    }

    /// <summary>
    /// The values of the fields of a template, by field name. Each value is an array: one element
    /// for a single-valued field, several for a multi-valued one.
    /// </summary>
    [Serializable]
    public class FieldValueStore : IEnumerable<KeyValuePair<string, object[]>>
    {
        readonly Dictionary<string, object[]> values = new Dictionary<string, object[]>();
        readonly List<string> names = new List<string>();

        /// <summary>A store whose field names compare by the given comparer.</summary>
        protected FieldValueStore(IEqualityComparer<string> fieldNameComparer)
        {
            values = new Dictionary<string, object[]>(fieldNameComparer);
        }

        public FieldValueStore()
        {
        }

        /// <summary>A store holding a copy of another's values (see <see cref="Assign"/>).</summary>
        public FieldValueStore(FieldValueStore other)
        {
            Assign(other);
            if (other != null)
                TemplateProperties = other.TemplateProperties;
        }

        /// <summary>The template the values belong to.</summary>
        public TemplateProperties TemplateProperties { get; set; }

        /// <summary>The values by field name, in the order the fields were set.</summary>
        public IEnumerator<KeyValuePair<string, object[]>> GetEnumerator()
        {
            foreach (string name in names)
                yield return new KeyValuePair<string, object[]>(name, values[name]);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public object[] this[string fieldName]
        {
            get
            {
                object[] value;
                values.TryGetValue(fieldName, out value);
                return value;
            }
            set
            {
                if (!values.ContainsKey(fieldName))
                    names.Add(fieldName);
                values[fieldName] = value;
            }
        }

        /// <summary>The values of a field, by its name.</summary>
        public object[] this[FieldProperties field]
        {
            get { return this[field.Name]; }
            set { this[field.Name] = value; }
        }

        public int FieldCount
        {
            get { return names.Count; }
        }

        public IList<string> FieldNames
        {
            get { return names.AsReadOnly(); }
        }

        public bool ContainsField(string fieldName)
        {
            return values.ContainsKey(fieldName);
        }

        public bool TryGetValue(string fieldName, out object[] value)
        {
            return values.TryGetValue(fieldName, out value);
        }

        public void SetDefaultValue(string fieldName, object defaultValue)
        {
            this[fieldName] = defaultValue as object[] ?? new object[] { defaultValue };
        }

        public bool Remove(string fieldName)
        {
            names.RemoveAll(name => values.Comparer.Equals(name, fieldName));
            return values.Remove(fieldName);
        }

        /// <summary>Removes the field's value (see Remove); its verification marks stay.</summary>
        public void DeleteFieldValue(string fieldName)
        {
            Remove(fieldName);
        }

        FieldVerificationMap verificationMap;

        /// <summary>The verification marks of the fields, by field name.</summary>
        public FieldVerificationMap VerificationMap
        {
            get { return verificationMap ?? (verificationMap = new FieldVerificationMap()); }
        }

        public bool HasVerificationMap
        {
            get { return verificationMap != null && verificationMap.Count > 0; }
        }

        /// <summary>Puts the mark on the field, in place of the field's mark of the same mark id.</summary>
        public void SetVerificationMark(string fieldName, FieldVerificationMark mark)
        {
            FieldVerificationMarkMap marks;
            if (!VerificationMap.TryGetValue(fieldName, out marks))
            {
                marks = new FieldVerificationMarkMap();
                VerificationMap[fieldName] = marks;
            }
            marks[mark.MarkId] = mark;
        }

        /// <summary>Whether the field has verification marks and all of them are Verified.</summary>
        public bool GetIsFieldVerified(string fieldName)
        {
            FieldVerificationMarkMap marks;
            if (verificationMap == null || !verificationMap.TryGetValue(fieldName, out marks) || marks.Count == 0)
                return false;
            foreach (FieldVerificationMark mark in marks.Values)
            {
                if (mark.Status != FieldVerificationStatus.Verified)
                    return false;
            }
            return true;
        }

        public void Clear()
        {
            names.Clear();
            values.Clear();
        }

        /// <summary>Removes the values of the named fields.</summary>
        public void Clear(IEnumerable<string> fieldNames)
        {
            foreach (string name in new List<string>(fieldNames))
                Remove(name);
        }

        /// <summary>
        /// Writes the values as a Fields element: a Field (by name, and by id where the provider's
        /// <see cref="IFieldService"/> knows the field) with a Value per value.
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            IFieldService fieldService = provider == null ? null : provider.GetService(typeof(IFieldService)) as IFieldService;
            writer.WriteStartElement("Fields");
            foreach (string name in names)
            {
                writer.WriteStartElement("Field");
                writer.WriteAttributeString("Name", name);
                FieldProperties field = fieldService == null ? null : fieldService.FindField(name);
                if (field != null)
                    writer.WriteAttributeString("Id", field.Id.ToString());
                if (values[name] != null)
                    foreach (object value in values[name])
                        writer.WriteElementString("Value", value == null ? String.Empty : value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Reads what <see cref="WriteXml"/> wrote into the store (values come back as text).</summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != "Fields") return;
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty) return;
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name != "Field")
                {
                    reader.Skip();
                    reader.MoveToContent();
                    continue;
                }
                string name = reader.GetAttribute("Name");
                List<object> fieldValues = new List<object>();
                bool emptyField = reader.IsEmptyElement;
                reader.Read();
                reader.MoveToContent();
                while (!emptyField && reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "Value")
                        fieldValues.Add(reader.ReadElementContentAsString());
                    else
                        reader.Skip();
                    reader.MoveToContent();
                }
                if (!emptyField)
                    reader.ReadEndElement();
                reader.MoveToContent();
                if (!String.IsNullOrEmpty(name))
                    this[name] = fieldValues.ToArray();
            }
            reader.ReadEndElement();
        }

        /// <summary>Replaces this store's values with a copy of another's.</summary>
        public void Assign(FieldValueStore other)
        {
            Clear();
            if (other == null) return;
            foreach (string name in other.names)
                this[name] = other.values[name] == null ? null : (object[])other.values[name].Clone();
        }
    }

    /// <summary>
    /// A repository link type, which relates two documents: its id and name, and the names the
    /// link goes by at its source and at its target.
    /// </summary>
    [Serializable]
    public class LinkProperties : ObnevioItemProperties
    {
        public LinkProperties()
        {
        }

        public LinkProperties(int id, string name)
            : base(id, name)
        {
        }

        public string SourceName { get; set; }
        public string TargetName { get; set; }

        protected override void WriteXmlAttributes(XmlWriter writer)
        {
            base.WriteXmlAttributes(writer);
            writer.WriteAttributeString("SourceName", SourceName ?? String.Empty);
            writer.WriteAttributeString("TargetName", TargetName ?? String.Empty);
        }

        protected override void ReadXmlAttributes(XmlReader reader)
        {
            base.ReadXmlAttributes(reader);
            SourceName = reader.GetAttribute("SourceName");
            TargetName = reader.GetAttribute("TargetName");
        }
    }

    /// <summary>Finds the fields of a document or class by name (a service of the fields, see <see cref="BPFields"/>).</summary>
    public interface IFieldService
    {
        FieldProperties FindField(string name);
    }

    /// <summary>
    /// The field values of a document read for storing: field names compare without regard to case,
    /// as the field tokens that name them do.
    /// </summary>
    [Serializable]
    public class StorageFieldValueStore : FieldValueStore
    {
        public StorageFieldValueStore()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
