/*
 * Computes MD5 digests in managed code as a HashAlgorithm subclass. HashCore pushes input bytes
 * into a 64-byte circular buffer, whose Full event calls HashBlock once per complete block;
 * HashBlock mixes those 16 words into the A–D chaining state. HashFinal writes the padding and bit
 * length through the same buffer, so the final blocks go through the same path, and then returns
 * A–D as 16 little-endian bytes. Initialize must run before hashing because it creates the buffer,
 * wires the event and resets the state.
 */
using System;
using System.Security.Cryptography;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The Managed implementation of MD5 algorithm
    /// </summary>
    /// <remarks>
    /// The only reason to use this class is you need MD5 to run in a environment which restricts native code execution.
    /// In normal cases, always use MD5CryptoServiceProvider since it is faster.
    /// </remarks>
    internal sealed class MD5Managed : MD5
    {
        /// <summary>
        /// Shape shared by the four mixing functions, so MD5STEP can take whichever one the current
        /// round needs.
        /// </summary>
        public delegate UInt32 FFuction(UInt32 x, UInt32 y, UInt32 z);
        /// <summary>
        /// Static, so the four delegates are created once and shared by every instance.
        /// </summary>
        private static FFuction F1 = new FFuction(F1Fuction);
        private static FFuction F2 = new FFuction(F2Fuction);
        private static FFuction F3 = new FFuction(F3Fuction);
        private static FFuction F4 = new FFuction(F4Fuction);
        /// <summary>
        /// Running byte count, used only by HashFinal to size the padding and write the message
        /// length.
        /// </summary>
        private Int32 totalCountInBytes;
        /// <summary>
        /// The current 64-byte block as 16 32-bit words, refilled by each HashBlock call.
        /// </summary>
        private UInt32[] X;
        private UInt32 A, B, C, D;
        /// <summary>
        /// Holds any partial block between HashCore calls; a block is hashed only once 64 bytes
        /// have accumulated.
        /// </summary>
        private CircularBufferStream buffer;

        public MD5Managed()
        {
            this.Initialize();
        }

        public override void Initialize()
        {
            this.totalCountInBytes = 0;
            this.X = new UInt32[16];
            // A new buffer gets a new subscription, so HashBlock is wired to it exactly once per
            // Initialize.
            this.buffer = new CircularBufferStream(64);
            this.buffer.Full += new CircularBufferStream.ConsumeBuffer(this.HashBlock);
            unchecked
            {
                // The standard MD5 initial chaining values.
                this.A = (UInt32)0x67452301;
                this.B = (UInt32)0xefcdab89;
                this.C = (UInt32)0x98badcfe;
                this.D = (UInt32)0x10325476;
            }
        }

        public override bool CanTransformMultipleBlocks
        {
            get { return true; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override int OutputBlockSize
        {
            get { return 16; }
        }

        public override int InputBlockSize
        {
            get { return 64; }
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // Writing may raise Full several times, once per completed 64-byte block, before this
            // returns.
            this.buffer.Write(array, ibStart, cbSize);
            this.totalCountInBytes += cbSize;
        }

        protected override byte[] HashFinal()
        {
            Int32 tail = this.totalCountInBytes % 64;
            // Pads the data so it ends 8 bytes short of a multiple of 64, leaving room for the
            // length. For 3 bytes, tail is 3 and count is 53, so 3 + 53 + 8 = 64. For 60 bytes,
            // tail is 60 and count is 60, so 60 + 68 = 128.
            Int32 count = tail < 56 ? 56 - tail : 120 - tail;
            byte[] buff = new byte[count + 8];
            // first bit should be '1', remaining bits should be '0'
            buff[0] = (byte)0x80;

            // The cast to Int64 comes before the shift, so multiplying the byte count by 8 cannot
            // overflow Int32.
            Int64 bitCount = (Int64)this.totalCountInBytes << 3;
            // copy bitCount to buffer
            buff[count++] = (byte)bitCount;
            buff[count++] = (byte)(bitCount >> 8);
            buff[count++] = (byte)(bitCount >> 16);
            buff[count++] = (byte)(bitCount >> 24);
            buff[count++] = (byte)(bitCount >> 32);
            buff[count++] = (byte)(bitCount >> 40);
            buff[count++] = (byte)(bitCount >> 48);
            buff[count++] = (byte)(bitCount >> 56);

            // This write always completes the last block, so HashBlock has run before A–D are read
            // below.
            this.buffer.Write(buff, 0, buff.Length);
            byte[] result = new byte[] {
                (byte)A, (byte)(A >> 8), (byte)(A >> 16), (byte)(A >> 24),
                (byte)B, (byte)(B >> 8), (byte)(B >> 16), (byte)(B >> 24),
                (byte)C, (byte)(C >> 8), (byte)(C >> 16), (byte)(C >> 24),
                (byte)D, (byte)(D >> 8), (byte)(D >> 16), (byte)(D >> 24)
            };
            return result;
        }

        private void HashBlock(byte[] array)
        {
            // Saves the state at block start. The steps below update the fields themselves through
            // ref, and these copies are added back at the end.
            UInt32 a = this.A, b = this.B, c = this.C, d = this.D;
            Int32 index = 0;
            Int32 offset = 0;
            while (index < 16)
            {
                // Assembles each word little-endian: bytes 01 02 03 04 give 0x04030201.
                this.X[index] = ((UInt32)array[offset++] & 0xff) |
                    (((UInt32)array[offset++] & 0xff) << 8) |
                    (((UInt32)array[offset++] & 0xff) << 16) |
                    (((UInt32)array[offset++] & 0xff) << 24);
                ++index;
            }

            // round 1
            MD5STEP(F1, ref A, B, C, D, X[0] + 0xd76aa478, 7);
            // Within each round the updated variable cycles A, D, C, B, so each of the four is
            // updated four times per round.
            MD5STEP(F1, ref D, A, B, C, X[1] + 0xe8c7b756, 12);
            MD5STEP(F1, ref C, D, A, B, X[2] + 0x242070db, 17);
            MD5STEP(F1, ref B, C, D, A, X[3] + 0xc1bdceee, 22);
            MD5STEP(F1, ref A, B, C, D, X[4] + 0xf57c0faf, 7);
            MD5STEP(F1, ref D, A, B, C, X[5] + 0x4787c62a, 12);
            MD5STEP(F1, ref C, D, A, B, X[6] + 0xa8304613, 17);
            MD5STEP(F1, ref B, C, D, A, X[7] + 0xfd469501, 22);
            MD5STEP(F1, ref A, B, C, D, X[8] + 0x698098d8, 7);
            MD5STEP(F1, ref D, A, B, C, X[9] + 0x8b44f7af, 12);
            MD5STEP(F1, ref C, D, A, B, X[10] + 0xffff5bb1, 17);
            MD5STEP(F1, ref B, C, D, A, X[11] + 0x895cd7be, 22);
            MD5STEP(F1, ref A, B, C, D, X[12] + 0x6b901122, 7);
            MD5STEP(F1, ref D, A, B, C, X[13] + 0xfd987193, 12);
            MD5STEP(F1, ref C, D, A, B, X[14] + 0xa679438e, 17);
            MD5STEP(F1, ref B, C, D, A, X[15] + 0x49b40821, 22);
            // round 2
            MD5STEP(F2, ref A, B, C, D, X[1] + 0xf61e2562, 5);
            MD5STEP(F2, ref D, A, B, C, X[6] + 0xc040b340, 9);
            MD5STEP(F2, ref C, D, A, B, X[11] + 0x265e5a51, 14);
            MD5STEP(F2, ref B, C, D, A, X[0] + 0xe9b6c7aa, 20);
            MD5STEP(F2, ref A, B, C, D, X[5] + 0xd62f105d, 5);
            MD5STEP(F2, ref D, A, B, C, X[10] + 0x02441453, 9);
            MD5STEP(F2, ref C, D, A, B, X[15] + 0xd8a1e681, 14);
            MD5STEP(F2, ref B, C, D, A, X[4] + 0xe7d3fbc8, 20);
            MD5STEP(F2, ref A, B, C, D, X[9] + 0x21e1cde6, 5);
            MD5STEP(F2, ref D, A, B, C, X[14] + 0xc33707d6, 9);
            MD5STEP(F2, ref C, D, A, B, X[3] + 0xf4d50d87, 14);
            MD5STEP(F2, ref B, C, D, A, X[8] + 0x455a14ed, 20);
            MD5STEP(F2, ref A, B, C, D, X[13] + 0xa9e3e905, 5);
            MD5STEP(F2, ref D, A, B, C, X[2] + 0xfcefa3f8, 9);
            MD5STEP(F2, ref C, D, A, B, X[7] + 0x676f02d9, 14);
            MD5STEP(F2, ref B, C, D, A, X[12] + 0x8d2a4c8a, 20);
            // round 3
            MD5STEP(F3, ref A, B, C, D, X[5] + 0xfffa3942, 4);
            MD5STEP(F3, ref D, A, B, C, X[8] + 0x8771f681, 11);
            MD5STEP(F3, ref C, D, A, B, X[11] + 0x6d9d6122, 16);
            MD5STEP(F3, ref B, C, D, A, X[14] + 0xfde5380c, 23);
            MD5STEP(F3, ref A, B, C, D, X[1] + 0xa4beea44, 4);
            MD5STEP(F3, ref D, A, B, C, X[4] + 0x4bdecfa9, 11);
            MD5STEP(F3, ref C, D, A, B, X[7] + 0xf6bb4b60, 16);
            MD5STEP(F3, ref B, C, D, A, X[10] + 0xbebfbc70, 23);
            MD5STEP(F3, ref A, B, C, D, X[13] + 0x289b7ec6, 4);
            MD5STEP(F3, ref D, A, B, C, X[0] + 0xeaa127fa, 11);
            MD5STEP(F3, ref C, D, A, B, X[3] + 0xd4ef3085, 16);
            MD5STEP(F3, ref B, C, D, A, X[6] + 0x04881d05, 23);
            MD5STEP(F3, ref A, B, C, D, X[9] + 0xd9d4d039, 4);
            MD5STEP(F3, ref D, A, B, C, X[12] + 0xe6db99e5, 11);
            MD5STEP(F3, ref C, D, A, B, X[15] + 0x1fa27cf8, 16);
            MD5STEP(F3, ref B, C, D, A, X[2] + 0xc4ac5665, 23);
            // round 4
            MD5STEP(F4, ref A, B, C, D, X[0] + 0xf4292244, 6);
            MD5STEP(F4, ref D, A, B, C, X[7] + 0x432aff97, 10);
            MD5STEP(F4, ref C, D, A, B, X[14] + 0xab9423a7, 15);
            MD5STEP(F4, ref B, C, D, A, X[5] + 0xfc93a039, 21);
            MD5STEP(F4, ref A, B, C, D, X[12] + 0x655b59c3, 6);
            MD5STEP(F4, ref D, A, B, C, X[3] + 0x8f0ccc92, 10);
            MD5STEP(F4, ref C, D, A, B, X[10] + 0xffeff47d, 15);
            MD5STEP(F4, ref B, C, D, A, X[1] + 0x85845dd1, 21);
            MD5STEP(F4, ref A, B, C, D, X[8] + 0x6fa87e4f, 6);
            MD5STEP(F4, ref D, A, B, C, X[15] + 0xfe2ce6e0, 10);
            MD5STEP(F4, ref C, D, A, B, X[6] + 0xa3014314, 15);
            MD5STEP(F4, ref B, C, D, A, X[13] + 0x4e0811a1, 21);
            MD5STEP(F4, ref A, B, C, D, X[4] + 0xf7537e82, 6);
            MD5STEP(F4, ref D, A, B, C, X[11] + 0xbd3af235, 10);
            MD5STEP(F4, ref C, D, A, B, X[2] + 0x2ad7d2bb, 15);
            MD5STEP(F4, ref B, C, D, A, X[9] + 0xeb86d391, 21);
            // Feed-forward: adding the starting values makes each block's result depend on every
            // earlier block.
            this.A += a;
            this.B += b;
            this.C += c;
            this.D += d;
        }

        private static UInt32 F1Fuction(UInt32 x, UInt32 y, UInt32 z)
        {
            // Bitwise select: where a bit of x is 1 it takes y's bit, otherwise z's. For x=1, y=1,
            // z=0 it gives 0 ^ (1 & 1) = 1, which is y.
            return z ^ (x & (y ^ z));
        }

        private static UInt32 F2Fuction(UInt32 x, UInt32 y, UInt32 z)
        {
            // The reordered arguments make the select key on z, taking x where z is 1 and y where
            // z is 0.
            return F1Fuction(z, x, y);
        }

        private static UInt32 F3Fuction(UInt32 x, UInt32 y, UInt32 z)
        {
            // Bitwise parity of the three inputs.
            return x ^ y ^ z;
        }

        private static UInt32 F4Fuction(UInt32 x, UInt32 y, UInt32 z)
        {
            return y ^ (x | ~z);
        }

        private static void MD5STEP(FFuction F, ref UInt32 w, UInt32 x, UInt32 y, UInt32 z, UInt32 data, Int32 s)
        {
            // Adds the mixed value and the data into w, rotates the sum, and then adds x.
            w = RotateLeft(w + F(x, y, z) + data, s) + x;
        }

        private static UInt32 RotateLeft(UInt32 v, Int32 s)
        {
            // Every call passes s between 4 and 23, so both shift counts stay inside the 32-bit
            // range.
            return v << s | v >> (32 - s);
        }
    }
}
