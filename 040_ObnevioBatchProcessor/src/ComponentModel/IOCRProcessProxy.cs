using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides access to the settings of an OCR process.
    /// </summary>
    public interface IOCRProcessProxy
    {
        /// <summary>
        /// The current OCR language key.
        /// </summary>
        string CurrentLanguage { get; set; }

        bool Decolumnize { get; set; }

        OcrOptimization OcrOptimization { get; set; }

        bool AutoRotate { get; set; }

        /// <summary>
        /// Maps language keys to their display names.
        /// </summary>
        Dictionary<string, string> SupportedLanguages { get; }
    }
}
