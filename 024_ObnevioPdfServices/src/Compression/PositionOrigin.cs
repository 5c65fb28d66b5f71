/*
 * Says which corner position rectangle coordinates are measured from.
 */
namespace Obnevio.PdfServices.Compression
{
    internal enum PositionOrigin
    {
        TopLeft,
        BottomLeft
    }
}
