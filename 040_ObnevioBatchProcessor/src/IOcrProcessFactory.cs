using System;
using System.Collections.ObjectModel;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Provides OCR processes specific services
/// </summary>
public interface IOcrProcessFactory : IProcessFactory
{
    /// <summary>
    /// Types of all available ocr processes
    /// </summary>
    ReadOnlyCollection<Type> OcrProcesses { get; }

    /// <summary>
    /// Ocr process that should be the default selected item
    /// </summary>
    Type DefaultOcrProcess { get; }
}
