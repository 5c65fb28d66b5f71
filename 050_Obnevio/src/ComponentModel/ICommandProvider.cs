namespace Obnevio.ComponentModel
{
    using Obnevio.Project;

    /// <summary>
    /// Interface to define classes that can provide commands.
    /// </summary>
    public interface ICommandProvider
    {
        /// <summary>
        /// The commands to implement in the command host. 
        /// </summary>
        /// <value>The array of command.</value>
        Obnevio.Project.Command[] Commands
        {
            // The host implements each command in this array.
            get;
        }
    }
}
