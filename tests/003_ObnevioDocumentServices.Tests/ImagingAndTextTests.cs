using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Obnevio.DocumentServices;
using Obnevio.Imaging;
using Xunit;

namespace Obnevio.DocumentServices.Tests
{
    public class ImagingAndTextTests
    {
        /// <summary>A 4x2 image at 200x100 dpi with a red top-left pixel.</summary>
        static LfiBitmapSource Sample()
        {
            var bitmap = new Bitmap(4, 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            bitmap.SetPixel(0, 0, Color.Red);
            bitmap.SetResolution(200, 100);
            return new LfiBitmapSource(bitmap);
        }

        [Fact]
        public void Rotation_RightAngleSwapsSizeAndResolution_AndMovesPixels()
        {
            var rotated = new LfiRotatedBitmap(Sample(), 90, LfiRotationOptions.Default);
            Assert.Equal(2, rotated.PixelWidth);
            Assert.Equal(4, rotated.PixelHeight);
            Assert.Equal(100, rotated.DpiX, 1);
            Assert.Equal(200, rotated.DpiY, 1);
            // clockwise: the top-left pixel goes to the top-right corner
            Assert.Equal(Color.Red.ToArgb(), rotated.Bitmap.GetPixel(1, 0).ToArgb());

            var upsideDown = new LfiRotatedBitmap(Sample(), 180, LfiRotationOptions.Default);
            Assert.Equal(Color.Red.ToArgb(), upsideDown.Bitmap.GetPixel(3, 1).ToArgb());
        }

        [Fact]
        public void Resize_ScalesResolutionWithSize()
        {
            var resized = new LfiResizedBitmap(Sample(), 8, 1, LfiResizeOptions.NearestNeighbor);
            Assert.Equal(8, resized.PixelWidth);
            Assert.Equal(1, resized.PixelHeight);
            Assert.Equal(400, resized.DpiX, 1);
            Assert.Equal(50, resized.DpiY, 1);
        }

        [Fact]
        public void Redaction_ReplacesOnlyRedactedCharacters_OrLeavesThemOut()
        {
            var positions = new List<RedactedRange> { new RedactedRange { Start = 12, End = 14 } };
            // the line holds positions 10..17; line breaks are never redacted
            Assert.Equal("ab###fg\r\n", TextExporter.GetRedactedString(positions, "abcdefg\r\n", 10, 16, '#'));
            Assert.Equal("abfg", TextExporter.GetRedactedString(positions, "abcdefg", 10, 16, char.MinValue));
        }

        [Fact]
        public void TextPaging_WrapsAtSpacesAndStartsPagesByLinesAndFormFeeds()
        {
            string file = Path.GetTempFileName();
            var paging = new ImportEngineTextPaging(file, new StringReader("one two three\nfour\f five"))
            {
                CharactersPerLine = 8,
                TextLinesPerPage = 2,
            };
            Assert.Equal(3, paging.Process());
            string all = System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(file));
            var pages = new List<string>();
            foreach (TextPageRange range in paging.GetPages())
                pages.Add(all.Substring((int)range.Start / 2, (int)(range.End - range.Start + 1) / 2));
            Assert.Equal(new[] { "one two\r\nthree\r\n", "four\r\n", " five\r\n" }, pages);
            File.Delete(file);
        }
    }
}
