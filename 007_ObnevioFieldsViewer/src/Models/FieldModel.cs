using System;

namespace Obnevio.FieldsViewer.Models
{
    /// <summary>
    /// Field definition together with its values. Assignments to FieldValues go through
    /// Helper.CloneArray.
    /// </summary>
    public class FieldModel : IFieldModel, ICloneable
    {
        private object[] fieldValues;

        /// <summary>
        /// Type of the field.
        /// </summary>
        public FieldType FieldType { get; set; }

        /// <summary>
        /// Description of the field.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// This field is set to true if its a drop-down field.  Default value set to false.
        /// </summary>
        public bool IsList { get; set; }

        /// <summary>
        /// This field is set to true if its a multi-value field.  Default value set to false.
        /// </summary>
        public bool IsMultiValued { get; set; }

        /// <summary>
        /// FieldName of the field.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Allow the user to enter in non list items, will override ReadOnly
        /// </summary>
        public bool AllowNonListItems { get; set; }

        ///<summary>
        /// fieldValues is an array of anonymous objects for each value in a field.
        ///</summary>
        ///<value>Array of anonymous objects for values in a field.</value>
        public object[] FieldValues
        {
            get
            {
                // A grouped field (GroupId not zero) with no values reads as a single null value,
                // and each such read returns a new array. An ungrouped field with no values reads
                // as null.
                if (fieldValues == null && GroupId != 0)
                {
                    return new object[] { null };
                }
                else
                {
                    return fieldValues;
                }
            }
            set
            {
                fieldValues = Helper.CloneArray(value);
            }
        }

        /// <summary>
        /// Drop-down labels.
        /// </summary>
        public string[] Labels { get; set; }

        /// <summary>
        /// The size of fieldValue for fields of BLOB and WideString type.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// The pattern that fieldvalue should match.
        /// </summary>
        public string RegEx { get; set; }


        /// <summary>
        /// The group the field is in.  If the field is not part of a group then this field is set to zero.
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// The name of the group the field is in.  If the field is not part of a group then this field is string.Empty.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// This field is set to true if its a required field.  Default value set to false.
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// This field is set to true if its a hidden field.  Default value set to false.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// This field is set to true if its a read-only field.  Default value set to false.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// MaxListItems per field. Assumes if value is 0, that there are no limits
        /// </summary>
        public int MaxListItems { get; set; }

        #region ICloneable Members

        /// <summary>
        /// FieldValues passes through the getter, so a grouped field with no values clones to one
        /// holding a single null. AllowNonListItems and MaxListItems are copied.
        /// Labels is the same array instance in both.
        /// </summary>
        public object Clone()
        {
            return new FieldModel
            {
                FieldType = this.FieldType,
                Description = this.Description,
                IsList = this.IsList,
                IsMultiValued = this.IsMultiValued,
                FieldName = this.FieldName,
                FieldValues = this.FieldValues,
                Size = this.Size,
                RegEx = this.RegEx,
                GroupId = this.GroupId,
                GroupName = this.GroupName,
                IsRequired = this.IsRequired,
                Labels = Labels,
                IsHidden = this.IsHidden,
                IsReadOnly = this.IsReadOnly,
                AllowNonListItems = this.AllowNonListItems,
                MaxListItems = this.MaxListItems,
            };
        }

        #endregion

        /// <summary>
        /// Shows the field name wherever the model is displayed as text. Returns null if FieldName
        /// is unset.
        /// </summary>
        public override string ToString()
        {
            return FieldName;
        }
    }
}
