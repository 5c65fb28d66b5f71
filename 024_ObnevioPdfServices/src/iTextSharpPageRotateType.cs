/*
 * Lists four page rotation values, ROTATE0 through ROTATE270, ascending.
 */
namespace Obnevio.PdfServices
{
    internal enum iTextSharpPageRotateType
    {
        ROTATE0,
        ROTATE90,
        ROTATE180,
        ROTATE270
    }
}
