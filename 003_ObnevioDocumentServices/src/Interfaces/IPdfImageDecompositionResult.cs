using System;
using Obnevio.RepositoryAccess;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Document = iTextSharp.text.Document;

namespace Obnevio.DocumentServices.Interfaces
{
    /// <summary>
    /// Results own PDF resources and must be disposed after WriteToPdfPage.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPdfImageDecompositionResult : IDisposable
    {
        IPageContents PageInfo { get; }
        int PDFXConformance { get; }
        char PdfVersion { get; }
        float Width { get; }
        float Height { get; }
        float AbsoluteX { get; }
        float AbsoluteY { get; }
        int DpiX { get; }
        int DpiY { get; }
        /// <summary>
        /// ScaledWidth and ScaledHeight reflect the latest Scale call; Width and Height stay the
        /// unscaled size.
        /// </summary>
        float ScaledWidth { get; }
        float ScaledHeight { get; }

        void ScalePercent(float percent);
        void ScalePercent(float percentX, float percentY);
        /// <summary>
        /// Returns true when the image must be rescaled to fit the new page size.
        /// </summary>
        bool SetPageSize(Rectangle pageSize);	//return true if rescale image is needed
        bool SetMargins(float marginLeft, float marginRight, float marginTop, float marginBottom);	//return true if rescale image is needed
        void ScaleAbsolute(float newWidth, float newHeight);// if this can shrink or enlarge  the output page 
        void ScaleAbsoluteHeight(float newHeight); // this will keep the old width
        void ScaleAbsoluteWidth(float newWidth); // this will keep the old height

        /// <summary>
        /// Coordinates are in PDF points measured from the lower-left corner of the page.
        /// </summary>
        void SetAbsolutePosition(float absoluteX, float absoluteY);
        /// <summary>
        /// Scales proportionally so that both dimensions fit inside the given box.
        /// </summary>
        void ScaleToFit(float fitWidth, float fitHeight);
        void SetDpi(int dpiX, int dpiY);
        [CLSCompliant(false)]
        void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter);
    }
}
