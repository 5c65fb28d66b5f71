/*
 * Reads the fixed header at the front of an encrypted briefcase: a magic number, a major and minor
 * version, a 16-byte IV and an XML length. The fields are read with `BitConverter`, so they follow
 * the machine's byte order.
 */
using System;

namespace Obnevio.RepositoryAccess
{
    public class EncryptedBriefcaseHeader
    {
        /// <summary>
        /// The layout is 4 + 2 + 2 + 16 + 4 = 28 bytes.
        /// </summary>
        public const int HEADER_SIZE = 28;

        public EncryptedBriefcaseHeader()
        {
        }

        public int MagicNumber { get; internal set; }
        public short VersionMajor { get; internal set; }
        public short VersionMinor { get; internal set; }
        public byte[] IV { get; internal set; }
        public int XmlLength { get; internal set; }

        internal static EncryptedBriefcaseHeader FromBytes(byte[] data, int datalen)
        {
            EncryptedBriefcaseHeader h = new EncryptedBriefcaseHeader();
            // If datalen is too short, the header is returned with zeroed fields and a null IV.
            if (datalen >= EncryptedBriefcaseHeader.HEADER_SIZE)
            {
                h.MagicNumber = BitConverter.ToInt32(data, 0);
                h.VersionMajor = BitConverter.ToInt16(data, 4);
                h.VersionMinor = BitConverter.ToInt16(data, 6);
                h.IV = new byte[16];
                Array.Copy(data, 8, h.IV, 0, 16);
                h.XmlLength = BitConverter.ToInt32(data, 24);
            }
            return h;
        }

        internal const int MAGIC_NUMBER = 0x42464C5E;
    }
}
