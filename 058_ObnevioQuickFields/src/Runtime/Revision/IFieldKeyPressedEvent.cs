using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides data about the <see cref="QFRuntimeEvent.FieldKeyPressed"></see> event.
    /// </summary>
    public interface IFieldKeyPressedEvent : IFieldEvent
    {
        /// <summary>
        /// Gets the key the user pressed.
        /// </summary>
        /// <value>The key the user pressed.</value>
        Keys UserKeyPressed
        {
            // Read-only; keeps the key as the user pressed it, even after plug-ins change
            // CurrentKey.
            get;
        }

        /// <summary>
        /// Gets or sets the current key pressed.
        /// </summary>
        /// <value>The current key pressed.</value>
        Keys CurrentKey
        {
            // Settable so plug-ins can replace the key; compare with UserKeyPressed to see the
            // change.
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the user key press was changed by any plug-ins.
        /// </summary>
        /// <value><c>true</c> if the key was changed; otherwise, <c>false</c>.</value>
        bool KeyWasChanged
        {
            // Read-only flag telling whether any plug-in replaced the user's key.
            get;
        }
    }
}
