using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Reads the image file chosen for the appearance of a digital signature: its mime type, and
    /// whether it is larger than a signature image may be, in which case a copy scaled to fit is used.
    /// </summary>
    internal static class SignatureUtilities
    {
        public const string OPENFILE_DIALOG_FILTER = "Image files (*.png;*.jpg;*.jpeg;*.gif;*.bmp)|*.png;*.jpg;*.jpeg;*.gif;*.bmp";

        /// <summary>The largest signature image kept as it is.</summary>
        private static readonly Size MaxImageSize = new Size(400, 200);

        public static string GetMimeType(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/bmp";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// Whether the image is larger than a signature image may be; null when the file is no
        /// readable image and <paramref name="throwOnError"/> is false.
        /// </summary>
        public static bool? NeedsResize(string fileName, bool throwOnError)
        {
            try
            {
                using (Image image = Image.FromFile(fileName))
                {
                    return image.Width > MaxImageSize.Width || image.Height > MaxImageSize.Height;
                }
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }

        /// <summary>The image scaled to fit the largest signature image, keeping its proportions, as PNG data.</summary>
        public static MemoryStream GetResizedImage(string fileName)
        {
            using (Image image = Image.FromFile(fileName))
            {
                double scale = Math.Min((double)MaxImageSize.Width / image.Width, (double)MaxImageSize.Height / image.Height);
                Size size = new Size(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
                using (Bitmap resized = new Bitmap(image, size))
                {
                    MemoryStream stream = new MemoryStream();
                    resized.Save(stream, ImageFormat.Png);
                    return stream;
                }
            }
        }
    }
}
