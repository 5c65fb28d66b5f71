// Plain stand-in for the OCR engine, an outside engine that is not part of this build: no engine is
// installed, so IsOcrEngineAvailable() is false and LoadEngine() refuses. The callers report the
// missing engine as they do on a machine without OCR.
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    public sealed class OcrEngine : IDisposable
    {
        OcrEngine() { }

        public static bool IsOcrEngineAvailable() { return false; }

        public static bool IsOcrEngineAvailable(string progId) { return false; }

        public static OcrEngine LoadEngine(string progId)
        {
            throw new NotSupportedException("No OCR engine is installed.");
        }

        public static OcrEngine LoadEngine()
        {
            throw new NotSupportedException("No OCR engine is installed.");
        }

        public bool AutoOrient { get; set; }
        public bool Decolumnize { get; set; }
        public string Language { get; set; }
        public OcrOptimizationMode OptimizationMode { get; set; }

        public void ProcessImage(object image, DocumentInfo document, PageInfo page) { throw new NotSupportedException(); }
        public void Run(object document, object pages) { throw new NotSupportedException(); }
        public void Run(object document) { throw new NotSupportedException(); }
        public void Run(string imagePath, out string locationFile, out string textFile) { throw new NotSupportedException(); }

        public void Dispose() { }
    }
}
