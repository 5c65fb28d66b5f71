using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents a validation error
    /// </summary>
    public class FieldValidationError
    {
        /// <summary>
        /// Initializes an instance of the FieldValidationError class.
        /// </summary>
        public FieldValidationError()
        { }

        /// <summary>
        /// Gets or sets the field associated with this validation error.
        /// Field may be the name of a property or field.
        /// Field may contain array indexing notation, eg. Name[1].TypeName
        /// </summary>
        public string Field
        {
            // Property or field name, possibly with index notation such as Name[1].TypeName.
            get; set;
        }

        /// <summary>
        /// Gets or sets index if this field is in a field array.
        /// </summary>
        public int Index
        {
            // Defaults to 0, which cannot be told apart from a real first index.
            get; set;
        }
         
        /// <summary>
        /// Gets or sets the description of the validation error.
        /// </summary>
        public string Message
        {
            get; set;
        }
    }
}
