using System;
using System.Collections.Generic;

namespace Obnevio.Project
{
    /// <summary>
    /// An extension that extends the <see cref="LfToolbar"/> class by creating one or more <see cref="LfToolbarItem"/>
    /// automatically when the LfToolbar is created
    /// </summary>
    public abstract class ToolbarExtension
    {
        /// <summary>
        /// Creates toolbar items based on the <see cref="LfToolbar"/> and context
        /// </summary>
        /// <param name="toolbar">The toolbar to extend</param>
        /// <param name="provider">A service provider</param>
        /// <returns>A collection of toolbar items to add to the toolbar</returns>
        public abstract IEnumerable<LfToolbarItem> CreateToolbarItems(LfToolbar toolbar, IServiceProvider provider);
    }
}
