/*
 * Extension methods that turn an ILfSerializable into an indented XML fragment string without a
 * declaration, and fill one back in from an XML string. Saving writes through an XmlWriter into a
 * StringBuilder. Loading wraps the string in an LfXmlTextReader that skips whitespace, moves it to
 * a starting element, and hands it to the item's ReadXml with the version and provider.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Obnevio.Serialization
{
    public static class LfSerializableExtensions
    {
        public static string SaveXml(this ILfSerializable item)
        {
            // Passes a null provider, so WriteXml gets no services.
            return SaveXml(item, null);
        }

        public static string SaveXml(this ILfSerializable item, IServiceProvider provider)
        {
            StringBuilder builder = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                OmitXmlDeclaration = true
            };

            using (XmlWriter writer = XmlUtility.CreateXmlWriter(builder, settings))
            {
                item.WriteXml(writer, provider);
            }

            // The builder is read only after the using block has disposed the writer, which
            // flushes any buffered output into it.
            return builder.ToString();
        }

        public static ILfSerializable LoadXml<T>(string xml, string elementName, Version version, IServiceProvider provider) where T : ILfSerializable
        {
            // Activator needs T to have a public parameterless constructor, or it throws.
            ILfSerializable obj = (ILfSerializable)Activator.CreateInstance(typeof(T));
            LoadXml(obj, xml, elementName, version, provider);
            return obj;
        }

        /// <summary>
        /// Parse LfXmlTextReader.
        /// </summary>
        public static void LoadXml(this ILfSerializable item, string xml, string elementName, Version version, IServiceProvider provider, bool throwIfInvalidXml = false)
        {
            using (StringReader stream = new StringReader(xml))
            using (LfXmlTextReader reader = new LfXmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;

                // If no element with this name follows, the item is left unread, and nothing
                // signals it unless throwIfInvalidXml is set.
                if (reader.ReadToFollowing(elementName))
                {
                    item.ReadXml(reader, version, provider);
                }
                else if (throwIfInvalidXml)
                {
                    XmlUtility.ThrowUnexpectedElementError(reader, elementName, true);
                }
            }
        }

        /// <summary>
        /// Parse LfXmlTextReader starting from the first element.
        /// </summary>
        public static void LoadXml(this ILfSerializable item, string xml, Version version, IServiceProvider provider)
        {
            using (StringReader stream = new StringReader(xml))
            using (LfXmlTextReader reader = new LfXmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;

                while (reader.Read() && reader.NodeType != XmlNodeType.None && reader.NodeType != XmlNodeType.Element) { };
               
                // The loop above stops at the first element or at the end of input, so in the
                // second case ReadXml gets a reader that is past all nodes.
                item.ReadXml(reader, version, provider);
            }
        }
    }
}
