using System;

namespace Obnevio.Project
{
    /// <summary>
    /// An extension to a <see cref="LfMenuItem"/>
    /// </summary>
    public abstract class MenuItemExtension
    {
        /// <summary>
        /// Creates a new <see cref="LfMenuItem"/> based on the class attribues and the shared <see cref="LfMenu"/>
        /// </summary>
        /// <param name="menu">The menu that the extension is attached to.  Before this method is called, the menu
        /// has created the menu item using the CreateMenuItem() method.</param>
        /// <param name="provider">A service provider that provides services specific to the context</param>
        /// <returns>A new instance of the <see cref="LfMenuItem"/></returns>
        public abstract LfMenuItem CreateMenuItem(LfMenu menu, IServiceProvider provider);

    }
}
