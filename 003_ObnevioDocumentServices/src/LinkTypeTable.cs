/*
 * Builds an XML table of entry link types under an "entrylinktypes" root, giving each linktype
 * element a sequential id. Load copies linktype nodes from the table manager's source document and
 * stores the relationship attributes as src and dest. InsertItem appends one more link type. Both
 * draw ids from the same counter, so ids keep rising across calls in the order they are made.
 */
namespace Obnevio.DocumentServices
{
    using System;
    using System.Xml;
    using Obnevio.RepositoryAccess;

    internal class LinkTypeTable : Table
    {
        /// <summary>
        /// Current working id of entrylinktype.
        /// </summary>
        private int entrylinkTypeId;

        public LinkTypeTable(TableManager tableManager, string name)
            : base(tableManager, name)
        {
            // The XML declaration is appended before the root element so that it comes first in
            // the document.
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));

            XmlElement newRootElem = CreateElement("entrylinktypes");
            AddAttribute(newRootElem, null, "version", "version", "1.0");
            content.AppendChild(newRootElem);

            // Start sequence at id 1.
            entrylinkTypeId = 1;
        }

        public override void Load()
        {
            // Retrieve all the linktypes from the original database
            XmlElement rootTable = tableManager.GetRootElement();
            XmlNode linkTypes = tableManager.SelectSingleNode(rootTable, "child::LF:linktypes");

            // Without a linktypes node nothing is copied: the document keeps only its root, and
            // the counter stays at 1.
            if (linkTypes != null)
            {
                foreach (XmlNode linkType in tableManager.SelectNodes(linkTypes, "child::LF:linktype"))
                {
                    XmlElement newLinkTypeElem = CreateElement("linktype");

                    XmlNode relationshipNode = linkType.Attributes["relationship"];
                    XmlNode reverseRelationshipNode = linkType.Attributes["reverse_relationship"];

                    // BUG14947 check for null or empty relationship and reverse relationship.
                    // As of Client 8.0, these attributes can be null or empty and will throw error when insert
                    if ((relationshipNode != null && !String.IsNullOrEmpty(relationshipNode.Value))
                        && (reverseRelationshipNode != null && !String.IsNullOrEmpty(reverseRelationshipNode.Value)))
                    {
                        // Only link types with both a non-empty relationship and a non-empty
                        // reverse relationship are copied. Skipped ones use no id, so ids stay
                        // contiguous: of three source types where the second lacks
                        // reverse_relationship, the first gets id 1 and the third gets id 2.
                        AddAttribute(newLinkTypeElem, "id", XmlConvert.ToString(entrylinkTypeId));
                        AddAttribute(newLinkTypeElem, linkType.Attributes, "description", "desc");
                        AddAttribute(newLinkTypeElem, linkType.Attributes, "relationship", "src");
                        AddAttribute(newLinkTypeElem, linkType.Attributes, "reverse_relationship", "dest");

                        content.DocumentElement.AppendChild(newLinkTypeElem);
                        entrylinkTypeId++;
                    }
                }
            }
        }

        public int InsertItem(EntryLinkTypeInfo entryLinkType)
        {
            XmlElement rootElem = content.DocumentElement;

            XmlElement newLinkTypeElem = CreateElement("linktype");
            AddAttribute(newLinkTypeElem, "id", XmlConvert.ToString(entrylinkTypeId));
            AddAttribute(newLinkTypeElem, "desc", entryLinkType.Description);
            AddAttribute(newLinkTypeElem, "src", entryLinkType.SourceLabel);
            AddAttribute(newLinkTypeElem, "dest", entryLinkType.TargetLabel);

            // Append the node into our newly constructed XmlDocument.
            rootElem.AppendChild(newLinkTypeElem);

            // Returns the id just written, then advances the counter. With the counter at 3, the
            // element gets id 3, 3 is returned and the next call uses 4.
            return entrylinkTypeId++;
        }
    }
}
