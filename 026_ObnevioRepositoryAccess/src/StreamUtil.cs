using System.IO;

namespace Obnevio.RepositoryAccess
{

    /// <summary>
    /// Stream wrapper that shields Obnevio SDK User from API design inconsistencies.
    /// </summary>
    public class StreamUtil
    {
        /// <summary>
        /// Tries to read as much into the specified buffer as the length parameter request.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="bytes"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns>A count of bytes read.</returns>
        public static int SafeRead(Stream stream, byte[] bytes, int offset, int length)
        {
            // Stream.Read may return fewer bytes than asked for, so this loops until length bytes
            // arrive or the stream ends.
            int totalRead = 0;
            while (totalRead < length)
            {
                // Each pass writes after the bytes already read; with offset 10 and 300 bytes read
                // so far, the next read starts at index 20 + 290, that is 310.
                int want = offset + totalRead;
                int wantLength = length - totalRead;

                int read = stream.Read(bytes, want, wantLength);
                // A zero return marks end of stream; the method then returns the short count
                // instead of throwing, so callers must compare the result with length.
                if (read <= 0)
                    break;
                totalRead += read;
            }
            // A length of zero or less skips the loop and returns 0 without touching the stream.
            return totalRead;
        }
        /// <summary>
        /// Tries to read as much into the specified buffer as the length parameter request.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="bytes"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns>A count of bytes read.</returns>
        public static int SafeRead(System.IO.BinaryReader reader, byte[] bytes, int offset, int length)
        {
            // Same loop as the Stream overload; BinaryReader.Read can also return fewer bytes than
            // requested.
            int totalRead = 0;
            while (totalRead < length)
            {
                int want = offset + totalRead;
                int wantLength = length - totalRead;

                int read = reader.Read(bytes, want, wantLength);
                // Zero means the underlying stream is exhausted, so a partial count is returned.
                if (read <= 0)
                    break;
                totalRead += read;
            }
            return totalRead;
        }
    }
}
