using System;
using System.Text;

namespace Obnevio.DocumentServices.ZipLib.Tar
{
    /// <summary>
    /// The 512-byte header of one tar (ustar) entry: name, mode, size, modification time and type,
    /// with octal numeric fields and the header checksum.
    /// </summary>
    internal class LfTarHeader
    {
        public const int BlockSize = 512;

        public string Name { get; set; }
        public int Mode { get; set; } = Convert.ToInt32("644", 8);
        public long Size { get; set; }
        public DateTime ModTime { get; set; } = DateTime.UtcNow;
        public bool IsDirectory { get; set; }

        /// <summary>Writes the header block; names longer than 100 bytes are split into ustar prefix and name.</summary>
        public byte[] GetBytes()
        {
            byte[] block = new byte[BlockSize];
            string name = (Name ?? "").Replace('\\', '/');
            if (IsDirectory && !name.EndsWith("/"))
                name += "/";
            string prefix = "";
            if (Encoding.UTF8.GetByteCount(name) > 100)
            {
                int cut = name.LastIndexOf('/', Math.Min(name.Length - 1, 155));
                if (cut <= 0 || Encoding.UTF8.GetByteCount(name.Substring(cut + 1)) > 100)
                    throw new ArgumentException("Tar entry name too long: " + name);
                prefix = name.Substring(0, cut);
                name = name.Substring(cut + 1);
            }
            PutString(block, 0, 100, name);
            PutOctal(block, 100, 8, IsDirectory ? Convert.ToInt32("755", 8) : Mode);
            PutOctal(block, 108, 8, 0);
            PutOctal(block, 116, 8, 0);
            PutOctal(block, 124, 12, IsDirectory ? 0 : Size);
            PutOctal(block, 136, 12, (long)(ModTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
            block[156] = (byte)(IsDirectory ? '5' : '0');
            PutString(block, 257, 6, "ustar");
            PutString(block, 263, 2, "00");
            PutString(block, 345, 155, prefix);
            // The checksum is the byte sum of the header with its own field taken as eight spaces.
            for (int i = 148; i < 156; i++)
                block[i] = (byte)' ';
            long sum = 0;
            foreach (byte b in block)
                sum += b;
            PutOctal(block, 148, 7, sum);
            block[155] = (byte)' ';
            return block;
        }

        /// <summary>The number of zero bytes that pad an entry's data to a whole block.</summary>
        public static int GetPadding(long size)
        {
            return (int)((BlockSize - size % BlockSize) % BlockSize);
        }

        static void PutString(byte[] block, int offset, int length, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Array.Copy(bytes, 0, block, offset, Math.Min(bytes.Length, length));
        }

        static void PutOctal(byte[] block, int offset, int length, long value)
        {
            string octal = Convert.ToString(value, 8).PadLeft(length - 1, '0');
            PutString(block, offset, length - 1, octal);
            block[offset + length - 1] = 0;
        }
    }
}
