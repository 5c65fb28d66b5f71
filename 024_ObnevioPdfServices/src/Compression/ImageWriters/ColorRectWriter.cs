/*
 * Fills a page rectangle with a solid color. The rectangle is converted to bottom-left PDF
 * coordinates through PositionRect.Rect, and its background color is drawn through the writer's
 * direct content.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Color = iTextSharp.text.BaseColor;

namespace Obnevio.PdfServices.Compression.ImageWriters
{
    internal class ColorRectWriter : ImageWriterBase
    {
        public Color Color { get; private set; }
        public ColorRectWriter(PositionRect position, Color color) : base(position)
        {
            Color = color;
        }

        public override void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            Rectangle itextRect = new Rectangle(Position.Rect);
            itextRect.BackgroundColor = Color;
            PdfContentByte cb = pdfWriter.DirectContent;
            // Saving and then restoring the graphics state keeps this fill color from carrying
            // into later drawing.
            cb.SaveState();
            try
            {
                cb.Rectangle(itextRect);
            }
            finally
            {
                cb.RestoreState();
            }
        }
    }
}
