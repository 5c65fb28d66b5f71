/*
 * Writes one field definition as a single LF:prop XML element for a field-creation request,
 * extending FieldInfo with an extra map of name/value pairs. The constructor builds the base from
 * the given field and keeps the map reference. ToXml first writes the name attribute. Each
 * standard child element is then written either when allProps is true or when IsPropertyModified
 * reports that property as changed. The map is written as a properties block only for a new field,
 * and the method closes exactly the element it opened.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    [Serializable()]
    internal class FieldInfoCreateWrapper : FieldInfo
    {
        /// <summary>
        /// Extra name/value pairs for the properties block. A null map writes nothing, and the map
        /// is ignored unless the field IsNew.
        /// </summary>
        internal IDictionary<string, string> Properties;

        internal FieldInfoCreateWrapper(FieldInfo info, IDictionary<string, string> properties) : base(info)
        {
            // The dictionary is stored by reference, so changes the caller makes later appear in
            // the next ToXml call.
            Properties = properties;
        }

        internal override void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("LF", "prop", XmlConstants.LfNameSpace);
            // Declares the D prefix for the WebDAV namespace on this element, so nested elements
            // can use it.
            writer.WriteAttributeString("xmlns", "D", null, XmlConstants.WebDavNameSpace);
            writer.WriteAttributeString("name", this.name);
            
            /// The 'if' conditions below are required in order for the 'create fields' operation
            /// to work on older Obnevio servers, which will return an error if the payload sent
            /// in the request contains unrecognized XML tags, even if those tags are empty.
            /// This is done so that FieldInfo does not always need to be updated with potential
            /// new tags from new Obnevio server releases.
            if (allProps || IsPropertyModified(FieldProperties.Type))
            {
                writer.WriteElementString("proptype", XmlConstants.LfNameSpace, Field.TypeToString(this.type));
            }
            if (allProps || IsPropertyModified(FieldProperties.Flags))
            {
                writer.WriteElementString("propflags", XmlConstants.LfNameSpace, this.flags.ToString("g"));
            }
            if (allProps || IsPropertyModified(FieldProperties.Constraint))
            {
                // A null constraint, description, pattern or currency is written as an empty
                // element rather than skipped.
                writer.WriteElementString("condition", XmlConstants.LfNameSpace, this.constraint ?? "");
            }
            if (allProps || IsPropertyModified(FieldProperties.Description))
            {
                writer.WriteElementString("descrip", XmlConstants.LfNameSpace, this.description ?? "");
            }
            if (allProps || IsPropertyModified(FieldProperties.ConstraintError))
            {
                writer.WriteElementString("conditionerror", XmlConstants.LfNameSpace, this.constraintError);
            }
            // maxlength is also sent when only the list items changed, so a list edit always
            // carries the length with it.
            if (allProps || IsPropertyModified(FieldProperties.Length) || IsPropertyModified(FieldProperties.ListItems))
            {
                writer.WriteElementString("maxlength", XmlConstants.LfNameSpace, this.length.ToString("g"));
            }
            if (allProps || IsPropertyModified(FieldProperties.DefaultValue))
            {
                writer.WriteElementString("def", XmlConstants.LfNameSpace, Field.ValueToString(this.defaultValue));
            }
            if (allProps || IsPropertyModified(FieldProperties.Format))
            {
                writer.WriteElementString("propformat", XmlConstants.LfNameSpace, ((int)format).ToString(CultureInfo.InvariantCulture));
            }
            if (allProps || IsPropertyModified(FieldProperties.FormatPattern))
            {
                writer.WriteElementString("proppattern", XmlConstants.LfNameSpace, this.formatPattern ?? "");
            }
            if (allProps || IsPropertyModified(FieldProperties.Currency))
            {
                writer.WriteElementString("currency", XmlConstants.LfNameSpace, this.currency ?? "");
            }
            if (allProps || IsPropertyModified(FieldProperties.ListItems))
            {
                // The list element is written only for list-type fields, so a changed ListItems
                // flag on any other type writes nothing here. A null listItems still produces an
                // empty list element.
                if (type == FieldType.List)
                {
                    writer.WriteStartElement("list", XmlConstants.LfNameSpace);
                    if(listItems != null)
                    {
                        foreach (string listItem in listItems)
                        {
                            writer.WriteElementString("v", XmlConstants.LfNameSpace, XmlUtil.EscapeXML(listItem));
                        }
                    }
                    writer.WriteEndElement();
                }
            }
            // For an existing field, the map is never sent, even when it is set.
            if (this.Properties != null && this.IsNew)
            {
                writer.WriteStartElement("properties", XmlConstants.LfNameSpace);
                foreach (KeyValuePair<string, string> prop in this.Properties) 
                {
                    writer.WriteStartElement("prop", XmlConstants.LfNameSpace);
                    // Each pair gets its own LF:prop wrapper. Its single child is named from the
                    // key by ToWebDavName and has no namespace argument. A null value becomes an
                    // empty element.
                    writer.WriteElementString(XmlUtil.ToWebDavName(prop.Key), prop.Value ?? "");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            // Closes the LF:prop element opened at the start of the method.
            writer.WriteEndElement();
        }
    }
}
