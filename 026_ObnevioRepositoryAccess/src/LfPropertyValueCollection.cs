using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the values of a property in an Ldap entry
    /// </summary>
    public class LfPropertyValueCollection : CollectionBase
    {
        /// <summary>
        /// Gets the name of the property
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets a value by index.
        /// </summary>
        /// <param name="index">Index of the value to get.</param>
        public object this[int index]
        {
            get { return List[index]; }
        }

        /// <summary>
        /// Determines whether a specified value is in this collection.
        /// </summary>
        /// <param name="value">The value to find</param>
        public bool Contains(object value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Copies this list to an array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="index">The first index of the array.</param>
        public void CopyTo(object[] array, int index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Returns the index in the list of the specified value.
        /// </summary>
        /// <param name="value">Value to find.</param>
        public int IndexOf(object value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Adds a value to the end of the list
        /// </summary>
        /// <param name="value">Value to add.</param>
        public int Add(object value)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return List.Add(value);
        }

        /// <summary>
        /// Reads the values of one ldapattribute element; the reader must be on its start tag. If
        /// the reader is anywhere else, an empty collection is returned. On return the reader is on
        /// the matching end tag, or still on the start tag if the element is empty, and the caller
        /// must step past it.
        /// </summary>
        internal static LfPropertyValueCollection FromXml(XmlReader reader, string propName, LdapPropertyType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var values = new LfPropertyValueCollection();
            values.PropertyName = propName;
            // The break below means this body runs at most once, so only the first ldapattribute
            // is read.
            while (reader.LocalName == "ldapattribute" &&
                   reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
                   reader.NodeType == XmlNodeType.Element)
            {
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (!(reader.LocalName == "ldapattribute" &&
                             reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" &&
                             reader.NodeType == XmlNodeType.EndElement) &&
                           !reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element
                            && reader.LocalName == "v"
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                        {
                            if (reader.IsEmptyElement)
                            {
                                // An empty v element is converted from an empty string. That gives
                                // false for Bool, an empty array for Binary, null for Date,
                                // Integer and Long, and "" for String.
                                values.List.Add(PropValToLdapAttribute("", type));
                            }
                            else
                            {
                                //only load text value for now
                                values.List.Add(PropValToLdapAttribute(reader.ReadString(), type));
                            }
                        }
                        // Steps past wherever ReadString stopped. Children other than v are passed
                        // over without being read.
                        reader.Read();
                    }
                }
                break;

            }
            return values;
        }
        
        /// <summary>
        /// Converts one raw text value according to the declared type. Bad text throws
        /// FormatException, and out-of-range numbers throw OverflowException, for example
        /// "3000000000" as Integer.
        /// </summary>
        static object PropValToLdapAttribute(string raw, LdapPropertyType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            switch (type)
            {
                case LdapPropertyType.Null:
                    // The raw text is ignored, so every value of a Null property is null.
                    return null;
                case LdapPropertyType.Binary:
                    return Convert.FromBase64String(raw ?? "");
                case LdapPropertyType.Bool:
                    // Only the exact text "1" is true; "true", "0" or anything else gives false.
                    return raw == "1";
                case LdapPropertyType.Date:
                    if (string.IsNullOrEmpty(raw))
                        return null;
                    // Parsed with the invariant culture, so the result does not depend on the
                    // client's regional settings.
                    return DateTime.Parse(raw, CultureInfo.InvariantCulture);
                case LdapPropertyType.Integer:
                    if (string.IsNullOrEmpty(raw))
                        return null;
                    return int.Parse(raw);
                case LdapPropertyType.Long:
                    if (string.IsNullOrEmpty(raw))
                        return null;
                    return long.Parse(raw);
                case LdapPropertyType.String:
                    return raw;
                default:
                    //handle as if it is a single valued string property
                    return raw;
            }
        }
    }
}
