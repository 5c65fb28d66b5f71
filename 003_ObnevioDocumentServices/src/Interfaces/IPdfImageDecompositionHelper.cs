/*
 * Contract for turning a page's contents and rendered bitmap into a PDF image decomposition
 * result, either directly or as a task. It also carries the PDF/X conformance level and PDF
 * version to apply, and lists the conformance values it supports.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using Obnevio.Imaging;

namespace Obnevio.DocumentServices.Interfaces
{
    [CLSCompliant(false)]
    public interface IPdfImageDecompositionHelper
    {
        IList<int> GetSupportedPDFXConformanceList();
        int PDFXConformance { get; set; }
        char PdfVersion { get; set; }
        bool SupportsAsync { get; }
        [CLSCompliant(false)]
        IPdfImageDecompositionResult Process(IPageContents pageInfo, LfiBitmapSource pageBitmap, Dictionary<string, string> settings);
        /// <summary>
        /// The bitmap arrives as a pending task rather than a finished bitmap.
        /// </summary>
        [CLSCompliant(false)]
        Task<IPdfImageDecompositionResult> ProcessAsync(IPageContents pageInfo, Task<LfiBitmapSource> pageBitmapTask, Dictionary<string, string> settings, CancellationToken cancellationToken, TaskScheduler taskScheduler);
    }
}
