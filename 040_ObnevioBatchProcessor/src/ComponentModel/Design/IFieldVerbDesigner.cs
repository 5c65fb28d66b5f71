using System.Collections.Generic;
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Verbs for a field, plus the icons available to them, keyed by name.
/// </summary>
public interface IFieldVerbDesigner
{
    /// <summary>
    /// Collection of verbs
    /// </summary>
    FieldVerbCollection Verbs { get; }

    /// <summary>
    /// Collection of available verb icons
    /// </summary>
    IDictionary<string, Image> VerbImages { get; }
}
