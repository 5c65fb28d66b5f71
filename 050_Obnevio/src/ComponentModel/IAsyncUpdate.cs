namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Interface implemented by classes that update themselves while the application is idle.
    /// </summary>
    public interface IAsyncUpdate
    {
        /// <summary>
        /// Performs the update while the application is idle.
        /// </summary>
        void IdleUpdate();
    }
}
