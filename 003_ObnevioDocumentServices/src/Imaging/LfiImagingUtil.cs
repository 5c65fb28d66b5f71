using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Wpf = System.Windows.Media;
using WpfImaging = System.Windows.Media.Imaging;

namespace Obnevio.Imaging
{
    /// <summary>The System.Drawing work behind the Lfi bitmaps.</summary>
    internal static class LfiImagingUtil
    {
        internal static Bitmap Create(int width, int height, double dpiX, double dpiY, int bpp)
        {
            // 1 maps to 1 bpp, 2 to 8 to 8-bit indexed, 24 to 24-bit RGB, and anything else to
            // 32-bit ARGB.
            var bitmap = new Bitmap(width, height, bpp == 1 ? PixelFormat.Format1bppIndexed : bpp <= 8 ? PixelFormat.Format8bppIndexed : bpp == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
            // Only exactly 8 bits gets the gray palette; other depths up to 8 keep the default
            // palette.
            if (bpp == 8)
                SetGrayPalette(bitmap);
            bitmap.SetResolution((float)dpiX, (float)dpiY);
            return bitmap;
        }

        static void SetGrayPalette(Bitmap bitmap)
        {
            ColorPalette palette = bitmap.Palette;
            for (int i = 0; i < palette.Entries.Length; i++)
                palette.Entries[i] = Color.FromArgb(i, i, i);
            bitmap.Palette = palette;
        }

        internal static Bitmap Copy(Bitmap source)
        {
            var copy = source.Clone(new Rectangle(0, 0, source.Width, source.Height), source.PixelFormat);
            // The copy is given the source's resolution so that the output carries the same dpi.
            copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            return copy;
        }

        /// <summary>Indexed bitmaps cannot be drawn on with GDI+: they become 32 bpp.</summary>
        internal static void MakeDrawable(ref Bitmap bitmap)
        {
            // Non-indexed bitmaps are left alone. Otherwise the caller's reference is replaced and
            // the old bitmap is disposed.
            if ((bitmap.PixelFormat & PixelFormat.Indexed) == 0)
                return;
            Bitmap drawable = ToDepth(bitmap, 32, false);
            bitmap.Dispose();
            bitmap = drawable;
        }

        internal static Wpf.PixelFormat ToWpf(Bitmap bitmap)
        {
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed: return Wpf.PixelFormats.Indexed1;
                case PixelFormat.Format4bppIndexed: return Wpf.PixelFormats.Indexed4;
                // An 8-bit bitmap counts as Gray8 only when every palette entry has R equal to G
                // equal to B.
                case PixelFormat.Format8bppIndexed: return IsGray(bitmap) ? Wpf.PixelFormats.Gray8 : Wpf.PixelFormats.Indexed8;
                case PixelFormat.Format24bppRgb: return Wpf.PixelFormats.Bgr24;
                case PixelFormat.Format32bppRgb: return Wpf.PixelFormats.Bgr32;
                default: return Wpf.PixelFormats.Bgra32;
            }
        }

        static bool IsGray(Bitmap bitmap)
        {
            return bitmap.Palette.Entries.All(c => c.R == c.G && c.G == c.B);
        }

        internal static WpfImaging.BitmapSource ToWpfBitmap(Bitmap bitmap)
        {
            // Every source is first converted to 32-bit ARGB, so any GDI+ format can be passed in.
            using (Bitmap argb = ToDepth(bitmap, 32, true))
            {
                var data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    // Create reads the locked pixels, so it has to run before UnlockBits in the
                    // finally block.
                    return WpfImaging.BitmapSource.Create(argb.Width, argb.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
                        Wpf.PixelFormats.Bgra32, null, data.Scan0, data.Stride * argb.Height, data.Stride);
                }
                finally
                {
                    argb.UnlockBits(data);
                }
            }
        }

        internal static Bitmap FromWpf(WpfImaging.BitmapSource source)
        {
            // Bgra32 has the same byte layout as Format32bppArgb, so the rows can be copied
            // directly. Int32Rect.Empty copies the whole image.
            var converted = new WpfImaging.FormatConvertedBitmap(source, Wpf.PixelFormats.Bgra32, null, 0);
            var bitmap = new Bitmap(converted.PixelWidth, converted.PixelHeight, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            converted.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Stride * bitmap.Height, data.Stride);
            bitmap.UnlockBits(data);
            bitmap.SetResolution((float)source.DpiX, (float)source.DpiY);
            return bitmap;
        }

        internal static LfiContainerFormat ToContainer(ImageFormat format)
        {
            if (format.Equals(ImageFormat.Tiff)) return LfiContainerFormat.Tiff;
            if (format.Equals(ImageFormat.Jpeg)) return LfiContainerFormat.Jpeg;
            if (format.Equals(ImageFormat.Png)) return LfiContainerFormat.Png;
            // MemoryBmp, the format of bitmaps created in memory, is treated as BMP.
            if (format.Equals(ImageFormat.Bmp) || format.Equals(ImageFormat.MemoryBmp)) return LfiContainerFormat.Bmp;
            if (format.Equals(ImageFormat.Gif)) return LfiContainerFormat.Gif;
            if (format.Equals(ImageFormat.Icon)) return LfiContainerFormat.Icon;
            return LfiContainerFormat.Unknown;
        }

        internal static LfiBitmapCodec CodecOf(Image image, LfiContainerFormat container)
        {
            switch (container)
            {
                case LfiContainerFormat.Jpeg: return LfiBitmapCodec.JPEG;
                case LfiContainerFormat.Png: return LfiBitmapCodec.PNG;
                case LfiContainerFormat.Bmp: return LfiBitmapCodec.BMP;
                case LfiContainerFormat.Gif: return LfiBitmapCodec.GIF;
                case LfiContainerFormat.Tiff:
                    // TIFF tag 259 (Compression): 3 = CCITT T.4, 4 = CCITT T.6, 5 = LZW, 7 = JPEG, 8 = Deflate
                    if (image.PropertyIdList.Contains(259))
                    {
                        // The first two bytes of the tag value are read as the compression code. A
                        // code not listed here, or a missing tag, gives Uncompressed.
                        switch (BitConverter.ToUInt16(image.GetPropertyItem(259).Value, 0))
                        {
                            case 3: return LfiBitmapCodec.CCITT3;
                            case 4: return LfiBitmapCodec.CCITT4;
                            case 5: return LfiBitmapCodec.LfiBitmapCodecTiffLzw;
                            case 7: return LfiBitmapCodec.JPEG;
                            case 8: return LfiBitmapCodec.Flate;
                        }
                    }
                    return LfiBitmapCodec.Uncompressed;
                default: return LfiBitmapCodec.Auto;
            }
        }

        static ImageCodecInfo Encoder(string mime)
        {
            // First throws if no installed encoder has this MIME type.
            return ImageCodecInfo.GetImageEncoders().First(c => c.MimeType == mime);
        }

        internal static void Write(IList<LfiBitmapFrame> frames, LfiContainerFormat format, int quality, Stream stream)
        {
            if (frames.Count == 0)
                throw new InvalidOperationException("No frames to write.");
            switch (format)
            {
                case LfiContainerFormat.Jpeg:
                    {
                        var p = new EncoderParameters(1);
                        p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                        // JPEG has no alpha: 8-bit frames go through 32 bpp and all others through
                        // 24 bpp. Only the first frame is written.
                        using (Bitmap rgb = ToDepth(frames[0].Bitmap, frames[0].BitsPerPixel == 8 ? 32 : 24, false))
                            rgb.Save(stream, Encoder("image/jpeg"), p);
                        return;
                    }
                // Single-image formats write only frames[0] and ignore the rest.
                case LfiContainerFormat.Png: frames[0].Bitmap.Save(stream, ImageFormat.Png); return;
                case LfiContainerFormat.Bmp: frames[0].Bitmap.Save(stream, ImageFormat.Bmp); return;
                case LfiContainerFormat.Gif: frames[0].Bitmap.Save(stream, ImageFormat.Gif); return;
            }
            // TIFF (and the formats GDI+ cannot write): one page per frame
            ImageCodecInfo tiff = Encoder("image/tiff");
            var pages = new List<Bitmap>();
            try
            {
                foreach (LfiBitmapFrame frame in frames)
                {
                    bool fax = frame.Codec == LfiBitmapCodec.CCITT4 || frame.Codec == LfiBitmapCodec.CCITT3;
                    // CCITT needs 1 bpp, so fax frames are thresholded. All other frames are
                    // copied, so disposing the pages never disposes the callers' bitmaps.
                    pages.Add(fax && frame.BitsPerPixel != 1 ? ToDepth(frame.Bitmap, 1, false) : Copy(frame.Bitmap));
                }
                EncoderParameters Parameters(LfiBitmapFrame frame, Bitmap page, EncoderValue flag, bool first)
                {
                    var p = new EncoderParameters(first || flag != EncoderValue.FrameDimensionPage ? 2 : 2);
                    // CCITT is chosen only for a 1 bpp page. Otherwise the result is no
                    // compression for Uncompressed, and LZW for everything else.
                    EncoderValue compression = frame.Codec == LfiBitmapCodec.CCITT4 && page.PixelFormat == PixelFormat.Format1bppIndexed ? EncoderValue.CompressionCCITT4
                        : frame.Codec == LfiBitmapCodec.CCITT3 && page.PixelFormat == PixelFormat.Format1bppIndexed ? EncoderValue.CompressionCCITT3
                        : frame.Codec == LfiBitmapCodec.Uncompressed ? EncoderValue.CompressionNone : EncoderValue.CompressionLZW;
                    p.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)compression);
                    p.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)flag);
                    return p;
                }
                Bitmap firstPage = pages[0];
                // A single page is saved with only the compression parameter and no SaveFlag.
                if (pages.Count == 1)
                {
                    var p = new EncoderParameters(1);
                    p.Param[0] = Parameters(frames[0], firstPage, EncoderValue.MultiFrame, true).Param[0];
                    firstPage.Save(stream, tiff, p);
                    return;
                }
                // GDI+ multi-page TIFF needs this order: MultiFrame on the first save,
                // FrameDimensionPage for each added page, then Flush to finish the file.
                firstPage.Save(stream, tiff, Parameters(frames[0], firstPage, EncoderValue.MultiFrame, true));
                for (int i = 1; i < pages.Count; i++)
                    firstPage.SaveAdd(pages[i], Parameters(frames[i], pages[i], EncoderValue.FrameDimensionPage, false));
                var flush = new EncoderParameters(1);
                flush.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
                firstPage.SaveAdd(flush);
            }
            finally
            {
                // The pages are disposed even when encoding fails.
                foreach (Bitmap page in pages)
                    page.Dispose();
            }
        }

        internal static Bitmap Rotate(Bitmap source, double angle, LfiRotationOptions options)
        {
            // The angle is normalised into [0, 360). For example, -90 becomes 270 and 450 becomes
            // 90.
            double a = ((angle % 360) + 360) % 360;
            Bitmap result;
            // Right angles use RotateFlip, which is lossless and keeps the pixel format.
            if (a % 90 == 0)
            {
                result = Copy(source);
                if (a == 90) result.RotateFlip(RotateFlipType.Rotate90FlipNone);
                else if (a == 180) result.RotateFlip(RotateFlipType.Rotate180FlipNone);
                else if (a == 270) result.RotateFlip(RotateFlipType.Rotate270FlipNone);
                // the resolutions swap with the axes
                if (a == 90 || a == 270)
                    result.SetResolution(source.VerticalResolution, source.HorizontalResolution);
                return result;
            }
            double rad = a * Math.PI / 180;
            // The new size is the bounding box of the rotated image. For example, 100x50 at 45
            // degrees gives ceil(70.71 + 35.36) = 107 for both sides.
            int w = (int)Math.Ceiling(Math.Abs(source.Width * Math.Cos(rad)) + Math.Abs(source.Height * Math.Sin(rad)));
            int h = (int)Math.Ceiling(Math.Abs(source.Width * Math.Sin(rad)) + Math.Abs(source.Height * Math.Cos(rad)));
            result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (Graphics g = Graphics.FromImage(result))
            {
                // The corners that the rotated image does not cover come out white.
                g.Clear(Color.White);
                g.InterpolationMode = options == LfiRotationOptions.NearestNeighbor || options == LfiRotationOptions.RotateNoDither
                    ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                // The rotation is about the centre of both images.
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform((float)a);
                g.DrawImage(source, -source.Width / 2f, -source.Height / 2f, source.Width, source.Height);
            }
            // Bitonal sources stay bitonal; every other rotated result is 32-bit ARGB.
            if (source.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                Bitmap bitonal = ToDepth(result, 1, false);
                result.Dispose();
                return bitonal;
            }
            return result;
        }

        internal static Bitmap Resize(Bitmap source, int width, int height, LfiResizeOptions options)
        {
            // Each side is at least 1 pixel. The dpi scales with the size so the physical size
            // stays the same: 1000 px at 300 dpi resized to 500 px gives 150 dpi.
            var result = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            result.SetResolution((float)(source.HorizontalResolution * width / source.Width), (float)(source.VerticalResolution * height / source.Height));
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = options == LfiResizeOptions.NearestNeighbor ? InterpolationMode.NearestNeighbor
                    : options == LfiResizeOptions.Linear ? InterpolationMode.Bilinear : InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(source, new Rectangle(0, 0, width, height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
            }
            int bpp = Image.GetPixelFormatSize(source.PixelFormat);
            // Sources of 8 bits or fewer come back as 1 bpp or 8-bit gray, so a 4-bit source
            // becomes 8-bit gray.
            if (bpp <= 8)
            {
                Bitmap same = ToDepth(result, bpp == 1 ? 1 : 8, false);
                result.Dispose();
                return same;
            }
            return result;
        }

        internal static Bitmap Crop(Bitmap source, System.Windows.Int32Rect rect)
        {
            // rect must lie inside the source.
            var result = source.Clone(new Rectangle(rect.X, rect.Y, rect.Width, rect.Height), source.PixelFormat);
            result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            return result;
        }

        internal static Bitmap Threshold(Bitmap source, int threshold)
        {
            // Pixels whose gray value is at or above threshold become white.
            return ToDepth(source, 1, false, threshold);
        }

        /// <summary>The bitmap at 1 (threshold at half luminance), 8 (gray), 24 or 32 bits per pixel.</summary>
        internal static Bitmap ToDepth(Bitmap source, int bpp, bool alpha, int threshold = 128)
        {
            int w = source.Width, h = source.Height;
            Bitmap result;
            if (bpp > 8)
            {
                result = new Bitmap(w, h, bpp == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(result))
                {
                    // The drawing is composited over opaque white, so transparent areas come out
                    // white even at 32 bpp.
                    g.Clear(Color.White);
                    g.DrawImage(source, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
                }
            }
            else
            {
                result = new Bitmap(w, h, bpp == 1 ? PixelFormat.Format1bppIndexed : PixelFormat.Format8bppIndexed);
                if (bpp != 1)
                    SetGrayPalette(result);
                var data = result.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, result.PixelFormat);
                // The row buffer is one Stride long and is cleared for each row, so the unused
                // trailing bits and bytes are zero.
                var row = new byte[data.Stride];
                for (int y = 0; y < h; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                    {
                        Color c = source.GetPixel(x, y);
                        // The weights are 0.299, 0.587 and 0.114. Pure red 255 gives 76.
                        int gray = (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
                        // The pixel is blended over white by its alpha. Black at alpha 128 gives
                        // (0 + 255 * 127) / 255 = 127.
                        gray = (gray * c.A + 255 * (255 - c.A)) / 255;
                        if (bpp == 1)
                        {
                            // The leftmost pixel is the high bit: x = 10 sets mask 0x20 in byte 1.
                            // A set bit is palette index 1, which is white in the default 1 bpp
                            // palette.
                            if (gray >= threshold)
                                row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                        else
                            row[x] = (byte)gray;
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                result.UnlockBits(data);
            }
            result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            return result;
        }
    }
}
