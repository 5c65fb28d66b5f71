using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Processes a document that has been scanned.
/// </summary>
public interface IScannedDocumentProcessor
{
    /// <summary>
    /// Processes the scanned document.
    /// </summary>
    /// <param name="scannedDocument">Document that was scanned.</param>
    void ProcessScannedDocument( Document scannedDocument );
}
