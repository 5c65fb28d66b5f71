/*
 * Draws bitmaps onto a PDF page through iTextSharp's direct content. Each writer checks its inputs
 * and converts its bitmaps to iTextSharp images in its constructor, so bad input fails before the
 * page is touched. Drawing happens later in WriteToPdfPage. A shared base keeps the target
 * rectangle and turns it into a bottom-left-origin scale and position, applied to each image just
 * before it is added. The three writers draw an opaque image, an image clipped by a bitonal CCITT
 * mask, and a bitonal mask filled with one solid color.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.Imaging.Core;
using System;
using System.Windows.Media;

namespace Obnevio.PdfServices.Compression.ImageWriters
{
    internal interface ImageWriter
    {
        void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter);
    }

    /// <summary>
    /// Holds the page rectangle and the argument checks shared by the concrete writers.
    /// </summary>
    internal abstract class ImageWriterBase : ImageWriter
    {
        public PositionRect Position { get; private set; }

        protected ImageWriterBase(PositionRect position)
        {
            this.Position = position;
        }

        /// <summary>
        /// Converts Position to a bottom-left origin once, since PDF page space measures y upward.
        /// It returns a closure that scales each image to that exact width and height and puts its
        /// lower-left corner at the rectangle's left and bottom. Aspect ratio is not kept.
        /// </summary>
        protected Action<Image> ImagePositionSetter()
        {
            PositionRect originBottomLeftPositionRect = new PositionRect(this.Position, PositionOrigin.BottomLeft);

            float originBottomLeftWidth = originBottomLeftPositionRect.RectWidth;
            float originBottomLeftHeight = originBottomLeftPositionRect.RectHeight;
            float originBottomLeftLeft = originBottomLeftPositionRect.RectLeft;
            float originBottomLeftBottom = originBottomLeftPositionRect.RectBottom;

            return image =>
            {
                image.ScaleAbsolute(originBottomLeftWidth, originBottomLeftHeight);
                image.SetAbsolutePosition(originBottomLeftLeft, originBottomLeftBottom);
            };
        }
        protected void ThrowIfBitmapNull(LfBitmapSource bitmap, string paramName)
        {
            if (bitmap is null)
            {
                throw new ArgumentNullException(paramName);
            }
        }
        /// <summary>
        /// A null bitmap always reports the parameter name "maskImage", whichever argument the
        /// caller passed; a BlackWhite pixel format is rejected.
        /// </summary>
        protected void ThrowIfMaskBitonal(LfBitmapSource bitmap)
        {
            this.ThrowIfBitmapNull(bitmap, "maskImage");
            if (bitmap.Format == PixelFormats.BlackWhite)
            {
                throw new ArgumentException("This ImageWriter expects MaskImage to be not Bitonal.");
            }
        }
        /// <summary>
        /// Requires exactly PixelFormats.BlackWhite, the one-bit format the mask writers encode as
        /// CCITT.
        /// </summary>
        protected void ThrowIfMaskNotBitonal(LfBitmapSource bitmap)
        {
            this.ThrowIfBitmapNull(bitmap, "maskImage");
            if (bitmap.Format != PixelFormats.BlackWhite)
            {
                throw new ArgumentException("This ImageWriter expects MaskImage to be Bitonal.");
            }
        }
        /// <summary>
        /// These overloads judge a MaskOption by its Fidelity setting instead of by a bitmap's
        /// pixel format.
        /// </summary>
        protected void ThrowIfMaskBitonal(MaskOption maskOption)
        {
            if (maskOption is null)
            {
                throw new ArgumentNullException(nameof(maskOption));
            }

            if (maskOption.Fidelity == ImageFidelity.Bitonal)
            {
                throw new ArgumentException("This ImageWriter expects MaskOption.Fidelity to be not Bitonal.");
            }
        }
        protected void ThrowIfMaskNotBitonal(MaskOption maskOption)
        {
            if (maskOption is null)
            {
                throw new ArgumentNullException(nameof(maskOption));
            }

            if (maskOption.Fidelity != ImageFidelity.Bitonal)
            {
                throw new ArgumentException("This ImageWriter expects MaskOption.Fidelity to be Bitonal.");
            }
        }
        public abstract void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter);
    }

    internal class OpaqueImageWriter : ImageWriterBase
    {
        public Image Image { get; private set; }

        public OpaqueImageWriter(PositionRect position, LfBitmapSource image, ImageOption imageOption) : base(position)
        {
            this.ThrowIfBitmapNull(image, "image");
            // Conversion is done once here, so every later WriteToPdfPage call adds the same Image
            // object.
            this.Image = PdfImageUtility.CreateImageForPdf(image, imageOption);
        }

        public override void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            this.ImagePositionSetter().Invoke(this.Image);
            pdfWriter.DirectContent.AddImage(this.Image);
        }
    }

    internal class MaskedImageWriter : ImageWriterBase
    {
        public Image Image { get; private set; }
        public Image MaskImage { get; private set; }

        public MaskedImageWriter(PositionRect position, LfBitmapSource image, ImageOption imageOption, LfBitmapSource maskImage, MaskPolarity maskPolarity) : base(position)
        {
            this.ThrowIfBitmapNull(image, "image");
            // Both inputs are validated before any conversion, so a bad mask throws without
            // building the main image.
            this.ThrowIfMaskNotBitonal(maskImage);
            this.Image = PdfImageUtility.CreateImageForPdf(image, imageOption);
            this.MaskImage = PdfImageUtility.CreateCcittForPdf(maskImage);
            // Marks the CCITT image as a mask, which it must be before it is attached as the
            // image's ImageMask below.
            this.MaskImage.MakeMask();

            // With InputMask polarity the mask is inverted, swapping which of its two pixel values
            // lets the image show.
            if (maskPolarity == MaskPolarity.InputMask)
            {
                this.MaskImage.Inverted = true;
            }

            this.Image.ImageMask = this.MaskImage;
        }

        public override void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            Action<Image> imagePositionSetter = this.ImagePositionSetter();
            imagePositionSetter.Invoke(this.Image);
            // The mask gets the same scale and position so it covers the image exactly; only the
            // image is added, carrying its mask.
            imagePositionSetter.Invoke(this.MaskImage);
            pdfWriter.DirectContent.AddImage(this.Image);
        }
    }

    internal class StencilWriter : ImageWriterBase
    {
        public Image MaskImage { get; private set; }
        public iTextSharp.text.BaseColor Color { get; private set; }

        /// <summary>
        /// Same mask conversion and polarity handling as MaskedImageWriter, but with no image
        /// behind the mask.
        /// </summary>
        public StencilWriter(PositionRect position, LfBitmapSource mask, iTextSharp.text.BaseColor color, MaskPolarity maskPolarity) : base(position)
        {
            this.ThrowIfMaskNotBitonal(mask);
            this.MaskImage = PdfImageUtility.CreateCcittForPdf(mask);
            this.MaskImage.MakeMask();
            this.Color = color;

            if (maskPolarity == MaskPolarity.InputMask)
            {
                this.MaskImage.Inverted = true;
            }
        }

        public override void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            this.ImagePositionSetter().Invoke(this.MaskImage);
            PdfContentByte pdfContent = pdfWriter.DirectContent;

            // Saving and restoring the graphics state in try/finally keeps this fill color from
            // leaking into later page content, even if AddImage throws.
            pdfContent.SaveState();
            try
            {
                // A stencil mask is painted in the current fill color, so the fill must be set
                // before the mask is added.
                pdfContent.SetRgbColorFill(this.Color.R, this.Color.G, this.Color.B);
                pdfContent.AddImage(this.MaskImage);
            }
            finally
            {
                pdfContent.RestoreState();
            }
        }
    }
}
