using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Wpf = System.Windows.Media;
using WpfImaging = System.Windows.Media.Imaging;

namespace Obnevio.Imaging
{
    /// <summary>Container (file) formats of the imaging library.</summary>
    public enum LfiContainerFormat { Unknown, Tiff, TIFF = Tiff, LfiContainerFormatTiff = Tiff, Jpeg, JPEG = Jpeg, Png, Bmp, Gif, Wmp, WmPhoto = Wmp, JpegXR = Wmp, Pcx, Icon, Fax, G3 = Fax, JPEG2000 }

    /// <summary>Compression codecs of a frame inside its container.</summary>
    public enum LfiBitmapCodec { Auto, Uncompressed, Tiff = Uncompressed, Tiff_GRay = Uncompressed, CCITT3, G31DEncode = CCITT3, CCITT4, TiffFax4 = CCITT4, Tiff_G4 = CCITT4, JPEG, Jpeg = JPEG, PNG, BMP, GIF, JPEGXR, PCX, Flate, PdfRaw, LfiBitmapCodecTiffLzw }

    public enum LfiRotationOptions { Default, NoCrop, NearestNeighbor, RotateNoDither }

    public enum LfiResizeOptions { NearestNeighbor, Linear, Quality, HighQualityBicubic }

    public enum LfBitmapPaletteType { None, BlackAndWhite, Gray, Custom }

    /// <summary>How BlendPixels treats the mask.</summary>
    public enum AlphaBlendOptions { Default }

    /// <summary>The colour table of an indexed bitmap.</summary>
    public sealed class LfiBitmapPalette
    {
        internal LfiBitmapPalette(Color[] colors)
        {
            Colors = colors.Select(c => Wpf.Color.FromArgb(c.A, c.R, c.G, c.B)).ToArray();
            bool gray = colors.All(c => c.R == c.G && c.G == c.B);
            PaletteType = colors.Length == 2 && gray ? LfBitmapPaletteType.BlackAndWhite : gray ? LfBitmapPaletteType.Gray : LfBitmapPaletteType.Custom;
        }
        public Wpf.Color[] Colors { get; private set; }
        public LfBitmapPaletteType PaletteType { get; private set; }
    }

    /// <summary>
    /// A bitmap of the imaging library, held as a System.Drawing bitmap (GDI+; libgdiplus under Mono).
    /// Sizes are in pixels, Width/Height in 1/96 inch; Format maps the pixel layout to WPF's pixel formats.
    /// </summary>
    public class LfiBitmapSource : IDisposable
    {
        protected internal Bitmap bitmap;

        protected LfiBitmapSource() { }

        internal LfiBitmapSource(Bitmap bitmap) { this.bitmap = bitmap; }

        internal Bitmap Bitmap { get { return bitmap; } }

        public int PixelWidth { get { return bitmap.Width; } }
        public int PixelHeight { get { return bitmap.Height; } }
        public double DpiX { get { return bitmap.HorizontalResolution; } }
        public double DpiY { get { return bitmap.VerticalResolution; } }
        public double Width { get { return PixelWidth * 96.0 / DpiX; } }
        public double Height { get { return PixelHeight * 96.0 / DpiY; } }
        public int BitsPerPixel { get { return Image.GetPixelFormatSize(bitmap.PixelFormat); } }

        public Wpf.PixelFormat Format { get { return LfiImagingUtil.ToWpf(bitmap); } }

        /// <summary>The colour table of an indexed bitmap (null for direct colour); setting it replaces the table's colours.</summary>
        public WpfImaging.BitmapPalette Palette
        {
            get
            {
                if ((bitmap.PixelFormat & PixelFormat.Indexed) == 0)
                    return null;
                return new WpfImaging.BitmapPalette(bitmap.Palette.Entries.Select(c => Wpf.Color.FromArgb(c.A, c.R, c.G, c.B)).ToList());
            }
            set
            {
                if ((bitmap.PixelFormat & PixelFormat.Indexed) == 0 || value == null)
                    return;
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < palette.Entries.Length && i < value.Colors.Count; i++)
                    palette.Entries[i] = Color.FromArgb(value.Colors[i].A, value.Colors[i].R, value.Colors[i].G, value.Colors[i].B);
                bitmap.Palette = palette;
            }
        }

        public void Freeze() { }

        /// <summary>A core-layer copy of this bitmap.</summary>
        public Obnevio.Imaging.Core.LfBitmapSource CoreBitmap
        {
            get { return new Obnevio.Imaging.Core.LfBitmapSource(LfiImagingUtil.Copy(bitmap)); }
        }

        public void CopyPixels(System.Windows.Int32Rect rect, Array pixels, int stride, int offset)
        {
            ((WpfImaging.BitmapSource)this).CopyPixels(rect, pixels, stride, offset);
        }

        public void CopyPixels(Array pixels, int stride, int offset)
        {
            ((WpfImaging.BitmapSource)this).CopyPixels(pixels, stride, offset);
        }

        /// <summary>A WPF bitmap with the same pixels (32 bpp BGRA).</summary>
        public static implicit operator WpfImaging.BitmapSource(LfiBitmapSource source)
        {
            return source == null ? null : LfiImagingUtil.ToWpfBitmap(source.bitmap);
        }

        public virtual void Dispose()
        {
            if (bitmap != null)
                bitmap.Dispose();
            bitmap = null;
        }
    }

    /// <summary>A bitmap that can be drawn on.</summary>
    public class LfiWriteableBitmap : LfiBitmapSource
    {
        public LfiWriteableBitmap(LfiBitmapSource source) : base(LfiImagingUtil.Copy(source.Bitmap)) { }

        public LfiWriteableBitmap(WpfImaging.BitmapSource source) : base(LfiImagingUtil.FromWpf(source)) { }

        public LfiWriteableBitmap(int pixelWidth, int pixelHeight, double dpiX, double dpiY, Wpf.PixelFormat format, WpfImaging.BitmapPalette palette)
            : base(LfiImagingUtil.Create(pixelWidth, pixelHeight, dpiX, dpiY, format.BitsPerPixel))
        {
        }

        /// <summary>Fills the rectangle with a colour (indexed bitmaps are drawn in 32 bpp and keep that depth).</summary>
        public void FillRectangle(System.Windows.Int32Rect rect, Wpf.Color color)
        {
            LfiImagingUtil.MakeDrawable(ref bitmap);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(Color.FromArgb(color.A, color.R, color.G, color.B)))
                g.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>Blends highlight rectangles (each with its colour, alpha taken as opacity) over the bitmap.</summary>
        public void DrawHighlights(IList<System.Windows.Int32Rect> rects, IList<Wpf.Color> colors)
        {
            for (int i = 0; i < rects.Count; i++)
                FillRectangle(rects[i], colors[Math.Min(i, colors.Count - 1)]);
        }

        /// <summary>
        /// Copies srcRect of source to (x, y) where the mask is dark: a mask pixel of gray level v lets
        /// (255 - v)/255 of the source through; a null mask copies the rectangle as it is.
        /// </summary>
        public void BlendPixels(System.Windows.Int32Rect srcRect, LfiBitmapSource source, int maskX, int maskY, LfiBitmapSource mask, int x, int y, AlphaBlendOptions options)
        {
            BlendPixels(srcRect, source, maskX, maskY, mask, x, y);
        }

        public void BlendPixels(System.Windows.Int32Rect srcRect, LfiBitmapSource source, int maskX, int maskY, LfiBitmapSource mask, int x, int y)
        {
            LfiImagingUtil.MakeDrawable(ref bitmap);
            for (int j = 0; j < srcRect.Height; j++)
            {
                for (int i = 0; i < srcRect.Width; i++)
                {
                    int dx = x + i, dy = y + j;
                    if (dx < 0 || dy < 0 || dx >= PixelWidth || dy >= PixelHeight)
                        continue;
                    Color s = source.Bitmap.GetPixel(srcRect.X + i, srcRect.Y + j);
                    double a = 1.0;
                    if (mask != null)
                    {
                        Color m = mask.Bitmap.GetPixel(Math.Min(maskX + i, mask.PixelWidth - 1), Math.Min(maskY + j, mask.PixelHeight - 1));
                        a = (255 - (m.R + m.G + m.B) / 3) / 255.0;
                    }
                    if (a <= 0)
                        continue;
                    Color d = bitmap.GetPixel(dx, dy);
                    bitmap.SetPixel(dx, dy, Color.FromArgb(255,
                        (int)(s.R * a + d.R * (1 - a)), (int)(s.G * a + d.G * (1 - a)), (int)(s.B * a + d.B * (1 - a))));
                }
            }
        }
    }

    /// <summary>One frame (page) of an image file, with the codec it is (to be) stored with.</summary>
    public class LfiBitmapFrame : LfiBitmapSource
    {
        public LfiBitmapFrame(LfiBitmapSource source) : this(source, LfiBitmapCodec.Auto) { }

        public LfiBitmapFrame(LfiBitmapSource source, LfiBitmapCodec codec) : base(source.Bitmap)
        {
            Codec = codec;
        }

        internal LfiBitmapFrame(Bitmap bitmap, LfiBitmapCodec codec) : base(bitmap)
        {
            Codec = codec;
        }

        public LfiBitmapCodec Codec { get; set; }

        public LfiBitmapSource DecodeBitmap()
        {
            return new LfiBitmapSource(LfiImagingUtil.Copy(bitmap));
        }

        public Obnevio.Imaging.Core.LfBitmapSource DecodeCoreBitmap()
        {
            return CoreBitmap;
        }

        // a frame shares its bitmap with the decoder or the source it was made from
        public override void Dispose() { }
    }

    /// <summary>Reads every frame of an image file (TIFF pages, or the single frame of other formats).</summary>
    public class LfiBitmapDecoder : IDisposable
    {
        readonly List<Bitmap> pages = new List<Bitmap>();

        public LfiBitmapDecoder(Stream stream, WpfImaging.BitmapCreateOptions options) { Load(stream); }

        public LfiBitmapDecoder(Uri uri, WpfImaging.BitmapCreateOptions options)
        {
            using (var file = File.OpenRead(uri.LocalPath))
                Load(file);
        }

        public LfiBitmapDecoder(byte[] data, WpfImaging.BitmapCreateOptions options) { Load(new MemoryStream(data)); }

        void Load(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            memory.Position = 0;
            using (Image image = Image.FromStream(memory))
            {
                ContainerFormat = LfiImagingUtil.ToContainer(image.RawFormat);
                LfiBitmapCodec codec = LfiImagingUtil.CodecOf(image, ContainerFormat);
                int count = image.GetFrameCount(FrameDimension.Page);
                var frames = new List<LfiBitmapFrame>();
                for (int i = 0; i < count; i++)
                {
                    image.SelectActiveFrame(FrameDimension.Page, i);
                    var page = new Bitmap(image);
                    page.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                    pages.Add(page);
                    frames.Add(new LfiBitmapFrame(page, codec));
                }
                Frames = frames.AsReadOnly();
            }
        }

        public LfiContainerFormat ContainerFormat { get; private set; }

        public IList<LfiBitmapFrame> Frames { get; private set; }

        public void Dispose()
        {
            foreach (Bitmap page in pages)
                page.Dispose();
        }
    }

    /// <summary>Writes frames into a container; TIFF takes several frames (and appends to an existing file when Append is set).</summary>
    public class LfiBitmapEncoder
    {
        public LfiBitmapEncoder(LfiContainerFormat format)
        {
            ContainerFormat = format;
            Frames = new List<LfiBitmapFrame>();
            Quality = 75;
        }

        public LfiContainerFormat ContainerFormat { get; private set; }
        public IList<LfiBitmapFrame> Frames { get; private set; }
        public int Quality { get; set; }
        public bool Append { get; set; }

        public void Save(string path)
        {
            var frames = new List<LfiBitmapFrame>();
            LfiBitmapDecoder old = null;
            if (Append && File.Exists(path))
            {
                using (var file = File.OpenRead(path))
                    old = new LfiBitmapDecoder(file, WpfImaging.BitmapCreateOptions.None);
                frames.AddRange(old.Frames);
            }
            frames.AddRange(Frames);
            using (var file = File.Create(path))
                LfiImagingUtil.Write(frames, ContainerFormat, Quality, file);
            if (old != null)
                old.Dispose();
        }

        public void Save(Stream stream)
        {
            LfiImagingUtil.Write(Frames, ContainerFormat, Quality, stream);
        }
    }

    /// <summary>Converts one frame of an image file into another container and codec.</summary>
    public class LfiImageConverter
    {
        public int Quality { get; set; } = 75;
        public bool Append { get; set; }

        public void ConvertFile(Stream source, int frameIndex, Stream destination, LfiContainerFormat format, LfiBitmapCodec codec)
        {
            using (var decoder = new LfiBitmapDecoder(source, WpfImaging.BitmapCreateOptions.None))
            {
                var encoder = new LfiBitmapEncoder(format) { Quality = Quality };
                encoder.Frames.Add(new LfiBitmapFrame(decoder.Frames[frameIndex], codec));
                encoder.Save(destination);
            }
        }

        public void ConvertFile(string sourcePath, int frameIndex, string destinationPath, LfiContainerFormat format, LfiBitmapCodec codec)
        {
            using (var decoder = new LfiBitmapDecoder(new Uri(Path.GetFullPath(sourcePath)), WpfImaging.BitmapCreateOptions.None))
            {
                var encoder = new LfiBitmapEncoder(format) { Quality = Quality, Append = Append };
                encoder.Frames.Add(new LfiBitmapFrame(decoder.Frames[frameIndex], codec));
                encoder.Save(destinationPath);
            }
        }
    }

    /// <summary>
    /// The source turned clockwise by an angle in degrees. Right angles turn exactly (width and height swap
    /// at 90 and 270); other angles grow the bitmap to hold the whole turned image, the new corners white.
    /// </summary>
    public class LfiRotatedBitmap : LfiBitmapSource
    {
        public LfiRotatedBitmap(LfiBitmapSource source, double angle, LfiRotationOptions options)
            : base(LfiImagingUtil.Rotate(source.Bitmap, angle, options))
        {
        }
    }

    /// <summary>The source scaled to a new pixel size; the resolution is scaled with it so the physical size stays.</summary>
    public class LfiResizedBitmap : LfiBitmapSource
    {
        public LfiResizedBitmap(LfiBitmapSource source, int pixelWidth, int pixelHeight, LfiResizeOptions options)
            : base(LfiImagingUtil.Resize(source.Bitmap, pixelWidth, pixelHeight, options))
        {
        }
    }

    /// <summary>A rectangle cut out of the source.</summary>
    public class LfiCroppedBitmap : LfiBitmapSource
    {
        public LfiCroppedBitmap(LfiBitmapSource source, System.Windows.Int32Rect rect)
            : base(LfiImagingUtil.Crop(source.Bitmap, rect))
        {
        }
    }

    /// <summary>The source in another pixel format (bit depth): 1 bpp by a 50% threshold, 8 bpp gray, 24 or 32 bpp colour.</summary>
    public class LfiFormatConvertedBitmap : LfiBitmapSource
    {
        public LfiFormatConvertedBitmap(LfiBitmapSource source, Wpf.PixelFormat format)
            : base(LfiImagingUtil.ToDepth(source.Bitmap, format.BitsPerPixel, format == Wpf.PixelFormats.Bgra32 || format == Wpf.PixelFormats.Pbgra32))
        {
        }
    }
}
