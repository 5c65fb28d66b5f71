namespace Obnevio.Project.Design
{
    /// <summary>
    /// Defines the context in which a command is run.
    /// </summary>
    public enum CommandContextFlags
    {
        /// <summary>
        /// The command runs on the calling thread.
        /// </summary>
        Thread = 0,
        /// <summary>
        /// The command runs in the background.
        /// </summary>
        Background = 1,
        /// <summary>
        /// The command runs during an idle update.
        /// </summary>
        IdleUpdate = 2,
        /// <summary>
        /// The command runs on the UI thread.
        /// </summary>
        UIThread = 4
    }
}
