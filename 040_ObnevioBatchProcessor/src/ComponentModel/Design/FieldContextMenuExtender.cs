using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Allows a default menu to be extended when the user right-clicks on a field.
    /// </summary>
    public abstract class FieldContextMenuExtender : FieldExtenderBase
    {
        /// <summary>
        /// Indicates that this extender has a menu for the current FieldProperties instance.
        /// If this method returns true, the client will invoke GetFieldMenu to retrieve the menu.
        /// </summary>
        /// <param name="field">The FieldProperties the user is right-clicking on.</param>
        /// <returns>True if this extender contains a field for the given FieldProperties.</returns>
        public abstract bool HasFieldMenu(FieldProperties field);

        /// <summary>
        /// Returns the menu for the current FieldProperties.
        /// </summary>
        /// <param name="field">The FieldProperties the user is right-clicking on.</param>
        /// <returns>The menu that's associated with the given FieldProperties.</returns>
        public abstract LfMenu GetFieldMenu(FieldProperties field);
    }
}
