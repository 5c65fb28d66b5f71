using System.ComponentModel;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IPropertySelector interface.
    /// </summary>
    public interface IPropertySelector : IContainer
    {
        /// <summary>
        /// Select next property.
        /// </summary>
        void SelectNextProperty();
    }
}
