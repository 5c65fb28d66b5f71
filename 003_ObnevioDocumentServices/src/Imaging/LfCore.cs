using System;
using System.Drawing;

using System.IO;
using Wpf = System.Windows.Media;
using WpfImaging = System.Windows.Media.Imaging;

namespace Obnevio.Imaging.Core
{
    /// <summary>A bitmap of the core imaging layer: the same bitmap as the Lfi layer.</summary>
    public class LfBitmapSource : LfiBitmapSource
    {
        protected LfBitmapSource() { }
        internal LfBitmapSource(System.Drawing.Bitmap bitmap) : base(bitmap) { }

        /// <summary>The colour table of an indexed bitmap, with its kind (black and white, gray or custom).</summary>
        public new LfiBitmapPalette Palette
        {
            get { return (Bitmap.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0 ? new LfiBitmapPalette(Bitmap.Palette.Entries) : null; }
        }
    }

    /// <summary>A core bitmap that can be drawn on: blank of a size and depth, or decoded from image data.</summary>
    public class LfWriteableBitmap : LfBitmapSource
    {
        public LfWriteableBitmap(int pixelWidth, int pixelHeight, double dpiX, double dpiY, Wpf.PixelFormat format)
            : base(LfiImagingUtil.Create(pixelWidth, pixelHeight, dpiX, dpiY, format.BitsPerPixel)) { }

        public LfWriteableBitmap(byte[] imageData) : base(Decode(imageData)) { }

        static System.Drawing.Bitmap Decode(byte[] imageData)
        {
            using (var decoder = new LfiBitmapDecoder(new MemoryStream(imageData), WpfImaging.BitmapCreateOptions.None))
                return LfiImagingUtil.Copy(decoder.Frames[0].Bitmap);
        }
    }

    /// <summary>The source scaled to a new pixel size.</summary>
    public class LfResizedBitmap : LfBitmapSource
    {
        public LfResizedBitmap(LfiBitmapSource source, int pixelWidth, int pixelHeight, LfiResizeOptions options)
            : base(LfiImagingUtil.Resize(source.Bitmap, pixelWidth, pixelHeight, options)) { }
    }

    /// <summary>The source in another pixel format; transparent pixels take the background colour.</summary>
    public class LfFormatConvertedBitmap : LfBitmapSource
    {
        public LfFormatConvertedBitmap(LfiBitmapSource source, Wpf.PixelFormat format)
            : this(source, format, Wpf.Color.FromRgb(255, 255, 255)) { }

        public LfFormatConvertedBitmap(LfiBitmapSource source, Wpf.PixelFormat format, Wpf.Color background)
            : base(LfiImagingUtil.ToDepth(source.Bitmap, format.BitsPerPixel, format.BitsPerPixel == 32)) { }
    }

    /// <summary>The source made bitonal: pixels whose luminance is at least the threshold are white.</summary>
    public class LfGrayscaleThresholdBitmap : LfBitmapSource
    {
        public LfGrayscaleThresholdBitmap(LfiBitmapSource source, byte threshold)
            : base(LfiImagingUtil.Threshold(source.Bitmap, threshold)) { }
    }
}

namespace ObnevioImaging
{
    // XmlFileItem imports this namespace; none of its types are used.
}
