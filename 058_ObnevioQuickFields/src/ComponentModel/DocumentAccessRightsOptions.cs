/*
 * Holds a list of user-or-group access rights for a document and round-trips it through XML.
 * Entries are added through AddAccessRight, which keeps at most one entry per user Id. WriteXml
 * emits a DocumentAccessRightsOptions element wrapping a DocumentAccessRights element, with one
 * AccessRight child per entry. ReadXml walks that same shape and feeds each parsed entry back
 * through AddAccessRight.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Obnevio.QuickFields.UI.DocumentClassOptions;
using Obnevio.Serialization;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.ComponentModel
{
    public class DocumentAccessRightsOptions : ILfSerializable
    {
        /// <summary>
        /// Pairs are kept in the order they were added, and AddAccessRight keeps one entry per Id.
        /// </summary>
        List<KeyValuePair<User, ObjectAccessRights>> accessRights = new List<KeyValuePair<User, ObjectAccessRights>>();

        public IEnumerable<KeyValuePair<User, ObjectAccessRights>> GetAccessRights()
        {
            // Returns the backing list itself, not a copy.
            return accessRights;
        }

        public void AddAccessRight(User user, ObjectAccessRights right)
        {
            // Entries match on Id alone, so an existing entry with the same Id is dropped and the
            // new pair is appended at the end, even if IsGroup differs.
            if (accessRights.Any(ar => ar.Key.Id == user.Id))
            {
                accessRights.RemoveAll(ar => ar.Key.Id == user.Id);
            }
            accessRights.Add(new KeyValuePair<User, ObjectAccessRights>(user, right));
        }

        public void RemoveAccessRight(int userId)
        {
            accessRights.RemoveAll(ar => ar.Key.Id == userId);
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // If the reader is not on the DocumentAccessRightsOptions element, nothing is
            // consumed.
            if (reader.Name == "DocumentAccessRightsOptions")
            {
                reader.Read();
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    do
                    {
                        int userId = XmlUtility.GetAttributeAsInt32(reader, "Id");
                        bool isGroup = XmlUtility.GetAttributeAsBoolean(reader, "IsGroup", false);
                        // The right is read as the enum's integer value, the form WriteXml writes.
                        ObjectAccessRights right = (ObjectAccessRights)XmlUtility.GetAttributeAsInt32(reader, "AccessRight");
                        reader.Read();
                        string userName = reader.ReadElementString();
                        AddAccessRight(new User(userName, userId, isGroup), right);
                    } while (reader.ReadToNextSibling("AccessRight"));
                    reader.ReadEndElement();
                }
                else
                {
                    // A self-closing DocumentAccessRights element, as written for an empty list,
                    // is passed over with one Read before the outer end element is read.
                    reader.Read();
                }
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("DocumentAccessRightsOptions");
            writer.WriteStartElement("DocumentAccessRights");
            foreach (var ar in accessRights)
            {
                writer.WriteStartElement("AccessRight");
                writer.WriteAttributeString("Id", ar.Key.Id.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("IsGroup", ar.Key.IsGroup.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("AccessRight", ((int)ar.Value).ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("Name", ar.Key.Name);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
