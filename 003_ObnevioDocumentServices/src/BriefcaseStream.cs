using System;
using System.Collections.Generic;
using System.IO;
using Obnevio.DocumentServices.ZipLib.Tar;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// A read-only stream of the tar archive made of the entries an enumerator yields: each entry's header
    /// block, its data padded to whole blocks, and two zero blocks at the end.
    /// </summary>
    internal class BriefcaseStream : Stream
    {
        /// <summary>
        /// The enumerator is advanced lazily, one entry per exhausted data stream, so entries are
        /// opened only as the archive is read.
        /// </summary>
        readonly IEnumerator<ITarEntry> entries;
        Stream current;
        /// <summary>
        /// Zero bytes still owed after the current entry's data, so that the data fills whole
        /// blocks.
        /// </summary>
        long padding;
        /// <summary>
        /// -1 until the entries run out; from then on it counts the trailer bytes still to emit.
        /// </summary>
        long trailer = -1;
        long position;

        public BriefcaseStream(IEnumerator<ITarEntry> entries)
        {
            this.entries = entries;
        }

        /// <summary>
        /// Fills the whole request unless the archive ends first. It returns 0 only after the
        /// trailer has been fully emitted, and keeps returning 0 after that.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                if (current != null)
                {
                    // A short or zero read from the entry is not the end of the archive; only a 0
                    // moves on to the padding or the next entry.
                    int n = current.Read(buffer, offset + total, count - total);
                    if (n > 0) { total += n; continue; }
                    current.Dispose();
                    // The padding becomes the next stream, and padding is then cleared so that it
                    // is emitted at most once per entry.
                    current = padding > 0 ? new MemoryStream(new byte[padding]) : null;
                    padding = 0;
                    continue;
                }
                // This is checked before MoveNext, so the enumerator is never advanced again once
                // it has reported the end.
                if (trailer >= 0)
                {
                    // The cast cannot overflow because the minimum is bounded by count - total,
                    // which is an int.
                    int n = (int)Math.Min(trailer, count - total);
                    // The trailer is used up, so the archive is complete and the read ends short.
                    if (n == 0) break;
                    // The trailer is written straight into the caller's buffer as zeros, without
                    // any stream.
                    Array.Clear(buffer, offset + total, n);
                    trailer -= n;
                    total += n;
                    continue;
                }
                if (!entries.MoveNext())
                {
                    // Two blocks of zeros close the archive.
                    trailer = 2 * LfTarHeader.BlockSize;
                    continue;
                }
                ITarEntry entry = entries.Current;
                byte[] header = entry.TarHeader.GetBytes();
                // Directory entries carry only their header block, with no data and no padding.
                if (entry.IsDirectory)
                {
                    current = new MemoryStream(header);
                    continue;
                }
                current = new ConcatStream(new MemoryStream(header), entry.OpenRead());
                // The padding is computed from the size recorded in the header, not from the bytes
                // the data stream actually yields.
                padding = LfTarHeader.GetPadding(entry.TarHeader.Size);
            }
            // Position only counts the bytes returned, since the stream cannot seek.
            position += total;
            return total;
        }

        /// <summary>
        /// Reads the first stream until it returns 0, then reads only the second one and never goes
        /// back. Disposing it disposes both.
        /// </summary>
        sealed class ConcatStream : Stream
        {
            readonly Stream first, second;
            bool onSecond;
            public ConcatStream(Stream first, Stream second) { this.first = first; this.second = second; }
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (!onSecond)
                {
                    int n = first.Read(buffer, offset, count);
                    if (n > 0) return n;
                    onSecond = true;
                }
                return second.Read(buffer, offset, count);
            }
            protected override void Dispose(bool disposing) { if (disposing) { first.Dispose(); second.Dispose(); } base.Dispose(disposing); }
            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }

        /// <summary>
        /// Only the stream in progress is disposed here; any entries not yet read stay unopened.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && current != null)
                current.Dispose();
            base.Dispose(disposing);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => position; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
