using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.Imaging.Core;
using Obnevio.PdfServices;
using Obnevio.PdfServices.Compression;
using Xunit;

namespace Obnevio.PdfServices.Tests
{
    public class DecompositionAndPdfTests
    {
        /// <summary>
        /// Pixels are stored blue, green, red. Rows are Stride apart, which may exceed width × 3.
        /// </summary>
        static Bitmap Page(int width, int height, byte blue, byte green, byte red)
        {
            var page = new Bitmap(width, height, PixelFormat.Bgr24);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = y * page.Stride + x * 3;
                    page.Data[o] = blue; page.Data[o + 1] = green; page.Data[o + 2] = red;
                }
            return page;
        }

        [Fact]
        public void PageOfOneColour_BecomesOneColourLayer()
        {
            var algorithm = new DocumentContrastAlphaTwo();
            algorithm.Initialize(Page(16, 8, 10, 200, 30));
            var layer = Assert.IsType<ColorLayer>(algorithm.Layers.Single());
            // FromArgb takes red, green, blue, the reverse of Page's byte order: (30, 200, 10).
            Assert.Equal(System.Drawing.Color.FromArgb(30, 200, 10), layer.Color);
        }

        [Fact]
        public void TextOnPaper_BecomesScaledBackgroundAndStencilInTheTextColour()
        {
            Bitmap page = Page(16, 8, 230, 240, 250);
            // a dark blue "stroke" of four pixels
            for (int x = 2; x < 6; x++)
            {
                int o = 3 * page.Stride + x * 3;
                page.Data[o] = 120; page.Data[o + 1] = 0; page.Data[o + 2] = 0;
            }
            // At 50 percent the 16-pixel-wide background becomes 8 wide.
            var algorithm = new DocumentContrastAlphaTwo { ColorLayerScalePercent = 50 };
            algorithm.Initialize(page);

            // The background comes first, then the stencil drawn over it.
            Assert.Equal(new[] { LayerType.OpaqueImageLayer, LayerType.StencilLayer }, algorithm.Layers.Select(l => l.LayerType).ToArray());
            Bitmap background = algorithm.Layers[0].Image;
            Assert.Equal(8, background.Width);
            // the stroke is taken out of the background, which keeps the paper colour
            Assert.Equal(new byte[] { 230, 240, 250 }, background.Data.Skip(1 * background.Stride + 1 * 3).Take(3).ToArray());
            var stencil = (StencilLayer)algorithm.Layers[1];
            // The stroke's bytes 120, 0, 0 are blue 120, so red 0, green 0, blue 120.
            Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 120), stencil.Color);
            // The mask has one byte per pixel on row 3: x = 2 lies on the stroke (0), x = 6 past
            // it (255).
            Assert.Equal(0, stencil.MaskImage.Data[3 * stencil.MaskImage.Stride + 2]);
            Assert.Equal(255, stencil.MaskImage.Data[3 * stencil.MaskImage.Stride + 6]);
        }

        [Fact]
        public void SpecialCaseDetect_TellsGrayAndBlackWhitePages()
        {
            var detect = new ColorSpecialCaseDetect();
            Bitmap page = Page(4, 4, 255, 255, 255);
            // One black pixel on white: black-white and gray, but not a single pixel value.
            page.Data[0] = page.Data[1] = page.Data[2] = 0;
            detect.Initialize(page);
            Assert.True(detect.IsBlackWhite);
            Assert.True(detect.IsGray);
            Assert.False(detect.IsSamePixelValue);

            // With blue at 90 and green and red at 0, the pixel is no longer gray.
            page.Data[0] = 90;
            detect.Initialize(page);
            Assert.False(detect.IsGray);
        }

        [Fact]
        public void PdfText_IsReadFromThePageContent()
        {
            var pdf = new MemoryStream();
            var document = new Document(PageSize.Letter);
            PdfWriter.GetInstance(document, pdf);
            document.Open();
            document.Add(new Paragraph("Hello import"));
            document.NewPage();
            document.Add(new Paragraph("Second page"));
            // Closing the document writes the PDF. ToArray still works on the closed MemoryStream.
            document.Close();

            var reader = new PdfReader(pdf.ToArray());
            Assert.Equal(2, reader.NumberOfPages);
            // Page numbers start at 1.
            Assert.Equal("Hello import", PdfExtractor.ExtractText(reader, 1));
            Assert.Equal("Second page", PdfExtractor.ExtractText(reader, 2));
        }
    }
}
