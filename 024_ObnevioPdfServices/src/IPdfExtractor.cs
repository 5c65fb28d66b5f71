using System.IO;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;

namespace Obnevio.PdfServices
{
    /// <summary>
    //#SDK: Exports a PDF document to Obnevio Document.
    //      1. Create your own Obnevio Repository client
    //      2. Instantiate PdfExtractor object
    //      3. Call ImportPDFFile, and assign page import progress delegate with SetPdfPageImportDelegate
    //      4. Check out the warning(s) via GetWarnings
    // </summary>
    public interface IPdfExtractor
    {
        /// <summary>
        /// FirstPage and LastPage bound the page range used by the import and render calls.
        /// </summary>
        int FirstPage { get; set; }
        float ImageResolution { get; set; }
        bool ImportAnnotations { get; set; }
        bool ImportEdoc { get; set; }
        bool ImportImages { get; set; }
        bool ImportPages { get; set; }
        bool ImportText { get; set; }
        int JpegQualityLevel { get; set; }
        int LastPage { get; set; }
        bool MonochromeImages { get; set; }
        string OwnerPassword { get; set; }
        PdfExtractor.PDFContentType PDFContent { get; set; }
        bool RecompressImages { get; set; }
        bool UseDirectImageExtraction { get; set; }
        string UserPassword { get; set; }

        /// <summary>
        /// Reads form fields from the file, keyed by field name.
        /// </summary>
        Dictionary<string, string> GetFieldValues(string strSrcPDFFile);
        /// <summary>
        /// GetPagesProcessed together with GetTotalPages lets a caller show progress during an
        /// import.
        /// </summary>
        int GetPagesProcessed();
        void GetPDFPagesImageAsTiff(string strSrcPDFFile, string strDestTiffFile);
        void GetPDFPagesImageAsTiffFromStream(Stream srcPDFStream, string strDestTiffFile);
        int GetTotalPages();
        /// <summary>
        /// Warnings build up across calls until ResetWarnings is called; call it before each new
        /// import to keep only that import's warnings.
        /// </summary>
        IList<string> GetWarnings();
        void ImportPDFFile(string strPDFFile, DocumentInfo doc);
        void ImportPDFPages(string strPDFFile, DocumentInfo doc);
        void ImportPDFPagesFromStream(Stream pdfStream, DocumentInfo doc);
        void ImportPDFStream(Stream pdfStream, DocumentInfo doc);
        void ResetWarnings();
        /// <summary>
        /// pContext is handed back unchanged to the callback, so the caller can find its own state
        /// there.
        /// </summary>
        void SetPdfPageImportDelegate(PdfExtractor.PdfPageImportDelegate callbackDelegate, object pContext);
    }
    
}
