/*
 * Holds metadata values keyed by field name: field values, row numbers, assignability and tag
 * values, plus template identity and options. Each dictionary setter follows one rule: null is
 * ignored, an empty map clears the current dictionary in place, and a non-empty map is copied into
 * a new dictionary. Field types are private and reached only through SetFieldTypeMap and
 * GetFieldTypeMap.
 */
using System.Collections.Generic;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonMetadataValue
    {
        /// <summary>
        /// Values are arrays per field name; copies made by the setter share these arrays with the
        /// source.
        /// </summary>
        private Dictionary<string, object[]> fieldValues = new Dictionary<string, object[]>();

        private Dictionary<string, int[]> rowNumbers = new Dictionary<string, int[]>();

        private Dictionary<string, CommonFieldType> fieldTypes = new Dictionary<string, CommonFieldType>();

        private Dictionary<string, bool> fieldCanBeAssigned = new Dictionary<string, bool>();

        private Dictionary<string, string> tagValues = new Dictionary<string, string>();

        public bool EmptyTemplate { get; set; } = true;

        public IDictionary<string, object[]> FieldValues
        {
            get
            {
                return fieldValues;
            }

            // A non-empty assignment replaces the dictionary, so a reference taken earlier from
            // the getter no longer reflects this object; an empty one clears that same instance.
            set
            {
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        // The copy uses default case-sensitive string keys, whatever comparer the
                        // source dictionary had.
                        fieldValues = new Dictionary<string, object[]>(value);
                    }
                    else
                    {
                        fieldValues.Clear();
                    }
                }
            }
        }

        public IDictionary<string, int[]> RowNumbers
        {
            get
            {
                return rowNumbers;
            }

            set
            {
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        rowNumbers = new Dictionary<string, int[]>(value);
                    }
                    else
                    {
                        rowNumbers.Clear();
                    }
                }
            }
        }

        public IDictionary<string, bool> FieldCanBeAssigned
        {
            get
            {
                return fieldCanBeAssigned;
            }

            set
            {
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        fieldCanBeAssigned = new Dictionary<string, bool>(value);
                    }
                    else
                    {
                        fieldCanBeAssigned.Clear();
                    }
                }
            }
        }

        public string TemplateName { get; set; } = string.Empty;

        public int TemplateId { get; set; } = -1;

        public IDictionary<string, string> TagValues
        {
            get
            {
                return tagValues;
            }

            set
            {
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        tagValues = new Dictionary<string, string>(value);
                    }
                    else
                    {
                        tagValues.Clear();
                    }
                }
            }
        }

        public CommonMetadataOptions Options { get; set; }

        public bool FromExistEntry { get; set; }

        public void SetFieldTypeMap(string fieldName, CommonFieldType fieldType)
        {
            // Overwrites an earlier type for the same name; a null name throws
            // ArgumentNullException.
            fieldTypes[fieldName] = fieldType;
        }

        public CommonFieldType GetFieldTypeMap(string fieldName)
        {
            CommonFieldType result;
            // Names never set come back as CommonFieldType.Unknown rather than throwing.
            if (fieldTypes.TryGetValue(fieldName, out result))
            {
                return result;
            }

            return CommonFieldType.Unknown;
        }
    }
}
