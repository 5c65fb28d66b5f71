/*
 * Describes a template's metadata field: type and format, security bits, validation rules, size
 * limits, allowed list values and a current value. Id and name are fixed at construction through
 * CommonObnevioItem with no repository or user. DisplayName and HasRight derive their answers from
 * the stored properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Stores a metadata field name and id and index info.
    /// </summary>
    public sealed class CommonField : CommonObnevioItem
    {
        #region Properties

        public string LocalizedName { get; set; }

        /// <summary>
        /// Prefers LocalizedName unless it is null or empty, otherwise the base Name.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(LocalizedName))
                {
                    return LocalizedName;
                }

                return Name;
            }
        }

        /// <summary>
        /// The type of the field.
        /// </summary>
        public CommonFieldType Type { get; set; }

        public Metadata.ComponentModel.ObnevioFieldFormat Format { get; set; }

        public CommonFieldType OriginalType { get; set; }

        public Metadata.ComponentModel.ObnevioFieldSecurities Securities { get; set; }

        public String FormatPattern { get; set; }

        public String DefaultValue { get; set; }

        /// <summary>
        /// Determines if the field allows multiple values.
        /// </summary>
        public bool IsMultiValued { get; set; }

        public bool IsFormField { get; set; }

        public bool IsParentFormField { get; set; }

        public bool IsRestricted { get; set; }

        public String RegexError { get; set; }

        public String Regex { get; set; }

        public bool IsRequired { get; set; }

        /// <summary>
        /// The maximum character size for text field.
        /// </summary>
        public int Size { get; set; }

        public int MaxListCount { get; set; }

        private List<string> listValues;

        /// <summary>
        /// The valid values for the field.
        /// </summary>
        public IEnumerable<string> ListValues
        {
            // Created on first read, so callers always get a list, even before any values are set.
            get
            {
                if (listValues == null)
                {
                    listValues = new List<string>();
                }

                return listValues;
            }

            set
            {
                // Null or empty input is ignored, so this setter can't clear existing values.
                if (value != null && value.Count() > 0)
                {
                    if (listValues == null)
                    {
                        listValues = new List<string>(value);
                    }
                    else
                    {
                        // Copies first because the argument may be this same list from the getter;
                        // clearing before copying would empty it.
                        var newValues = value.ToList();
                        listValues.Clear();
                        listValues.AddRange(newValues);
                    }
                }
            }
        }

        public object Value { get; set; }

        /// <summary>
        /// Every requested security bit must be present; a zero argument returns true.
        /// </summary>
        public bool HasRight(Metadata.ComponentModel.ObnevioFieldSecurities security)
        {
            return (this.Securities & security) == security;
        }

        #endregion Properties

        /// <summary>
        /// Passes null repository and user to the base, which also stamps the creation time.
        /// </summary>
        public CommonField(int id, string name)
            : base(name, id, null, null)
        {
        }
    }
}
