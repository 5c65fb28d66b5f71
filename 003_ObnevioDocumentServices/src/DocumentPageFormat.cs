namespace Obnevio.DocumentServices
{
    /// <summary>The file format that exported pages are written in.</summary>
    public enum DocumentPageFormat
    {
        Tiff,
        TiffJpeg,
        TiffFlate,
        Jpeg,
        JpegXR,
        Png,
        Bmp,
        Gif,
        Pcx,
        Text,
        OptimalPdf,
        OptimalPdfA,
    }
}
