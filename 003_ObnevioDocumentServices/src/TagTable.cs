/*
 * Builds the tag table. The constructor writes the declaration and a versioned tags root, Load
 * copies tags from the import package, and InsertItem adds tags fetched from the repository with
 * an explicit authorization flag. Both draw from one counter starting at 1, so ids are sequential
 * and 0 never names a tag. Each tag records ds_assigned, which TableManager.IsTagAuthorized later
 * reads back. Watermark settings are written only for tags that carry watermark text.
 */
using System;
using System.Xml;
using Obnevio.DocumentServices;

namespace Obnevio.DocumentServices
{
    internal class TagTable : Table
    {
        /// <summary>
        /// Next tag id, advanced only after an element has been appended.
        /// </summary>
        private int tagId;

        public TagTable(TableManager tableManager, string name) : base(tableManager, name)
        {
            //create XML declaration
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));
            //create tags element
            XmlElement root = CreateElement("tags");
            AddAttribute(root, null, "version", "version", "1.0"); //version
            content.AppendChild(root);
            //assign first id
            this.tagId = 1;
        }

        public override void Load()
        {
            //get the import package root
            XmlElement rootElement = tableManager.GetRootElement();
            //abort if no tags
            XmlNode tags = tableManager.SelectSingleNode(rootElement,
                "child::LF:tags");
            if (tags == null)
                return;
            //for each tag, create a tag element
            foreach (XmlNode oTag in tableManager.SelectNodes(tags,
                "child::LF:tag"))
            {
                if (oTag.Attributes["name"] != null) {
                    string tagName = oTag.Attributes["name"].Value;
                    // Duplicate names are skipped ignoring case. ContainsTag searches this same
                    // table, so the check also sees tags appended earlier in this loop; for
                    // example, importing Draft and then draft yields one element, with id 1.
                    if (!string.IsNullOrEmpty(tagName)
                        && tableManager.ContainsTag(tagName) <= 0)
                    {
                        //determine if user has tag authorization
                        bool isSecure = ((XmlElement)oTag).HasAttribute("is_secure")
                            && XmlConvert.ToBoolean(((XmlElement)oTag).GetAttribute("is_secure"));
                        //define the tag element
                        XmlElement element = CreateElement("tag");
                        AddAttribute(element, "tag_id", 
                            XmlConvert.ToString(tagId));
                        AddAttribute(element, oTag.Attributes,
                            "name", "tag_name", "");
                        AddAttribute(element, oTag.Attributes,
                            "description", "tag_descrip", "");
                        // This is written as "1" or "0" through the boolean AddAttribute overload,
                        // whatever textual form the import used.
                        AddAttribute(element, oTag.Attributes,
                            "is_secure", "is_secure", false);
                        // The value is "false" only when is_secure is present and parses as true,
                        // and it is written as "true" or "false", the form IsTagAuthorized parses.
                        // An is_secure value other than true, false, 1 or 0 throws
                        // FormatException.
                        AddAttribute(element, "ds_assigned",
                            isSecure ? "false" : "true");
                        // Only presence is checked, so an empty watermark_text still produces
                        // watermark attributes, whereas InsertItem requires non-empty text.
                        if (oTag.Attributes["watermark_text"] != null)
                        {
                            // A missing position passes null to the converters, which map it to 0.
                            string wmXPosition = oTag.Attributes["watermark_x_position"] != null
                                ? oTag.Attributes["watermark_x_position"].Value : null;
                            string wmYPosition = oTag.Attributes["watermark_y_position"] != null
                                ? oTag.Attributes["watermark_y_position"].Value : null;
                            AddAttribute(element, "wm_x",
                                XmlConvert.ToString(WatermarkXPositionFromString(wmXPosition)));
                            AddAttribute(element, "wm_y",
                                XmlConvert.ToString(WatermarkYPositionFromString(wmYPosition)));
                            AddAttribute(element, oTag.Attributes,
                                "watermark_text", "wm_text", "");
                            // Angle and size are written as -1 when the import omits them.
                            AddAttribute(element, oTag.Attributes,
                                "watermark_angle", "wm_angle", "-1");
                            AddAttribute(element, oTag.Attributes,
                                "watermark_size", "wm_size", "-1");
                            AddAttribute(element, oTag.Attributes,
                                "watermark_required", "wm_required", false);
                        }
                        //append the tag element to the table
                        content.DocumentElement.AppendChild(element);
                        tagId++;
                    }
                }
            }
        }

        public int InsertItem(Obnevio.RepositoryAccess.TagInfo tag, bool assigned)
        {
            XmlElement root = content.DocumentElement;
            //create an element for tag
            XmlElement element = CreateElement("tag");
            AddAttribute(element, "tag_id", XmlConvert.ToString(tagId));
            AddAttribute(element, "tag_name", tag.Name);
            // A null description is written as an empty string.
            AddAttribute(element, "tag_descrip", tag.Description ?? "");
            AddAttribute(element, "is_secure", tag.IsSecure ? "1" : "0");
            // XmlConvert.ToString gives "true" or "false", the same form Load writes.
            AddAttribute(element, "ds_assigned", XmlConvert.ToString(assigned));
            //tag watermark properties
            if (!String.IsNullOrEmpty(tag.WatermarkText))
            {
                AddAttribute(element, "wm_text", tag.WatermarkText);
                int posX, posY;
                DSUtil.ConvertFromWMPosition(tag.WatermarkPosition, out posX, out posY);
                AddAttribute(element, "wm_x", posX.ToString(
                    System.Globalization.CultureInfo.InvariantCulture));
                AddAttribute(element, "wm_y", posY.ToString(
                        System.Globalization.CultureInfo.InvariantCulture));
                AddAttribute(element, "wm_angle", tag.WatermarkRotationAngle.ToString(
                        System.Globalization.CultureInfo.InvariantCulture));
                AddAttribute(element, "wm_size", tag.WatermarkTextSize.ToString(
                        System.Globalization.CultureInfo.InvariantCulture));
                AddAttribute(element, "wm_required", tag.IsWatermarkMandatory ? "1" : "0");
            }
            //insert element
            root.AppendChild(element);
            // Returns the id held before the increment; for example, with ids 1 and 2 loaded, the
            // first insert returns 3.
            return tagId++;
        }

        private static int WatermarkXPositionFromString(string str)
        {
            // Matching is case-sensitive and null matches no case, so a missing value, "Right" or
            // any unknown text gives 0, the same as left.
            switch (str)
            {
                case "left":
                    return 0;
                case "center":
                    return 1;
                case "right":
                    return 2;
            }
            return 0;
        }

        private static int WatermarkYPositionFromString(string str)
        {
            // The vertical position follows the same rules: top is 0, center 1, bottom 2 and
            // anything else 0.
            switch (str)
            {
                case "top":
                    return 0;
                case "center":
                    return 1;
                case "bottom":
                    return 2;
            }
            return 0;
        }
    }
}
