using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Indicates if this item has been validated.
/// </summary>
public interface IValidatedItem
{
    /// <summary>
    /// Reports if the item is valid.
    /// </summary>
    bool IsValid { get; set; }

    /// <summary>
    /// Validates the item
    /// </summary>
    void Validate();

    /// <summary>
    /// Validates the item with error message support and reports
    /// errors out via the list.
    /// </summary>
    /// <param name="errors">List of errors.</param>
    void Validate( List<string> errors );
}
