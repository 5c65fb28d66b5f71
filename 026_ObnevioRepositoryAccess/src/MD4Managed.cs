namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Managed MD4 that produces a 16-byte digest from 64-byte blocks. Buffered bytes are hashed in
    /// HashBlock whenever the buffer raises Full.
    /// </summary>
    internal sealed class MD4Managed: MD4
    {
        private int totalCountInBytes = 0;

        private int[] X;
        private int A;
        private int B;
        private int C;
        private int D;

        // Holds the block as we process it
        private CircularBufferStream buffer;

        public MD4Managed()
        {
            Initialize();
        }

        /// <summary>
        /// Must run before HashCore; it creates the buffer, wires the Full handler and resets the
        /// four state words to the MD4 start values.
        /// </summary>
        public override void Initialize()
        {
            //
            // Clear the buffer
            //
            totalCountInBytes = 0;
            X = new int[16];

            // The buffer holds exactly one 64-byte block, and each fill triggers HashBlock.
            buffer = new CircularBufferStream(InputBlockSize);
            buffer.Full += HashBlock;

            A = unchecked((int)0x67452301);
            B = unchecked((int)0xefcdab89);
            C = unchecked((int)0x98badcfe);
            D = unchecked((int)0x10325476);
        }

        public override bool CanTransformMultipleBlocks => true;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override int OutputBlockSize => 16;

        public override int InputBlockSize => 64;

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            buffer.Write(array, ibStart, cbSize);

            // The count is an int, so inputs past int.MaxValue bytes wrap and give a wrong length
            // field.
            totalCountInBytes += cbSize;
        }

        protected override byte[] HashFinal()
        {
            // Store the length (in bits)
            // This can overflow, but we ignore since we are not in these high bit range.
            //
            int bits = totalCountInBytes % InputBlockSize;
            // Pads so the message plus the 8-byte length is a multiple of 64. For example, 3 bytes
            // needs 53 bytes of padding, giving 56, and 60 bytes needs 60, giving 120.
            int padSize = (bits < 56) ? (56 - bits) : (120 - bits);

            byte[] bytes = new byte[padSize + 8];

            // magic!  (e4 MD4 requirement)
            bytes[0] = 0x80;

            //
            // Pad the array.
            //
            long l = totalCountInBytes << 3;
            int j = padSize;
            // The bit length is written little-endian in the last 8 bytes.
            bytes[j++] = (byte)l;
            bytes[j++] = (byte)(l >> 8);
            bytes[j++] = (byte)(l >> 16);
            bytes[j++] = (byte)(l >> 24);
            bytes[j++] = (byte)(l >> 32);
            bytes[j++] = (byte)(l >> 40);
            bytes[j++] = (byte)(l >> 48);
            bytes[j] = (byte)(l >> 56);

            // This write completes the final block, so HashBlock has already updated A to D before
            // they are read below.
            buffer.Write(bytes, 0, bytes.Length);

            // Return the hash
            return new[] {
                (byte)A,
                (byte)(A >> 8),
                (byte)(A >> 16),
                (byte)(A >> 24),
                (byte)B,
                (byte)(B >> 8),
                (byte)(B >> 16),
                (byte)(B >> 24),
                (byte)C,
                (byte)(C >> 8),
                (byte)(C >> 16),
                (byte)(C >> 24),
                (byte)D,
                (byte)(D >> 8),
                (byte)(D >> 16),
                (byte)(D >> 24)
                };
        }

        /// <summary>
        /// Reads the 64 bytes as sixteen little-endian words, runs the three rounds, then adds the
        /// values saved at entry back into the state.
        /// </summary>
        private void HashBlock(byte[] data)
        {
            // These copies are added back at the end of the block.
            int aa = A;
            int bb = B;
            int cc = C;
            int dd = D;
            int counter = 0, index = 0;

            while (counter < 16)
            {
                X[counter++] =
                    (data[index++] & 0xFF) |
                    ((data[index++] & 0xFF) << 8) |
                    ((data[index++] & 0xFF) << 16) |
                    ((data[index++] & 0xFF) << 24);
            }

            //
            // MD4 running code:
            // MD4 is much the same as MD5, but has only 3 rounds instead of 4,
            // and instead of using complicated primes for constants, MD4 uses
            // 0, 0x5A827999, and 0x6ED9EBA1. It also uses a primes of 3, 7, 11,
            // and 19. Finally MD4 does not use as many magic bitwise operations.
            //

            // Round 1.
            A += (B & C | ~B & D) + X[0];
            A = RotateLeft(A, 3);    // prime Round1First1
            D += (A & B | ~A & C) + X[1];
            D = RotateLeft(D, 7);    // prime Round1First2
            C += (D & A | ~D & B) + X[2];
            C = RotateLeft(C, 11);   // prime Round1First3
            B += (C & D | ~C & A) + X[3];
            B = RotateLeft(B, 19);   // prime Round1First4

            A += (B & C | ~B & D) + X[4];
            A = RotateLeft(A, 3);    // prime Round1First1
            D += (A & B | ~A & C) + X[5];
            D = RotateLeft(D, 7);    // prime Round1First2
            C += (D & A | ~D & B) + X[6];
            C = RotateLeft(C, 11);   // prime Round1First3
            B += (C & D | ~C & A) + X[7];
            B = RotateLeft(B, 19);   // prime Round1First4

            A += (B & C | ~B & D) + X[8];
            A = RotateLeft(A, 3); // prime Round1First1
            D += (A & B | ~A & C) + X[9];
            D = RotateLeft(D, 7); // prime Round1First2
            C += (D & A | ~D & B) + X[10];
            C = RotateLeft(C, 11); // prime Round1First3
            B += (C & D | ~C & A) + X[11];
            B = RotateLeft(B, 19); // prime Round1First4

            A += (B & C | ~B & D) + X[12];
            A = RotateLeft(A, 3); // prime Round1First1
            D += (A & B | ~A & C) + X[13];
            D = RotateLeft(D, 7); // prime Round1First2
            C += (D & A | ~D & B) + X[14];
            C = RotateLeft(C, 11); // prime Round1First3
            B += (C & D | ~C & A) + X[15];
            B = RotateLeft(B, 19); // prime Round1First4

            // Round 2. Adds in a magic number of 0x5A827999.
            A += (B & (C | D) | C & D) + X[0] + 0x5A827999;
            A = RotateLeft(A, 3);  // PRIME Round2First1
            D += (A & (B | C) | B & C) + X[4] + 0x5A827999;
            D = RotateLeft(D, 5);  // PRIME Round2Second1
            C += (D & (A | B) | A & B) + X[8] + 0x5A827999;
            C = RotateLeft(C, 9);  // PRIME Round2Third1
            B += (C & (D | A) | D & A) + X[12] + 0x5A827999;
            B = RotateLeft(B, 13);  // PRIME Round2Fourth1

            A += (B & (C | D) | C & D) + X[1] + 0x5A827999;
            A = RotateLeft(A, 3);  // PRIME Round2First1
            D += (A & (B | C) | B & C) + X[5] + 0x5A827999;
            D = RotateLeft(D, 5);  // PRIME Round2Second1
            C += (D & (A | B) | A & B) + X[9] + 0x5A827999;
            C = RotateLeft(C, 9);  // PRIME Round2Third1
            B += (C & (D | A) | D & A) + X[13] + 0x5A827999;
            B = RotateLeft(B, 13);  // PRIME Round2Fourth1

            A += (B & (C | D) | C & D) + X[2] + 0x5A827999;
            A = RotateLeft(A, 3);  // PRIME Round2First1
            D += (A & (B | C) | B & C) + X[6] + 0x5A827999;
            D = RotateLeft(D, 5);  // PRIME Round2Second1
            C += (D & (A | B) | A & B) + X[10] + 0x5A827999;
            C = RotateLeft(C, 9);  // PRIME Round2Third1
            B += (C & (D | A) | D & A) + X[14] + 0x5A827999;
            B = RotateLeft(B, 13);  // PRIME Round2Fourth1

            A += (B & (C | D) | C & D) + X[3] + 0x5A827999;
            A = RotateLeft(A, 3);  // PRIME Round2First1
            D += (A & (B | C) | B & C) + X[7] + 0x5A827999;
            D = RotateLeft(D, 5);  // PRIME Round2Second1
            C += (D & (A | B) | A & B) + X[11] + 0x5A827999;
            C = RotateLeft(C, 9);  // PRIME Round2Third1
            B += (C & (D | A) | D & A) + X[15] + 0x5A827999;
            B = RotateLeft(B, 13);  // PRIME Round2Fourth1

            // Round 3 adds in a magic number of 0x6ED9EBA1
            A += (B ^ C ^ D) + X[0] + 0x6ED9EBA1;
            A = RotateLeft(A, 3);  // PRIME Round3First1
            D += (A ^ B ^ C) + X[8] + 0x6ED9EBA1;
            D = RotateLeft(D, 9);  // PRIME Round3Second1
            C += (D ^ A ^ B) + X[4] + 0x6ED9EBA1;
            C = RotateLeft(C, 11);  // PRIME Round3Third1
            B += (C ^ D ^ A) + X[12] + 0x6ED9EBA1;
            B = RotateLeft(B, 15);  // PRIME Round3Fourth1

            A += (B ^ C ^ D) + X[2] + 0x6ED9EBA1;
            A = RotateLeft(A, 3);  // PRIME Round3First1
            D += (A ^ B ^ C) + X[10] + 0x6ED9EBA1;
            D = RotateLeft(D, 9);  // PRIME Round3Second1
            C += (D ^ A ^ B) + X[6] + 0x6ED9EBA1;
            C = RotateLeft(C, 11);  // PRIME Round3Third1
            B += (C ^ D ^ A) + X[14] + 0x6ED9EBA1;
            B = RotateLeft(B, 15);  // PRIME Round3Fourth1

            A += (B ^ C ^ D) + X[1] + 0x6ED9EBA1;
            A = RotateLeft(A, 3);  // PRIME Round3First1
            D += (A ^ B ^ C) + X[9] + 0x6ED9EBA1;
            D = RotateLeft(D, 9);  // PRIME Round3Second1
            C += (D ^ A ^ B) + X[5] + 0x6ED9EBA1;
            C = RotateLeft(C, 11);  // PRIME Round3Third1
            B += (C ^ D ^ A) + X[13] + 0x6ED9EBA1;
            B = RotateLeft(B, 15);  // PRIME Round3Fourth1

            A += (B ^ C ^ D) + X[3] + 0x6ED9EBA1;
            A = RotateLeft(A, 3);  // PRIME Round3First1
            D += (A ^ B ^ C) + X[11] + 0x6ED9EBA1;
            D = RotateLeft(D, 9);  // PRIME Round3Second1
            C += (D ^ A ^ B) + X[7] + 0x6ED9EBA1;
            C = RotateLeft(C, 11);  // PRIME Round3Third1
            B += (C ^ D ^ A) + X[15] + 0x6ED9EBA1;
            B = RotateLeft(B, 15);  // PRIME Round3Fourth1

            A += aa;
            B += bb;
            C += cc;
            D += dd;
        }

        private static int RotateLeft(int v, int s)
        {
            // The unsigned cast makes the right shift fill with zeros; s must be between 1 and 31.
            return (v << s) | (int)((uint) v >> (32 - s));
        }
    }
}
