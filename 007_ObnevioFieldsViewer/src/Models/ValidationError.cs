namespace Obnevio.FieldsViewer.Models
{
    /// <summary>
    /// A validation error.
    /// </summary>
    public class ValidationError
    {
        /// <summary>
        /// Create a validation error.
        /// </summary>
        public ValidationError(string fieldName, int fieldIndex, string error)
        {
            // All three values are stored as given and cannot change afterwards. The error
            // argument becomes Message.
            FieldName = fieldName;
            FieldIndex = fieldIndex;
            Message = error;
        }

        /// <summary>
        /// Fieldname of the error.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Field index for Table field type.
        /// </summary>
        public int FieldIndex { get; private set; }

        /// <summary>
        /// Error Message.
        /// </summary>
        public string Message { get; private set; }
    }
}
