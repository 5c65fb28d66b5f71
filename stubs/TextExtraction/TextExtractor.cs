// Stand-in for the text extraction engine (the filter that pulls text out of electronic files), an
// outside engine that is not part of this build: a small working replacement for the kinds of file the
// build can read. Plain text is read in the encoding its byte-order mark names (else UTF-8); a PDF (by
// its extension, or by its "%PDF-" start when the file has no known extension) gives the text each
// page's content stream shows, through the iTextSharp port, a form feed between pages. The project of
// Obnevio.DocumentServices compiles this file in, since it writes its pages through its DocumentImporter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;

namespace Obnevio.DocumentServices
{
    public sealed class TextExtractor : IDisposable
    {
        static readonly string[] PlainTextExtensions = { "txt", "text", "csv", "log" };

        TextExtractor() { }

        public static bool IsExtractorAvailable() { return true; }

        public static TextExtractor LoadExtractor() { return new TextExtractor(); }

        /// <summary>The extension with or without its dot.</summary>
        public bool IsExtensionSupported(string extension)
        {
            string name = (extension ?? "").TrimStart('.').ToLowerInvariant();
            return name == "pdf" || Array.IndexOf(PlainTextExtensions, name) >= 0;
        }

        /// <summary>Writes the file's text to outputPath as UTF-16; false when the file is of no kind it reads.</summary>
        public bool Run(string inputPath, string outputPath)
        {
            string text = Extract(inputPath);
            if (text == null)
                return false;
            File.WriteAllText(outputPath, text, Encoding.Unicode);
            return true;
        }

        /// <summary>Imports the file's text as pages through the importer, at its page position.</summary>
        public void Run(string inputPath, DocumentImporter importer)
        {
            string text = Extract(inputPath);
            if (text != null)
                importer.ImportText(new MemoryStream(Encoding.Unicode.GetBytes(text)), Encoding.Unicode);
        }

        public bool OverwriteText { get; set; }

        /// <summary>The page the text starts at; -1 (the default) appends it.</summary>
        public int PagePosition { get; set; } = -1;

        /// <summary>Writes the text of the document's electronic file into its pages.</summary>
        public void ExtractFrom(Obnevio.RepositoryAccess.DocumentInfo document)
        {
            string path = Path.Combine(DSUtil.GetTempPath(), Path.GetRandomFileName() + "." + document.Extension);
            try
            {
                string contentType;
                using (Stream edoc = document.ReadEdoc(out contentType))
                using (Stream file = File.Create(path))
                    edoc.CopyTo(file);
                Run(path, new DocumentImporter { Document = document, PagePosition = PagePosition, OverwritePages = OverwriteText });
            }
            finally
            {
                DSUtil.SafeDeleteFile(path);
            }
        }

        public void Dispose() { }

        /// <summary>The file's text, or null when it is of no kind this engine reads.</summary>
        string Extract(string path)
        {
            string extension = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
            if (extension == "pdf" || (!IsExtensionSupported(extension) && StartsWithPdfHeader(path)))
                return ExtractPdf(path);
            if (Array.IndexOf(PlainTextExtensions, extension) >= 0)
            {
                using (var reader = new StreamReader(path, Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
            return null;
        }

        static bool StartsWithPdfHeader(string path)
        {
            var header = new byte[5];
            using (Stream file = File.OpenRead(path))
                return file.Read(header, 0, 5) == 5 && Encoding.ASCII.GetString(header) == "%PDF-";
        }

        static string ExtractPdf(string path)
        {
            var reader = new PdfReader(path);
            try
            {
                var pages = new List<string>();
                for (int i = 1; i <= reader.NumberOfPages; i++)
                    pages.Add(PageText(reader, i));
                return string.Join("\f", pages);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>The text the page's content stream shows (Tj, TJ, ' and " operands), a line per text line.</summary>
        static string PageText(PdfReader reader, int pageNumber)
        {
            var text = new StringBuilder();
            var parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(pageNumber)));
            var operands = new List<PdfObject>();
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                if (op == "Tj" || op == "'" || op == "\"")
                {
                    if (op != "Tj" && text.Length > 0) text.Append("\r\n");
                    if (operands[operands.Count - 2] is PdfString s)
                        text.Append(s.ToUnicodeString());
                }
                else if (op == "TJ" && operands[0] is PdfArray array)
                {
                    foreach (PdfObject item in array.ArrayList)
                        if (item is PdfString part)
                            text.Append(part.ToUnicodeString());
                }
                else if ((op == "T*" || op == "Td" || op == "TD") && text.Length > 0)
                    text.Append("\r\n");
            }
            return text.ToString().Trim();
        }
    }
}
