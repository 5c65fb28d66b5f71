/*
 * Holds the encoding settings for one image. The defaults are lossy JPEG at quality 75 with no
 * resizing (100 percent).
 */
namespace Obnevio.PdfServices.Compression
{
    internal class ImageOption
    {
        public ImageFidelity Fidelity { get; set; }
        public int Quality { get; set; }
        public double ScalePercent { get; set; }
        public ImageOption()
        {
            Fidelity = ImageFidelity.Lossy;
            Quality = 75;
            ScalePercent = 100.0;
        }
    }
}
