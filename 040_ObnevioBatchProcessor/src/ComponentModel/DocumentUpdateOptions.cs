using System;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// How the pages of a document are stored when the document already exists in the repository.
    /// </summary>
    [Serializable]
    public class UpdatePageOptions
    {
        /// <summary>
        /// Written and read by name, so renaming a member breaks saved settings; reordering does
        /// not.
        /// </summary>
        public enum MergeAction
        {
            Replace,
            Append,
            Prepend,
            Rebuild,
            ReplaceLastVersion
        }

        public bool StorePages { get; set; } = true;
        public bool StorePageImage { get; set; } = true;
        public bool StorePageText { get; set; } = true;
        public string PageRange { get; set; } = String.Empty;
        public MergeAction PagesMergeAction { get; set; } = MergeAction.Append;

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("UpdatePageOptions");
            // Boolean.ToString writes "True"/"False", the strings ReadXml compares against.
            writer.WriteAttributeString("StorePages", StorePages.ToString());
            writer.WriteAttributeString("StorePageImage", StorePageImage.ToString());
            writer.WriteAttributeString("StorePageText", StorePageText.ToString());
            writer.WriteAttributeString("PageRange", PageRange ?? String.Empty);
            writer.WriteAttributeString("MergeAction", PagesMergeAction.ToString());
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            // If the reader is not on this element, nothing is read and all properties stay as
            // they were.
            if (reader.Name != "UpdatePageOptions") return;
            // Only an exact "False" clears a page flag; a missing attribute or "false" reads as
            // true.
            StorePages = reader.GetAttribute("StorePages") != Boolean.FalseString;
            StorePageImage = reader.GetAttribute("StorePageImage") != Boolean.FalseString;
            StorePageText = reader.GetAttribute("StorePageText") != Boolean.FalseString;
            PageRange = reader.GetAttribute("PageRange") ?? String.Empty;
            MergeAction action;
            // A missing or unknown action keeps the current one. Enum.TryParse also accepts
            // numbers, so "2" reads as Prepend.
            if (Enum.TryParse(reader.GetAttribute("MergeAction"), out action)) PagesMergeAction = action;
            // Skip moves past the whole element, children included.
            reader.Skip();
        }
    }

    /// <summary>
    /// How the field values of a document are written when the document already exists in the repository.
    /// </summary>
    [Serializable]
    public class MetadataUpdateOptions
    {
        /// <summary>
        /// Aliases share values with the names above. ToString on such a value may return either
        /// name; both parse back to the same value.
        /// </summary>
        public enum FieldOverwriteOptions
        {
            Overwrite,
            OverwriteIfNotEmpty,
            RetainExisting,
            RetainExistingIfNotEmpty,
            Append,
            // The names the QuickFields merging options give these.
            Existing = RetainExisting,
            ExistingIfNotEmpty = RetainExistingIfNotEmpty,
            AppendMultivalue = Append
        }

        public bool PreserveTemplate { get; set; }
        public bool AddIndependentFields { get; set; }
        public FieldOverwriteOptions FieldOptions { get; set; } = FieldOverwriteOptions.Overwrite;
        public FieldOverwriteOptions MVFieldOptions { get; set; } = FieldOverwriteOptions.Overwrite;
        /// <summary>Fields that take their own option instead of <see cref="FieldOptions"/>.</summary>
        public System.Collections.Generic.Dictionary<string, FieldOverwriteOptions> FieldExceptions { get; } = new System.Collections.Generic.Dictionary<string, FieldOverwriteOptions>();
        /// <summary>Multi-value fields that take their own option instead of <see cref="MVFieldOptions"/>.</summary>
        public System.Collections.Generic.Dictionary<string, FieldOverwriteOptions> MultiValueFieldExceptions { get; } = new System.Collections.Generic.Dictionary<string, FieldOverwriteOptions>();

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("MetadataUpdateOptions");
            writer.WriteAttributeString("PreserveTemplate", PreserveTemplate.ToString());
            writer.WriteAttributeString("AddIndependentFields", AddIndependentFields.ToString());
            writer.WriteAttributeString("FieldOptions", FieldOptions.ToString());
            writer.WriteAttributeString("MVFieldOptions", MVFieldOptions.ToString());
            WriteExceptions(writer, "FieldException", FieldExceptions);
            WriteExceptions(writer, "MultiValueFieldException", MultiValueFieldExceptions);
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.Name != "MetadataUpdateOptions") return;
            // Unlike the page flags, these default to false: only an exact "True" sets them.
            PreserveTemplate = reader.GetAttribute("PreserveTemplate") == Boolean.TrueString;
            AddIndependentFields = reader.GetAttribute("AddIndependentFields") == Boolean.TrueString;
            FieldOverwriteOptions option;
            if (Enum.TryParse(reader.GetAttribute("FieldOptions"), out option)) FieldOptions = option;
            if (Enum.TryParse(reader.GetAttribute("MVFieldOptions"), out option)) MVFieldOptions = option;
            // Cleared before reading, so the file's exceptions replace the current ones rather
            // than merging; this happens even for an empty element.
            FieldExceptions.Clear();
            MultiValueFieldExceptions.Clear();
            // An empty element has no end tag, so ReadEndElement must not be called.
            if (reader.IsEmptyElement) { reader.Read(); return; }
            reader.Read();
            // Children are read while the reader stands on an element; unknown elements are
            // skipped.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "FieldException") ReadException(reader, FieldExceptions);
                else if (reader.Name == "MultiValueFieldException") ReadException(reader, MultiValueFieldExceptions);
                else reader.Skip();
            }
            reader.ReadEndElement();
        }

        private static void WriteExceptions(XmlWriter writer, string name, System.Collections.Generic.Dictionary<string, FieldOverwriteOptions> exceptions)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, FieldOverwriteOptions> exception in exceptions)
            {
                writer.WriteStartElement(name);
                writer.WriteAttributeString("Option", exception.Value.ToString());
                // One element per field, the option as an attribute and the field name as text,
                // e.g. <FieldException Option="Append">Author</FieldException>.
                writer.WriteString(exception.Key);
                writer.WriteEndElement();
            }
        }

        private static void ReadException(XmlReader reader, System.Collections.Generic.Dictionary<string, FieldOverwriteOptions> exceptions)
        {
            FieldOverwriteOptions option;
            // The attribute must be read first: ReadElementContentAsString moves past the element.
            bool known = Enum.TryParse(reader.GetAttribute("Option"), out option);
            string field = reader.ReadElementContentAsString();
            // An unknown option drops the entry, though the element is still consumed; a repeated
            // field name takes the last option.
            if (known) exceptions[field] = option;
        }
    }
}
