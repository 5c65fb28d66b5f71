using System.Collections.Generic;
using System.Linq;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits data model for metadata value
    /// </summary>
    public sealed class CommonMetadataValue
    {
        #region Field
        /// <summary>
        /// Lookups for these maps use the default ordinal, case-sensitive string comparer.
        /// </summary>
        private Dictionary<string, object[]> fieldValues = new Dictionary<string, object[]>();
        private Dictionary<string, int[]> rowNumbers = new Dictionary<string, int[]>();
        private Dictionary<string, CommonFieldType> fieldTypes = new Dictionary<string, CommonFieldType>();
        private Dictionary<string, bool> fieldCanBeAssigned = new Dictionary<string, bool>();
        private Dictionary<string, string> tagValues = new Dictionary<string, string>();
        /// <summary>
        /// Starts as an empty template with id -1 until a template is assigned.
        /// </summary>
        private bool emptyTemplate = true;
        private string templateName = string.Empty;
        private int templateId = -1;
        private bool fromExistEntry = false;
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the metadata options.
        /// </summary>
        /// <value>
        /// The metadata options.
        /// </value>
        public CommonMetadataOptions Options
        {
            // Null until assigned.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets a value indicating whether [empty template].
        /// </summary>
        /// <value>
        /// <c>true</c> if [empty template]; otherwise, <c>false</c>.
        /// </value>
        public bool EmptyTemplate
        {
            get { return this.emptyTemplate; }
            set { this.emptyTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the name of the tempalte.
        /// </summary>
        /// <value>
        /// The name of the tempalte.
        /// </value>
        public string TemplateName
        {
            get { return this.templateName; }
            set { this.templateName = value; }
        }

        /// <summary>
        /// Gets or sets the id of the template.
        /// </summary>
        /// <value>
        /// The id of the template.
        /// </value>
        public int TemplateId
        {
            get { return this.templateId; }
            set { this.templateId = value; }
        }

        /// <summary>
        /// Gets or sets the field values.
        /// </summary>
        /// <value>
        /// The metadata field values.
        /// </value>
        public IDictionary<string, object[]> FieldValues
        {

            get
            {
                return this.fieldValues;
            }
            set
            {
                // A null value is ignored and the current map is kept.
                if (value != null)
                {
                    // A non-empty map is copied, so later changes to the caller's dictionary don't
                    // reach this one; the copy uses the default comparer.
                    if (value.Count > 0)
                    {
                        this.fieldValues = new Dictionary<string, object[]>(value);

                    }
                    else
                    {
                        // An empty map clears the existing one in place instead of replacing it.
                        fieldValues.Clear();
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the row count number of the field
        /// </summary>
        public IDictionary<string, int[]> RowNumbers
        {

            get
            {
                return this.rowNumbers;
            }
            set
            {
                // Same rules as FieldValues: null is ignored, a non-empty map is copied, an empty
                // one clears.
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        this.rowNumbers = new Dictionary<string, int[]>(value);

                    }
                    else
                    {
                        this.rowNumbers.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the field can be assigned.
        /// </summary>
        /// <value>
        /// The metadata field can be assigned.
        /// </value>
        public IDictionary<string, bool> FieldCanBeAssigned
        {

            get
            {
                return this.fieldCanBeAssigned;
            }
            set
            {
                // Same null, copy and clear rules as FieldValues.
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        this.fieldCanBeAssigned = new Dictionary<string, bool>(value);

                    }
                    else
                    {
                        this.fieldCanBeAssigned.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the tag values.
        /// </summary>
        /// <value>
        /// The metadata tag values.
        /// </value>
        public IDictionary<string, string> TagValues
        {
            get
            {
                return this.tagValues;
            }
            set
            {
                // Same null, copy and clear rules as FieldValues.
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        this.tagValues = new Dictionary<string, string>(value);
                    }
                    else
                    {
                        this.tagValues.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the entry is newly created.
        /// </summary>
        /// <value>
        /// if fields exist in a document.
        /// </value>
        public bool FromExistEntry
        {
            get { return this.fromExistEntry; }
            set { this.fromExistEntry = value; }
        }
        #endregion

        /// <summary>
        /// set the type of a field with its name
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        public void SetFieldTypeMap(string fieldName, CommonFieldType fieldType)
        {
            // Overwrites any earlier type for the same name. A null name throws.
            fieldTypes[fieldName] = fieldType;
        }

        /// <summary>
        /// Get the field type from field name
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public CommonFieldType GetFieldTypeMap(string fieldName)
        {
            CommonFieldType fieldType;
            if (fieldTypes.TryGetValue(fieldName, out fieldType))
            {
                return fieldType;
            }

            // Unknown is returned when the name was never mapped; a null name throws from
            // TryGetValue.
            return CommonFieldType.Unknown;
        }
    }
}
