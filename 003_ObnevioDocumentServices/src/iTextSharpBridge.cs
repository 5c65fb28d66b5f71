// Bridge from the iTextSharp 5.x API the code is written against to the served port iTextSharp.LGPLv2.Core
// (a port of 4.1.6 with PascalCase names): the types and members the port lacks under the names the code calls.
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Obnevio.DocumentServices
{
    /// <summary>The ICC-based colour space under its 5.x name.</summary>
    internal class PdfICCBased : PdfIccBased
    {
        public PdfICCBased(IccProfile profile) : base(profile) { }
    }

    /// <summary>ICC profiles under their 5.x name.</summary>
    internal static class ICC_Profile
    {
        public static IccProfile GetInstance(byte[] data) { return IccProfile.GetInstance(data); }
    }

    internal static class PdfContentByteBridge
    {
        /// <summary>5.x spelling of the port's SetRgbColorFillF.</summary>
        public static void SetRGBColorFillF(this PdfContentByte content, float red, float green, float blue)
        {
            content.SetRgbColorFillF(red, green, blue);
        }
    }
}

namespace Obnevio.DocumentServices
{
    internal static class PdfContentByteTextBridge
    {
        /// <summary>Writes text as a PDF string operand shown with Tj (the annotation's default appearance text).</summary>
        public static void FormatText(this iTextSharp.text.pdf.PdfContentByte content, string text)
        {
            byte[] bytes = iTextSharp.text.pdf.PdfEncodings.ConvertToBytes(text ?? "", iTextSharp.text.pdf.PdfObject.TEXT_UNICODE);
            content.InternalBuffer.Append(iTextSharp.text.pdf.PdfContentByte.EscapeString(bytes)).Append(" Tj");
        }
    }
}
