using Obnevio.Metadata.Properties;
using Obnevio.Metadata.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the field style.
    /// </summary>
    public enum ObnevioFieldFormat  //published enum
    {
        /// <summary>
        /// No format.
        /// </summary>
        None,
        /// <summary>
        /// the short date format that was defined inside the field studio. It is from 1 to 12 in database.
        /// </summary>
        Custom,
        /// <summary>
        /// Short date.
        /// </summary>
        ShortDate,
        /// <summary>
        /// Long date.
        /// </summary>
        LongDate,
        /// <summary>
        /// Short date time.
        /// </summary>
        ShortDateTime,
        /// <summary>
        /// Long date time.
        /// </summary>
        LongDateTime,
        /// <summary>
        /// Short time.
        /// </summary>
        ShortTime,
        /// <summary>
        /// Long time.
        /// </summary>
        LongTime,
        /// <summary>
        /// General numeric.
        /// </summary>
        GeneralNumeric,
        /// <summary>
        /// Currency.
        /// </summary>
        Currency,
        /// <summary>
        /// Percent.
        /// </summary>
        Percent,
        /// <summary>
        /// Scientific.
        /// </summary>
        Scientific,
        /// <summary>
        /// A number shown without the user's locale.
        /// </summary>
        NonLocalize,
        // Names the Office connector uses for the same formats.
        Date = ShortDate,
        DateLong = LongDate,
        DateTimeLong = LongDateTime,
        Time = ShortTime,
        TimeLong = LongTime,
        GeneralNumber = GeneralNumeric,
        Number = GeneralNumeric,
        DecimalCurrency = Currency,
        DecimalPercent = Percent,
        Percentage = Percent,
        DecimalScientific = Scientific,
        DateCustom = Custom,
        DecimalCustom = Custom,
        /// <summary>
        /// Medium date and time.
        /// </summary>
        DateTimeMedium = NonLocalize + 1,
        /// <summary>
        /// General date, medium.
        /// </summary>
        GeneralDateMedium,
        /// <summary>
        /// Number with thousands separators.
        /// </summary>
        DecimalThousands,
        /// <summary>
        /// Account number, e-mail address, phone number, social security number, URL, US zip code.
        /// </summary>
        AccountNumber,
        Email,
        Phone,
        SocialSecurity,
        URL,
        USZip
    }

    /// <summary>
    /// Represents the field security.
    /// </summary>
    [Flags]
    public enum ObnevioFieldSecurities //published enum
    {
        /// <summary>
        /// No security.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Have read right.
        /// </summary>
        Read = 0x1,
        /// <summary>
        /// Have create right.
        /// </summary>
        Create = 0x2,
        /// <summary>
        /// Have edit right.
        /// </summary>
        Edit = 0x4,
        // Names the Office connector uses.
        Write = Edit,
        Modify = Edit,
        Editable = Edit,
        AddOnly = Create,
        /// <summary>
        /// The value cannot be changed.
        /// </summary>
        ReadOnly = 0x8,
        /// <summary>
        /// A value is required.
        /// </summary>
        Required = 0x10,
        /// <summary>
        /// Only values of the field's list are allowed.
        /// </summary>
        Restricted = 0x20,
        /// <summary>
        /// Have delete right.
        /// </summary>
        Delete = 0x40,
        AssignmentRight = Create,
        ModificationRight = Edit
    }

    /// <summary>
    /// Represents the field type.
    /// </summary>
    public enum ObnevioFieldType //published enum
    {
        /// <summary>
        /// String field.
        /// </summary>
        String,
        /// <summary>
        /// Date field.
        /// </summary>
        Date,
        /// <summary>
        /// Time field.
        /// </summary>
        Time,
        /// <summary>
        /// Date time filed.
        /// </summary>
        DateTime,
        /// <summary>
        /// List field.
        /// </summary>
        List,
        /// <summary>
        /// Numeric field.
        /// </summary>
        Numeric,
        /// <summary>
        /// Binary field.
        /// </summary>
        Binary,
        /// <summary>
        /// Short field.
        /// </summary>
        Short,
        /// <summary>
        /// Long field.
        /// </summary>
        Long,
        // Names the metadata UI uses for the same types.
        ShortInteger = Short,
        LongInteger = Long,
        Number = Numeric,
        StringFieldType = String,
        DateFieldType = Date,
        TimeFieldType = Time,
        DateTimeFieldType = DateTime,
        ListFieldType = List,
        NumericFieldType = Numeric,
        ShortIntegerFieldType = Short,
        LongIntegerFieldType = Long,
        /// <summary>
        /// A web link field.
        /// </summary>
        WeblinkFieldType,
        /// <summary>
        /// Long text field.
        /// </summary>
        WholeText,
        /// <summary>
        /// Binary field.
        /// </summary>
        Blob = Binary
    }

    /// <summary>
    /// Represents Obnevio field in metadata component.
    /// </summary>
    public sealed class ObnevioField : ObnevioItem, IEquatable<ObnevioField>, IComparable<ObnevioField>
    {
        /// <summary>
        /// Gets or sets ObnevioFieldSecurities.
        /// </summary>
        ObnevioFieldSecurities Securities { get; set; }

        /// <summary>
        /// Gets or sets localized name of field.
        /// </summary>
        public string LocalizedName { get; set; }

        /// <summary>
        /// Gets the display name of the field.
        /// If LocalizedName is not null, return LocalizedName.
        /// Else return Name.
        /// </summary>
        public string DisplayName
        {
            // LocalizedName wins only when it is non-empty; an empty string falls through to
            // ToString, the same test ObnevioTag and ObnevioTemplate use.
            get
            {
                if (!string.IsNullOrEmpty(this.LocalizedName))
                {
                    return this.LocalizedName; // return localized name if it exists
                }
                return ToString(); // return non-localized name
            }
        }

        /// <summary>
        /// Gets or sets ObnevioFieldFormat.
        /// </summary>
        public ObnevioFieldFormat Format { get; private set; }

        /// <summary>
        /// Gets or sets ObnevioFieldType.
        /// </summary>
        public ObnevioFieldType Type { get; private set; }

        /// <summary>
        /// Gets or sets ObnevioFieldType.
        /// ObnevioFieldType is described as long type in db, but it should be different in user interface.
        /// e.g. for 10byte field, its length is still 10 in boolean view. We need cache the original type.
        /// </summary>
        public ObnevioFieldType OriginalType { get; private set; }

        /// <summary>
        /// Gets or sets format pattern.
        /// </summary>
        public string FormatPattern { get; private set; }

        /// <summary>
        /// Gets or sets default value.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets a list of field values. Get or set value by field name.
        /// </summary>
        public object[] FieldValue
        {
            // The getter can write: when the store holds null or an empty array, it stores a
            // one-element array and returns that stored array, so later reads see it without
            // recomputing.
            get
            {
                object[] result = this.valueStore[this.Name];
                if (result != null && result.Length != 0)
                {
                    return result;
                }
                // DefaultValue is used only when the field has Read right; otherwise the stored
                // seed is a single empty string, so callers always get at least one element.
                if (DefaultValue != null && HasRight(ObnevioFieldSecurities.Read))
                {
                    this.valueStore[this.Name] = new object[] { DefaultValue };
                }
                else
                {
                    this.valueStore[this.Name] = new object[] { string.Empty };
                }
                return this.valueStore[this.Name];
            }
            set
            {
                // Stored as given, including null or an empty array; the next get replaces either
                // with the one-element default.
                this.valueStore[this.Name] = value;
            }
        }

        /// <summary>
        /// Gets or sets default list values.
        /// </summary>
        List<string> listValues;

		/// <summary>
		/// Gets or sets default list values.
		/// </summary>
		public IEnumerable<string> ListValues
        {
			// Created on first read so callers can enumerate without a null check.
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
				// A null or empty value is ignored and leaves the current list unchanged, so this
				// setter can never clear the list. Count() enumerates value once and AddRange or
				// the constructor enumerates it again.
				if ((value != null) && (value.Count() > 0))
                {
					if (listValues == null)
                    {
						// Copies value into a new list, so later changes to the caller's
						// collection are not seen here.
						listValues = new List<string>(value);
					}
					else
                    {
						var newValues = value.ToList();
						listValues.Clear();
						listValues.AddRange(newValues);
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets is is multi-valued or not.
        /// </summary>
        public bool IsMultiValued { get; set; }

        /// <summary>
        /// Gets or sets is form field or not.
        /// </summary>
        public bool IsFormField { get; set; }

        /// <summary>
        /// Gets or sets is a parent form field or not.
        /// </summary>
        ///
        public bool IsParentFormField { get; set; }

        /// <summary>
        /// Gets or sets is this field restricted to user, if it is the case, this field is disabled for edit.
        /// </summary>
        public bool IsRestricted { get; set; }


        /// <summary>
        /// Gets or sets regular expression error message.
        /// </summary>
        public string RegexError { get; set; }

        /// <summary>
        /// Gets or sets regular Expression.
        /// </summary>
        public string Regex { get; set; }

        /// <summary>
        /// Gets or sets is required field.
        /// </summary>
        public bool IsRequired { get; set; }


        /// <summary>
        /// Gets or sets size of the field.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets max list count.
        /// </summary>
        public int MaxListCount { get; set; }

        private IFieldValueStore valueStore;

        /// <summary>
        /// Initializes a new instance of the ObnevioField class.
        /// </summary>
        /// <param name="id">The field Id.</param>
        /// <param name="name">The field name.</param>
        /// <param name="type">The field type.</param>
        /// <param name="originalType">The original field type. Originally, it is used for some fields in user interface, for example, boolean.</param>
        /// <param name="format">The field format.</param>
        /// <param name="formatPattern">The format pattern.</param>
        /// <param name="securities">The field security.</param>
        /// <param name="valueStore">Field value store.</param>
        public ObnevioField(int id, string name, ObnevioFieldType type, ObnevioFieldType originalType
            , ObnevioFieldFormat format, string formatPattern, ObnevioFieldSecurities securities
            ,IFieldValueStore valueStore)
        {
            // The value store is required because FieldValue and FieldValueChanged index it by
            // Name on every call.
            if (valueStore == null)
            {
                throw Error.ER.NewArgumentNullException("valueStore");
            }
            this.Id = id;
            this.Name = name;
            this.Format = format;
            this.FormatPattern = formatPattern;
            this.Type = type;
            this.OriginalType = originalType;
            this.Securities = securities;
            this.valueStore = valueStore;
        }

        /// <summary>
        /// Initializes a new instance of the ObnevioField class only for creating a new field.
        /// </summary>
        /// <param name="id">The field Id.</param>
        /// <param name="name">The field name.</param>
        /// <param name="type">The field type.</param>
        /// <param name="valueStore">Field value store.</param>
        public ObnevioField(int id, string name, ObnevioFieldType type, IFieldValueStore valueStore)
            : this(id, name, type, type, ObnevioFieldFormat.None, null, ObnevioFieldSecurities.None, valueStore)
        {
        }

        /// <summary>
        /// Judges if this field has some security.
        /// </summary>
        /// <param name="security">The Obnevio field security to judge.</param>
        /// <returns>Whether this field has the specified field security.</returns>
        public bool HasRight(ObnevioFieldSecurities security)
        {
            // True only if every bit asked for is set. With Read|Edit granted,
            // HasRight(Read|Create) is false. HasRight(None) is always true.
            return (this.Securities & security) == security;
        }

        /// <summary>
        /// Judges if the field value has changes.
        /// </summary>
        /// <param name="newValue">The new field value.</param>
        /// <returns>If the field value has changes, return true. Otherwise, return false.</returns>
        public bool FieldValueChanged(object[] newValue)
        {
            // Compares the raw stored value, not FieldValue, so no default is seeded here and a
            // null or empty stored value takes part as is.
            return MetadataHelper.FieldValueAreDiff(this.valueStore[Name], newValue, false);
        }

        /// <summary>
        /// Gets the field type string. E.g. List, Numeric, Data, Short, Long, Boolean.
        /// For metadata, we should display the field type in user interface. So other type string is not enough.
        /// Note: Because originally, DateTime is String field in windows, but it should be displayed as DateTime in user interface.
        /// For OriginalType, it is Date, not DateTime.
        /// </summary>
        /// <returns>The field type string.</returns>
        public string GetFieldTypeString()
        {
            // Switches on Type, not OriginalType. Binary maps to the Data string, Short to Integer
            // and Long to LongInteger. Any value outside the enum falls back to String.
            switch (this.Type)
            {
                case ObnevioFieldType.String:
                    return Resources.FieldType_String;
                case ObnevioFieldType.Date:
                    return Resources.FieldType_Date;
                case ObnevioFieldType.Time:
                    return Resources.FieldType_Time;
                case ObnevioFieldType.DateTime:
                    return Resources.FieldType_DateTime;
                case ObnevioFieldType.List:
                    return Resources.FieldType_List;
                case ObnevioFieldType.Numeric:
                    return Resources.FieldType_Numeric;
                case ObnevioFieldType.Binary:
                    return Resources.FieldType_Data;
                case ObnevioFieldType.Short:
                    return Resources.FieldType_Integer;
                case ObnevioFieldType.Long:
                    return Resources.FieldType_LongInteger;
                default:
                    return Resources.FieldType_String;
            }
        }

        /// <summary>
        /// Judges if the list values contains some value.
        /// </summary>
        /// <param name="stringValue">The specified value.</param>
        /// <returns>Return true if the field value contains the specified value. Otherwise return false.</returns>
        public bool ListValuesContainsValue(string stringValue)
        {
            // Matching is ordinal and ignores case, so "abc" matches "ABC". Reading ListValues
            // creates the list if it is null.
            foreach (string existed in this.ListValues)
            {
                // Ignore case.
                if (string.Equals(existed, stringValue, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Implements IEquatable for ObnevioField.
        /// </summary>
        /// <param name="other">The field to compare.</param>
        /// <returns>Return true if this and field are equal. Otherwise return false.</returns>
        public bool Equals(ObnevioField other)
        {
            // Equality is by DisplayName only, so two fields with different Ids but the same
            // display name are equal.
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Implements the IComparable method for ObnevioField.
        /// </summary>
        /// <param name="other">The field to compare.</param>
        /// <returns>Return 0 if two field are equal, 1 if this is bigger than the specified field, otherwise return -1.</returns>
        public int CompareTo(ObnevioField other)
        {
            // Any instance sorts after null. If either DisplayName is null, the CompareTo call
            // throws.
            if (other == null) // if other is null => this is greater than other.
            {
                return 1; // this is greater than other.
            }
            // String.CompareTo is culture-sensitive, so the order and equality here follow the
            // current culture.
            return this.DisplayName.CompareTo(other.DisplayName); // defer to string comparison
        }
    } //ObnevioField
} //Obnevio.Metadata.ComponentModel
