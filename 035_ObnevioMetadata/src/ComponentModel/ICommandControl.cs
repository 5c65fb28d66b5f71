using System.Windows.Forms;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Defines an interface for controls that process a command key within a control.
    /// </summary>
    public interface ICommandControl
    {
        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="keydata">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
        /// <returns>true if the character was processed by the control; otherwise, false.</returns>
        bool ProcessCommandKey(Keys keydata);
    }
}
