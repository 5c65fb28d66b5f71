using System.Drawing;
using Bitmap = System.Drawing.Bitmap;
using System.Drawing.Imaging;
using System.IO;
using Obnevio.Imaging;
using Obnevio.Imaging.Core;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Turns a stamp's stored image into a two-colour bitmap: the stamp's dark pixels in the stamp colour,
    /// the rest white (palette entry 0 is the colour, entry 1 white).
    /// </summary>
    internal static class StampBitmapConverter
    {
        public static LfiBitmapSource GetBitmapFromStamp(byte[] imageData, LfColor color)
        {
            return GetCoreBitmapFromStamp(imageData, color);
        }

        public static LfBitmapSource GetCoreBitmapFromStamp(byte[] imageData, LfColor color)
        {
            using (var decoded = new LfWriteableBitmap(imageData))
            {
                Bitmap bitonal = LfiImagingUtil.ToDepth(decoded.Bitmap, 1, false);
                ColorPalette palette = bitonal.Palette;
                palette.Entries[0] = Color.FromArgb(255, color.R, color.G, color.B);
                palette.Entries[1] = Color.White;
                bitonal.Palette = palette;
                return new StampBitmap(bitonal);
            }
        }

        sealed class StampBitmap : LfBitmapSource
        {
            public StampBitmap(Bitmap bitmap) : base(bitmap) { }
        }
    }
}
