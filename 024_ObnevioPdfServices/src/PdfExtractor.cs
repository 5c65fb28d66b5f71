using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;
using Obnevio.DocumentServices;
using Obnevio.RepositoryAccess;

namespace Obnevio.PdfServices
{
    /// <summary>
    /// Imports a PDF into a repository document: the PDF itself as the electronic file, and for each page of
    /// FirstPage..LastPage (0 = to the end) a document page with the page's image (when the page is one
    /// scanned image that can be taken out directly) and its text. Pages whose image cannot be taken out are
    /// imported without an image and reported in the warnings.
    /// </summary>
    public class PdfExtractor : IPdfExtractor
    {
        /// <summary>What the pages of the PDF hold.</summary>
        public enum PDFContentType
        {
            Unknown,
            ImagesOnly,
            TextOnly,
            ImagesAndText,
            /// <summary>Pages with text and images: same as ImagesAndText.</summary>
            Document_Vector = ImagesAndText,
            /// <summary>Scanned pages: same as ImagesOnly.</summary>
            Document_Raster = ImagesOnly,
        }

        /// <summary>Called after each page: the page number, the pages to import and the caller's context; false cancels.</summary>
        public delegate bool PdfPageImportDelegate(int pageNumber, int totalPages, object context);

        public PdfExtractor()
        {
        }

        /// <summary>
        /// The licensed PDF component, which needs a valid licence key. No key can be checked
        /// here, so none is accepted: callers get the component's licence error.
        /// </summary>
        public PdfExtractor(string licenseKey)
        {
            throw new InvalidOperationException("The licence key of the PDF component is not valid.");
        }

        /// <summary>
        /// Pages are numbered from 1. A LastPage of 0 means up to the last page.
        /// </summary>
        internal bool m_bImportImages = true;
        internal int m_nFirstPage = 1;
        internal int m_nLastPage;

        readonly List<string> warnings = new List<string>();
        PdfPageImportDelegate callback;
        object callbackContext;
        bool canceled;
        int pagesProcessed;
        int totalPages;

        public int FirstPage { get { return m_nFirstPage; } set { m_nFirstPage = value; } }
        public int LastPage { get { return m_nLastPage; } set { m_nLastPage = value; } }
        public bool ImportImages { get { return m_bImportImages; } set { m_bImportImages = value; } }
        public float ImageResolution { get; set; } = 300f;
        public bool ImportAnnotations { get; set; }
        public bool ImportEdoc { get; set; } = true;
        public bool ImportPages { get; set; } = true;
        public bool ImportText { get; set; } = true;
        public int JpegQualityLevel { get; set; } = 75;
        public bool MonochromeImages { get; set; }
        public string OwnerPassword { get; set; }
        public string UserPassword { get; set; }
        public PDFContentType PDFContent { get; set; }
        public bool RecompressImages { get; set; }
        public bool UseDirectImageExtraction { get; set; } = true;

        internal bool IsCanceled()
        {
            return canceled;
        }

        PdfReader OpenReader(string path)
        {
            // If both passwords are set, the owner password is used. It is passed as UTF-8 bytes.
            string password = !string.IsNullOrEmpty(OwnerPassword) ? OwnerPassword : UserPassword;
            return string.IsNullOrEmpty(password) ? new PdfReader(path) : new PdfReader(path, Encoding.UTF8.GetBytes(password));
        }

        public void ImportPDFFile(string strPDFFile, DocumentInfo doc)
        {
            // The electronic file is written before the pages. Each part is imported only when its
            // own flag is set.
            if (ImportEdoc)
                new DocumentImporter { Document = doc }.ImportEdoc("application/pdf", strPDFFile);
            if (ImportPages)
                ImportPDFPages(strPDFFile, doc);
        }

        public void ImportPDFStream(Stream pdfStream, DocumentInfo doc)
        {
            // The reader works on a path, so the stream is first copied to a temp file. The file
            // is removed afterwards.
            WithTempFile(pdfStream, path => ImportPDFFile(path, doc));
        }

        public void ImportPDFPagesFromStream(Stream pdfStream, DocumentInfo doc)
        {
            WithTempFile(pdfStream, path => ImportPDFPages(path, doc));
        }

        public void ImportPDFPages(string strPDFFile, DocumentInfo doc)
        {
            // The counters are reset on every call. Warnings are not reset: they build up across
            // imports until ResetWarnings.
            canceled = false;
            pagesProcessed = 0;
            PdfReader reader = OpenReader(strPDFFile);
            try
            {
                totalPages = reader.NumberOfPages;
                // The range is clamped to the PDF. With 10 pages: FirstPage 0 gives 1, FirstPage
                // 15 gives 10, LastPage 5 with first 7 gives 7, and LastPage 0 gives 10.
                int first = Math.Min(totalPages, Math.Max(1, FirstPage));
                int last = LastPage == 0 ? totalPages : Math.Min(totalPages, Math.Max(first, LastPage));
                // Without direct extraction the map stays empty, so every page is imported without
                // an image.
                IDictionary<int, iTextSharpPage> images = new Dictionary<int, iTextSharpPage>();
                if (ImportImages && UseDirectImageExtraction)
                {
                    // The extractor takes images from every page of the PDF, not only first..last.
                    // Its keys are zero-based page indexes.
                    var imageExtractor = new iTextSharpImageExtractor(reader, this);
                    imageExtractor.ExtractPDFPages();
                    images = imageExtractor.ExtractedPages;
                }
                bool anyImage = false, anyText = false;
                for (int i = first; i <= last && !canceled; i++)
                {
                    PageInfo page = doc.AppendPage();
                    iTextSharpPage image;
                    // i is the 1-based page number, so i - 1 is the image key.
                    if (ImportImages && images.TryGetValue(i - 1, out image))
                    {
                        byte[] data = File.ReadAllBytes(image.PagePath);
                        using (Stream part = page.WritePagePart(PagePart.Image, data.Length))
                            part.Write(data, 0, data.Length);
                        // The extracted image file is a temp file and is deleted once stored in
                        // the page.
                        File.Delete(image.PagePath);
                        anyImage = true;
                    }
                    else if (ImportImages)
                    {
                        warnings.Add(string.Format("Page {0}: the page is not a single image and was imported without an image.", i));
                    }
                    if (ImportText)
                    {
                        string text = ExtractText(reader, i);
                        // A page with no text gets no text part at all.
                        if (text.Length > 0)
                        {
                            using (TextWriter writer = page.WriteTextPagePart())
                                writer.Write(text);
                            anyText = true;
                        }
                    }
                    pagesProcessed++;
                    // The callback gets the count of pages in the range, not the PDF's page count.
                    // Pages 3..5 report 3. Returning false stops before the next page, and pages
                    // already appended stay in the document.
                    if (callback != null && !callback(i, last - first + 1, callbackContext))
                        canceled = true;
                }
                // This is worked out from what was actually imported, so it is also set after a
                // cancel. If no image and no text was stored, it is Unknown.
                PDFContent = anyImage && anyText ? PDFContentType.ImagesAndText : anyImage ? PDFContentType.ImagesOnly : anyText ? PDFContentType.TextOnly : PDFContentType.Unknown;
            }
            finally
            {
                // The reader is closed even when the import fails part way.
                reader.Close();
            }
        }

        /// <summary>The text that the page's content stream shows (Tj, TJ, ' and " operands), a line per text object line.</summary>
        internal static string ExtractText(PdfReader reader, int pageNumber)
        {
            var text = new StringBuilder();
            // Only the page's own content stream is read, so text drawn inside form XObjects is
            // not reached.
            var parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(pageNumber)));
            var operands = new List<PdfObject>();
            // Parse fills operands with the operator last and returns an empty list at the end of
            // the stream.
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                switch (op)
                {
                    case "Tj":
                    case "'":
                    case "\"":
                        // ' and " move to the next line before showing text, so a line break goes
                        // first. Tj continues the current line.
                        if (op != "Tj" && text.Length > 0) text.Append("\r\n");
                        // For Tj, ' and " alike the string is the operand just before the
                        // operator. For ", the two spacing numbers come before it.
                        if (operands[operands.Count - 2] is PdfString s)
                            text.Append(s.ToUnicodeString());
                        break;
                    case "TJ":
                        // The TJ array is the only operand. Its numbers (spacing adjustments) are
                        // skipped, so words separated only by spacing run together.
                        if (operands[0] is PdfArray array)
                            foreach (PdfObject item in array.ArrayList)
                                if (item is PdfString part)
                                    text.Append(part.ToUnicodeString());
                        break;
                    case "T*":
                    case "Td":
                    case "TD":
                        // No break is added before any text exists, and Trim drops the trailing
                        // ones, so leading and trailing moves leave no blank lines.
                        if (text.Length > 0) text.Append("\r\n");
                        break;
                }
            }
            return text.ToString().Trim();
        }

        public Dictionary<string, string> GetFieldValues(string strSrcPDFFile)
        {
            var values = new Dictionary<string, string>();
            PdfReader reader = OpenReader(strSrcPDFFile);
            try
            {
                AcroFields fields = reader.AcroFields;
                foreach (string name in fields.Fields.Keys)
                    values[name] = fields.GetField(name);
            }
            finally
            {
                reader.Close();
            }
            return values;
        }

        public void GetPDFPagesImageAsTiff(string strSrcPDFFile, string strDestTiffFile)
        {
            PdfReader reader = OpenReader(strSrcPDFFile);
            try
            {
                var imageExtractor = new iTextSharpImageExtractor(reader, this);
                imageExtractor.ExtractPDFPages();
                var encoder = new Obnevio.Imaging.LfiBitmapEncoder(Obnevio.Imaging.LfiContainerFormat.Tiff);
                var decoders = new List<Obnevio.Imaging.LfiBitmapDecoder>();
                try
                {
                    // Keys are sorted so the TIFF frames follow page order, whatever order the
                    // dictionary enumerates in.
                    var pageIndexes = new List<int>(imageExtractor.ExtractedPages.Keys);
                    pageIndexes.Sort();
                    foreach (int index in pageIndexes)
                    {
                        string path = imageExtractor.ExtractedPages[index].PagePath;
                        // Decoders are kept until after Save and disposed in the finally block.
                        var decoder = new Obnevio.Imaging.LfiBitmapDecoder(new Uri(Path.GetFullPath(path)), System.Windows.Media.Imaging.BitmapCreateOptions.None);
                        decoders.Add(decoder);
                        encoder.Frames.Add(new Obnevio.Imaging.LfiBitmapFrame(decoder.Frames[0], Obnevio.Imaging.LfiBitmapCodec.Auto));
                    }
                    // If no page yields an image, the method throws. The finally blocks still
                    // remove the temp files and close the reader.
                    if (encoder.Frames.Count == 0)
                        throw new InvalidOperationException("The PDF has no page images that can be taken out.");
                    encoder.Save(strDestTiffFile);
                }
                finally
                {
                    foreach (var decoder in decoders)
                        decoder.Dispose();
                    // The extracted temp images are deleted whether or not the TIFF was saved.
                    foreach (var page in imageExtractor.ExtractedPages.Values)
                        File.Delete(page.PagePath);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public void GetPDFPagesImageAsTiffFromStream(Stream srcPDFStream, string strDestTiffFile)
        {
            WithTempFile(srcPDFStream, path => GetPDFPagesImageAsTiff(path, strDestTiffFile));
        }

        public int GetPagesProcessed() { return pagesProcessed; }

        public int GetTotalPages() { return totalPages; }

        public IList<string> GetWarnings() { return warnings; }

        public void ResetWarnings() { warnings.Clear(); }

        public void SetPdfPageImportDelegate(PdfPageImportDelegate callbackDelegate, object pContext)
        {
            callback = callbackDelegate;
            callbackContext = pContext;
        }

        static void WithTempFile(Stream stream, Action<string> action)
        {
            // GetTempFileName creates an empty file, and File.Create truncates it. The stream is
            // copied from its current position. The file is deleted even if the action throws.
            string path = Path.GetTempFileName();
            try
            {
                using (var file = File.Create(path))
                    stream.CopyTo(file);
                action(path);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    /// <summary>Tells whether a PDF page carries annotations other than links, form widgets and popups.</summary>
    internal static class AnnotsImporter
    {
        public static bool HasOtherAnnotations(PdfDictionary page)
        {
            // A page with no /Annots array has no annotations of any kind.
            PdfArray annots = page.GetAsArray(PdfName.Annots);
            if (annots == null)
                return false;
            foreach (PdfObject item in annots.ArrayList)
            {
                // Entries may be indirect references, so they are resolved first. Entries that are
                // not dictionaries are skipped.
                var annot = PdfReader.GetPdfObject(item) as PdfDictionary;
                PdfName subtype = annot == null ? null : annot.GetAsName(PdfName.Subtype);
                // An annotation without a /Subtype does not count.
                if (subtype != null && !subtype.Equals(PdfName.Link) && !subtype.Equals(PdfName.Widget) && !subtype.Equals(PdfName.Popup))
                    return true;
            }
            return false;
        }
    }
}
