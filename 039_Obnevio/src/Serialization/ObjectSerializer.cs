using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Obnevio.Serialization
{
    /// <summary>
    /// Writes an object of any serializable type as one XML element and reads it back: the
    /// element carries the runtime type; simple values are written as invariant text, lists as
    /// Item elements, dictionaries as Entry elements with a Key and a Value, objects that
    /// write their own XML through IXmlSerializable, and other objects through XmlSerializer.
    /// </summary>
    public class ObjectSerializer
    {
        /// <summary>
        /// These names are the stored format; renaming any of them stops earlier XML from reading
        /// back.
        /// </summary>
        private const string TypeAttribute = "type";
        private const string NullAttribute = "null";
        private const string ItemElement = "Item";
        private const string EntryElement = "Entry";
        private const string KeyElement = "Key";
        private const string ValueElement = "Value";

        private static readonly ObjectSerializer instance = new ObjectSerializer();

        public static ObjectSerializer Instance
        {
            get { return instance; }
        }

        public void Serialize<T>(T value, XmlWriter writer, string name)
        {
            Serialize(typeof(T), value, writer, name);
        }

        public void Serialize(object value, XmlWriter writer, string name)
        {
            // Null has no runtime type, so object is passed for it.
            Serialize(value == null ? typeof(object) : value.GetType(), value, writer, name);
        }

        /// <summary>
        /// Writes the value as the element name; declaredType is used when the value is null.
        /// </summary>
        public void Serialize(Type declaredType, object value, XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);
            if (value == null)
            {
                // A null value is written as an empty element with null="true" and no type
                // attribute; Deserialize checks this before it looks for the type.
                writer.WriteAttributeString(NullAttribute, XmlConvert.ToString(true));
                writer.WriteEndElement();
                return;
            }

            Type type = value.GetType();
            // Every non-null element records its runtime type, so reading gives back the subclass,
            // not the declared type.
            writer.WriteAttributeString(TypeAttribute, TypeName(type));
            // The order of these tests matters: string is enumerable and must be taken as simple,
            // types that write their own XML win over the collection forms, and dictionaries are
            // enumerable too.
            if (IsSimple(type))
            {
                writer.WriteString(ToText(value));
            }
            else if (value is IXmlSerializable)
            {
                ((IXmlSerializable)value).WriteXml(writer);
            }
            else if (value is IDictionary)
            {
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WriteStartElement(EntryElement);
                    // Key and Value each carry their own type attribute, so dictionaries with
                    // mixed key and value types read back.
                    Serialize(entry.Key, writer, KeyElement);
                    Serialize(entry.Value, writer, ValueElement);
                    writer.WriteEndElement();
                }
            }
            else if (value is IEnumerable)
            {
                foreach (object item in (IEnumerable)value)
                {
                    Serialize(item, writer, ItemElement);
                }
            }
            else
            {
                XmlSerializer serializer = new XmlSerializer(type);
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // The empty prefix mapping keeps XmlSerializer from adding its xsi and xsd
                // namespace declarations to the inner element.
                namespaces.Add(string.Empty, string.Empty);
                serializer.Serialize(new FragmentWriter(writer), value, namespaces);
            }
            writer.WriteEndElement();
        }

        public T Deserialize<T>(XmlReader reader, string name)
        {
            object value = Deserialize(typeof(T), reader, name);
            // A null element gives default(T), so for a value type T a null reads back as, say, 0.
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Reads the element name at the reader (written by Serialize) and moves past it.
        /// </summary>
        public object Deserialize(Type declaredType, XmlReader reader, string name)
        {
            reader.MoveToContent();
            if (reader.LocalName != name)
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture, "Expected element '{0}' but found '{1}'.", name, reader.LocalName));
            }
            // No null attribute means not null.
            if (XmlConvert.ToBoolean(reader.GetAttribute(NullAttribute) ?? "false"))
            {
                reader.Skip();
                return null;
            }
            string typeName = reader.GetAttribute(TypeAttribute);
            // Without a type attribute the declared type is used; a type name that cannot be
            // loaded throws rather than returning null.
            Type type = string.IsNullOrEmpty(typeName) ? declaredType : Type.GetType(typeName, true);

            if (IsSimple(type))
            {
                string text = reader.ReadElementContentAsString();
                return FromText(type, text);
            }
            if (typeof(IXmlSerializable).IsAssignableFrom(type))
            {
                // The non-public flag lets types with a private parameterless constructor be read;
                // a type without one throws.
                IXmlSerializable value = (IXmlSerializable)Activator.CreateInstance(type, true);
                value.ReadXml(reader);
                return value;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type, true);
                if (ReadStart(reader))
                {
                    // Reading stops at the first element that is not an Entry; ReadEndElement then
                    // expects the closing tag, so other content throws.
                    while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == EntryElement)
                    {
                        reader.ReadStartElement(EntryElement);
                        object key = Deserialize(typeof(object), reader, KeyElement);
                        object value = Deserialize(typeof(object), reader, ValueElement);
                        // A repeated key keeps the later value instead of throwing.
                        dictionary[key] = value;
                        reader.ReadEndElement();
                    }
                    reader.ReadEndElement();
                }
                return dictionary;
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                // Items are collected first because an array needs its length before it can be
                // created.
                List<object> items = new List<object>();
                if (ReadStart(reader))
                {
                    while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == ItemElement)
                    {
                        items.Add(Deserialize(typeof(object), reader, ItemElement));
                    }
                    reader.ReadEndElement();
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                // A collection that is not an array must implement IList and have a parameterless
                // constructor, or this cast or creation throws.
                IList list = (IList)Activator.CreateInstance(type, true);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }

            XmlSerializer serializer = new XmlSerializer(type);
            object result = null;
            if (ReadStart(reader))
            {
                // ReadSubtree hands the serializer just the inner element; Skip then moves this
                // reader past it so the wrapper's end tag can be read.
                reader.MoveToContent();
                result = serializer.Deserialize(reader.ReadSubtree());
                reader.Skip();
                reader.MoveToContent();
                reader.ReadEndElement();
            }
            return result;
        }

        /// <summary>
        /// A deep copy of the value, made by writing and reading it.
        /// </summary>
        public T CreateCopy<T>(T value)
        {
            // The type must round-trip through this format for the copy to match; "Copy" only has
            // to agree between the two calls.
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                // Disposing the writer flushes it before the text is read back.
                Serialize(typeof(T), value, writer, "Copy");
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                return Deserialize<T>(reader, "Copy");
            }
        }

        /// <summary>
        /// For an empty element this consumes it and returns false, and the caller must then not
        /// call ReadEndElement.
        /// </summary>
        private static bool ReadStart(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return false;
            }
            reader.ReadStartElement();
            return true;
        }

        private static string TypeName(Type type)
        {
            // Type.GetType finds core library types by full name alone; types from other
            // assemblies need the assembly-qualified name to load.
            return type.Assembly == typeof(object).Assembly ? type.FullName : type.AssemblyQualifiedName;
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || type == typeof(Version) || type == typeof(Type);
        }

        private static string ToText(object value)
        {
            if (value is DateTime)
            {
                // RoundtripKind keeps the Kind, so a UTC value reads back as UTC and a local one
                // as local.
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (value is TimeSpan)
            {
                // XmlConvert writes an ISO 8601 duration, for example 1 day and 2 hours as
                // "P1DT2H".
                return XmlConvert.ToString((TimeSpan)value);
            }
            if (value is Type)
            {
                return ((Type)value).AssemblyQualifiedName;
            }
            IConvertible convertible = value as IConvertible;
            // Enums are IConvertible, but they are sent to the type converter so that the name is
            // stored rather than the number; Enum.Parse reads names and comma-separated flag
            // lists.
            if (convertible != null && !(value is Enum))
            {
                return convertible.ToString(CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object FromText(Type type, string text)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(DateTime))
            {
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            }
            if (type == typeof(TimeSpan))
            {
                return XmlConvert.ToTimeSpan(text);
            }
            if (type == typeof(Type))
            {
                return Type.GetType(text, true);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                // Text that is not a valid number throws FormatException, and a number out of the
                // type's range throws OverflowException.
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        /// <summary>
        /// Lets XmlSerializer write into an element that is already open: the document start it
        /// asks for is not passed on.
        /// </summary>
        private class FragmentWriter : XmlWriter
        {
            private readonly XmlWriter inner;

            public FragmentWriter(XmlWriter inner)
            {
                this.inner = inner;
            }

            public override WriteState WriteState
            {
                // The inner writer's state is reported so the serializer sees it is already inside
                // an element.
                get { return inner.WriteState; }
            }

            /// <summary>
            /// Document-level calls are dropped because a declaration or doctype cannot appear
            /// inside the open element.
            /// </summary>
            public override void WriteStartDocument() { }
            public override void WriteStartDocument(bool standalone) { }
            public override void WriteEndDocument() { }
            public override void WriteDocType(string name, string pubid, string sysid, string subset) { }
            public override void WriteStartElement(string prefix, string localName, string ns) { inner.WriteStartElement(prefix, localName, ns); }
            public override void WriteEndElement() { inner.WriteEndElement(); }
            public override void WriteFullEndElement() { inner.WriteFullEndElement(); }
            public override void WriteStartAttribute(string prefix, string localName, string ns) { inner.WriteStartAttribute(prefix, localName, ns); }
            public override void WriteEndAttribute() { inner.WriteEndAttribute(); }
            public override void WriteCData(string text) { inner.WriteCData(text); }
            public override void WriteComment(string text) { inner.WriteComment(text); }
            public override void WriteProcessingInstruction(string name, string text) { }
            public override void WriteEntityRef(string name) { inner.WriteEntityRef(name); }
            public override void WriteCharEntity(char ch) { inner.WriteCharEntity(ch); }
            public override void WriteWhitespace(string ws) { inner.WriteWhitespace(ws); }
            public override void WriteString(string text) { inner.WriteString(text); }
            public override void WriteSurrogateCharEntity(char lowChar, char highChar) { inner.WriteSurrogateCharEntity(lowChar, highChar); }
            public override void WriteChars(char[] buffer, int index, int count) { inner.WriteChars(buffer, index, count); }
            public override void WriteRaw(char[] buffer, int index, int count) { inner.WriteRaw(buffer, index, count); }
            public override void WriteRaw(string data) { inner.WriteRaw(data); }
            public override void WriteBase64(byte[] buffer, int index, int count) { inner.WriteBase64(buffer, index, count); }
            public override void Flush() { inner.Flush(); }
            public override string LookupPrefix(string ns) { return inner.LookupPrefix(ns); }
        }
    }
}
