using System;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents page margins
    /// </summary>
	/// <remarks>
	/// Units for <paramref name="left"/>, <paramref name="top"/>, <paramref name="right"/> and <paramref name="bottom"/> arguments is points.
	/// One point = 0.35277778 mm; one mm = 0.0393701 inches
	/// </remarks>
    [Serializable]
    public class PdfPageMargins : IEquatable<PdfPageMargins>
    {
        private float l;
        private float t;
        private float r;
        private float b;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageMargins"/> class
        /// </summary>
        public PdfPageMargins()
        {
            // Defaults are 48 pt (2/3 inch) left and right and 36 pt (1/2 inch) top and bottom.
            l = 48;
            t = 36;
            r = 48;
            b = 36;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageMargins"/> class
        /// </summary>
        /// <param name="left">Left indent value.</param>
        /// <param name="top">Top ident value.</param>
        /// <param name="right">Right indent value.</param>
        /// <param name="bottom">Bottom indent value.</param>
        public PdfPageMargins(float left, float top, float right, float bottom)
        {
            // Goes through the property setters so negative values throw here too, unlike the
            // default constructor, which writes the fields directly.
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as PdfPageMargins);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Each field's hash is shifted by a different amount so equal values on different
            // sides don't cancel out under XOR.
            return l.GetHashCode() ^ (t.GetHashCode() << 4) ^ (r.GetHashCode() << 8) ^ (b.GetHashCode() << 12);
        }

        /// <inheritdoc/>
        public bool Equals(PdfPageMargins other)
        {
            // Any null, including a non-margins object passed through Equals(object), compares
            // unequal.
            if (other == null)
                return false;

            // Exact float comparison: values that differ only by rounding, such as ones from unit
            // conversions, count as unequal.
            return (other.l == l &&
                other.t == t &&
                other.r == r &&
                other.b == b);
        }

        /// <summary>
        /// Left inset value in points.
        /// </summary>
        public float Left
        {
            get { return l; }
            set
            {
                // Zero is allowed; only negative margins are rejected, and the field keeps its old
                // value.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                l = value;
            }
        }

        /// <summary>
        /// Left inset value in inches.
        /// </summary>
        public float LeftInches
        {
            // 72 points per inch, so 36 pt gives 0.5 inch.
            get { return l / 72; }
        }

        /// <summary>
        /// Left inset value in mm.
        /// </summary>
        public float LeftMm
        {
            // Multiplies by millimetres per point (25.4 / 72); 72 pt gives about 25.4 mm.
            get { return l * 0.35277778f; }
        }

        /// <summary>
        /// Top inset value in points.
        /// </summary>
        public float Top
        {
            get { return t; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                t = value;
            }
        }

        /// <summary>
        /// Top inset value in inches.
        /// </summary>
        public float TopInches
        {
            get { return t / 72; }
        }

        /// <summary>
        /// Top inset value in mm.
        /// </summary>
        public float TopMm
        {
            get { return t * 0.35277778f; }
        }

        /// <summary>
        /// Right inset value in points.
        /// </summary>
        public float Right
        {
            get { return r; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                r = value;
            }
        }

        /// <summary>
        /// Right inset value in inches.
        /// </summary>
        public float RightInches
        {
            get { return r / 72; }
        }

        /// <summary>
        /// Right inset value in mm.
        /// </summary>
        public float RightMm
        {
            get { return r * 0.35277778f; }
        }


        /// <summary>
        /// Bottom inset value in points.
        /// </summary>
        public float Bottom
        {
            get { return b; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                b = value;
            }
        }

        /// <summary>
        /// Bottom inset value in inches.
        /// </summary>
        public float BottomInches
        {
            get { return b / 72; }
        }

        /// <summary>
        /// Bottom inset value in mm.
        /// </summary>
        public float BottomMm
        {
            get { return b * 0.35277778f; }
        }
    }
}
