using Obnevio.Collections;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by objects that expose interfaces with metadata, DocButtons, for example.
    /// </summary>
    public interface IPropertyProvider
    {
        /// <summary>Gets a <see cref="Obnevio.Collections.PropertyBag"/> from an implementing object. The interface should point to the same target as updates occur.</summary>
        PropertyBag Properties { get; }
    }
}
