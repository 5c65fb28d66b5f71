namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// The ISessionCountTokenService interface.
    /// </summary>
    public interface ISessionCountTokenService
    {
        /// <summary>
        /// Gets the session count from client.
        /// </summary>
        /// <returns>The session count.</returns>
        string GetSessionCount();

        /// <summary>
        /// Updates the session count.
        /// </summary>
        void UpdateSessionCount();
    }
}
