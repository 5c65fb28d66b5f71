using System.Collections.Generic;
using System.Xml;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.SELDEVEX
{
    /// <summary>
    /// A field that a post-processing action sets on the retrieved entry, with the values to set
    /// (values may hold tokens).
    /// </summary>
    public class PostProcessField
    {
        public PostProcessField()
        {
            // Values starts empty so that ReadXml can add to it.
            Values = new List<string>();
        }

        public string Name { get; set; }

        public FieldType FieldType { get; set; }

        public bool IsMultiValued { get; set; }

        public List<string> Values { get; set; }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Field");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Type", FieldType.ToString());
            // XmlConvert writes "true" or "false", which XmlConvert.ToBoolean reads back.
            writer.WriteAttributeString("MultiValued", XmlConvert.ToString(IsMultiValued));
            // A null Values list writes no Value elements.
            foreach (string value in Values ?? new List<string>())
            {
                writer.WriteElementString("Value", value);
            }
            writer.WriteEndElement();
        }

        internal static PostProcessField ReadXml(XmlReader reader)
        {
            PostProcessField field = new PostProcessField();
            field.Name = reader.GetAttribute("Name");
            // Enum.Parse throws when Type is missing or is not a FieldType name;
            // XmlConvert.ToBoolean throws when MultiValued is missing.
            field.FieldType = (FieldType)System.Enum.Parse(typeof(FieldType), reader.GetAttribute("Type"));
            field.IsMultiValued = XmlConvert.ToBoolean(reader.GetAttribute("MultiValued"));
            // An empty element has no end tag for ReadEndElement to consume, so one Read moves
            // past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return field;
            }
            reader.ReadStartElement("Field");
            // Values are read in document order. Reading stops at the first child that is not
            // Value, and ReadEndElement then throws on it.
            while (reader.IsStartElement("Value"))
            {
                field.Values.Add(reader.ReadElementContentAsString());
            }
            reader.ReadEndElement();
            return field;
        }
    }

    /// <summary>
    /// A tag that a post-processing action adds to (ShouldSet) or removes from the retrieved
    /// entry; an added tag may carry a comment.
    /// </summary>
    public class PostProcessTag
    {
        public string Name { get; set; }

        public bool ShouldSet { get; set; }

        public string Comment { get; set; }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Tag");
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Set", XmlConvert.ToString(ShouldSet));
            // An empty comment is not written, so it reads back as null.
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteAttributeString("Comment", Comment);
            }
            writer.WriteEndElement();
        }

        internal static PostProcessTag ReadXml(XmlReader reader)
        {
            PostProcessTag tag = new PostProcessTag();
            tag.Name = reader.GetAttribute("Name");
            tag.ShouldSet = XmlConvert.ToBoolean(reader.GetAttribute("Set"));
            tag.Comment = reader.GetAttribute("Comment");
            // Skip moves past the whole element, including any children, leaving the reader on the
            // next node.
            reader.Skip();
            return tag;
        }
    }
}
