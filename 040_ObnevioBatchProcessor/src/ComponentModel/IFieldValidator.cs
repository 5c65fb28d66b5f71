using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>Checks the values of a template field (see <see cref="Design.FieldValidation"/>).</summary>
    public interface IFieldValidator
    {
        bool ValidateField(FieldProperties field, object[] value, List<FieldValidationError> errors, Dictionary<int, IReadOnlyList<string>> listValues = null);
    }

    /// <summary>Checks a value against the input mask of a field; handed in by the program that knows the repository's masks.</summary>
    public interface IFieldFactory
    {
        bool ValidateMaskedField(FieldProperties field, string value);
    }
}
