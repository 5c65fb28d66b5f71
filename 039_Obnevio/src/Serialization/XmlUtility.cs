using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Xml;
using Obnevio.Internal;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;


namespace Obnevio.Serialization
{
    /// <summary>
    /// Static class of common utility methods associated with XML serialization
    /// </summary>
    [CLSCompliant(true)]
    public static class XmlUtility
    {
        #region Constants
        /// <summary>
        /// These names are shared by AppendList and the list readers. Changing either one stops
        /// existing documents from reading back.
        /// </summary>
        private const string XmlElementListItem = "item";
        private const string XmlAttributeItemValue = "value";
        #endregion

        #region Reading Attributes
        /// <summary>
        /// Creates an object based on a type that is discoverable in an attribute in this element
        /// </summary>
        /// <param name="reader">Xml reader currently at this element to load</param>
        /// <param name="version">The xml version of this element</param>
        /// <param name="provider"></param>
        /// <returns>The object created by this method</returns>
        public static T CreateObjectFromTypeAttr<T>(this XmlReader reader, Version version, IServiceProvider provider, bool deserialize) where T : ILfSerializable, new()
        {
            Type typeRead = typeof(T);
            string elementOfType = typeRead.Name;

            T obj = default(T);

            // Only an element named exactly like T is handled. On any other element, default(T) is
            // returned (null for a class) and the reader is not moved.
            if (reader.Name == elementOfType)
            {
                //Create an instance based on the type that is desigated.
                string typeAttr = reader.GetAttribute("Type");
                Type typeToInstantiate = null;

                if (!string.IsNullOrEmpty(typeAttr))
                {
                    typeToInstantiate = TypeGetter.GetType(typeAttr);
                }

                // A missing Type attribute, or one that names T itself, creates T directly.
                if (string.IsNullOrEmpty(typeAttr) || typeToInstantiate == typeRead)
                {
                    //This assumes the entire document is the strongly typed object.  That occurs with the root element..
                    obj = new T();
                }
                else
                {
                    // A Type attribute that is present but did not resolve to a type is recorded
                    // as fatal and then thrown.
                    if (typeToInstantiate == null)
                    {
                        ArgumentNullException unableToInstantiateObject = ER.NewArgumentNullException("typeToLoad");
                        HandleSerializationError(reader, unableToInstantiateObject, "typeAttr", typeAttr, XmlNodeType.None, true);
                        throw unableToInstantiateObject;
                    }

                    // The named type must derive from or implement T, or the cast below would
                    // fail. The mismatch is recorded as fatal and thrown first.
                    if (!typeRead.IsAssignableFrom(typeToInstantiate))
                    {
                        InvalidCastException typeNotAssignable = new InvalidCastException(typeAttr);
                        HandleSerializationError(reader, typeNotAssignable, "typeAttr", typeAttr, XmlNodeType.None, true);
                        throw typeNotAssignable;
                    }

                    // The new() constraint covers only T. The resolved type also needs a public
                    // parameterless constructor, or Activator.CreateInstance throws.
                    obj = (T)Activator.CreateInstance(typeToInstantiate);
                }

                //Read the object's contents from the xml when requested.
                if (deserialize)
                {
                    // With deserialize false, the instance is returned unread and the reader stays
                    // on the start tag.
                    obj.ReadXml(reader, version, provider);
                }
            }

            return obj;
        }

        /// <summary>
        /// Retrieves the version of the xml element - returns a version of 1.0 for legacy files.
        /// </summary>
        /// <param name="reader">xml reader</param>
        /// <returns></returns>
        public static Version GetFileVersion(this XmlReader reader)
        {
            Version version = null;
            // Only readers implementing IXmlFileInformation carry a version. All other readers,
            // and those reporting null, count as version 1.0.0.0.
            if (reader is IXmlFileInformation)
            {
                version = ((IXmlFileInformation)reader).Version;
            }

            //If there is no version, this is a legacy file - version 1.0
            if (version == null)
            {
                version = new Version(1, 0, 0, 0);
            }

            return version;
        }
        #endregion

        #region Element Creation
        /// <summary />
        public static XmlElement AppendElement(this XmlElement parentElement, string childName)
        {
            // Created through the parent's owner document, because a node can only be appended
            // into the document that created it.
            var newChild = parentElement.OwnerDocument.CreateElement(childName);
            parentElement.AppendChild(newChild);
            return newChild;
        }

        /// <summary />
        public static XmlElement AppendElement(this XmlElement parentElement, string childName, string nsURI)
        {
            var newChild = parentElement.OwnerDocument.CreateElement(childName, nsURI);
            parentElement.AppendChild(newChild);
            return newChild;
        }

        /// <summary>
        /// Appends an element for a list
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="listName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static XmlElement AppendList<T>(this XmlElement parentElement, string listName, List<T> list)
        {
            var newChild = parentElement.AppendElement(listName);
            foreach (T item in list)
            {
                // Each item becomes <item value="..."/>. ToString is called on every item, so
                // items must not be null, and the text follows the current culture.
                newChild.AppendElement(XmlUtility.XmlElementListItem).SetAttribute(XmlUtility.XmlAttributeItemValue, item.ToString());
            }

            return newChild;
        }

        /// <summary>
        /// Returns an element for a list
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="listName"></param>
        /// <returns></returns>
        public static List<string> GetListElement(this XmlElement parentElement, string listName)
        {
            List<string> list = new List<string>();
            // The named child must exist, or the indexer returns null and this line throws.
            // GetElementsByTagName searches all descendants, so item elements nested deeper are
            // collected too.
            XmlNodeList elemList = parentElement[listName].GetElementsByTagName(XmlUtility.XmlElementListItem);

            foreach (XmlElement element in elemList)
            {
                list.Add(element.GetAttribute(XmlUtility.XmlAttributeItemValue));
            }

            return list;
        }

        /// <summary>
        /// Returns an element for a list
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="listName"></param>
        /// <returns></returns>
        public static List<T> GetEnumListElement<T>(this XmlElement parentElement, string listName)
        {
            List<T> list = new List<T>();
            XmlNodeList elemList = parentElement[listName].GetElementsByTagName(XmlUtility.XmlElementListItem);

            foreach (XmlElement element in elemList)
            {
                // No default is passed, so an unparseable value throws and an empty value gives
                // default(T).
                list.Add(element.GetAttributeAsEnum<T>(XmlUtility.XmlAttributeItemValue));
            }

            return list;
        }
        #endregion

        #region Setting Attributes

        /// <summary>
        /// Sets an attribute of a date time using invariant culture for better cross finger printing
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="dateTime"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, DateTime dateTime)
        {
            // Invariant general format, "MM/dd/yyyy HH:mm:ss". Fractions of a second and the
            // DateTime Kind are dropped; SetAttributePrecise keeps both.
            element.SetAttribute(attributeName, dateTime.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute of a date time using yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="dateTime"></param>
        public static void SetAttributePrecise(this XmlElement element, string attributeName, DateTime dateTime)
        {
            // The round-trip "o" format keeps all seven fractional digits and the Kind, written as
            // Z for UTC or as an offset for Local.
            element.SetAttribute(attributeName, dateTime.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, TimeSpan value)
        {
            // Stored as ticks through the long overload, so 1.5 seconds is written as "15000000".
            SetAttribute(element, attributeName, value.Ticks);
        }

        /// <summary>
        /// Writes a strongly typed attribute to a timespan
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, TimeSpan value)
        {
            // Stored as ticks through the long overload, so 1 millisecond is written as "10000".
            WriteAttributeString(writer, attributeName, value.Ticks);
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="asTicks">If true the value will be written as ticks</param>
        public static void SetAttribute(this XmlElement writer, string attributeName, TimeSpan value, bool asTicks)
        {
            if (asTicks)
            {
                SetAttribute(writer, attributeName, value.Ticks);
            }
            else
            {
                // An empty format gives the constant "c" format, [-][d.]hh:mm:ss[.fffffff], so 90
                // minutes becomes "01:30:00". Read it back with readAsTicks false.
                writer.SetAttribute(attributeName, value.ToString(string.Empty, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Sets a strongly typed timespan value
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttributeTimeSpanAsMS(this XmlElement writer, string attributeName, TimeSpan value)
        {
            // Total milliseconds as an invariant double: 1.5 seconds is "1500" and 250
            // microseconds is "0.25". GetAttributeAsTimeSpanMS reads it back.
            writer.SetAttribute(attributeName, value.TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, bool value)
        {
            // Lower-cased to "true" or "false", the XML Schema spelling, which both bool.TryParse
            // and XmlConvert read.
            element.SetAttribute(attributeName, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, Enum value)
        {
            // Writes the name, comma-separated names for flags, or digits for a value with no
            // name. Enum.Parse reads all three.
            element.SetAttribute(attributeName, value.ToString());
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, bool value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, bool? value)
        {
            // A missing value is written as the literal "null", which
            // GetAttributeAsNullableBoolean maps back to null.
            string valString = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant() : "null";
            writer.WriteAttributeString(attributeName, valString);
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, Guid value)
        {
            // The 36-character hyphenated form, which Guid.TryParse reads back.
            writer.WriteAttributeString(attributeName, value.ToString());
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, int value)
        {
            element.SetAttribute(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, int value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, int? value)
        {
            // A missing value is written as the literal "null", which GetAttributeAsNullableInt32
            // and GetAttributeAsNullableInt64 map back to null.
            writer.WriteAttributeString(attributeName, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "null");
        }

        /// <summary>
        /// Writes a strongly typed attribute.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string elementName, Enum value)
        {
            writer.WriteAttributeString(elementName, value.ToString());
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>

        public static void SetAttribute(this XmlElement element, string attributeName, long value)
        {
            element.SetAttribute(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void SetAttribute(this XmlElement element, string attributeName, double value)
        {
            element.SetAttribute(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, long value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an attribute with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, float value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an attribute with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, decimal value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }
        
        /// <summary>
        /// Writes an attribute with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, DateTime value)
        {
            writer.WriteAttributeString(attributeName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets an attribute of a date time using yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="dateTime"></param>
        public static void WriteAttributeStringPrecise(this XmlWriter writer, string attributeName, DateTime dateTime)
        {
            writer.WriteAttributeString(attributeName, dateTime.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an attribute with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, Color value)
        {
            // ToArgb packs alpha, red, green and blue into one signed int: opaque white is -1 and
            // opaque red is -65536. Reading it back with FromArgb loses any known-color name, so
            // the result does not compare == to Color.White even when the channels match.
            writer.WriteAttributeString(attributeName, value.ToArgb().ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// writes Rectangle element perserving type info
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="rectangle"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, Rectangle rectangle)
        {
            writer.WriteStartElement(elementName);
            // Written through the int overload under the four names that
            // ReadElementContentAsRectangle reads back.
            writer.WriteAttributeString("Top", rectangle.Top);
            writer.WriteAttributeString("Left", rectangle.Left);
            writer.WriteAttributeString("Width", rectangle.Width);
            writer.WriteAttributeString("Height", rectangle.Height);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Extension method for writing an element, accepting any value, which it converts using .ToString
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, object value)
        {
            if (value == null)
            {
                // A null value is written as an empty element, which reads back as an empty
                // string, not as null.
                value = String.Empty;
            }

            writer.WriteElementString(elementName, value.ToString());
        }

        /// <summary>
        /// Extension method for writing an attribute, accepting any value, which it converts using .ToString
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        public static void WriteAttributeString(this XmlWriter writer, string attributeName, object value)
        {
            if (value == null)
            {
                // A null value is written as an empty attribute, which reads back as an empty
                // string, not as null.
                value = String.Empty;
            }

            writer.WriteAttributeString(attributeName, value.ToString());
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, int value)
        {
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, int? value)
        {
            if (value.HasValue == false)
            {
                // A missing value is written as a self-closing element with null="true". The
                // nullable readers check that attribute before reading content. The other nullable
                // writers here use the same shape.
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString(elementName, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, long value)
        {
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, long? value)
        {
            if (value.HasValue == false)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString(elementName, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        [CLSCompliant(false)]
        public static void WriteElementString(this XmlWriter writer, string elementName, ulong value)
        {
            // ulong is not a CLS type, so this member opts out of the class-wide
            // CLSCompliant(true).
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, decimal value)
        {
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, decimal? value)
        {
            if (value.HasValue == false)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString(elementName, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, DateTime dateTime)
        {
            WriteElementString(writer, elementName, dateTime, false);
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="dateTime"></param>
        /// <param name="asOADate"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, DateTime dateTime, bool asOADate)
        {
            if (asOADate)
            {
                // An OLE Automation date is whole days plus the time of day as a fraction, so noon
                // adds 0.5. Read it back with ReadElementContentAsOADateTime.
                WriteElementString(writer, elementName, dateTime.ToOADate());
            }
            else
            {
                // Invariant general format; fractions of a second and the Kind are dropped.
                writer.WriteElementString(elementName, dateTime.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="guid"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, Guid guid)
        {
            writer.WriteElementString(elementName, guid.ToString());
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, double value)
        {
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, double? value)
        {
            if (value.HasValue == false)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElementString(elementName, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes an element with a value for string perserving the exact string including white space.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementStringPreservingWhitespace(this XmlWriter writer, string elementName, string value)
        {
            writer.WriteStartElement(elementName);
            // Written before WriteString, because attributes cannot follow content in an element.
            WritePreserveTextAttribute(writer);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an attribute to an xml element preserving whitespace.
        /// </summary>
        /// <param name="writer"></param>
        public static void WritePreserveTextAttribute(this XmlWriter writer)
        {
            // The xml prefix is bound to the reserved XML namespace, so no namespace URI is
            // passed.
            writer.WriteAttributeString("xml", "space", null, "preserve");
        }
        #endregion

        #region Reading elements
        /// <summary>
        /// reads an element returning a rectangle, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// throws an XmlException if the element is not of the proper type.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        /// <exception cref="XmlException"></exception>	
        public static Rectangle ReadElementContentAsRectangle(this XmlReader reader, string elementName)
        {
            return ReadElementContentAsRectangle(reader, elementName, default(Rectangle?));
        }

        /// <summary>
        /// reads an element returning a rectangle, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static Rectangle ReadElementContentAsRectangle(this XmlReader reader, string elementName, Rectangle? defaultValue)
        {
            try
            {
                // Attributes are taken from the start tag, then a single Read leaves the
                // self-closing element that WriteElementString(Rectangle) writes. Rectangle's
                // constructor takes x, y, width, height, so Left is passed before Top even though
                // Top is read first.
                if (reader.Name == elementName)
                {
                    var top = reader.GetAttributeAsInt32("Top");
                    var left = reader.GetAttributeAsInt32("Left");
                    var width = reader.GetAttributeAsInt32("Width");
                    var height = reader.GetAttributeAsInt32("Height");
                    reader.Read();
                    return new Rectangle(left, top, width, height);
                }
                else if (defaultValue == null)
                {
                    // With no default and no matching element, this throws into the catch below so
                    // that it is recorded as fatal and rethrown. With a default, the reader is not
                    // moved.
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, "Rectangle", XmlNodeType.Element, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// reads an element
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>		
        public static long ReadElementContentAsLong(this XmlReader reader, string elementName)
        {
            // XmlReader's own typed read checks the element name and parses with XmlConvert.
            // Unlike the TryParse readers here, it throws on bad content instead of returning a
            // default.
            return reader.ReadElementContentAsLong(elementName, string.Empty);
        }

        /// <summary>
        /// reads an element returning a unit64, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        [CLSCompliant(false)]
        public static ulong ReadElementContentAsULong(this XmlReader reader, string elementName)
        {
            return reader.ReadElementContentAsULong(elementName, 0);
        }

        /// <summary>
        /// reads an element returning a unit64, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        [CLSCompliant(false)]
        public static ulong ReadElementContentAsULong(this XmlReader reader, string elementName, ulong defaultValue)
        {
            ulong val;
            // There is no name check, and unparseable content returns defaultValue. With the
            // one-argument overload, "0" and a bad value therefore look the same. NumberStyles.Any
            // also accepts forms such as "1,000".
            if (ulong.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                return val;
            }
            return defaultValue;
        }

        /// <summary>
        /// reads an element returning an integer - using invariant culture, and an empty exception handler.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static int ReadElementContentAsInt(this XmlReader reader, string elementName)
        {
            return reader.ReadElementContentAsInt(elementName, string.Empty);
        }

        /// <summary>
        /// reads an element returning an integer - using invariant culture, and an exception handler.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static int ReadElementContentAsInt(this XmlReader reader, string elementName, int defaultValue)
        {
            // An empty elementName skips the name check. A mismatch throws through
            // ThrowUnexpectedElementError and records the error on the reader. The element is
            // consumed whether or not parsing succeeds.
            if (!string.IsNullOrEmpty(elementName) && reader.Name != elementName)
            {
                reader.ThrowUnexpectedElementError(elementName);
            }

            int val;
            if (int.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                return val;
            }
            return defaultValue;
        }

        /// <summary>
        /// reads an element returning a decimal, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static decimal ReadElementContentAsDecimal(this XmlReader reader, string elementName)
        {
            return reader.ReadElementContentAsDecimal(elementName, string.Empty);
        }

        /// <summary>
        /// reads an element returning a double, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static double ReadElementContentAsDouble(this XmlReader reader, string elementName)
        {
            return reader.ReadElementContentAsDouble(elementName, string.Empty);
        }

        /// <summary>
        /// reads an element returning a double, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static double ReadElementContentAsDouble(this XmlReader reader, double defaultValue)
        {
            double val;
            // There is no name check. NumberStyles.Any with the invariant culture reads "1,000.5"
            // as 1000.5 and "1e3" as 1000. Anything else returns defaultValue after the element is
            // consumed.
            if (double.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                return val;
            }
            return defaultValue;
        }


        /// <summary>
        /// reads an element returning a decimal, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static decimal ReadElementContentAsDecimal(this XmlReader reader, decimal defaultValue)
        {
            decimal val;
            // NumberStyles.Any allows thousands separators and an exponent, so "1e3" reads as
            // 1000. Anything else returns defaultValue.
            if (decimal.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out val))
            {
                return val;
            }
            return defaultValue;
        }

        /// <summary>
        /// reads an element returning a boolean, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>
        public static bool ReadElementContentAsBoolean(this XmlReader reader, bool defaultValue)
        {
            return ReadElementContentAsBoolean(reader, string.Empty, defaultValue);
        }

        /// <summary>
        /// reads an element returning a boolean, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static bool ReadElementContentAsBoolean(this XmlReader reader, string localName)
        {
            return ReadElementContentAsBoolean(reader, localName, false);
        }

        /// <summary>
        /// reads an element returning a boolean, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="element">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static bool ReadElementContentAsBoolean(this XmlReader reader, string localName, bool defaultValue)
        {
            // An empty localName skips the name check. A non-empty one makes XmlReader throw an
            // XmlException if the current element has another name. Either way the element is
            // consumed.
            string content = string.IsNullOrEmpty(localName) ? reader.ReadElementContentAsString() : reader.ReadElementContentAsString(localName, string.Empty);

            if (content != null)
            {
                content = content.ToLowerInvariant();

                bool val;
                // bool.TryParse accepts only "true" and "false", in any case. "1" and "0" fall
                // back to defaultValue.
                if (bool.TryParse(content, out val))
                {
                    return val;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads an element of the given name whose value is a boolean. If the current element name matches the element
        /// name argument, the element is parsed, converted to a boolean and returned; otherwise the default value is
        /// returned.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element to be parsed</param>
        /// <param name="elementName">Name of element to serialize</param>
        /// <param name="defaultValue">Value to return if the parsed value cannot be converted to a bool</param>
        /// <returns>Parsed bool from specified element</returns>
        public static bool ReadElementContentAsBooleanWithCheck(this XmlReader reader, string elementName, bool defaultValue)
        {

            // On a name mismatch, the reader is left where it is and defaultValue is returned, so
            // optional elements can be probed.
            if (reader.Name == elementName)
            {
                string content = string.IsNullOrEmpty(elementName) ? reader.ReadElementContentAsString()
                                                                    : reader.ReadElementContentAsString(elementName, string.Empty);

                if (content != null)
                {
                    content = content.ToLowerInvariant();

                    bool val;
                    if (bool.TryParse(content, out val))
                    {
                        return val;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads an element of the given name whose value is a string. If the current element name matches the element
        /// name argument, the element is parsed, converted to a string and returned; otherwise the default value is
        /// returned.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element to be parsed</param>
        /// <param name="elementName">Name of element to serialize</param>
        /// <param name="defaultValue">Value to return if the parsed value cannot be converted to a string</param>
        /// <returns>Parsed string from specified element</returns>
        public static string ReadElementContentAsStringWithCheck(this XmlReader reader, string elementName, string defaultValue)
        {
            // On a name mismatch, the reader is left where it is and defaultValue is returned.
            if (reader.Name == elementName)
            {
                if (!string.IsNullOrEmpty(elementName))
                {
                    return reader.ReadElementContentAsString(elementName, string.Empty);
                }
                else
                {
                    return reader.ReadElementContentAsString();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// reads an element returning a DateTime parsed with the invariant culture.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static DateTime ReadElementContentAsUTCDateTime(this XmlReader reader)
        {
            return ReadElementContentAsUTCDateTime(reader, DateTimeStyles.None, null);
        }

        /// <summary>
        /// reads an element returning a DateTime, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static DateTime ReadElementContentAsUTCDateTime(this XmlReader reader, DateTimeStyles style, DateTime? defaultValue)
        {
            // Captured before the read moves the reader, so an error is reported against this
            // element's name.
            string name = reader.Name;
            try
            {
                // The result is in UTC only if style asks for it, for example with
                // AdjustToUniversal. With DateTimeStyles.None, text without an offset gives Kind
                // Unspecified.
                return DateTime.Parse(reader.ReadElementContentAsString(), CultureInfo.InvariantCulture, style);
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, name, typeof(DateTime).AssemblyQualifiedName, XmlNodeType.Element, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// reads an element returning a DateTime, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static DateTime ReadElementContentAsOADateTime(this XmlReader reader, DateTime? defaultValue)
        {
            string name = reader.Name;
            try
            {
                double oaVal = reader.ReadElementContentAsDouble(0);
                // ReadElementContentAsDouble(0) returns 0 both for unparseable text and for "0".
                // With a default present, both cases return the default instead of the OA base
                // date. FromOADate throws ArgumentException outside its range, and the catch
                // handles that.
                if (oaVal != 0 || defaultValue == null)
                {
                    return DateTime.FromOADate(oaVal);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, name, typeof(DateTime).AssemblyQualifiedName, XmlNodeType.Element, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// reads an element returning a Guid, using defaultValue when element doesn't match or reader is not aligned on start element element
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static Guid ReadElementContentAsGuid(this XmlReader reader, Guid? defaultValue)
        {
            string name = reader.Name;
            try
            {
                string guid = reader.ReadElementContentAsString();
                // Empty content returns the default when there is one. Without one, new Guid("")
                // throws a FormatException, which the catch records as fatal and rethrows.
                if (!string.IsNullOrEmpty(guid) || !defaultValue.HasValue)
                {
                    return new Guid(guid);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, name, typeof(Guid).AssemblyQualifiedName, XmlNodeType.Element, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// reads an element returning an enum.  Throws on error
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static T ReadElementContentAsEnum<T>(this XmlReader reader)
        {
            return ReadElementContentAsEnum<T>(reader, string.Empty);
        }

        /// <summary>
        /// reads an element returning an enum.  Throws on error
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName)
        {
            try
            {
                // Enum.Parse is case-sensitive here. It accepts numeric strings even for undefined
                // values, and comma-separated names for flags, such as "A, B".
                return (T)Enum.Parse(typeof(T), reader.ReadElementContentAsString());
            }
            catch (Exception error)
            {
                // Recorded as fatal and always rethrown; this overload has no default.
                HandleSerializationError(reader, error, elementName, typeof(T).AssemblyQualifiedName, XmlNodeType.Element, true);
                throw;
            }
        }

        /// <summary>
        /// reads an element returning an enum, using defaultValue on error
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        [CLSCompliant(false)]
        public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName, T defaultValue) where T : struct, IConvertible
        {
            try
            {
                return (T)Enum.Parse(typeof(T), reader.ReadElementContentAsString());
            }
            catch (Exception error)
            {
                // Recorded as non-fatal and swallowed, so a bad value never escapes this overload.
                HandleSerializationError(reader, error, elementName, typeof(T).AssemblyQualifiedName, XmlNodeType.Element, false);
            }

            return defaultValue;
        }

        /// <summary>
        /// Deserializes a nullable enum.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        [CLSCompliant(false)]
        public static T? ReadElementContentAsNullableEnum<T>(this XmlReader reader, T? defaultValue) where T : struct, IConvertible
        {
            // reader.Name is taken before any read, so the end-tag check compares against this
            // element.
            return ReadElementContentAsNullableEnum(reader, reader.Name, defaultValue);
        }

        /// <summary>
        /// Deserializes a nullable enum.
        /// </summary>
        /// <param name="reader">XmlReader with the cursor at the beginning of the element</param>
        /// <returns>Read elemenet converted to type T</returns>	
        [CLSCompliant(false)]
        public static T? ReadElementContentAsNullableEnum<T>(this XmlReader reader, string elementName, T? defaultValue) where T : struct, IConvertible
        {
            try
            {
                var nullVal = reader.GetAttribute("Null");
                var isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                // The marker is matched under both attribute names and in any letter case. Both
                // null="true" from the writers here and Null="True" are read as null.
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    // Read moves past the start tag. For a self-closing element that already
                    // leaves the element. For a start and end pair, the next node is the end tag,
                    // which is consumed below, so both shapes leave the reader after the element.
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    // This overload has no default and throws on a bad name. The catch below
                    // decides whether the failure is rethrown.
                    return reader.ReadElementContentAsEnum<T>();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(T).AssemblyQualifiedName, XmlNodeType.Element, false);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads an element as an int, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int? ReadElementContentAsNullableInt(this XmlReader reader, int? defaultValue = null)
        {
            // Captured before reading, because the reads move the reader past the element, after
            // which Name no longer refers to it.
            string elementName = reader.Name;
            return reader.ReadElementContentAsNullableInt(elementName, defaultValue);
        }

        /// <summary>
        /// Reads an element as an int, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int? ReadElementContentAsNullableInt(this XmlReader reader, string elementName, int? defaultValue = null)
        {
            try
            {
                var nullVal = reader.GetAttribute("Null");
                bool isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    // XmlReader's own typed read checks the element name and parses with
                    // XmlConvert, which is stricter than the NumberStyles.Any parsing elsewhere in
                    // this class. "1,000" fails here and ends in the catch.
                    return reader.ReadElementContentAsInt(elementName, string.Empty);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(int?).AssemblyQualifiedName, XmlNodeType.Element, (defaultValue == null));
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads an element as a double, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static double? ReadElementContentAsNullableDouble(this XmlReader reader, double? defaultValue = null)
        {
            string elementName = reader.Name;
            return reader.ReadElementContentAsNullableDouble(elementName, defaultValue);
        }

        /// <summary>
        /// Reads an element as a double, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static double? ReadElementContentAsNullableDouble(this XmlReader reader, string elementName, double? defaultValue = null)
        {
            try
            {
                var nullVal = reader.GetAttribute("Null");
                bool isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    return reader.ReadElementContentAsDouble(elementName, string.Empty);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(double?).AssemblyQualifiedName, XmlNodeType.Element, (defaultValue == null));
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads an element as an decimal, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal? ReadElementContentAsNullableDecimal(this XmlReader reader, decimal? defaultValue = null)
        {
            string elementName = reader.Name;
            return reader.ReadElementContentAsNullableDecimal(elementName, defaultValue);
        }

        /// <summary>
        /// Reads an element as an decimal, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal? ReadElementContentAsNullableDecimal(this XmlReader reader, string elementName, decimal? defaultValue = null)
        {
            try
            {
                var nullVal = reader.GetAttribute("Null");
                bool isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    return reader.ReadElementContentAsDecimal(elementName, string.Empty);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(decimal?).AssemblyQualifiedName, XmlNodeType.Element, (defaultValue == null));
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads an element as a long, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static long? ReadElementContentAsNullableLong(this XmlReader reader, long? defaultValue = null)
        {
            string elementName = reader.Name;
            return reader.ReadElementContentAsNullableLong(elementName, defaultValue);
        }

        /// <summary>
        /// Reads an element as a long, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static long? ReadElementContentAsNullableLong(this XmlReader reader, string elementName, long? defaultValue = null)
        {
            try
            {
                var nullVal = reader.GetAttribute("Null");
                bool isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    return reader.ReadElementContentAsLong(elementName, string.Empty);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(long?).AssemblyQualifiedName, XmlNodeType.Element, (defaultValue == null));
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads an element as an bool, or if the element is set to be null, returns null
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool? ReadElementContentAsNullableBool(this XmlReader reader, bool? defaultValue)
        {
            string elementName = reader.Name;
            try
            {
                var nullVal = reader.GetAttribute("Null");
                bool isEmptyElement = reader.IsEmptyElement;
                if (string.IsNullOrEmpty(nullVal))
                {
                    nullVal = reader.GetAttribute("null");
                }
                if (string.Equals(nullVal, "True", StringComparison.OrdinalIgnoreCase))
                {
                    reader.Read();
                    if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                    return null;
                }
                else
                {
                    // XmlReader's typed boolean read accepts the XML Schema forms "true", "false",
                    // "1" and "0". The bool writers here produce the lower-case words.
                    return reader.ReadElementContentAsBoolean();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, elementName, typeof(bool?).AssemblyQualifiedName, XmlNodeType.Element, (defaultValue == null));
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        #endregion

        #region Write Elements

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, bool value)
        {
            writer.WriteElementString(elementName, value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
        }

        /// <summary>
        /// Writes an element with a strongly typed value.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void WriteElementString(this XmlWriter writer, string elementName, bool? value)
        {
            if (value.HasValue == false)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                WriteElementString(writer, elementName, value.Value);
            }
        }


        /// <summary>
        /// Writes an element with a strongly typed value
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        [CLSCompliant(false)]
        public static void WriteElementStringForEnum<T>(this XmlWriter writer, string elementName, T value) where T : struct, IConvertible
        {
            writer.WriteElementString(elementName, value.ToString());
        }


        /// <summary>
        /// Writes an element with provides information that the value is null.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        [CLSCompliant(false)]
        public static void WriteElementStringForEnum<T>(this XmlWriter writer, string elementName, T? value) where T : struct, IConvertible
        {
            if (value.HasValue == false)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("null", "true");
                writer.WriteEndElement();
            }
            else
            {
                WriteElementStringForEnum<T>(writer, elementName, value.Value);
            }
        }

        #endregion

        #region WriteFileAsBase64
        /// <summary>
        /// Writes a file to base64 as the element name
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="element"></param>
        /// <param name="filename"></param>
        /// <param name="useChunkEncoding">Wether to utilize to chunk data by setting /setting to false, writes the entire data at once.</param>
        public static void WriteFileToBase64Element(this XmlWriter writer, string element, string filename, bool useChunkEncoding)
        {
            string encoding = useChunkEncoding ? "Base64Chunk" : "Base64";
            writer.WriteStartElement(element);
            // Encoding tells ReadBase64ElementToFile which layout follows. It, and IsNil below,
            // must be written before any content, because attributes cannot follow content.
            writer.WriteAttributeString("Encoding", encoding);
            if (File.Exists(filename))
            {
                if (useChunkEncoding)
                {
                    // 1024-byte chunks encode to at most 1368 Base64 characters per Data element
                    // (342 groups of four). The last chunk may be shorter.
                    byte[] buffer = new byte[1024];
                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        int read = 0;
                        do
                        {
                            read = fs.Read(buffer, 0, buffer.Length);

                            if (read != 0)
                            {
                                string data = System.Convert.ToBase64String(buffer, 0, read);
                                writer.WriteElementString("Data", data);
                            }
                        } while (read != 0);
                    }
                }
                else
                {
                    // InsertLineBreaks splits the text every 76 characters, and
                    // Convert.FromBase64String ignores that whitespace when reading.
                    string data = System.Convert.ToBase64String(File.ReadAllBytes(filename), Base64FormattingOptions.InsertLineBreaks);
                    writer.WriteString(data);
                }
            }
            else
            {
                // A missing file is marked IsNil="true" and written with no content, so the reader
                // skips it and creates no file.
                writer.WriteAttributeString("IsNil", true);
            }
            writer.WriteEndElement();
        }
        #endregion

        #region ReadFileFromBase64
        /// <summary />
        public static void ReadBase64ElementToFile(this XmlReader reader, string element, string filename)
        {
            reader.ReadBase64ElementToFile(element, filename, FileMode.Create);
        }

        /// <summary>
        /// Reads a Base64 serialized element and writes the base64 serialized data to a file.
        /// </summary>
        /// <param name="reader">Xml reader, need to be aligned at the element start.</param>
        /// <param name="element">Element name</param>
        /// <param name="filename">Filename to save to</param>
        public static void ReadBase64ElementToFile(this XmlReader reader, string element, string filename, FileMode fileMode)
        {
            // Does nothing, and does not move the reader, unless the reader is on the named
            // element.
            if (reader.Name == element)
            {
                string encoding = reader.GetAttribute("Encoding");
                if (!reader.GetAttributeAsBoolean("IsNil", false))
                {

                    // A self-closing element, such as one written for an empty file in chunk mode,
                    // is stepped over and no file is created.
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        return;
                    }
                    else if (encoding == "Base64Chunk")
                    {
                        reader.Read();

                        // The file is opened, and with the default FileMode.Create truncated,
                        // before the first Data element is decoded.
                        using (FileStream fs = new FileStream(filename, fileMode))
                        {
                            do
                            {
                                // Every node between the start and end tags must be a Data
                                // element. Any other node, including a whitespace node with an
                                // empty Name, throws InvalidOperationException carrying that name.
                                // The loop ends on the end tag named element.
                                if (reader.Name == "Data")
                                {
                                    string content = reader.ReadElementContentAsString();
                                    byte[] bits = System.Convert.FromBase64String(content);
                                    fs.Write(bits, 0, bits.Length);
                                }
                                else
                                {
                                    throw new InvalidOperationException(reader.Name);
                                }
                            } while (reader.Name != element && reader.NodeType != XmlNodeType.None);
                        }

                        // Consumes the end tag so the reader ends up after the element.
                        reader.ReadEndElement();
                    }

                    else if (string.IsNullOrEmpty(encoding) || encoding == "Base64")
                    {
                        // A missing or empty Encoding is read as plain Base64, matching the
                        // non-chunk writer. Any other Encoding value matches no branch and leaves
                        // the reader on the element.
                        string content = reader.ReadElementContentAsString();
                        byte[] bits = System.Convert.FromBase64String(content);
                        using (FileStream fs = new FileStream(filename, fileMode))
                            fs.Write(bits, 0, bits.Length);
                    }
                }
                else
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        return;
                    }
                    else
                    {
                        // Skip moves past a non-empty nil element together with its content.
                        reader.Skip();
                    }
                }
            }
        }
        #endregion

        #region GetAttributeAs...

        /// <summary>
        /// Gets the value of an attribute as a strongly typed TimeSpan based on the number of ticks.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static TimeSpan GetAttributeAsTimeSpan(this XmlReader reader, string attributeName)
        {
            return GetAttributeAsTimeSpan(reader, attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed TimeSpan based on the number of ticks.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static TimeSpan GetAttributeAsTimeSpan(this XmlReader reader, string attributeName, TimeSpan? defaultValue)
        {
            try
            {
                Int64 ticks = 0;

                // A missing attribute gives null, which fails TryParse like bad text does.
                // "10000000" gives one second.
                if (Int64.TryParse(reader.GetAttribute(attributeName), out ticks))
                {
                    return TimeSpan.FromTicks(ticks);
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "TimeSpan", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime? GetAttributeAsNullableDateTime(this XmlElement element, string attributeName, DateTime? defaultValue)
        {
            // XmlElement.GetAttribute returns an empty string, not null, for a missing attribute,
            // so HasAttribute is what tells an absent attribute from a present one. An attribute
            // that is present but unparseable still throws when defaultValue is null.
            if (element.HasAttribute(attributeName))
            {
                return element.GetAttributeAsDateTime(attributeName, DateTimeStyles.None, defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime GetAttributeAsDateTime(this XmlElement element, string attributeName, DateTime? defaultValue)
        {
            return element.GetAttributeAsDateTime(attributeName, DateTimeStyles.None, defaultValue);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime GetAttributeAsDateTime(this XmlElement element, string attributeName, DateTimeStyles style, DateTime? defaultValue)
        {
            try
            {
                DateTime time;
                // XmlElement has no error collection, so failures here are not recorded. The catch
                // only decides whether to rethrow.
                if (DateTime.TryParse(element.GetAttribute(attributeName), CultureInfo.InvariantCulture, style, out time))
                {
                    return time;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed TimeSpan based on the ticks
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static TimeSpan GetAttributeAsTimeSpan(this XmlElement element, string attributeName, bool readAsTicks)
        {
            return element.GetAttributeAsTimeSpan(attributeName, null, readAsTicks);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed TimeSpan.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static TimeSpan GetAttributeAsTimeSpan(this XmlElement element, string attributeName, TimeSpan? defaultValue, bool readAsTicks)
        {
            try
            {
                Int64 ticks = 0;
                string value = element.GetAttribute(attributeName);

                if (readAsTicks && Int64.TryParse(value, out ticks))
                {
                    return TimeSpan.FromTicks(ticks);
                }

                TimeSpan timeSpan;
                // With readAsTicks false, a bare number is parsed as days, so "10" becomes ten
                // days rather than ten ticks. The two formats have no fallback to each other, so
                // the flag must match how the value was written.
                if (!readAsTicks && TimeSpan.TryParse(value, out timeSpan))
                {
                    return timeSpan;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed TimeSpan.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static TimeSpan GetAttributeAsTimeSpanMS(this XmlElement element, string attributeName, TimeSpan? defaultValue)
        {
            try
            {
                double ms = 0;
                string value = element.GetAttribute(attributeName);

                // Milliseconds as written by SetAttributeTimeSpanAsMS, so "1500" gives 1.5
                // seconds.
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out ms))
                {
                    return TimeSpan.FromMilliseconds(ms);
                }
                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int64 GetAttributeAsInt64(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsInt64(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int64 GetAttributeAsInt64(this XmlReader reader, string attributeName, Int64? defaultValue)
        {
            try
            {
                Int64 val = 0;
                if (Int64.TryParse(reader.GetAttribute(attributeName), out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Int64", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed byte
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static byte GetAttributeAsByte(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsByte(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed byte
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static byte GetAttributeAsByte(this XmlReader reader, string attributeName, byte? defaultValue)
        {
            try
            {
                byte val = 0;
                int iVal = 0;
                string inVal = reader.GetAttribute(attributeName);
                if (byte.TryParse(inVal, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }
                else if (int.TryParse(inVal, NumberStyles.Any, CultureInfo.InvariantCulture, out iVal))
                {
                    // byte.TryParse has already failed, so only integers outside 0 to 255 reach
                    // this clamp. "300" becomes 255 and "-5" becomes 0. The Int16 and other
                    // readers do not clamp.
                    if (iVal >= byte.MaxValue)
                    {
                        return byte.MaxValue;
                    }
                    else if (iVal <= 0)
                    {
                        return byte.MinValue;
                    }
                    return System.Convert.ToByte(iVal);
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "byte", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int16
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int16 GetAttributeAsInt16(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsInt16(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int16
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int16 GetAttributeAsInt16(this XmlReader reader, string attributeName, Int16? defaultValue)
        {
            try
            {
                Int16 val = 0;
                // No clamping here: "40000" is out of Int16 range and returns the default or
                // throws.
                if (Int16.TryParse(reader.GetAttribute(attributeName), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Int16", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static int GetAttributeAsInt32(this XmlElement element, string attributeName)
        {
            return element.GetAttributeAsInt32(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int GetAttributeAsInt32(this XmlElement element, string attributeName, int? defaultValue)
        {
            try
            {
                int val;
                string valString = element.GetAttribute(attributeName);

                // A missing attribute reads as an empty string. With no default, that throws
                // InvalidOperationException, which is not recorded anywhere.
                if (!string.IsNullOrEmpty(valString) && int.TryParse(valString, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw new InvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int64 GetAttributeAsInt64(this XmlElement element, string attributeName)
        {
            return element.GetAttributeAsInt64(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int64? GetAttributeAsNullableInt64(this XmlElement element, string attributeName, Int64? defaultValue)
        {

            // Missing attributes are told apart with HasAttribute because XmlElement reports them
            // as empty strings. A present but unparseable value throws when defaultValue is null.
            if (element.HasAttribute(attributeName))
            {
                return element.GetAttributeAsInt64(attributeName, defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int64 GetAttributeAsInt64(this XmlElement element, string attributeName, Int64? defaultValue)
        {
            try
            {
                Int64 val;
                string valString = element.GetAttribute(attributeName);

                if (!string.IsNullOrEmpty(valString) && Int64.TryParse(valString, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw new InvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Double
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static double GetAttributeAsDouble(this XmlElement element, string attributeName, double? defaultValue)
        {
            try
            {
                double val;
                string valString = element.GetAttribute(attributeName);

                if (!string.IsNullOrEmpty(valString) && double.TryParse(valString, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw new InvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }



        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int32 GetAttributeAsInt32(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsInt32(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int32 GetAttributeAsInt32(this XmlReader reader, string attributeName, Int32? defaultValue)
        {
            try
            {
                Int32 val = 0;
                if (Int32.TryParse(reader.GetAttribute(attributeName), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Int32", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32, returns null if the attribute is null.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int32? GetAttributeAsNullableInt32(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsNullableInt32(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int32, returns null if the attribute is null.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int32? GetAttributeAsNullableInt32(this XmlReader reader, string attributeName, Int32? defaultValue)
        {
            try
            {
                string val = reader.GetAttribute(attributeName);
                // XmlReader.GetAttribute returns null for a missing attribute, which takes the
                // default. The literal "null" written by the int? attribute writer returns null
                // whatever the default is.
                if (val == null)
                {
                    return defaultValue;
                }
                else if (val == "null")
                {
                    return null;
                }
                else
                {
                    int iVal;
                    if (Int32.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out iVal))
                    {
                        return iVal;
                    }
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Int32?", XmlNodeType.Attribute, false);
            }

            return defaultValue;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64, returns null if the attribute is null.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Int64? GetAttributeAsNullableInt64(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsNullableInt64(attributeName, null);

        }
        /// <summary>
        /// Gets the value of an attribute as a strongly typed Int64, returns null if the attribute is null.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Int64? GetAttributeAsNullableInt64(this XmlReader reader, string attributeName, Int32? defaultValue)
        {
            try
            {
                string val = reader.GetAttribute(attributeName);
                // Empty text, as well as a missing attribute, returns the default, an Int32?
                // widened to Int64?.
                if (string.IsNullOrEmpty(val))
                {
                    return (Int64?)defaultValue;
                }
                else if (val == "null")
                {
                    return (Int64?)null;
                }
                else
                {
                    Int64 iVal;
                    if (Int64.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out iVal))
                    {
                        return iVal;
                    }
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Int32?", XmlNodeType.Attribute, false);
            }

            return (Int64?)defaultValue;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Single
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Single GetAttributeAsSingle(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsSingle(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Single
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Single GetAttributeAsSingle(this XmlReader reader, string attributeName, Single? defaultValue)
        {
            try
            {
                Single val = 0;
                // A missing attribute gives null, which fails TryParse and takes the default or
                // throws.
                if (Single.TryParse(reader.GetAttribute(attributeName), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "float", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed decimal
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static decimal GetAttributeAsDecimal(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsDecimal(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed decimal
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal GetAttributeAsDecimal(this XmlReader reader, string attributeName, decimal? defaultValue)
        {
            try
            {
                decimal val = 0;
                if (decimal.TryParse(reader.GetAttribute(attributeName), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "decimal", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime that is serialized using InvariantCulture (as opposed to many places which use CurrentCulture)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string attributeName)
        {
            // This passes DateTimeStyles.None, not the AssumeUniversal used by the two-argument
            // overload. The same text can therefore give different values through the two
            // overloads.
            return reader.GetAttributeAsInvariantDateTime(attributeName, DateTimeStyles.None, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime that is serialized using InvariantCulture (as opposed to many places which use CurrentCulture)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string attributeName, DateTime? defaultValue)
        {
            try
            {
                DateTime val;
                // AssumeUniversal without AdjustToUniversal treats text with no offset as UTC and
                // then converts it to local time, so the result has Kind Local. On a machine at
                // UTC+2, an attribute of 12:00 comes back as 14:00.
                if (DateTime.TryParse(reader.GetAttribute(attributeName), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw new InvalidOperationException(attributeName);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "DateTime", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed DateTime that is serialized using InvariantCulture (as opposed to many places which use CurrentCulture)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string attributeName, DateTimeStyles style, DateTime? defaultValue)
        {
            try
            {
                DateTime val;
                if (DateTime.TryParse(reader.GetAttribute(attributeName), CultureInfo.InvariantCulture, style, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "DateTime", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static bool? GetAttributeAsNullableBoolean(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsNullableBoolean(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool? GetAttributeAsNullableBoolean(this XmlReader reader, string attributeName, bool? defaultValue)
        {
            try
            {
                bool val = false;
                string readVal = reader.GetAttribute(attributeName);
                // The literal "null" written by the bool? writer maps to null. A missing attribute
                // gives null from GetAttribute, fails TryParse and returns defaultValue.
                if (readVal == "null")
                {
                    return null;
                }
                else if (bool.TryParse(readVal, out val))
                {
                    return val;
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Boolean?", XmlNodeType.Attribute, (defaultValue == null) ? true : false);
            }

            return defaultValue;
        }


        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static bool? GetAttributeAsNullableBoolean(this XmlElement element, string attributeName)
        {
            return element.GetAttributeAsNullableBoolean(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool? GetAttributeAsNullableBoolean(this XmlElement element, string attributeName, bool? defaultValue)
        {
            try
            {
                bool val = false;
                string readVal = element.GetAttribute(attributeName);
                // For XmlElement, a missing attribute reads as an empty string, which fails
                // TryParse and returns defaultValue.
                if (readVal == "null")
                {
                    return null;
                }
                else if (bool.TryParse(readVal, out val))
                {
                    return val;
                }
            }
            catch (Exception error)
            {
                throw error;
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static bool GetAttributeAsBoolean(this XmlElement element, string attributeName)
        {
            return element.GetAttributeAsBoolean(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetAttributeAsBoolean(this XmlElement element, string attributeName, bool? defaultValue)
        {
            try
            {
                bool val = false;
                string valString = element.GetAttribute(attributeName);

                // bool.TryParse takes "true" and "false" in any case; "1" and "0" are not
                // accepted.
                if (!string.IsNullOrEmpty(valString) && bool.TryParse(valString, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;

        }

        /// <summary>
        /// Gets the child element's text as a value from the element.  If the element doesn't exist, returns null.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="childElementName"></param>
        /// <returns></returns>
        public static string GetElementAsString(this XmlElement element, string childElementName)
        {
            return GetElementAsString(element, childElementName, null);
        }

        /// <summary>
        /// Gets the child element's text as a value from the element.  Returns the default value if the element doesn't exist.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="childElementName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetElementAsString(this XmlElement element, string childElementName, string defaultValue)
        {
            // A null element is allowed and returns defaultValue.
            if (element != null)
            {
                // The indexer returns the first child element with that name. InnerText joins all
                // descendant text, so an empty child returns an empty string, not defaultValue.
                XmlElement childElement = element[childElementName];
                if (childElement != null)
                {
                    return childElement.InnerText;
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static bool GetAttributeAsBoolean(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsBoolean(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a strongly typed Boolean
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool GetAttributeAsBoolean(this XmlReader reader, string attributeName, bool? defaultValue)
        {
            try
            {
                bool val = false;
                string valString = reader.GetAttribute(attributeName);

                if (!string.IsNullOrEmpty(valString) && bool.TryParse(valString, out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Boolean", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;

        }
        #endregion

        /// <summary>
        /// Changes the white space handlign of an xml reader within the scope of a using statement.  Changes the xml reader's whitespace handling and then at the end of the using 
        /// statement it will change it back.
        /// <example>
        /// using(ReaderWhitespaceHandling changeWhitespaceHandling = reader.ChangeWhiteSpaceHandling(XmlWhitespaceHandling.None))
        /// { reader.GetAttr("SomeValue"); }
        /// </example>
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="handlingToChangeTo"></param>
        /// <returns></returns>
        public static ChangeWhitespaceHandling ChangeWhiteSpaceHandling(this XmlReader reader, WhitespaceHandling handlingToChangeTo)
        {
            // A null reader gives null, which a using statement accepts, so callers need not check
            // before the using.
            if (reader != null)
            {
                return new ChangeWhitespaceHandling(reader, handlingToChangeTo);
            }

            return null;
        }

        /// <summary>
        /// This will write an attribute indicating that the whitespace should be preserved which is useful when strings are persisted in XML format.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="option">Option can be "preserve" or "default"</param>
        public static void WritePreserveWhiteSpaceHandlingAttribute(this XmlWriter writer, string option = "preserve")
        {
            if (writer != null)
            {
                // Must be called right after WriteStartElement, before any content. XML allows
                // only "preserve" and "default" for xml:space.
                writer.WriteAttributeString("xml", "space", null, option);
            }
        }

        /// <summary>
        /// Helper for reading an xml element as a string, when the reader is positioned where the xml is the contents of the element
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static string ReadInnerXmlContentsAsString(this XmlReader reader)
        {
            XmlDocument xDoc = new XmlDocument();
            // XmlDocument.InnerXml includes the root, so the result holds the current element's
            // own start and end tags as well as its content.
            xDoc.Load(reader.ReadSubtree());
            return xDoc.InnerXml;
        }

        /// <summary>
        /// Helper to read an xmlelement as a string either using the default value or throwing an exception
        /// when the value is not found.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetAttributeAsString(this XmlReader reader, string attributeName, string defaultValue)
        {
            try
            {
                var val = reader.GetAttribute(attributeName);
                // Only a missing attribute takes the default; an empty attribute is returned as an
                // empty string. With a null default, a missing attribute is recorded as fatal and
                // thrown.
                if (val == null)
                {
                    if (defaultValue == null)
                    {
                        throw ER.NewInvalidOperationException();
                    }
                    else
                    {
                        return defaultValue;
                    }
                }
                return val;
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "String", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets the value of an attribute as a Guid
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Guid GetAttributeAsGuid(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsGuid(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as a Guid
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Guid GetAttributeAsGuid(this XmlReader reader, string attributeName, Guid? defaultValue)
        {
            try
            {
                Guid val;
                // Guid.TryParse accepts the 32-digit, hyphenated, braced and parenthesised forms.
                if (Guid.TryParse(reader.GetAttribute(attributeName), out val))
                {
                    return val;
                }

                if (defaultValue == null)
                {
                    throw ER.NewInvalidOperationException();
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Boolean", XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            return defaultValue.Value;
        }


        /// <summary>
        /// Gets the value of an attribute as a Color serialized in ARGB
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static Color GetAttributeAsColor(this XmlReader reader, string attributeName)
        {
            // new Color() is Color.Empty: all channels are zero and IsEmpty is true.
            return reader.GetAttributeAsColor(attributeName, new Color());
        }


        /// <summary>
        /// Gets the value of an attribute as a Color serialized in ARGB
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        public static Color GetAttributeAsColor(this XmlReader reader, string attributeName, Color? defaultColor)
        {
            try
            {
                int val;
                // Only an exception inside the try can rethrow. A missing or unparseable value
                // falls through to defaultColor, or to Color.Empty when that is null.
                if (Int32.TryParse(reader.GetAttribute(attributeName), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                {
                    return Color.FromArgb(val);
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Color_ARGB", XmlNodeType.Attribute, defaultColor == null);

                if (defaultColor == null)
                {
                    throw;
                }
            }

            if (defaultColor.HasValue)
            {
                return defaultColor.Value;
            }

            return new Color();
        }


        /// <summary>
        /// Gets the value of an attribute as an enum
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static T GetAttributeAsEnum<T>(this XmlElement element, string attributeName)
        {
            return element.GetAttributeAsEnum<T>(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as an enum
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T? GetAttributeAsNullableEnum<T>(this XmlReader reader, string attributeName, T? defaultValue = null) where T : struct
        {
            // No error is recorded here; a missing or unparseable value returns defaultValue.
            // Enum.TryParse is case-sensitive and accepts numeric strings.
            string val = reader.GetAttribute(attributeName);
            if (val == null)
            {
                return defaultValue;
            }
            else
            {
                T retVal;
                if (Enum.TryParse(val, out retVal))
                {
                    return (T?)retVal;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Gets the value of an attribute as an enum
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetAttributeAsEnum<T>(this XmlElement element, string attributeName, object defaultValue)
        {
            try
            {
                string val = element.GetAttribute(attributeName);

                // For Nullable<TEnum>, a missing or empty attribute returns null at once and
                // defaultValue is never used. Only a non-nullable T falls through to defaultValue.
                if ((typeof(T).IsGenericType) && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    if (!string.IsNullOrEmpty(val))
                    {
                        return (T)(Enum.Parse(typeof(T).GetGenericArguments()[0], val));
                    }
                    else
                    {
                        return default(T);
                    }
                }

                // For a non-nullable T, an empty or missing attribute does not throw even when
                // defaultValue is null. It falls through to default(T), the enum's zero value.
                if (!string.IsNullOrEmpty(val))
                {
                    return (T)(Enum.Parse(typeof(T), val));
                }
            }
            catch
            {
                if (defaultValue == null)
                {
                    throw;
                }
            }

            if (defaultValue != null)
            {
                return (T)defaultValue;
            }

            return default(T);
        }

        /// <summary>
        /// Gets the value of an attribute as an enum
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public static T GetAttributeAsEnum<T>(this XmlReader reader, string attributeName)
        {
            return reader.GetAttributeAsEnum<T>(attributeName, null);
        }

        /// <summary>
        /// Gets the value of an attribute as an enum
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetAttributeAsEnum<T>(this XmlReader reader, string attributeName, object defaultValue)
        {
            try
            {
                var val = reader.GetAttribute(attributeName);

                // If this is a nullable enum then convert it properly..
                if ((typeof(T).IsGenericType) && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    // An empty or missing value returns null here, ignoring defaultValue.
                    if (!string.IsNullOrEmpty(val))
                    {
                        return (T)(Enum.Parse(typeof(T).GetGenericArguments()[0], val));
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else
                {
                    // An empty or missing value skips parsing and reaches defaultValue or
                    // default(T) without an error, even when defaultValue is null.
                    if (!string.IsNullOrEmpty(val))
                    {
                        return (T)(Enum.Parse(typeof(T), val));
                    }
                }
            }
            catch (Exception error)
            {
                HandleSerializationError(reader, error, attributeName, "Enum:" + typeof(T).FullName, XmlNodeType.Attribute, defaultValue == null);

                if (defaultValue == null)
                {
                    throw;
                }
            }

            // defaultValue is cast to T, so it must hold a boxed T; anything else throws
            // InvalidCastException.
            if (defaultValue != null)
            {
                return (T)defaultValue;
            }

            return default(T);
        }
        #region Load/Write Helpers
        /// <summary>
        /// Records the error, with the class and method it came from, on readers that collect errors
        /// </summary>
        public static void HandleSerializationError(XmlReader reader, Exception error, string valueName, string valueType, XmlNodeType expectedNodeType, bool fatal)
        {
            // Only readers that implement ISerializationErrors collect errors. For any other
            // reader this does nothing, so callers must still throw to report a failure. The fatal
            // flag is stored with the error, not acted on here.
            ISerializationErrors errorReader = reader as ISerializationErrors;
            if (errorReader != null)
            {
                string moreinfo = String.Empty;

                //Write more information about the error, incuding the method and class that this error came from.
                var trace = new StackTrace(false);
                // Searches the call stack for a frame outside XmlUtility to name in DetailedInfo.
                // If every frame is inside XmlUtility, DetailedInfo stays empty. StackTrace(false)
                // skips file and line lookup.
                for (int i = 0; i < trace.FrameCount; i++)
                {
                    var method = trace.GetFrame(i).GetMethod();
                    if (method.DeclaringType != typeof(XmlUtility))
                    {
                        moreinfo = string.Format("Class: {0}{2}Method: {1}", method.DeclaringType.Name, method.Name, Environment.NewLine);
                    }
                }
                var ser = new XmlSerializationError(error, valueName, valueType, expectedNodeType, fatal, reader);
                ser.DetailedInfo = moreinfo;
                errorReader.Errors.Add(ser);
            }
        }

        /// <summary />
        public static void AddError(this XmlReader reader, Exception error, bool isFatal = false)
        {
            // Adds nothing for readers without ISerializationErrors.
            var errorReader = reader as ISerializationErrors;
            if (errorReader != null)
            {
                errorReader.Errors.Add(new XmlSerializationError(error, isFatal, reader));
            }
        }

        /// <summary>
        /// Verifies the element name of the reader, if not an exception is thrown and an error is added to the reader if it supports errors.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="expectedName"></param>
        public static void VerifyElementName(this XmlReader reader, string expectedName, bool isFatal = false)
        {
            // Compared exactly against Name, which is the qualified name, so a prefix must match
            // too.
            if (reader.Name != expectedName)
            {
                reader.ThrowUnexpectedElementError(expectedName, isFatal);
            }
        }


        /// <summary>
        /// Throws an exception indicating an unexpected elemenet was found (throws the exception) and also adds the error to the reader if it supports errors.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="expectedName"></param>
        public static void ThrowUnexpectedElementError(this XmlReader reader, string expectedName, bool isFatal = false)
        {
            // Always throws after recording, so code following a call to this never runs.
            var e = new XmlException(String.Format("Unexpected xml element. Expected {0} Actual {1}.", expectedName, reader.Name));
            reader.AddError(e, isFatal);
            throw e;
        }

        /// <summary>
        /// Throws an exception indicating the expected elemenet was not found (throws the exception) and also adds the error to the reader if it supports errors.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="expectedName"></param>
        public static void ThrowExpectedElementError(this XmlReader reader, string expectedName, bool isFatal = false)
        {
            var e = new XmlException(String.Format("Expected xml element '{0}' not found.", expectedName));
            reader.AddError(e, isFatal);
            throw e;
        }
        #endregion

        /// <summary>
        /// Writes elements serialized in GZIP as compressed base64.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="uncompressedData"></param>
        /// <param name="elementName"></param>
        public static void WriteCompressedBase64(this XmlWriter writer, byte[] uncompressedData, string elementName)
        {
            byte[] compressed;
            int compressedSize;
            int rawSize = uncompressedData.Length;
            using (MemoryStream ms = new MemoryStream())
            {
                using (System.IO.Compression.GZipStream zipData = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                {
                    zipData.Write(uncompressedData, 0, uncompressedData.Length);
                }
                // Read only after the GZip stream has been disposed. Disposing writes the last
                // compressed block and the footer, and leaveOpen true keeps ms open so it can
                // still be read here. Reading the array inside the inner using would give a
                // truncated stream.
                compressed = ms.ToArray();
                compressedSize = compressed.Length;
            }

            // The sizes are written as attributes before the Base64 content, because attributes
            // cannot follow content, and ReadCompressedBase64 needs both to size its buffers. A
            // 10000-byte payload that compresses to 1200 bytes is written with RawSize="10000" and
            // CompressedSize="1200".
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("CompressedSize", compressedSize);
            writer.WriteAttributeString("RawSize", rawSize);
            writer.WriteBase64(compressed, 0, compressed.Length);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads elements serialized in GZIP as compressed base64.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        public static byte[] ReadCompressedBase64(this XmlReader reader, string elementName)
        {
            // Read from the start tag before ReadStartElement moves past it. A missing attribute
            // makes int.Parse throw ArgumentNullException.
            int compressedSize = int.Parse(reader.GetAttribute("CompressedSize"));
            int rawSize = int.Parse(reader.GetAttribute("RawSize"));

            reader.ReadStartElement(elementName);

            byte[] compressed = new byte[compressedSize];
            reader.ReadContentAsBase64(compressed, 0, compressedSize);
            if (reader.NodeType != XmlNodeType.EndElement)
                reader.Read();

            byte[] uncompressedData = new byte[rawSize];
            using (MemoryStream ms2 = new MemoryStream(compressed))
            {
                using (System.IO.Compression.GZipStream zipData = new System.IO.Compression.GZipStream(ms2, System.IO.Compression.CompressionMode.Decompress, true))
                {
                    int totalRead = 0;
                    int read;
                    // GZipStream.Read may return fewer bytes than requested, hence the loop. It
                    // stops at RawSize bytes or at the end of the stream, and any bytes not filled
                    // stay zero.
                    while (totalRead < uncompressedData.Length && (read = zipData.Read(uncompressedData, totalRead, uncompressedData.Length - totalRead)) > 0)
                    {
                        totalRead += read;
                    }
                }
            }

            return uncompressedData;
        }

        #region Utf8StringWriter
        /// <summary />
        private class UTF8StringWriter : StringWriter
        {
            /// <summary />
            public UTF8StringWriter(StringBuilder builder) : base(builder, CultureInfo.InvariantCulture)
            { }

            /// <summary />
            public UTF8StringWriter(StringBuilder builder, CultureInfo cultureInfo) : base(builder, cultureInfo)
            { }

            /// <summary />
            public override Encoding Encoding
            {
                // Only the declared encoding changes: XmlWriter writes encoding="utf-8" in the
                // declaration instead of the StringWriter default of UTF-16. The StringBuilder
                // still holds ordinary .NET strings.
                get { return Encoding.UTF8; }
            }
        }

        /// <summary>
        /// Creates a UTF8 xml writer
        /// </summary>
        /// <returns></returns>
        public static XmlWriter CreateXmlWriter(this StringBuilder builder, bool omitXmlDeclaration = false)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Indenting adds whitespace between elements. Readers over this output see whitespace
            // nodes unless they are set to ignore them, and the loops in this class compare
            // reader.Name.
            settings.Indent = true;
            settings.OmitXmlDeclaration = omitXmlDeclaration;
            // Characters outside the XML character range do not throw while writing.
            settings.CheckCharacters = false;
            return builder.CreateXmlWriter(settings);
        }

        /// <summary>
        /// Creates a UTF8 xml writer
        /// </summary>
        /// <returns></returns>
        public static XmlWriter CreateXmlWriter(this StringBuilder builder, XmlWriterSettings settings)
        {
            // XmlWriter buffers its output, so the writer must be flushed or disposed before the
            // builder holds the full text.
            return XmlWriter.Create(new UTF8StringWriter(builder), settings);
        }
        #endregion

        #region Nullables


        /// <summary>
        /// Reads an empty element (not an object within a node)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        public static void ReadEmptyElement(this XmlReader reader, string elementName = null)
        {
            // Defaults to the current element's name, taken before Read moves the reader.
            if (elementName == null)
            {
                elementName = reader.Name;
            }
            // Handles both shapes. After a self-closing element, Read already leaves it. After a
            // start tag with no content, the end tag is consumed too. Content between the tags is
            // left unread.
            reader.Read();
            if (reader.Name == elementName && reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes an object that may be null (used in other nullable seriailzation options)
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="item"></param>
        /// <param name="elementName"></param>
        public static void WriteNullableObject(this XmlWriter writer, IServiceProvider provider, ILfSerializable item, string elementName)
        {
            // Null is marked with IsNull, unlike the null attribute used by the value writers and
            // the IsNil attribute on file elements. ReadNullableObject checks IsNull.
            if (item == null)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("IsNull", true);
                writer.WriteEndElement();
            }
            else
            {
                // A non-null item writes its own element. ReadNullableObject finds it only if that
                // element's name equals elementName.
                item.WriteXml(writer, provider);
            }
        }

        /// <summary>
        /// Reads an object that may be null (used in other nullable serialization options)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        public static T ReadNullableObject<T>(this XmlReader reader, Version version, IServiceProvider provider, string elementName = null) where T : class, ILfSerializable, new()
        {
            // An empty elementName skips the name check.
            if (string.IsNullOrEmpty(elementName) || reader.Name == elementName)
            {
                if (reader.GetAttributeAsBoolean("IsNull", false))
                {
                    // The IsNull marker has no content, so stepping over its tags is enough.
                    reader.ReadEmptyElement(null);
                    return null;
                }
                else
                {
                    T item = new T();
                    // ReadXml is expected to consume the whole element.
                    item.ReadXml(reader, version, provider);
                    return item;
                }
            }
            else
            {
                // ThrowUnexpectedElementError always throws; the return only satisfies the
                // compiler.
                reader.ThrowUnexpectedElementError(elementName);
                return null;
            }
        }
        #endregion Nullables

        #region Lists
        /// <summary>
        /// Reads a list off the stream, assuming the list element is preceeding the cursor.
        /// Throws if the list doesn't match the expected start type.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="listElement">Element that starts the list</param>
        /// <param name="version">Document version </param>
        /// <param name="throwIfUnexpected">Throws if the element doesn't match</param>
        /// <returns></returns>
        public static List<T> ReadList<T>(this XmlReader reader, string listElement, Version version, IServiceProvider provider, bool throwIfUnexpected) where T : ILfSerializable, new()
        {
            List<T> collection = new List<T>();
            if (reader.Name == listElement)
            {
                // Captured before Read, because after it IsEmptyElement describes the next node,
                // not the list.
                bool isEmptyElement = reader.IsEmptyElement;
                reader.Read();

                // A self-closing list has no end tag, so the single Read above is all that is
                // needed. A list written as a start tag and an end tag with nothing between still
                // enters the do-while once and calls ReadXml on the end tag. WriteList writes an
                // empty list self-closing, so it takes the first path.
                if (!isEmptyElement)
                {
                    // Each ReadXml must consume exactly its own element and leave the reader on
                    // the next item or on the list's end tag. The loop stops on any node named
                    // listElement or at end of input, so an item containing an element with the
                    // list's name ends the list early.
                    do
                    {
                        T item = new T();
                        item.ReadXml(reader, version, provider);
                        collection.Add(item);
                    }
                    while (reader.Name != listElement && reader.NodeType != XmlNodeType.None);

                    // Consumes the list's end tag so the reader ends up after the list.
                    reader.ReadEndElement();
                }
            }
            else if (throwIfUnexpected)
            {
                reader.ThrowUnexpectedElementError(listElement);
            }

            return collection;
        }

        /// <summary>
        /// Reads a list off the stream, assuming the list element is preceeding the cursor.
        /// Throws if the list doesn't match the expected start type.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="listElement">Element that starts the list</param>
        /// <param name="version">Document version </param>		
        /// <returns></returns>
        public static List<T> ReadList<T>(this XmlReader reader, string listElement, Version version, IServiceProvider provider) where T : ILfSerializable, new()
        {
            return reader.ReadList<T>(listElement, version, provider, true);
        }

        /// <summary>
        /// Writes a list to an xml document
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="list">items to write</param>
        /// <param name="listElement">Element that wraps the list(s)</param>
        public static void WriteList<T>(this XmlWriter writer, IEnumerable<T> list, string listElement, IServiceProvider provider) where T : ILfSerializable
        {
            writer.WriteStartElement(listElement);
            foreach (T item in list)
            {
                item.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }

        /// <summary />
        public static void WriteStringList(this XmlWriter writer, IEnumerable<string> list, string listElement, string itemElement, IServiceProvider provider)
        {
            writer.WriteStartElement(listElement);

            if (list != null)
            {
                foreach (string item in list)
                {
                    // A null item is written as an empty element and reads back as an empty
                    // string.
                    writer.WriteElementString(itemElement, item);
                }
            }
            else
            {
                // A null list is marked IsNull="true" with no children. ReadStringList does not
                // look at that attribute, so a null list and an empty list both read back as an
                // empty list.
                writer.WriteAttributeString("IsNull", true);
            }

            writer.WriteEndElement();
        }

        /// <summary />
        public static void WriteStringListWithWhitespace(this XmlWriter writer, IEnumerable<string> list, string listElement, string itemElement, IServiceProvider provider)
        {
            writer.WriteStartElement(listElement);

            if (list != null)
            {
                foreach (string item in list)
                {
                    // Each item carries xml:space="preserve" so that readers honouring it keep
                    // leading and trailing whitespace.
                    writer.WriteElementStringPreservingWhitespace(itemElement, item);
                }
            }
            else
            {
                writer.WriteAttributeString("IsNull", true);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes generic types that have a ToString implementation - use explicitly when the types are not strings or 
        /// numbers - prefer WriteStringList or WriteNumberList 
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="list"></param>
        /// <param name="listElement"></param>
        /// <param name="itemElement"></param>
        /// <param name="provider"></param>
        public static void WriteStringList<T>(this XmlWriter writer, IEnumerable<T> list, string listElement, string itemElement, IServiceProvider provider)
        {
            writer.WriteStartElement(listElement);

            if (list != null)
            {
                foreach (T item in list)
                {
                    // Convert.ToString with the invariant culture writes 1.5 as "1.5" on every
                    // machine. A null item becomes an empty string.
                    writer.WriteElementString(itemElement, System.Convert.ToString(item, CultureInfo.InvariantCulture));
                }
            }
            else
            {
                writer.WriteAttributeString("IsNull", true);
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Reads a list off the stream, assuming the list element is preceeding the cursor.
        /// Throws if the list doesn't match the expected start type.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="listElement">Element that starts the list</param>
        /// <param name="version">Document version </param>
        /// <param name="throwIfNotExpected">Throws if the element doesn't match</param>
        /// <returns></returns>
        public static List<int> ReadStringListAsInt(this XmlReader reader, string listElement, Version version, IServiceProvider provider, bool throwIfNotExpected)
        {
            List<int> collection = new List<int>();
            if (reader.Name == listElement)
            {
                // Captured before Read, because afterwards the property describes the next node.
                bool isEmptyElement = reader.IsEmptyElement;
                reader.Read();

                if (!isEmptyElement)
                {
                    do
                    {
                        int itemId;
                        // NumberStyles.Any reads "1,000" as 1000 and "(5)" as -5. Any non-integer
                        // item throws a plain Exception that is not recorded on the reader.
                        if (Int32.TryParse(reader.ReadElementContentAsString(), NumberStyles.Any, CultureInfo.InvariantCulture, out itemId))
                        {
                            collection.Add(itemId);
                        }
                        else
                        {
                            throw new Exception(string.Format(Properties.Resources.XmlError_ExpectedType, "int"));
                        }
                    }
                    while (reader.Name != listElement && reader.NodeType != XmlNodeType.None);

                    reader.ReadEndElement();
                }
            }
            else if (throwIfNotExpected)
            {
                reader.ThrowUnexpectedElementError(listElement);
            }

            return collection;
        }

        /// <summary>
        /// Reads a list off the stream, assuming the list element is preceeding the cursor.
        /// Throws if the list doesn't match the expected start type.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="listElement">Element that starts the list</param>
        /// <param name="version">Document version </param>
        /// <param name="throwIfNotExpected">Throws if the element doesn't match</param>
        /// <returns></returns>
        public static List<string> ReadStringList(this XmlReader reader, string listElement, Version version, IServiceProvider provider, bool throwIfNotExpected)
        {
            List<string> collection = new List<string>();
            if (reader.Name == listElement)
            {
                // Captured before Read, because afterwards the property describes the next node.
                bool isEmptyElement = reader.IsEmptyElement;
                reader.Read();

                if (!isEmptyElement)
                {
                    do
                    {
                        // Consumes the item including its end tag and leaves the reader on the
                        // next node. Item element names are not checked.
                        string item = reader.ReadElementContentAsString();
                        collection.Add(item);
                    }
                    while (reader.Name != listElement && reader.NodeType != XmlNodeType.None);

                    reader.ReadEndElement();
                }
            }
            else if (throwIfNotExpected)
            {
                reader.ThrowUnexpectedElementError(listElement);
            }

            return collection;
        }

        /// <summary>
        /// Reads a list off the stream, assuming the list element is preceeding the cursor.
        /// Throws if the list doesn't match the expected start type.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="listElement">Element that starts the list</param>
        /// <param name="version">Document version </param>
        /// <returns></returns>
        public static List<string> ReadStringList(this XmlReader reader, string listElement, Version version, IServiceProvider provider)
        {
            return reader.ReadStringList(listElement, version, provider, true);
        }


        /// <summary>
        /// Writes a collection of enums to an xml document.  Uses string list serialization.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="list"></param>
        /// <param name="listElement"></param>
        /// <param name="itemElement"></param>
        /// <param name="provider"></param>
        public static void WriteEnumList<T>(this XmlWriter writer, IEnumerable<T> list, string listElement, string itemElement, IServiceProvider provider) where T : struct
        {
            List<string> stringList = new List<string>();
            // The list must not be null here, unlike in WriteStringList. Flags values are written
            // as comma-separated names such as "A, B".
            foreach (T item in list)
            {
                stringList.Add(item.ToString());
            }
            writer.WriteStringList(stringList, listElement, itemElement, provider);
        }

        /// <summary>
        /// Reads a collection of enums from an xml docmuentthat was writen with WriteEnumList.  Uses string list serialization & Enum.Parse.
        /// </summary>
        /// <param name="provider"></param>
        public static List<T> ReadEnumList<T>(this XmlReader reader, string listElement, Version version, IServiceProvider provider, bool throwIfUnexpected = false) where T : struct
        {
            bool isGenericEnum = typeof(Enum).IsAssignableFrom(typeof(T));

            // A non-enum T returns null, not an empty list.
            if (!isGenericEnum)
            {
                return null;
            }

            // With the default throwIfUnexpected of false, a missing list element gives an empty
            // list and leaves the reader where it was.
            List<string> stringList = reader.ReadStringList(listElement, version, provider, throwIfUnexpected);

            List<T> retList = new List<T>();
            foreach (string str in stringList)
            {
                // The parse ignores case, so names read back whatever their case, and flags
                // combinations such as "A, B" also parse. An unknown name throws.
                T val = (T)Enum.Parse(typeof(T), str, true);
                retList.Add(val);
            }

            return retList;
        }
        #endregion

        #region <?xml = ....
        /// <summary>
        /// Strips off the xml declaration if it exists.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string StripXmlDeclaration(string xml)
        {
            try
            {
                // Only a declaration at the very start of the string is found; leading whitespace
                // prevents the match.
                if (xml != null && xml.StartsWith("<?xml"))
                {
                    var xmlEndIndex = xml.IndexOf("?>");
                    // A declaration with nothing after it is returned unchanged. For "<?xml
                    // ...?>\r\n<a/>" the result is "<a/>" after Trim.
                    if (xmlEndIndex >= 0 && xmlEndIndex + 2 < xml.Length)
                    {
                        xml = xml.Substring(xmlEndIndex + 2).Trim();
                    }
                }
            }
            catch
            {
                //Failure should always return the original string.
            }
            return xml;
        }

        #endregion
    }
}
