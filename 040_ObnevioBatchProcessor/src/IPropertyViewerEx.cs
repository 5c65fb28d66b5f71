using System.Collections.Generic;
using Obnevio.UI;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides extended features for the property viewer.
    /// </summary>
    public interface IPropertyViewerEx : IPropertyViewer, IBackendItem
    {
        /// <summary>
        /// Gets the visibility overrides of properties, keyed by property name.
        /// </summary>
        Dictionary<string, bool> PropertyVisibleOverrides { get; }

        /// <summary>
        /// Updates the visibility of the specified property.
        /// </summary>
        void UpdatePropertyVisibility(string propertyName);

        /// <summary>
        /// Resets the wizard.
        /// </summary>
        void ResetWizard();
    }
}
