namespace Obnevio.ComponentModel
{
    using Obnevio.Project;

    /// <summary>
    /// Interface to define a class that provides a menu.
    /// </summary>
    public interface IMenuProvider
    {
        /// <summary>
        /// Gets the definition of the menu.
        /// </summary>
        /// <value>
        /// The menu.
        /// </value>
        LfMenu Menu
        {
            // The menu definition provided by this class.
            get;
        }
    }
}
