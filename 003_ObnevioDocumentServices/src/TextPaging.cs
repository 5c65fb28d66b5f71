using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Splits text into pages: a line longer than CharactersPerLine is wrapped (at the last space when
    /// there is one), and every TextLinesPerPage lines make a page. A form feed also ends a page.
    /// </summary>
    internal abstract class TextPagingBase
    {
        protected readonly TextReader reader;

        protected TextPagingBase(TextReader reader)
        {
            this.reader = reader;
        }

        public int CharactersPerLine { get; set; } = 80;

        public int TextLinesPerPage { get; set; } = 60;

        /// <summary>Reads the text and hands each page to OnPage; returns the number of pages.</summary>
        public int Process()
        {
            var page = new StringBuilder();
            int lines = 0, pages = 0;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split('\f');
                for (int p = 0; p < parts.Length; p++)
                {
                    if (p > 0)
                    {
                        if (!OnPage(++pages, page.ToString())) return pages;
                        page.Clear();
                        lines = 0;
                    }
                    foreach (string wrapped in Wrap(parts[p]))
                    {
                        if (lines == TextLinesPerPage)
                        {
                            if (!OnPage(++pages, page.ToString())) return pages;
                            page.Clear();
                            lines = 0;
                        }
                        page.Append(wrapped).Append("\r\n");
                        lines++;
                    }
                }
            }
            if (lines > 0 || pages == 0)
                OnPage(++pages, page.ToString());
            return pages;
        }

        IEnumerable<string> Wrap(string line)
        {
            if (CharactersPerLine <= 0 || line.Length <= CharactersPerLine)
            {
                yield return line;
                yield break;
            }
            while (line.Length > CharactersPerLine)
            {
                int cut = line.LastIndexOf(' ', CharactersPerLine);
                if (cut <= 0)
                    cut = CharactersPerLine;
                yield return line.Substring(0, cut);
                line = line.Substring(cut).TrimStart(' ');
            }
            yield return line;
        }

        /// <summary>Takes one page of text; false stops the paging.</summary>
        protected abstract bool OnPage(int pageNumber, string text);
    }

    /// <summary>Pages text into a document through its importer: each page goes into a new (or overwritten) page.</summary>
    internal class ImporterTextPaging : TextPagingBase
    {
        readonly DocumentImporter importer;
        int pagePosition;

        public ImporterTextPaging(DocumentImporter importer, TextReader reader) : base(reader)
        {
            this.importer = importer;
            pagePosition = importer.PagePosition;
        }

        protected override bool OnPage(int pageNumber, string text)
        {
            int destination = pagePosition == -1 ? importer.Document.PageCount + 1 : pagePosition + pageNumber - 1;
            if (importer.TriggerImportingEvent(destination, 0))
                return false;
            PageInfo page = importer.GetDestPage(destination);
            using (TextWriter writer = page.WriteTextPagePart())
                writer.Write(text);
            return !importer.TriggerImportedEvent(destination, 0);
        }
    }

    /// <summary>
    /// Pages an extracted text for the import engine: the whole text goes into one file, and each page is the
    /// byte range Start..End (inclusive) of it, as UTF-16.
    /// </summary>
    internal class ImportEngineTextPaging : TextPagingBase
    {
        readonly string textFile;
        readonly List<TextPageRange> pages = new List<TextPageRange>();
        long position;

        public ImportEngineTextPaging(string textFile, TextReader reader) : base(reader)
        {
            this.textFile = textFile;
            File.WriteAllBytes(textFile, new byte[0]);
        }

        public IList<TextPageRange> GetPages()
        {
            return pages;
        }

        protected override bool OnPage(int pageNumber, string text)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            using (var file = new FileStream(textFile, FileMode.Append))
                file.Write(bytes, 0, bytes.Length);
            pages.Add(new TextPageRange { Start = position, End = position + bytes.Length - 1 });
            position += bytes.Length;
            return true;
        }
    }
}

namespace Obnevio.DocumentServices
{
    /// <summary>The first and last byte (inclusive) of one page in a paged text file.</summary>
    internal struct TextPageRange
    {
        public long Start;
        public long End;
    }
}
