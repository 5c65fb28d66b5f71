using System.Collections.ObjectModel;
using System.Drawing;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// The IThemeService interface.
    /// </summary>
    public interface IThemeService
    {
        /// <summary>
        /// Gets all theme element names.
        /// </summary>
        /// <returns>All element names.</returns>
        ReadOnlyCollection<string> GetElementNames();

        /// <summary>
        /// Returns the Font for the given element.
        /// </summary>
        /// <param name="element">The element name.</param>
        /// <returns>The Font for the given element.</returns>
        Font GetFont(string element);

        /// <summary>
        /// Returns the Color for the given element.
        /// </summary>
        /// <param name="element">The element name.</param>
        /// <returns>The Color for the given element.</returns>
        Color GetColor(string element);

        /// <summary>
        /// Returns the theme object for the given element.
        /// </summary>
        /// <param name="element">The element name.</param>
        /// <returns>The theme object for the given element.</returns>
        object GetObject(string element);
    }
}
