using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Wpf = System.Windows.Media;

namespace Obnevio.Imaging.Core
{
    /// <summary>Pixel layouts of the core raw bitmap; a WPF pixel format of the same layout converts to it.</summary>
    public struct PixelFormat : IEquatable<PixelFormat>
    {
        /// <summary>
        /// The code is also the number of bytes per pixel: 1, 3 or 4.
        /// </summary>
        readonly int code;

        PixelFormat(int code) { this.code = code; }

        public static readonly PixelFormat Gray8 = new PixelFormat(1);
        public static readonly PixelFormat Bgr24 = new PixelFormat(3);
        public static readonly PixelFormat Bgra32 = new PixelFormat(4);

        internal int BytesPerPixel { get { return code; } }

        /// <summary>
        /// Throws NotSupportedException for any WPF format that FromWicPixelFormat does not map.
        /// </summary>
        public static implicit operator PixelFormat(Wpf.PixelFormat format)
        {
            return BitmapUtil.FromWicPixelFormat(format);
        }

        public static bool operator ==(PixelFormat left, PixelFormat right) { return left.code == right.code; }
        public static bool operator !=(PixelFormat left, PixelFormat right) { return left.code != right.code; }
        public bool Equals(PixelFormat other) { return code == other.code; }
        public override bool Equals(object obj) { return obj is PixelFormat && Equals((PixelFormat)obj); }
        public override int GetHashCode() { return code; }
        public override string ToString() { return code == 1 ? "Gray8" : code == 3 ? "Bgr24" : "Bgra32"; }
    }

    /// <summary>
    /// A raw pixel buffer (rows of Stride bytes, top row first) that the decomposition algorithms work on.
    /// </summary>
    public sealed class Bitmap : IDisposable
    {
        public Bitmap(int width, int height, PixelFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
            // Each row is rounded up to a multiple of 4 bytes. For example, 10 pixels of Bgr24 is
            // 30 bytes, giving a Stride of 32.
            Stride = (width * BytesPerPixel(format) + 3) & ~3;
            Data = new byte[Stride * height];
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public PixelFormat Format { get; private set; }
        public int Stride { get; private set; }
        public byte[] Data { get; private set; }

        public static int BytesPerPixel(PixelFormat format)
        {
            return format.BytesPerPixel;
        }

        /// <summary>
        /// After Dispose, Data is null; the other properties keep their values.
        /// </summary>
        public void Dispose()
        {
            Data = null;
        }
    }

    /// <summary>Reads the pixels of a core bitmap source for BitmapUtil.</summary>
    public sealed class LfBitmapSourceAdapter
    {
        public LfBitmapSourceAdapter(LfiBitmapSource source) { Source = source; }
        public LfiBitmapSource Source { get; private set; }
    }

    /// <summary>Writes pixels into a core writeable bitmap for BitmapUtil.</summary>
    public sealed class LfWriteableBitmapAdapter
    {
        public LfWriteableBitmapAdapter(LfiBitmapSource target) { Target = target; }
        public LfiBitmapSource Target { get; private set; }
    }

    /// <summary>Copies pixels between raw bitmaps and the library's bitmaps, and maps pixel formats.</summary>
    public static class BitmapUtil
    {
        public static Wpf.PixelFormat ToWicPixelFormat(PixelFormat format)
        {
            if (format == PixelFormat.Gray8) return Wpf.PixelFormats.Gray8;
            if (format == PixelFormat.Bgr24) return Wpf.PixelFormats.Bgr24;
            // Every format other than Gray8 and Bgr24 maps to Bgra32.
            return Wpf.PixelFormats.Bgra32;
        }

        public static PixelFormat FromWicPixelFormat(Wpf.PixelFormat format)
        {
            if (format == Wpf.PixelFormats.Gray8) return PixelFormat.Gray8;
            if (format == Wpf.PixelFormats.Bgr24) return PixelFormat.Bgr24;
            // Pbgra32 and Bgr32 both collapse to Bgra32, so converting back yields Bgra32 and not
            // the original format.
            if (format == Wpf.PixelFormats.Bgra32 || format == Wpf.PixelFormats.Pbgra32 || format == Wpf.PixelFormats.Bgr32) return PixelFormat.Bgra32;
            throw new NotSupportedException("Pixel format not supported: " + format);
        }

        /// <summary>Copies the source's pixels into the raw bitmap (converted to its format); the sizes must match.</summary>
        public static void CopyBitmap(LfBitmapSourceAdapter source, Bitmap destination)
        {
            System.Drawing.Bitmap gdi = source.Source.Bitmap;
            CheckSize(gdi, destination);
            int bpp = Bitmap.BytesPerPixel(destination.Format);
            // The target depths are: 1 byte per pixel becomes 8-bit gray, 3 becomes 24-bit RGB,
            // and 4 becomes 32-bit with alpha.
            using (System.Drawing.Bitmap converted = LfiImagingUtil.ToDepth(gdi, bpp == 1 ? 8 : bpp * 8, bpp == 4))
            {
                var rect = new Rectangle(0, 0, gdi.Width, gdi.Height);
                var data = converted.LockBits(rect, ImageLockMode.ReadOnly, converted.PixelFormat);
                try
                {
                    // Only Width * bpp bytes are copied per row; the padding bytes of each Stride
                    // row are left as they are.
                    for (int y = 0; y < destination.Height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, destination.Data, y * destination.Stride, destination.Width * bpp);
                }
                finally
                {
                    converted.UnlockBits(data);
                }
            }
        }

        /// <summary>Copies the raw bitmap's pixels into the target; the sizes must match.</summary>
        public static void CopyBitmap(Bitmap source, LfWriteableBitmapAdapter destination)
        {
            int bpp = Bitmap.BytesPerPixel(source.Format);
            // Gray8 becomes 8-bit indexed, and the next block gives it a linear gray palette so
            // that index i shows gray level i.
            var gdi = new System.Drawing.Bitmap(source.Width, source.Height,
                bpp == 1 ? System.Drawing.Imaging.PixelFormat.Format8bppIndexed : bpp == 3 ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            if (bpp == 1)
            {
                ColorPalette palette = gdi.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                gdi.Palette = palette;
            }
            var data = gdi.LockBits(new Rectangle(0, 0, gdi.Width, gdi.Height), ImageLockMode.WriteOnly, gdi.PixelFormat);
            for (int y = 0; y < source.Height; y++)
                Marshal.Copy(source.Data, y * source.Stride, data.Scan0 + y * data.Stride, source.Width * bpp);
            gdi.UnlockBits(data);
            LfiBitmapSource target = destination.Target;
            // The size is checked before the target is touched; on a mismatch the target keeps its
            // old bitmap.
            CheckSize(target.Bitmap, source);
            gdi.SetResolution(target.Bitmap.HorizontalResolution, target.Bitmap.VerticalResolution);
            // The old bitmap is disposed, and from here on the target owns the new one.
            target.bitmap.Dispose();
            target.bitmap = gdi;
        }

        static void CheckSize(System.Drawing.Bitmap gdi, Bitmap raw)
        {
            if (gdi.Width != raw.Width || gdi.Height != raw.Height)
                throw new ArgumentException("The two bitmaps must have the same size.");
        }
    }
}
