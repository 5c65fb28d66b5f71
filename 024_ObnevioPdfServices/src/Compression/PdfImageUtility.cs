/*
 * Turns an LfBitmapSource into an iTextSharp Image according to ImageOption.Fidelity. Lossless
 * images go through PNG. Lossy images are downscaled if requested, JPEG-encoded and, where
 * possible, rewrapped as a DeflatedJpeg found by reflection. Bitonal images go through a
 * single-page CCITT TIFF. The encoded streams come from ImageCodecUtility and are disposed once
 * iTextSharp has built the image. MaybeScaled and MaybeConverted wrap a bitmap that may need
 * resizing or format conversion, and they dispose only a derived copy they created, never the
 * caller's original.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.codec;
using Obnevio.Imaging;
using Obnevio.Imaging.Core;
using System;
using System.IO;
using System.Reflection;

namespace Obnevio.PdfServices.Compression
{
    internal static class PdfImageUtility
    {
        internal static Image CreateImageForPdf(LfBitmapSource image, ImageOption option)
        {
            ImageFidelity fidelity = option.Fidelity;
            switch (fidelity)
            {
                case ImageFidelity.Lossless:
                    return CreateLosslessForPdf(image);
                case ImageFidelity.Lossy:
                    // Any resized copy is disposed once the JPEG image has been built. At
                    // ScalePercent 100 the original bitmap passes through untouched.
                    using (MaybeScaled scaled = new MaybeScaled(image, option.ScalePercent))
                    {
                        return CreateJpegForPdf(scaled.Image, option.Quality, true);
                    }
                case ImageFidelity.Bitonal:
                    // Bitonal fidelity requires a BlackWhite image; any other format throws
                    // ArgumentException from EncodeCcitt.
                    return CreateCcittForPdf(image);
                case ImageFidelity.Indexed:
                    return CreateIndexedForPdf(image);
                default:
                    throw new ArgumentOutOfRangeException("Unsupported value of enum ImageOption.");
            }
        }

        internal static Image CreateLosslessForPdf(LfBitmapSource image)
        {
            using (Stream stream = ImageCodecUtility.EncodePng(image))
            {
                return Image.GetInstance(stream);
            }
        }

        internal static Image CreateIndexedForPdf(LfBitmapSource image)
        {
            throw new NotImplementedException(nameof(PdfImageUtility) + "." + nameof(CreateIndexedForPdf));
        }

        internal static Image CreateCcittForPdf(LfBitmapSource image)
        {
            // iTextSharp numbers TIFF pages from 1, and this stream holds exactly one frame.
            int pageNumber = 1;
            using (Stream stream = ImageCodecUtility.EncodeCcitt(image))
            {
                return TiffImage.GetTiffImage(new RandomAccessFileOrArray(stream), pageNumber);
            }
        }

        /// <summary>
        /// Passing true for useDeflatedJpeg requests the reflection-based rewrap. If that rewrap is
        /// unavailable, the plain Jpeg image is returned.
        /// </summary>
        internal static Image CreateJpegForPdf(LfBitmapSource bitmap, int jpegQuality, bool useDeflatedJpeg)
        {
            if (null == bitmap)
            {
                throw new ArgumentNullException(nameof(bitmap));
            }
            using (Stream stream = ImageCodecUtility.EncodeJpeg(bitmap, jpegQuality))
            {
                Image pdfImage = Image.GetInstance(stream);
                if (useDeflatedJpeg)
                {
                    return CreateDeflatedJpegForPdf(pdfImage);
                }
                return pdfImage;
            }
        }

        internal static Image CreateDeflatedJpegForPdf(Image pdfImage)
        {
            if (null == pdfImage)
            {
                throw new ArgumentNullException(nameof(pdfImage));
            }

            // Only Jpeg instances can be rewrapped; any other image type read back by GetInstance
            // is returned unchanged.
            if (pdfImage is Jpeg)
            {
                return InvokeDeflatedJpegCtorOrNull(pdfImage as Jpeg) ?? pdfImage;
            }

            return pdfImage;
        }

        /// <summary>
        /// Looks up iTextSharp.text.DeflatedJpeg in the assembly that defines Jpeg and invokes its
        /// constructor that takes a Jpeg. It returns null when the type or the constructor is
        /// absent, when the constructor throws (which surfaces as TargetInvocationException), or
        /// when the type fails to load. Any other exception propagates to the caller.
        /// </summary>
        private static Image InvokeDeflatedJpegCtorOrNull(Jpeg input1)
        {
            try
            {
                Type iTextSharpTextJpegClass = typeof(Jpeg);
                Type iTextSharpTextDeflatedJpegClass = iTextSharpTextJpegClass.Assembly.GetType("iTextSharp.text.DeflatedJpeg");
                if (null == iTextSharpTextDeflatedJpegClass)
                {
                    return null;
                }
                ConstructorInfo deflatedJpegClassCtor = iTextSharpTextDeflatedJpegClass.GetConstructor
                    (
                        new Type[] { iTextSharpTextJpegClass }
                    );
                if (null == deflatedJpegClassCtor)
                {
                    return null;
                }
                object deflatedJpegClassInstance = deflatedJpegClassCtor.Invoke(new object[] { input1 });
                if (null == deflatedJpegClassInstance)
                {
                    return null;
                }
                return (Image)deflatedJpegClassInstance;
            }
            catch (TargetInvocationException)
            {
            }
            catch (TypeLoadException)
            {
            }

            return null;
        }

        /// <summary>
        /// Creates a newly allocated 1-bit BlackWhite bitmap of the given size and resolution and
        /// encodes it as CCITT. The bitmap is disposed once the encoded image exists.
        /// </summary>
        public static Image CreateBlankCcittForPdf(int width, int height, double dpiX, double dpiY)
        {
            System.Windows.Media.PixelFormat pixelFormat = System.Windows.Media.PixelFormats.BlackWhite;
            using (LfWriteableBitmap writeableBitmap = new LfWriteableBitmap(width, height, dpiX, dpiY, pixelFormat))
            {
                return CreateCcittForPdf(writeableBitmap);
            }
        }

        /// <summary>
        /// Resizes only when the rounded target size differs from the source, and takes ownership
        /// only of that resized copy.
        /// </summary>
        internal class MaybeScaled : IDisposable
        {
            public LfBitmapSource Image { get { return m_image; } }
            private LfBitmapSource m_image;

            private double m_scalePercent;

            private bool m_shouldDispose;

            public MaybeScaled(LfBitmapSource image, double scalePercent)
            {
                m_scalePercent = scalePercent;

                int origWidth = image.PixelWidth;
                int origHeight = image.PixelHeight;
                // Example: 2000x1000 at 12.5 percent gives Round(250) by Round(125), so the copy
                // is 250x125. Math.Round sends midpoints to the even number, so 25 pixels at 10
                // percent is 2.5 and becomes 2.
                int newWidth = (int)Math.Round(origWidth * scalePercent * 0.01);
                int newHeight = (int)Math.Round(origHeight * scalePercent * 0.01);

                // Both dimensions are compared, so any scale that leaves the rounded size
                // unchanged, such as 100 percent, reuses the original.
                if (newWidth != origWidth || newHeight != origHeight)
                {
                    m_shouldDispose = true;
                    m_image = new LfResizedBitmap(image, newWidth, newHeight, LfiResizeOptions.Quality);
                }
                else
                {
                    m_shouldDispose = false;
                    m_image = image;
                }
            }

            public void Dispose()
            {
                if (m_shouldDispose && m_image != null)
                {
                    m_image.Dispose();
                }
            }
        }

        /// <summary>
        /// Converts to newPixelFormat only when the source format differs; otherwise it exposes the
        /// original and will not dispose it. Callers can therefore use Image in either case and
        /// always dispose the wrapper.
        /// </summary>
        internal class MaybeConverted : IDisposable
        {
            public LfBitmapSource Image { get { return m_image; } }
            private LfBitmapSource m_image;
            private System.Windows.Media.PixelFormat m_origPixelFormat;
            private System.Windows.Media.PixelFormat m_newPixelFormat;
            private bool m_shouldDispose;

            public MaybeConverted(LfBitmapSource image, System.Windows.Media.PixelFormat newPixelFormat)
            {
                m_origPixelFormat = image.Format;
                m_newPixelFormat = newPixelFormat;

                if (newPixelFormat != m_origPixelFormat)
                {
                    m_shouldDispose = true;
                    m_image = new LfFormatConvertedBitmap(image, newPixelFormat);
                }
                else
                {
                    m_shouldDispose = false;
                    m_image = image;
                }
            }

            public void Dispose()
            {
                if (m_shouldDispose && m_image != null)
                {
                    m_image.Dispose();
                }
            }
        }
    }
}
