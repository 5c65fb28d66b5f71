using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a field value.
    /// </summary>
    [Serializable]
    public class FieldValue 
    {
        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        public object Data { get; set; }


        /// <summary>
        /// Gets or sets the data type of the field. 
        /// </summary>
        public FieldType DataType { get; set; }

        /// <summary>
        /// Gets or sets the format of the field.
        /// </summary>
        public FieldFormat Format { get; set; }

        /// <summary>
        /// Gets or sets the format pattern of the field.
        /// </summary>
        public string FormatPattern { get; set; }

        /// <summary>
        /// Gets or sets the currency of the field. 
        /// </summary>
        public string Currency { get; set; }


        // Converts the field value to a string representation and formats it using
        // the specified locale.
        internal string ToString(ILfLocale locale)
        {
            // Formatting is handed to FieldInfo, so the output follows its rules for the type,
            // format, pattern and currency.
            FieldInfo LegacyFieldValue = new FieldInfo();
            // The type is set before the format fields, since ChangeType may reset them.
            LegacyFieldValue.ChangeType(DataType);
            LegacyFieldValue.format = Format;
            LegacyFieldValue.formatPattern = FormatPattern;
            LegacyFieldValue.currency = Currency;
            return LegacyFieldValue.ValueToString(this.Data, locale);
        }
    }
}
