/*
 * Four image fidelity kinds; the image writers check masks against Bitonal.
 */
namespace Obnevio.PdfServices.Compression
{
    internal enum ImageFidelity
    {
        Lossless,
        Lossy,
        Bitonal,
        Indexed
    }
}
