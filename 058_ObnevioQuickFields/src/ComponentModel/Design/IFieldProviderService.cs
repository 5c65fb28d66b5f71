/*
 * Exposes a provider's fields as an enumerable sequence of FieldProperties.
 */
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public interface IFieldProviderService
    {
        IEnumerable<FieldProperties> Fields { get; }
    }
}
