/*
 * Converts field and template definitions read from the tableManager's XML tree into a props
 * document, and lets callers add more definitions from repository objects. The constructor writes
 * the empty props root. Load then walks the source root and turns each named field with a
 * recognised type into a prop element. It turns each named template into a pset element that lists
 * its fields by name, and may ask the tableManager to add a field a template lacks. The two
 * InsertItem overloads build the same element shapes from FieldInfo and TemplateInfo, prepending
 * fields and appending templates.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using Obnevio.RepositoryAccess;

using Obnevio.DocumentServices.Properties;


namespace Obnevio.DocumentServices
{
    internal class FieldTable : Table
    {
        /// <summary>
        /// Starts content with an XML declaration and a single props root carrying a version
        /// attribute. Every later method adds its elements under this root, which is why it is
        /// built here before Load or InsertItem can run.
        /// </summary>
        public FieldTable(TableManager tableManager, string name)
            : base(tableManager, name)
        {
            // construct the skeleton document
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));

            XmlElement props = CreateElement("props");
            // Passes null in place of a source attribute collection, leaving 1.0 as the value
            // supplied for version.
            AddAttribute(props, null, "version", "version", "1.0");

            content.AppendChild(props);
        }

        /// <summary>
        /// Fields are read first so their prop elements sit ahead of the pset elements, since both
        /// passes append to the end of the props root.
        /// </summary>
        public override void Load()
        {
            FieldsFromXml();
            TemplatesFromXml();
        }

        private void TemplatesFromXml()
        {
            XmlElement rootElement = tableManager.GetRootElement();
            XmlNode psets = tableManager.SelectSingleNode(rootElement, "child::LF:templates");

            XmlNode documentElement = content.DocumentElement;

            // A source without a templates element leaves the document unchanged.
            if (psets != null)
            {
                XmlNodeList psetChildren = tableManager.SelectNodes(psets, "child::LF:template");
                foreach (XmlNode pset in psetChildren)
                {
                    XmlAttribute psetNameAttrib = pset.Attributes["name"];
                    // Templates without a name, or with an empty one, are skipped with no warning.
                    if (psetNameAttrib != null && !String.IsNullOrEmpty(psetNameAttrib.Value))
                    {
                        XmlElement newPset = CreateElement("pset");

                        AddAttribute(
                            newPset,
                            "name",
                            pset.Attributes["name"].Value);

                        // The source on_conflict attribute is written as ds_on_conflict, with
                        // merge as the fallback. The same pairing is used for fields, and
                        // InsertItem writes merge directly.
                        AddAttribute(
                            newPset,
                            pset.Attributes,
                            "on_conflict",
                            "ds_on_conflict",
                            "merge");

                        AddAttribute(
                            newPset,
                            pset.Attributes,
                            "description",
                            "description",
                            "");

                        // Each fieldname child names one field the template uses.
                        XmlNodeList fieldNames = tableManager.SelectNodes(pset, "child::LF:fieldname");

                        foreach (XmlNode fieldname in fieldNames)
                        {
                            if (fieldname.InnerText != null)
                            {
                                // Starts as the listed name; InsertField may replace it with the
                                // name it returns when the tableManager does not yet hold the
                                // field.
                                string fieldNameToUse = fieldname.InnerText;
                                try
                                {
                                    if (!tableManager.ContainsField(fieldname.InnerText))
                                    {
                                        fieldNameToUse = tableManager.InsertField(fieldname.InnerText);
                                    }
                                    // An empty name at this point, whether returned by InsertField
                                    // or taken from an empty fieldname, is warned about and left
                                    // out of the pset.
                                    if(string.IsNullOrEmpty(fieldNameToUse))
                                    {
                                        IssueWarning(fieldname, Resources.ERR_IMPENG_MISSING_FIELD, null);
                                        continue;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure from ContainsField or InsertField drops only this
                                    // one field; the rest of the template is still built.
                                    IssueWarning(fieldname, Resources.ERR_IMPENG_INVALID_PSET_FIELD, ex);
                                    continue;
                                }
                                // The pset refers to fields by name only: each prop here holds
                                // just the resolved field name as text, with no attributes.
                                XmlElement prop = CreateElement("prop");
                                prop.InnerText = fieldNameToUse;
                                newPset.AppendChild(prop);
                            }
                        }

                        // The pset is appended even if every field reference was dropped, giving
                        // an empty template.
                        documentElement.AppendChild(newPset);

                    }
                }
            }
        }


        private void FieldsFromXml()
        {
            XmlElement rootElement = tableManager.GetRootElement();
            XmlNode fields = tableManager.SelectSingleNode(rootElement, "child::LF:fields");

            XmlNode documentElement = content.DocumentElement;

            if (fields != null)
            {
                XmlNodeList fieldChildren = tableManager.SelectNodes(fields, "child::LF:field");
                foreach (XmlNode field in fieldChildren)
                {
                    XmlAttribute fieldNameAttrib = field.Attributes["name"];
                    // Fields without a non-empty name are skipped silently.
                    if (fieldNameAttrib != null && !String.IsNullOrEmpty(fieldNameAttrib.Value))
                    {
                        string fieldName = fieldNameAttrib.Value;
                        // Field definitions use the same prop tag as a pset's field references,
                        // but carry attributes instead of text.
                        XmlElement newField = CreateElement("prop");
                        AddAttribute(
                            newField,
                            "name",
                            fieldName);

                        AddAttribute(
                            newField,
                            field.Attributes,
                            "on_conflict",
                            "ds_on_conflict",
                            "merge");

                        string fieldType = "";
                        XmlAttribute typeAttribute = field.Attributes["type"];
                        // The rest of the conversion sits inside this check. A field whose type
                        // attribute is missing or empty is therefore never appended to the
                        // document.
                        if (typeAttribute != null && !String.IsNullOrEmpty(typeAttribute.Value))
                        {
                            // Lowercasing with the invariant culture makes the match
                            // case-insensitive: Number and NUMBER both map to N.
                            string typeName = typeAttribute.Value.ToLower(CultureInfo.InvariantCulture);
                            switch (typeName)
                            {
                                case "string":
                                    fieldType = "S";
                                    break;
                                case "date":
                                    fieldType = "D";
                                    break;
                                case "datetime":
                                    fieldType = "A";
                                    break;
                                case "time":
                                    fieldType = "T";
                                    break;
                                case "number":
                                    fieldType = "N";
                                    break;
                                case "blob":
                                    fieldType = "B";
                                    break;
                                case "list":
                                    fieldType = "L";
                                    break;
                                case "short":
                                    fieldType = "H";
                                    break;
                                case "long":
                                    fieldType = "I";
                                    break;
                                default:
                                    // Here continue applies to the outer foreach, so an
                                    // unrecognised type drops the field and the partly built
                                    // newField is discarded.
                                    continue;
                            }

                            AddAttribute(
                                newField,
                                "type",
                                fieldType);

                            // Bit 1 marks multivalued and bit 2 required. A field with both set to
                            // true gets flags 3, written as the string "3" below.
                            int flags = 0;

                            XmlAttribute attrMultiValued = field.Attributes["multivalued"];
                            // XmlConvert.ToBoolean accepts true, false, 1 and 0. Any other value
                            // throws FormatException, which nothing in this method catches, so it
                            // ends Load.
                            if (attrMultiValued != null && !String.IsNullOrEmpty(attrMultiValued.Value) && XmlConvert.ToBoolean((string)attrMultiValued.Value))
                            {
                                flags |= 0x00000001;   // FLDFLAG_MULTIVALUED;
                            }
                            XmlAttribute attrRequired = field.Attributes["required"];
                            if (attrRequired != null && !String.IsNullOrEmpty(attrRequired.Value) && XmlConvert.ToBoolean((string)attrRequired.Value))
                            {
                                flags |= 0x00000002;   // FLDFLAG_REQUIRED;

                            }

                            // length
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "length",
                                "len",
                                "40");

                            // flags
                            AddAttribute(
                                newField,
                                "flags",
                                XmlConvert.ToString(flags));


                            // constraint
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "constraint",
                                "condition",
                                "");

                            // constraint error
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "constraint_error",
                                "conditionerr",
                                "");

                            // description
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "description",
                                "description",
                                "");

                            // default value
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "default_string",
                                "defstr",
                                "");

                            // All five default attributes are copied whatever the field's type,
                            // each falling back to an empty value. InsertItem instead writes only
                            // the one that matches the type.
                            AddAttribute(
                                newField,
                                field.Attributes,
                                "default_number",
                                "defnum",
                                "");

                            AddAttribute(
                                newField,
                                field.Attributes,
                                "default_datetime",
                                "defdate",
                                "");

                            AddAttribute(
                                newField,
                                field.Attributes,
                                "default_time",
                                "deftime",
                                "");

                            AddAttribute(
                                newField,
                                field.Attributes,
                                "default_blob",
                                "defblob",
                                "");


                            //list of items
                            XmlNode fieldItems = tableManager.SelectSingleNode(field, "child::LF:list");
                            // A list child is accepted only on list fields. On any other type the
                            // continue drops the entire field, not just the list.
                            if (fieldItems != null)
                            {
                                if (fieldType != "L")
                                    continue;

                                XmlElement fldLst = CreateElement("list");
                                // Each list_value becomes a v element holding its text, in source
                                // order.
                                foreach (XmlNode fieldItem in tableManager.SelectNodes(fieldItems, "child::LF:list_value"))
                                {
                                    XmlElement item = CreateElement("v");
                                    item.InnerText = fieldItem.InnerText;
                                    fldLst.AppendChild(item);
                                }
                                newField.AppendChild(fldLst);
                            }
                            // Only fields that passed the name, type and list checks above reach
                            // this append.
                            documentElement.AppendChild(newField);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a prop element from a FieldInfo using the attribute names FieldsFromXml produces.
        /// It takes type, length, flags, constraint and description from the object and always
        /// writes merge for conflicts.
        /// </summary>
        public void InsertItem(FieldInfo field)
        {
            XmlNode fld = this.content.DocumentElement;
            XmlElement prop = CreateElement("prop");
            AddAttribute(prop, "name", field.Name);
            AddAttribute(prop, "type", Field.TypeToString(field.FieldType));
            AddAttribute(prop, "len", field.Length.ToString(CultureInfo.InvariantCulture));
            AddAttribute(prop, "flags", field.Flags.ToString(CultureInfo.InvariantCulture));
            AddAttribute(prop, "condition", field.Constraint);
            AddAttribute(prop, "conditionerr", field.ConstraintError);
            AddAttribute(prop, "description", field.Description);
            AddAttribute(prop, "ds_on_conflict", "merge");

            string defvalue = "";
            // Only the default attribute matching the type is written: a Short field stores its
            // default as defnum, and a DateTime field as defdate. A type not listed in the switch
            // gets no default attribute.
            switch (field.FieldType)
            {
                case (FieldType.String):
                case (FieldType.List):
                    defvalue = "defstr";
                    break;

                case (FieldType.Long):
                case (FieldType.Short):
                case (FieldType.Number):
                    defvalue = "defnum";
                    break;

                case (FieldType.Date):
                case (FieldType.DateTime):
                    defvalue = "defdate";
                    break;

                case (FieldType.Time):
                    defvalue = "deftime";
                    break;

                case (FieldType.Blob):
                    defvalue = "defblob";
                    break;
            }

            if (!String.IsNullOrEmpty(defvalue))
            {
                AddAttribute(prop, defvalue, Field.ValueToString(field.DefaultValue));
            }
            // List fields carry their allowed values as v children, in the order GetItemList
            // returns them.
            if (field.FieldType == FieldType.List)
            {
                XmlElement lst = CreateElement("list");
                foreach (string val in field.GetItemList())
                {
                    XmlElement v = CreateElement("v");
                    v.InnerText = val;
                    lst.AppendChild(v);
                }
                prop.AppendChild(lst);
            }

            // Prepending puts the new field at the start of the props root, ahead of every
            // existing prop and pset. When the template overload adds a field, it therefore lands
            // before the pset that refers to it.
            fld.PrependChild(prop);
        }

        /// <summary>
        /// Builds a pset from a TemplateInfo. Each field is refreshed and, if the tableManager does
        /// not report it, defined before being linked by name.
        /// </summary>
        public void InsertItem(TemplateInfo template)
        {
            XmlNode pset = this.content.DocumentElement;
            XmlElement prop = CreateElement("pset");
            AddAttribute(prop, "name", template.Name);
            AddAttribute(prop, "description", template.Description);
            AddAttribute(prop, "ds_on_conflict", "merge");

            foreach (FieldInfo field in template.Fields)
            {
                ((ObnevioObject)field).Refresh(false);
                string fieldName = field.Name;
                // A missing field is added through the FieldInfo overload, so its definition is
                // prepended to the root while the name reference below goes inside this pset.
                if (!this.tableManager.ContainsField(fieldName))
                {
                    this.InsertItem(field);
                }
                XmlElement lnk = CreateElement("prop");
                lnk.InnerText = field.Name;
                prop.AppendChild(lnk);
            }

            // Appending places this pset at the end of the props root, after any field definitions
            // prepended while its fields were linked.
            pset.AppendChild(prop);
        }

    }
}
