/*
 * Encoding settings for a mask image, plus its polarity. ToImageOption keeps fidelity and quality
 * but drops polarity. It leaves ScalePercent at its default of 100, so masks are never resized.
 */
namespace Obnevio.PdfServices.Compression
{
    internal class MaskOption
    {
        public ImageFidelity Fidelity { get; set; }

        public int Quality { get; set; }

        public MaskPolarity Polarity { get; set; }

        public MaskOption(ImageFidelity fidelity, int quality, MaskPolarity polarity)
        {
            Fidelity = fidelity;
            Quality = quality;
            Polarity = polarity;
        }

        public ImageOption ToImageOption()
        {
            return new ImageOption
            {
                Fidelity = Fidelity,
                Quality = Quality,
            };
        }
    }
}
