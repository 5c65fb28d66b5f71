/*
 * Decodes image files into bitmaps and encodes single bitmaps into in-memory PNG, JPEG or
 * CCITT4-coded fax streams. Each public encoder checks its arguments, picks a container and codec,
 * and hands off to Internal_EncodeSingleImage. That method builds the encoder, applies any option
 * setter, adds one frame, saves into a MemoryStream and rewinds it. The caller owns every returned
 * stream and must dispose it.
 */
using Obnevio.Imaging;
using Obnevio.Imaging.Core;
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Obnevio.PdfServices.Compression
{
    internal static class ImageCodecUtility
    {
        /// <summary>
        /// The Uri is built straight from the string, so a relative path throws UriFormatException.
        /// The frame count returned here gives DecodeImage its valid index range, 0 through count
        /// minus 1.
        /// </summary>
        internal static int GetNumPages(string imageFilename)
        {
            BitmapCreateOptions options = BitmapCreateOptions.None;
            Uri uri = new Uri(imageFilename);
            LfiBitmapDecoder decoder = new LfiBitmapDecoder(uri, options);
            return decoder.Frames.Count;
        }

        /// <summary>
        /// A new decoder is created on each call, and frameIndex is zero-based.
        /// </summary>
        internal static LfBitmapSource DecodeImage(string imageFilename, int frameIndex = 0)
        {
            BitmapCreateOptions options = BitmapCreateOptions.None;
            Uri uri = new Uri(imageFilename);
            LfiBitmapDecoder decoder = new LfiBitmapDecoder(uri, options);
            return decoder.Frames[frameIndex].DecodeCoreBitmap();
        }

        internal static Stream EncodePng(LfBitmapSource image)
        {
            ThrowIfImageNull(image);
            LfiContainerFormat container = LfiContainerFormat.Png;
            LfiBitmapCodec codec = LfiBitmapCodec.Auto;
            return Internal_EncodeSingleImage(image, container, codec);
        }

        /// <summary>
        /// Quality is checked here before any encoder exists, so 101 or -1 fails with
        /// ArgumentOutOfRangeException. The captured value is applied through the setter before the
        /// frame is added.
        /// </summary>
        internal static Stream EncodeJpeg(LfBitmapSource image, int jpegQuality)
        {
            ThrowIfImageNull(image);
            ThrowIfInvalidJpegQuality(jpegQuality);
            LfiContainerFormat container = LfiContainerFormat.Jpeg;
            LfiBitmapCodec codec = LfiBitmapCodec.Jpeg;
            Action<LfiBitmapEncoder> setJpegQuality = delegate (LfiBitmapEncoder encoder)
            {
                encoder.Quality = jpegQuality; // will throw if 0 <= jpegQuality <= 100 is unsatisfied
            };
            return Internal_EncodeSingleImage(image, container, codec, setJpegQuality);
        }

        internal static Stream EncodeCcitt(LfBitmapSource image) // aka encode tiff
        {
            // This also rejects null, because the format check calls ThrowIfImageNull first. Only
            // 1-bit BlackWhite input passes.
            ThrowIfImagePixelFormatDifferent(image, System.Windows.Media.PixelFormats.BlackWhite, nameof(EncodeCcitt));
            LfiContainerFormat container = LfiContainerFormat.Fax;
            LfiBitmapCodec codec = LfiBitmapCodec.CCITT4;
            return Internal_EncodeSingleImage(image, container, codec);
        }

        private static MemoryStream Internal_EncodeSingleImage
        (
            LfBitmapSource image,
            LfiContainerFormat container,
            LfiBitmapCodec codec,
            Action<LfiBitmapEncoder> encoderOptionSetter = null // called only if not null; may throw
        )
        {
            LfiBitmapEncoder encoder = new LfiBitmapEncoder(container);
            if (encoderOptionSetter != null)
            {
                encoderOptionSetter(encoder);
            }
            encoder.Frames.Add(new LfiBitmapFrame(image, codec));
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                // If saving fails, the stream is disposed and the exception is rethrown, so no
                // half-written stream reaches the caller.
                encoder.Save(memoryStream);
            }
            catch
            {
                memoryStream.Dispose();
                throw;
            }
            // Rewinding lets readers such as Image.GetInstance start at the first encoded byte
            // rather than at the end of what was written.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        private static void ThrowIfImageNull(LfBitmapSource image)
        {
            if (null == image)
            {
                throw new ArgumentNullException("Image cannot be null.");
            }
        }

        private static void ThrowIfInvalidJpegQuality(int jpegQuality)
        {
            if (jpegQuality < 0 || 100 < jpegQuality)
            {
                throw new ArgumentOutOfRangeException("Jpeg quality must be between 0 and 100.");
            }
        }

        private static void ThrowIfImagePixelFormatDifferent(LfBitmapSource image, System.Windows.Media.PixelFormat pixelFormat, string callingMethod)
        {
            ThrowIfImageNull(image);
            if (image.Format != pixelFormat)
            {
                throw new ArgumentException(callingMethod + " only accepts image of pixel format " + pixelFormat.ToString());
            }
        }
    }
}
