namespace Obnevio.UI
{
    /// <summary>
    /// Implemented by controls that accept inserted tokens.
    /// </summary>
    public interface IInsertToken
    {
        /// <summary>
        /// Gets whether the control handles the token insertion itself.
        /// </summary>
        bool HandleTokenInsert { get; }
        /// <summary>
        /// Inserts a token into the control.
        /// </summary>
        /// <param name="token">The token to insert.</param>
        void InsertToken(string token);
    }
}
