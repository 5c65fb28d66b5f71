using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Exports the text of a document's pages, one after the other with a form feed between pages, with
    /// the characters under redactions blacked out when BlackoutRedactions is set.
    /// </summary>
    internal class TextExporter
    {
        public DocumentExporter Exporter { get; set; }
        public bool BlackoutRedactions { get; set; }
        public char RedactionCharacter { get; set; }
        public Encoding TextEncoding { get; set; } = Encoding.UTF8;

        public void ExportText(IDocumentContents document, PageSet pages, Stream outputStream)
        {
            var writer = new StreamWriter(outputStream, TextEncoding ?? Encoding.UTF8);
            bool first = true;
            foreach (IPageContents page in document.GetPageInfos(pages))
            {
                if (!first)
                    writer.Write('\f');
                first = false;
                if (page.TextDataSize == 0)
                    continue;
                string text;
                using (StreamReader reader = page.ReadTextPagePart())
                    text = reader.ReadToEnd();
                if (BlackoutRedactions && text.Length > 0)
                {
                    List<AnnotationBase> annotations = page.GetAnnotations().ToList();
                    if (Exporter != null)
                        Exporter.FilterOutAnnotation(annotations);
                    List<RedactedRange> positions = GetRedactedPositions(annotations);
                    if (positions.Count > 0)
                        text = GetRedactedString(positions, text, 0, text.Length - 1, RedactionCharacter);
                }
                writer.Write(text);
            }
            writer.Flush();
        }

        /// <summary>The text ranges (first and last character, inclusive) under the redaction annotations.</summary>
        public static List<RedactedRange> GetRedactedPositions(List<AnnotationBase> annotations)
        {
            var positions = new List<RedactedRange>();
            foreach (var redaction in annotations.OfType<RedactionAnnotation>())
            {
                if (redaction.TextEnd >= redaction.TextStart && redaction.TextStart >= 0)
                    positions.Add(new RedactedRange { Start = redaction.TextStart, End = redaction.TextEnd });
            }
            return positions;
        }

        /// <summary>
        /// The part of the page text that lies at positions start..end (inclusive), with each character under a
        /// redaction replaced by the redaction character; with char.MinValue the redacted characters are left out.
        /// Line breaks are kept.
        /// </summary>
        public static string GetRedactedString(List<RedactedRange> positions, string text, int start, int end, char redactionCharacter)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                int position = start + i;
                char c = text[i];
                bool redacted = position <= end && c != '\r' && c != '\n' && positions.Any(r => position >= r.Start && position <= r.End);
                if (!redacted)
                    result.Append(c);
                else if (redactionCharacter != char.MinValue)
                    result.Append(redactionCharacter);
            }
            return result.ToString();
        }
    }
}
