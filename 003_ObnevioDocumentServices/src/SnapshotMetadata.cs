/*
 * Collects a template name, distinct tags and field values for a captured document, and serializes
 * them into the binary block that SnapshotDriver.AllocateArea writes just after its shared-memory
 * header. The TemplateName setter, AddTag and SetFieldValues each record a bit in setProps.
 * WriteToStream then writes the template, fields and tags sections in that order. Each section
 * starts with a boolean presence byte and carries data only when its bit is set. The same bits are
 * returned as flags, and field values are turned into text according to the work mode.
 */
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents metadata to be assigned to a document after its capture by the <see cref="SnapshotDriver"/>.
    /// </summary>
    [Serializable()]
    public class SnapshotMetadata
    {
        /// <summary>
        /// These bit values are combined in setProps and passed out unchanged through
        /// WriteToStream's flags, which the driver stores in the area's Reserved field.
        /// </summary>
        [Flags()]
        private enum SnapshotMetadataProperty
        {
            None = 0,
            Template = 1,
            Fields = 2,
            Tag = 4
        }

        private string templateName = "";

        /// <summary>
        /// Decides which sections WriteToStream fills. A section whose bit is clear is written as a
        /// single false byte.
        /// </summary>
        private SnapshotMetadataProperty setProps;
        private List<string> tags;
        private FieldValueCollection fields;

        public SnapshotMetadata()
        {
        }

        public string TemplateName
        {
            get
            {
                return templateName;
            }
            set
            {
                templateName = value;
                // Setting an empty name later clears the Template bit, so no template name is
                // written.
                if (!string.IsNullOrEmpty(templateName))
                    setProps |= SnapshotMetadataProperty.Template;
                else
                    setProps &= ~SnapshotMetadataProperty.Template;
            }
        }

        /// <summary>
        /// Adds a tag to the stored metadata.
        /// </summary>
        /// <param name="tagName">Name of the tag to add.</param>
        public void AddTag(string tagName)
        {
            // Null or empty tag names are ignored, and a repeated name is skipped by List.Contains
            // with ordinal string equality, so each tag is written once.
            if (string.IsNullOrEmpty(tagName))
                return;
            if (tags == null)
                tags = new List<string>();
            if (!tags.Contains(tagName))
            {
                tags.Add(tagName);
                setProps |= SnapshotMetadataProperty.Tag;
            }
        }

        /// <summary>
        /// Sets the stored metadata's field values.
        /// </summary>
        /// <param name="fieldValues">Field values corresponding to the template applied to the document.</param>
        public void SetFieldValues(FieldValueCollection fieldValues)
        {
            if (fieldValues != null)
            {
                // A template name already set explicitly takes precedence over the one carried by
                // the field collection.
                if (!IsPropertySet(SnapshotMetadataProperty.Template))
                    TemplateName = fieldValues.TemplateName;
                fields = fieldValues;
                // The Fields bit is set only when the collection holds at least one value.
                if (fields.Count > 0)
                    setProps |= SnapshotMetadataProperty.Fields;
            }
        }



        private bool IsPropertySet(SnapshotMetadataProperty prop)
        {
            // True only when every bit of prop is present. For example, with setProps =
            // Template|Tag (5), asking for Fields (2) gives 2 & 5 = 0, which is not 2, so the
            // result is false.
            return (prop & setProps) == prop;
        }

        internal void WriteToStream(Stream stream, SnapshotDriverWorkMode mode, out int flags)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            bool propSet = IsPropertySet(SnapshotMetadataProperty.Template);
            writer.Write(propSet);
            if (propSet)
                WriteString(writer, templateName, true);

            propSet = IsPropertySet(SnapshotMetadataProperty.Fields);
            writer.Write(propSet);
            if (propSet)
            {
                // Each section's item count is written as an Int16 ahead of its strings, and each
                // field contributes a key string followed by a value string.
                writer.Write((short)fields.Count);
                foreach (KeyValuePair<string, object> pair in fields)
                {
                    WriteString(writer, pair.Key, false);
                    string val = FieldValToString(pair.Value, mode);
                    WriteString(writer, val, false);
                }
            }

            propSet = IsPropertySet(SnapshotMetadataProperty.Tag);
            writer.Write(propSet);
            if (propSet)
            {
                writer.Write((short)tags.Count);
                foreach (string tag in tags)
                {
                    WriteString(writer, tag, false);
                }
            }

            // For example, a template plus tags without fields yields flags = 5.
            flags = (int)setProps;
        }

        private string FieldValToString(object val, SnapshotDriverWorkMode mode)
        {
            if (val == null)
                return "";

            if (val is IList)
            {
                StringBuilder sb = new StringBuilder(128);
                IList list = (IList)val;
                for (int i = 0; i < list.Count; i++)
                {
                    // List elements are joined with the 0x1E separator, so a list of 1 and 2
                    // becomes "1", 0x1E, "2". A null element contributes an empty string between
                    // separators.
                    if (i > 0)
                        sb.Append('\x1E');
                    sb.Append(SingleValToString(list[i], mode));
                }
                return sb.ToString();
            }
            else
                return SingleValToString(val, mode);
        }

        private string SingleValToString(object value, SnapshotDriverWorkMode mode)
        {
            if (value == null)
                return "";
            Type type = value.GetType();
            if (type == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;
                // BatchAndDirectory mode gets a fixed year-month-day 24-hour form. Every other
                // mode gets the invariant culture's general "G" pattern.
                if (mode == SnapshotDriverWorkMode.BatchAndDirectory)
                    return dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                else
                    return dt.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (type == typeof(TimeOfDay))
            {
                TimeOfDay time = (TimeOfDay)value;
                if (mode == SnapshotDriverWorkMode.BatchAndDirectory)
                    return time.ToString("HH:mm:ss");
                else
                    return time.ToDateTime(DateTime.Today).ToString("G", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (type == typeof(double))
                return ((double)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(decimal))
                return ((decimal)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(long))
                return ((long)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(uint))
                return ((uint)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(int))
                return ((int)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(ushort))
                return ((ushort)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(short))
                return ((short)value).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            else if (type == typeof(byte[]))
                return Convert.ToBase64String((byte[])value, Base64FormattingOptions.None);
            else
                return Convert.ToString(value);
        }

        private void WriteString(BinaryWriter writer, string value, bool allowEmpty)
        {
            // Layout is an Int16 character count, then the UTF-16 little-endian bytes of the value
            // plus a terminating NUL. For example, "ab" writes 2, then 6 bytes. When allowEmpty is
            // false and the string is empty, only the zero count is written.
            short len = (short)value.Length;
            writer.Write(len);
            if (allowEmpty || len != 0)
            {
                byte[] raw = Encoding.Unicode.GetBytes(value + '\0');
                writer.Write(raw, 0, raw.Length);
            }
        }
    }
}
