namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IInsertToken interface.
    /// </summary>
    public interface IInsertToken
    {
        /// <summary>
        /// Gets a value indicating whether to handle token insert.
        /// Return true if want to handle it. Otherwise return false.
        /// </summary>
        bool HandleTokenInsert { get; }

        /// <summary>
        /// Insert some token in current UI.
        /// </summary>
        /// <param name="token">The token to insert.</param>
        void InsertToken(string token);
    }
}
