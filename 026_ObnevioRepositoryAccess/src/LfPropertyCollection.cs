/*
 * Reads one ldapattributes element from the reader and fills the dictionary, keyed by attribute
 * name, with the value collections that LfPropertyValueCollection.FromXml builds. It stops on the
 * closing ldapattributes tag, so the caller's reader loop can carry on from there.
 */
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents the collection of properties from an Ldap entry.
    /// </summary>
    public class LfPropertyCollection : Dictionary<string, LfPropertyValueCollection>
    {
        /// <summary>
        /// Gets the Ldap profile id used in searching.
        /// </summary>
        public int LdapServerProfileId { get; private set; }

        internal LfPropertyCollection(XmlReader reader, int id)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            LdapServerProfileId = id;
            LfPropertyValueCollection values = null;
            // The break below makes this loop run at most once. If the reader is not on an
            // ldapattributes start element, the collection stays empty and the reader is not
            // moved.
            while (reader.LocalName == "ldapattributes"
                && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                && reader.NodeType == XmlNodeType.Element)
            {
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (!(reader.LocalName == "ldapattributes"
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                            && reader.NodeType == XmlNodeType.EndElement)
                        && !reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element
                            && reader.LocalName == "ldapattribute")
                        {
                            string name = reader.GetAttribute("name");
                            if (!string.IsNullOrEmpty(name))
                            {
                                // A missing type attribute is read as 0.
                                LdapPropertyType type = (LdapPropertyType)XmlConvert.ToInt32(reader.GetAttribute("type") ?? "0");
                                values = LfPropertyValueCollection.FromXml(reader, name, type);
                                // Dictionary.Add throws ArgumentException if the same attribute
                                // name appears twice.
                                Add(name, values);

                            }
                        }

                        // Moves past the node that FromXml stopped on.
                        reader.Read();
                    }
                }
                else
                {
                    reader.Read();
                }
                break;
            }
        }
    }
}
