/*
 * A MemoryStream of fixed capacity. When the write position reaches capacity, it rewinds to the
 * start and raises Full with a copy of the whole buffer, so later bytes overwrite from the
 * beginning. Write sends each byte through WriteByte, so this wrap can happen in the middle of a
 * write.
 */
using System.IO;

namespace Obnevio.RepositoryAccess
{
    internal class CircularBufferStream : MemoryStream
    {
        public CircularBufferStream(int capacity) : base(capacity)
        {
        }

        public delegate void ConsumeBuffer(byte[] buffer);

        public event ConsumeBuffer Full;

        public override void Write(byte[] buffer, int offset, int count)
        {
            int iCount = offset + count;

            if (iCount > buffer.Length)
                iCount = buffer.Length;

            for (int i = offset; i < iCount; i++)
            {
                WriteByte(buffer[i]);
            }
        }

        public override void WriteByte(byte value)
        {
            base.WriteByte(value);

            if (this.Position == this.Capacity)
            {
                this.Seek(0, SeekOrigin.Begin);

                if (Full != null)
                    Full(this.ToArray());
            }
        }
    }
}
