/*
 * Places an image with a transparency mask on a PDF page. The constructor converts both bitmaps to
 * iTextSharp images right away, so the source bitmaps are no longer needed once it returns. It
 * turns the second image into a mask, inverts it when the polarity is Inverted, and attaches it to
 * the first. Writing positions both images but adds only the main image, which carries the mask
 * with it.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.Imaging;
using Obnevio.Imaging.Core;

namespace Obnevio.PdfServices.Compression.ImageWriters
{
    internal class AlphaImageWriter : ImageWriterBase
    {
        public Image Image { get; private set; }
        public Image MaskImage { get; private set; }

        public AlphaImageWriter(PositionRect position, LfBitmapSource image, ImageOption imageOption, LfBitmapSource maskImage, MaskOption maskOption) 
            : base(position)
        {
            ThrowIfBitmapNull(image, "image");
            ThrowIfMaskBitonal(maskOption);
            ThrowIfMaskBitonal(maskImage);
            Image = PdfImageUtility.CreateImageForPdf(image, imageOption);
            MaskImage = PdfImageUtility.CreateImageForPdf(maskImage, maskOption.ToImageOption());
            MaskImage.MakeMask();
            if (maskOption.Polarity == MaskPolarity.Inverted)
            {
                MaskImage.Inverted = true;
            }
            Image.ImageMask = MaskImage;
        }

        public override void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            Action<Image> setImagePosition = ImagePositionSetter();
            setImagePosition(Image);
            setImagePosition(MaskImage);
            pdfWriter.DirectContent.AddImage(Image);
        }
    }
}
