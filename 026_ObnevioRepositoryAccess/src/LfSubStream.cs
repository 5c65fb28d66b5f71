/*
 * Presents a bounded, read-only window onto a shared source stream, starting where the source is
 * positioned when the window is created or reset. Reads go straight to the source and are clamped
 * so that no more than the window length is returned, and Position is reported relative to the
 * window start. Consume skips any unread remainder so the source ends just past the window, and
 * ResetSubStream then starts a new window at that point. Reading the source directly also moves
 * this window's position.
 */
using System;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    internal sealed class LfSubStream : Stream
    {
        private long length;
        private long start;
        private Stream sourceStream;

        public LfSubStream(Stream source, long len)
        {
            start = source.Position;
            length = len;
            sourceStream = source;
        }

        public void ResetSubStream(long len)
        {
            if (sourceStream == null)
                throw new ObjectDisposedException("sourceStream");

            start = sourceStream.Position;
            length = len;
        }

        public void Consume()
        {
            if (sourceStream == null)
                throw new ObjectDisposedException("sourceStream");

            if ((sourceStream.Position - start) < length)
            {
                // For start 100, length 50 and the source at 130, this seeks forward 20 bytes to
                // 150.
                sourceStream.Seek(length - (int)(sourceStream.Position - start), SeekOrigin.Current);
            }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new System.NotSupportedException();
        }

        public override void WriteByte(byte value)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override long Length
        {
            get { return length; }
        }

        public override long Position
        {
            get
            {
                if (sourceStream == null)
                    throw new ObjectDisposedException("sourceStream");

                return sourceStream.Position - start;
            }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (sourceStream == null)
                throw new ObjectDisposedException("sourceStream");

            // Once the source has reached start + length, the window reports end of stream even if
            // the source holds more data.
            if ((sourceStream.Position - start) >= length)
            {
                return 0;
            }

            // For start 100, length 50, the source at 130 and count 40, at most 20 bytes are
            // requested, and the source may return fewer.
            return sourceStream.Read(
                    buffer,
                    offset,
                    (int)(Math.Min(count, (start + length) - sourceStream.Position)));
        }

        public override int ReadByte()
        {
            if (sourceStream == null)
                throw new ObjectDisposedException("sourceStream");

            if ((sourceStream.Position - start) >= length)
            {
                return -1;
            }

            return sourceStream.ReadByte();
        }
    }
}
