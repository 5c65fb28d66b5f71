/*
 * Turns a page bitmap into a PDF page by pairing a blank CCITT placeholder image with a writing
 * strategy. The engine's synchronous Process builds one result object per page. The result's
 * constructor reads the BitsPerPixel setting to pick a bitonal or main strategy from the bitmap's
 * core data, then creates the blank image at the bitmap's pixel size and DPI. Layout calls on the
 * result resize or move only the blank image, while WriteToPdfPage hands the actual page output to
 * the strategy. Asynchronous processing is not offered.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Obnevio.DocumentServices.Interfaces;
using Obnevio.Imaging;
using Obnevio.PdfServices.Compression;
using Obnevio.PdfServices.Compression.Strategy;
using Obnevio.RepositoryAccess;
using Document = iTextSharp.text.Document;

namespace Obnevio.PdfServices
{
    /// <summary>
    /// Converts a page image to a PDF page.
    /// </summary>
    public class PdfCompressionEngine : IPdfImageDecompositionHelper
    {
        /// <inheritdoc/>
        public char PdfVersion { get; set; }

        /// <inheritdoc/>
        public int PDFXConformance { get; set; }

        /// <inheritdoc/>
        public bool SupportsAsync => false;

        /// <inheritdoc/>
        public IList<int> GetSupportedPDFXConformanceList()
        {
            // Reports a single supported conformance value, 0.
            return new int[1] { 0 };
        }

        /// <inheritdoc/>
        /// <param name="pageInfo">
        /// Page info corresponding to the image.
        /// </param>
        /// <param name="pageBitmap">
        /// Page image data.
        /// </param>
        /// <param name="settings">
        /// Settings used for compression.
        /// </param>
        /// <returns>
        /// Structure containing the blank image and <see cref="Compression.Strategy.StrategyBase"/>.
        /// </returns>
        public IPdfImageDecompositionResult Process(
            IPageContents pageInfo,
            LfiBitmapSource pageBitmap,
            Dictionary<string, string> settings)
        {
            // Each call builds a new result, so strategy selection and blank image creation happen
            // here, eagerly, on the calling thread.
            return new PdfCompressionEngineResult(pageInfo, pageBitmap, settings);
        }

        /// <inheritdoc/>
        public Task<IPdfImageDecompositionResult> ProcessAsync(
            IPageContents pageInfo,
            Task<LfiBitmapSource> pageBitmapTask,
            Dictionary<string, string> settings,
            CancellationToken cancellationToken,
            TaskScheduler taskScheduler)
        {
            // Always throws, in line with SupportsAsync returning false; page work goes through
            // Process.
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Geometry properties and scaling methods all forward to the blank image, while the strategy
    /// only ever sees the bitmap passed to the constructor, so layout changes made here do not
    /// reach it.
    /// </summary>
    internal class PdfCompressionEngineResult : IPdfImageDecompositionResult, IDisposable
    {
        private readonly Image m_blankImage;
        private StrategyBase m_strategy;

        public PdfCompressionEngineResult(
            IPageContents pageInfo,
            LfiBitmapSource pageBitmap,
            Dictionary<string, string> settings)
        {
            PageInfo = pageInfo;

            // A BitsPerPixel value of "1" selects the bitonal strategy; "8", a missing key, a null
            // dictionary or text such as "one" all fall back to the main strategy.
            if (CheckBitonalOutputSetting(settings))
            {
                m_strategy = new BitonalStrategy(pageBitmap.CoreBitmap);
            }
            else
            {
                m_strategy = new MainStrategy(pageBitmap.CoreBitmap);
            }

            // Sized from the bitmap's pixel dimensions and DPI, so the reported Width, Height and
            // DPI match the source page until scaled.
            m_blankImage = PdfImageUtility.CreateBlankCcittForPdf(
                pageBitmap.PixelWidth,
                pageBitmap.PixelHeight,
                pageBitmap.DpiX,
                pageBitmap.DpiY);
        }

        public float AbsoluteX => m_blankImage.AbsoluteX;

        public float AbsoluteY => m_blankImage.AbsoluteY;

        public int DpiX => m_blankImage.DpiX;

        public int DpiY => m_blankImage.DpiY;

        public float Width => m_blankImage.Width;

        public float Height => m_blankImage.Height;

        public float ScaledWidth => m_blankImage.ScaledWidth;

        public float ScaledHeight => m_blankImage.ScaledHeight;

        public IPageContents PageInfo { get; internal set; }

        /// <summary>
        /// Neither this nor PDFXConformance is assigned in this class, so both keep their defaults,
        /// '\0' and 0, unless internal code sets them.
        /// </summary>
        public char PdfVersion { get; internal set; }

        public int PDFXConformance { get; internal set; }

        public virtual void ScaleAbsolute(float newWidth, float newHeight)
        {
            m_blankImage.ScaleAbsolute(newWidth, newHeight);
        }

        public virtual void ScaleAbsoluteWidth(float newWidth)
        {
            m_blankImage.ScaleAbsoluteWidth(newWidth);
        }

        public virtual void ScaleAbsoluteHeight(float newHeight)
        {
            m_blankImage.ScaleAbsoluteHeight(newHeight);
        }

        public virtual void ScalePercent(float percent)
        {
            m_blankImage.ScalePercent(percent);
        }

        public virtual void ScalePercent(float percentX, float percentY)
        {
            m_blankImage.ScalePercent(percentX, percentY);
        }

        public virtual void ScaleToFit(float fitWidth, float fitHeight)
        {
            m_blankImage.ScaleToFit(fitWidth, fitHeight);
        }

        public virtual void SetAbsolutePosition(float absoluteX, float absoluteY)
        {
            m_blankImage.SetAbsolutePosition(absoluteX, absoluteY);
        }

        public virtual void SetDpi(int dpiX, int dpiY)
        {
            m_blankImage.SetDpi(dpiX, dpiY);
        }

        /// <summary>
        /// Reports success without changing the blank image or the strategy; SetPageSize does the
        /// same.
        /// </summary>
        public virtual bool SetMargins(float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            return true;
        }

        public virtual bool SetPageSize(Rectangle pageSize)
        {
            return true;
        }

        /// <summary>
        /// Must be called before Dispose, which nulls the strategy and would make this call throw
        /// NullReferenceException.
        /// </summary>
        public void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            m_strategy.WriteToPdfPage(pdfDocument, pdfWriter);
        }

        public void Dispose()
        {
            // Only drops the strategy reference; the blank image is left as it is.
            m_strategy = null;
        }

        private bool CheckBitonalOutputSetting(Dictionary<string, string> settingsOrNull)
        {
            if (settingsOrNull == null)
            {
                return false;
            }

            if (!settingsOrNull.TryGetValue("BitsPerPixel", out string bitSettingStr))
            {
                return false;
            }

            if (!int.TryParse(bitSettingStr, out var bitSetting))
            {
                return false;
            }

            return bitSetting == 1;
        }
    }
}
