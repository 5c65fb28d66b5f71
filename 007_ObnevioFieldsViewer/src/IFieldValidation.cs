namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface for field validation
    /// </summary>
    interface IFieldValidation
    {
        /// <summary>
        /// Perform field validation against rules and raise the necessary
        /// changed events.
        /// </summary>
        void Validate();

        /// <summary>
        /// Update any visual indications that a field is invalid.
        /// </summary>
        void UpdateValidationMessage();
    }
}
