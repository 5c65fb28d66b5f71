/*
 * Builds the stamp table as an XML document. The constructor writes the declaration and a
 * versioned stamps root, Load copies named stamps from the import package, and InsertItem adds
 * stamps fetched from the repository. Both paths draw ids from one counter that starts at 1, so
 * ids stay sequential across loaded and inserted stamps and 0 never names a stamp.
 */
using System;
using System.IO;
using System.Xml;
using Obnevio.DocumentServices;

namespace Obnevio.DocumentServices
{
    internal class StampTable : Table
    {
        /// <summary>
        /// Next id to hand out; Load and InsertItem share it, and it is only ever incremented.
        /// </summary>
        private int stampId;

        public StampTable(TableManager tableManager, string name) : base(tableManager, name)
        {
            //create XML declaration
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));
            //create stamps element
            XmlElement root = CreateElement("stamps");
            AddAttribute(root, null, "version", "version", "1.0"); //version
            content.AppendChild(root);
            //assign first id
            this.stampId = 1;
        }

        public override void Load()
        {
            //get the import package root
            XmlElement rootElement = tableManager.GetRootElement();
            //abort if no stamps
            XmlNode stamps = tableManager.SelectSingleNode(rootElement,
                "child::LF:stamps");
            if (stamps == null)
                return;
            //for each stamp, create a stamp element
            foreach (XmlNode oStamp in tableManager.SelectNodes(stamps,
                "child::LF:stamp"))
            {
                // A stamp with a missing or empty name is skipped without consuming an id; for
                // example, three imported stamps whose second has an empty name get ids 1 and 2.
                if (oStamp.Attributes["name"] != null && 
                    !String.IsNullOrEmpty(oStamp.Attributes["name"].Value))
                {
                    // The literal text NULL marks a shared stamp; it is kept when there is no
                    // owner attribute or the name resolves to no SID.
                    string owner = "NULL"; //default owner = NULL (shared)
                    if (oStamp.Attributes["owner"] != null)
                    {
                        System.Security.Principal.SecurityIdentifier sid =
                            tableManager.GetSidByName(oStamp.Attributes["owner"].Value);
                        if (sid != null)
                            owner = sid.Value;
                    }
                    //define the stamp element
                    XmlElement element = CreateElement("stamp");
                    AddAttribute(element, "stampId",                       //stampId
                        XmlConvert.ToString(stampId));
                    AddAttribute(element, oStamp.Attributes,
                        "name", "stampName", "");
                    AddAttribute(element, "stampOwner", owner);
                    // With a null base path the fileref is used as written; a missing fileref or
                    // file yields null, and the stamp is then stored with the empty hex value
                    // "0x".
                    string imageFile = ConvertRefFiles(oStamp, null);
                    string hex = String.IsNullOrEmpty(imageFile) ? "0x" :
                        DSUtil.HexEncodeFile(14, imageFile);
                    AddAttribute(element, "data", hex);
                    //append the stamp element to the table
                    content.DocumentElement.AppendChild(element);
                    stampId++;
                }
            }
        }

        public int InsertItem(Obnevio.RepositoryAccess.StampInfo stamp)
        {
            // Returns the id held before the counter advances; for example, after loading two
            // stamps the first insert returns 3 and leaves the counter at 4.
            XmlElement root = content.DocumentElement;
            //create an element for the stamp
            XmlElement element = CreateElement("stamp");
            AddAttribute(element, "stampId", XmlConvert.ToString(stampId));
            AddAttribute(element, "stampName", stamp.Name);
            AddAttribute(element, "stampOwner", 
                stamp.OwnerSid != null ? stamp.OwnerSid.Value : "NULL");
            string hex = DSUtil.HexEncodeFile(new MemoryStream(stamp.ImageData));
            // With no source attributes the default value is used, so the encoded image is written
            // as the data attribute, the same name Load writes.
            AddAttribute(element, null, "image", "data", hex);
            //commit the element
            root.AppendChild(element);
            //return id of the new stamp
            return stampId++;
        }
    }
}
