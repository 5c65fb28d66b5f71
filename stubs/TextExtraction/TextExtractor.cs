// Plain stand-in for the text extraction engine (the filter that pulls text out of electronic files),
// an outside engine that is not part of this build: none is installed, so IsExtractorAvailable() is
// false and LoadExtractor() returns null, which the callers treat as "no extractor".
using System;

namespace Obnevio.DocumentServices
{
    public sealed class TextExtractor : IDisposable
    {
        TextExtractor() { }

        public static bool IsExtractorAvailable() { return false; }

        public static TextExtractor LoadExtractor() { return null; }

        public bool IsExtensionSupported(string extension) { return false; }

        public bool Run(string inputPath, string outputPath) { return false; }

        public void Run(string inputPath, DocumentImporter importer) { }

        public bool OverwriteText { get; set; }

        public int PagePosition { get; set; }

        public void ExtractFrom(Obnevio.RepositoryAccess.DocumentInfo document) { }

        public void Dispose() { }
    }
}
