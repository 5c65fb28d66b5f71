using System.Windows.Forms;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Interface to describe how a class resizes objects.
    /// </summary>
    public interface IResizableObject
    {
        /// <summary>
        /// Applies changes in a <see cref="Padding" /> object to keep
        /// the item bounded inside a parent container.
        /// </summary>
        /// <param name="changes">The amount of change to be applied.</param>
        void ApplyResizeChanges(Padding changes);
    }
}
