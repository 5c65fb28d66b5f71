using System;
using System.Drawing;
using Obnevio.QuickFields.ComponentModel;
using System.Linq;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// Provides UIs for configuring <see cref="QF8DocumentClass"/>'s run-time and design-time properties.
    /// </summary>
    /// <remarks>Classes that effect Design-Time <see cref="QF8DocumentClass"/> should also inherit from <see cref="IDesignTimeDocumentClassOption"/>,
    /// and those that effect Runtime <see cref="QF8DocumentClass"/> should also inherit from <see cref="IRuntimeDocumentClassOption"/>.</remarks>
    public interface IDocumentClassOption : IDisposable
    {
        /// <summary>
        /// Gets the user-friendly display name for this option.
        /// </summary>
        /// <value>The display name.</value>
        /// <remarks><para>The value of this property will be displayed to end users, so make sure it is localized.</para>
        /// <para>This <see cref="IDocumentClassOption"/>, as well as the display name, will be listed on the Document Class Options UI.</para>
        /// </remarks>
        /// <seealso cref="ToString"/>
        string DisplayName { get; }

        /// <summary>
        /// Gets the instructions (independent of a <see cref="QF8DocumentClass"/>) to help users understand this option.
        /// </summary>
        /// <returns>The instructions.</returns>
        string Instructions { get; }

        /// <summary>
        /// Gets the image that is displayed when the option is listed on Document Class Options UI.
        /// </summary>
        /// <value>The image.</value>
        /// <remarks>The image is displayed when the option is listed on the Document Class Options UI. Choose an image that is 16x16 pixels,
        /// requires only 256 colors, and conveys the function of the option.</remarks>
        Image Image { get; }

        /// <summary>
        /// Returns a summary for a <see cref="QF8DocumentClass"/>.
        /// </summary>
        /// <param name="docClass">The QF 8 document class.</param>
        /// <param name="wrapText">On exit, the text should wrap (or not)</param>
        /// <returns>The summary</returns>
        /// <remarks>The array contains each line the summary that will be displayed.</remarks>
        string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText);
        
        /// <summary>
        /// Creates the user-interface that allows users to configure this option.
        /// </summary>
        /// <returns>The new control.</returns>
        IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass);
    }
}
