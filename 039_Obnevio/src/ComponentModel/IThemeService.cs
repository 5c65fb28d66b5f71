using System.ComponentModel.Design.Serialization;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Declares service that returns properties that dictate the appearance of an object dynamically.
    /// This service should be provided to controls so the appearance can be readily adjusted.
    /// </summary>
    public interface IThemeService
    {
        /// <summary>
        /// Returns an array of the keys supported by this object, allowing for enumeration of supported properties.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<string> GetElementNames();
        /// <summary>
        /// Gets a font object associated with an appearance element.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        Font GetFont(string element);
        /// <summary>
        /// Gets a color object associated with an appearance element.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        Color GetColor(string element);
        /// <summary>
        /// Gets an arbitrary object associated with an appearance element. This could be an <see cref="System.Drawing.Image"/> object, for example.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        object GetObject(string element);
    }
}
