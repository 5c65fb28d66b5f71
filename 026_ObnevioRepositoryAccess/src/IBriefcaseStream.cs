using System.IO;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Briefcase stream interface.
    /// </summary>
    internal interface IBriefcaseStream
    {
        /// <summary>
        /// Read the <paramref name="data"/> started from <paramref name="index"/> with <paramref name="count"/> bytes.
        /// </summary>
        /// <param name="data">The destination of bytes to read.</param>
        /// <param name="index">The index to start reading.</param>
        /// <param name="count">The count of bytes to read.</param>
        /// <returns>The actual number of bytes that has been read.</returns>
        int Read(byte[] data, int index, int count);

        /// <summary>
        /// Get the reading position of the current stream.
        /// </summary>
        /// <returns>The position in which the reading is currently in.</returns>
        long TellPosition();

        /// <summary>
        /// Seek an offset based on <paramref name="origin"/>.
        /// </summary>
        /// <param name="offset">The offset to seek from <paramref name="origin"/>.</param>
        /// <param name="origin">The origin to seek from.</param>
        /// <returns>The new position after the seek.</returns>
        int Seek(long offset, SeekOrigin origin);

        /// <summary>
        /// Closes the current briefcase stream.
        /// </summary>
        void Close();
    }
}
