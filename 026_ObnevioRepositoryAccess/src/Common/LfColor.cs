/*
 * Holds a 32-bit colour as four bytes (alpha, red, green, blue) and converts it to and from packed
 * integers in ARGB, ABGR, RGB and BGR byte order. Every factory masks each channel to its low
 * eight bits before the private constructor stores it, so out-of-range ints wrap instead of
 * throwing. It also derives luma, hue, saturation and lightness from the channels. Equality,
 * hashing and the text form all work on the four bytes.
 */
using System;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Common
{
    [Serializable]
    public struct LfColor : IEquatable<LfColor>
    {
        /// <summary>
        /// Only the private constructor sets these, and no member changes them afterwards, so a
        /// value never changes once it is built.
        /// </summary>
        byte a, r, g, b;
        private LfColor(byte a, byte r, byte g, byte b)
        {
            this.a = a;
            this.r = r;
            this.g = g;
            this.b = b;
        }

        /// <summary>
        /// Only the low 24 bits are read and alpha is forced to 0xff, so 0x80FF0000 gives opaque
        /// red and its top byte is ignored.
        /// </summary>
        public static LfColor FromRgb(int rgb)
        {
            return new LfColor(0xff, (byte)((rgb >> 16) & 0xff), (byte)((rgb >> 8) & 0xff), (byte)(rgb & 0xff));
        }

        /// <summary>
        /// The byte order is the reverse of FromRgb: the lowest byte is red and bits 16 to 23 are
        /// blue, so 0x0000FF gives red, not blue.
        /// </summary>
        public static LfColor FromBgr(int bgr)
        {
            return new LfColor(0xff, (byte)(bgr & 0xff), (byte)((bgr >> 8) & 0xff), (byte)((bgr >> 16) & 0xff));
        }

        public static LfColor FromArgb(int argb)
        {
            return new LfColor((byte)((argb >> 24) & 0xff), (byte)((argb >> 16) & 0xff), (byte)((argb >> 8) & 0xff), (byte)(argb & 0xff));
        }

        public static LfColor FromArgb(int alpha, LfColor baseColor)
        {
            return LfColor.FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);
        }

        public static LfColor FromRgb(int red, int green, int blue)
        {
            return LfColor.FromArgb(0xff, red, green, blue);
        }

        /// <summary>
        /// Each argument is masked, so 256 becomes 0 and -1 becomes 255.
        /// </summary>
        public static LfColor FromArgb(int alpha, int red, int green, int blue)
        {
            return new LfColor((byte)(alpha & 0xff), (byte)(red & 0xff), (byte)(green & 0xff), (byte)(blue & 0xff));
        }

        /// <summary>
        /// Alpha is the top byte as in FromArgb, but red and blue trade places, so 0xFF0000FF gives
        /// opaque red.
        /// </summary>
        public static LfColor FromAbgr(int abgr)
        {
            return new LfColor((byte)((abgr >> 24) & 0xff), (byte)(abgr & 0xff), (byte)((abgr >> 8) & 0xff), (byte)((abgr >> 16) & 0xff));
        }

        public LfColor BaseColor
        {
            get { return new LfColor(0xff, this.r, this.g, this.b); }
        }

        public byte A
        {
            get { return this.a; }
        }

        public byte R
        {
            get { return this.r; }
        }

        public byte G
        {
            get { return this.g; }
        }

        public byte B
        {
            get { return this.b; }
        }

        public int ToArgb()
        {
            // Each byte is promoted to int before the shift, so any alpha of 0x80 or more makes
            // the result negative; opaque white returns -1.
            return ((this.A << 24) | (this.R << 16) | (this.G << 8) | this.B);
        }

        public int ToAbgr()
        {
            return ((this.A << 24) | (this.B << 16) | (this.G << 8) | this.R);
        }

        public int ToRgb()
        {
            return ((this.R << 16) | (this.G << 8) | this.B);
        }

        public int ToBgr()
        {
            return ((this.B << 16) | (this.G << 8) | this.R);
        }

        /// <summary>
        /// Weighted sum of the channels scaled to 0..1, so pure green gives 0.587.
        /// </summary>
        public float GetLuma()
        {
            return (0.299f * this.R + 0.587f * this.G + 0.114f * this.B) / 255f;
        }

        /// <summary>
        /// Hue in degrees, from 0 up to but not including 360. For a red maximum, the modulo folds
        /// negative results back into range: r=255, g=0, b=128 gives 60*(-128/255)+360, about
        /// 329.9.
        /// </summary>
        public float GetHue()
        {
            int max = Math.Max(this.R, Math.Max(this.G, this.B));
            int min = Math.Min(this.R, Math.Min(this.G, this.B));
            // Equal maximum and minimum means a grey with no defined hue, and the early return
            // also avoids a division by zero below.
            if (max == min)
                return 0.0f;

            // The differences are divided as floats before scaling, so fractional parts are
            // kept.
            if (max == this.R)
                return (60.0f * ((this.G - this.B) / (float)(max - min)) + 360.0f) % 360.0f;
            else if (max == this.G)
                return 60.0f * ((this.B - this.R) / (float)(max - min)) + 120.0f;
            else
                return 60.0f * ((this.R - this.G) / (float)(max - min)) + 240.0f;
        }

        /// <summary>
        /// HSL saturation from 0 to 1, built on the same lightness that GetBrightness returns.
        /// </summary>
        public float GetSaturation()
        {
            int max = Math.Max(this.R, Math.Max(this.G, this.B));
            int min = Math.Min(this.R, Math.Min(this.G, this.B));
            if (max == min)
                return 0.0f;

            float l = (max + min) / 510.0f;
            // The two branches divide the spread by 510*l or by 255*(2-2l). Example: r=200, g=100,
            // b=100 gives l=300/510, about 0.588, so the result is 100/(255*0.824), about 0.476.
            if (l <= 0.5f)
                return (max - min) / (510.0f * l);
            else
                return (max - min) / (255.0f * (2.0f - 2.0f * l));
        }

        /// <summary>
        /// HSL lightness: the mean of the largest and smallest channel over 255, so black gives 0,
        /// white gives 1 and pure red gives 0.5.
        /// </summary>
        public float GetBrightness()
        {
            int max = Math.Max(R, Math.Max(G, B));
            int min = Math.Min(R, Math.Min(G, B));
            return (max + min) / 510.0f;
        }


        public static readonly LfColor BLACK = new LfColor(0xff, 0x00, 0x00, 0x00);
        public static readonly LfColor WHITE = new LfColor(0xff, 0xff, 0xff, 0xff);
        public static readonly LfColor YELLOW = new LfColor(0xff, 0xff, 0xff, 0x00);
        public static readonly LfColor RED = new LfColor(0xff, 0xff, 0x00, 0x00);
        public static readonly LfColor BLUE = new LfColor(0xff, 0x00, 0x00, 0xff);
        public static readonly LfColor GREEN = new LfColor(0xff, 0x00, 0xff, 0x00);
        /// <summary>
        /// White with alpha 0. Equality also compares RGB, so another colour with alpha 0 but
        /// different channels is not equal to this one.
        /// </summary>
        public static readonly LfColor TRANSPARENT = new LfColor(0X00, 0xff, 0xff, 0xff);

        public static bool operator ==(LfColor c1, LfColor c2)
        {
            return (c1.A == c2.A) && (c1.R == c2.R) && (c1.G == c2.G) && (c1.B == c2.B);
        }

        public static bool operator !=(LfColor c1, LfColor c2)
        {
            return (c1.A != c2.A) || (c1.R != c2.R) || (c1.G != c2.G) || (c1.B != c2.B);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LfColor))
            {
                return false;
            }

            LfColor that = (LfColor) obj;
            return this == that;
        }

        public bool Equals(LfColor other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            // ToArgb packs all four bytes without loss, so distinct colours get distinct hashes
            // and equal colours get equal ones.
            return ToArgb();
        }

        public override string ToString()
        {
            // Eight upper-case hex digits in ARGB order. A negative int prints as its two's
            // complement, so BLUE gives #FF0000FF.
            return string.Format(CultureInfo.InvariantCulture, "#{0:X08}", ToArgb());
        }
    }
}
