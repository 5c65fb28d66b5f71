using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata
{
    /// <summary>
    /// This interface is used to validate masked string or number.
    /// </summary>
    public interface IFieldValidator //published interface
    {
        /// <summary>
        /// This is used to validate masked string.
        /// </summary>
        /// <param name="field">The field which is validated.</param>
        /// <param name="value">The string value.</param>
        /// <returns>Return true if the string is valid. Otherwise return false.</returns>
        bool ValidateMaskedString(ObnevioField field, string value);

        /// <summary>
        /// Validate the masked number.
        /// </summary>
        /// <param name="regex">Regular expression.</param>
        /// <param name="value">The number string.</param>
        /// <returns>Returns true if the string is valid. Otherwise return false.</returns>
        bool ValidateMaskedNumber(string regex, string value);
    } //IFieldValidator
} //namespace Obnevio.Metadata
