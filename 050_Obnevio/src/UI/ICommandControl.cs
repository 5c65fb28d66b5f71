using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A control that processes command keys.
    /// </summary>
    public interface ICommandControl
    {
        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="keydata"></param>
        /// <returns>Whether the key was processed.</returns>
        bool ProcessCommandKey(Keys keydata);
    }

    /// <summary>
    /// A set of command controls.
    /// </summary>
    public interface ICommandControlSet
    {
        /// <summary>
        /// The category of the active commands.
        /// </summary>
        string ActiveCommandCategory { get; }
    }

    /// <summary>
    /// A form that raises events when commands are processed.
    /// </summary>
    public interface ICommandProcessForm
    {
        /// <summary>
        /// Occurs when a command is processed.
        /// </summary>
        event ProcessCommandHandler ProcessCommand;
        /// <summary>
        /// Occurs before a command is processed.
        /// </summary>
        event ProcessCommandHandler PreProcessCommand;
    }
}
