using System;
using System.Windows.Forms;

namespace Obnevio.UI.ControlHost
{
    /// <summary>
    /// Represents a control that defines a control designed to be hosted by a ControlHostStripItem or ControlHostStripMenuItem.
    /// </summary>
    /// <typeparam name="T">The type of object that backs this control.</typeparam>
    /// <typeparam name="Y">The value stored by the backing object.</typeparam>
    public interface IControlHostControl<T, Y>
    {
        /// <summary>
        /// Occurs when this control desires to close.
        /// </summary>
        event EventHandler<EventArgs<DialogResult>> CloseRequested;

        /// <summary>
        /// Gets or sets the value of the UI backing component.
        /// </summary>
        /// <returns>The object that backs this control.</returns>
        Y Value { get; set; }

        /// <summary>
        /// Gets or sets whether the control is read-only.
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Gets whether a dialog is currently open.
        /// </summary>
        bool IsShowingDialog { get; }

        /// <summary>
        /// Notifies the control to prep itself with anything that might slow the control down. The method is called only once.
        /// </summary>
        void Initialize();
    }
}
