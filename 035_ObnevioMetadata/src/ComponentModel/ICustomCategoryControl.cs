using System.ComponentModel;
using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Defines an interface for controls that have custom minor categories.
    /// </summary>
    public interface ICustomCategoryControl
    {
        /// <summary>
        /// Occurs when the control's CategoryChanged changed.
        /// </summary>
        event EventHandler CategoryChanged;

        /// <summary>
        /// Gets a custom minor category.
        /// </summary>
        string Category
        {
            // Read again when CategoryChanged fires, so the value may change while the control is
            // alive.
            get;
        }
    }
}
