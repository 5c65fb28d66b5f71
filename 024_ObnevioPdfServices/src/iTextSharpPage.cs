/*
 * Holds a page path and an image height as two settable properties.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.RepositoryAccess;

namespace Obnevio.PdfServices
{
    class iTextSharpPage
    {
        public string PagePath { get; set; }

        public int ImageHeight { get; set; }
    }
}
