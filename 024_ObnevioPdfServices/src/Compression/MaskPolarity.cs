namespace Obnevio.PdfServices.Compression
{
    /// <summary>
    /// How a bitonal mask is read: Normal paints where the mask is black, Inverted where it is white;
    /// InputMask takes the mask as the PDF image mask it already is.
    /// </summary>
    public enum MaskPolarity
    {
        Normal,
        Inverted,
        InputMask,
    }
}
