using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// A group of PDF form fields whose names match a regular expression; the group becomes one
    /// multi-valued token named after it.
    /// </summary>
    public class PDFFieldGroup
    {
        public string Name { get; set; }
        public string Regex { get; set; }
        /// <summary>The values of the group's fields in the master form's file, as shown to the user.</summary>
        public string Value { get; set; }

        /// <summary>
        /// Whether a field of the given name belongs to the group; an invalid expression matches none.
        /// </summary>
        public bool Matches(string fieldName)
        {
            if (string.IsNullOrEmpty(Regex) || fieldName == null)
                return false;
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(fieldName, Regex);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets Value from the values of the matching fields, joined by "; ".
        /// </summary>
        public void UpdateValue(IEnumerable<PDFFieldProxy> fields)
        {
            List<string> values = new List<string>();
            foreach (PDFFieldProxy field in fields)
            {
                if (Matches(field.Name))
                    values.Add(field.Value ?? string.Empty);
            }
            Value = string.Join("; ", values.ToArray());
        }

        public PDFFieldGroup Clone()
        {
            return (PDFFieldGroup)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            PDFFieldGroup other = obj as PDFFieldGroup;
            return other != null && other.Name == Name && other.Regex == Regex && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode();
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Group");
            writer.WriteAttributeString("Name", Name ?? string.Empty);
            writer.WriteAttributeString("Regex", Regex ?? string.Empty);
            writer.WriteAttributeString("Value", Value ?? string.Empty);
            writer.WriteEndElement();
        }

        internal static PDFFieldGroup ReadXml(XmlReader reader)
        {
            PDFFieldGroup group = new PDFFieldGroup();
            group.Name = reader.GetAttribute("Name");
            group.Regex = reader.GetAttribute("Regex");
            group.Value = reader.GetAttribute("Value");
            reader.Skip();
            return group;
        }
    }

    public static class PDFFieldGroupExtensions
    {
        public static List<PDFFieldGroup> Clone(this List<PDFFieldGroup> groups)
        {
            return groups.ConvertAll(group => group.Clone());
        }
    }
}
