using System;
using System.IO;
using Obnevio.DocumentServices.ZipLib.Tar;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// A tar entry whose data is a file on disk (whole, or the byte range begin..end of it) or a stream in memory.
    /// </summary>
    internal class FileTarEntry : ITarEntry
    {
        readonly string path;
        readonly Stream stream;
        /// <summary>
        /// A begin of -1 marks an entry that covers the whole file.
        /// </summary>
        readonly long begin = -1;
        readonly long end = -1;

        public FileTarEntry(string entryName, string path)
        {
            this.path = path;
            TarHeader = new LfTarHeader { Name = entryName, Size = new FileInfo(path).Length, ModTime = File.GetLastWriteTimeUtc(path) };
        }

        /// <summary>
        /// begin and end are inclusive offsets. For example, 100..199 gives a Size of 100.
        /// </summary>
        public FileTarEntry(string entryName, string path, long begin, long end)
        {
            this.path = path;
            this.begin = begin;
            this.end = end;
            // The range form sets no ModTime.
            TarHeader = new LfTarHeader { Name = entryName, Size = end - begin + 1 };
        }

        public FileTarEntry(string entryName, Stream stream)
        {
            this.stream = stream;
            // The size counts from the stream's current position. A 500-byte stream at position
            // 100 gives 400.
            TarHeader = new LfTarHeader { Name = entryName, Size = stream.Length - stream.Position };
        }

        public LfTarHeader TarHeader { get; set; }

        public bool IsDirectory { get; set; }

        public Stream OpenRead()
        {
            // The stream form hands back the same stream object on every call, so it can only be
            // read through once.
            if (stream != null)
                return stream;
            FileStream file = File.OpenRead(path);
            if (begin < 0)
                return file;
            // The byte range is read whole into memory and the file is closed before returning.
            file.Seek(begin, SeekOrigin.Begin);
            byte[] data = new byte[end - begin + 1];
            int read = 0;
            while (read < data.Length)
            {
                int n = file.Read(data, read, data.Length - read);
                // If the file ends before end, the result is shorter than the Size in the header.
                if (n <= 0) break;
                read += n;
            }
            file.Dispose();
            return new MemoryStream(data, 0, read);
        }
    }
}
