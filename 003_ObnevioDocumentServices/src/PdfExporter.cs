/*
 * Writes the selected pages of a document into a PDF stream through iTextSharp. Export first
 * configures the writer: page size, PDF/A output intent or PDF version, and encryption. It then
 * walks the pages. An imaged page becomes a picture scaled from its DPI, drawn either as one image
 * or through a decomposition helper, with annotations and an invisible OCR text layer placed over
 * it. A text-only page is laid out as flowing columns with text watermarks drawn underneath. When
 * the helper supports async work and there are at least two processors, pages are rendered and
 * decomposed in bounded batches and then written in order.
 */
using Obnevio.DocumentServices.Interfaces;
using Obnevio.Imaging;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Presentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.codec;

#nullable disable
namespace Obnevio.DocumentServices;

/// <summary>
/// Export resets the decomposition flags on every call, while emFonts is kept from the first call
/// and the static fonts selector is shared by every instance.
/// </summary>
internal sealed class PdfExporter
{
  private const int BUFFER_LENGTH = 65536 /*0x010000*/;
  private PdfExportOptions options;
  /// <summary>
  /// Embedded-font selector taken from EmbeddedFonts on the first Export and reused afterwards; it
  /// supplies glyphs for PDF/A text and is handed to the annotater.
  /// </summary>
  private EmbeddedFontSelector emFonts = null;
  /// <summary>
  /// Recomputed from the PdfAConformance flag each time Options is assigned. It selects JPEG page
  /// images, embedded fonts, writer conformance and the helper's conformance level.
  /// </summary>
  private bool isPdfAConformant;
  public const int LosslessCompressionQuality = -1;
  /// <summary>
  /// When this is null, every imaged page goes through WriteImagedPage_SingleImage.
  /// </summary>
  private IPdfImageDecompositionHelper m_imageDecompositionHelper = null;
  /// <summary>
  /// CheckCanUseImageDecomposition recomputes both flags at the start of each Export, and it sets
  /// the async flag only when the sync flag is set.
  /// </summary>
  private bool m_canUseImageDecomposition = false;
  private bool m_canUseImageDecompAsync = false;
  /// <summary>
  /// Starts with processor-based defaults; callers change its limits through the read-only
  /// AsyncExportOptions property.
  /// </summary>
  private PdfExporter.Internals.AsyncExportOptions m_asyncExportOptions = new PdfExporter.Internals.AsyncExportOptions();
  /// <summary>
  /// Static, so the first SetPreferredFonts call in the process builds it, including whatever
  /// AdditionalFonts that exporter had; later exporters reuse it without adding their own fonts.
  /// </summary>
  private static FontSelector fonts;
  private static readonly Regex reDocWithExt = new Regex(".\\.[A-Za-z0-9]{1,4}$", RegexOptions.Compiled | RegexOptions.Singleline);

  /// <summary>
  /// Passed unchanged to each page's ImageExporter.
  /// </summary>
  public int CompressionQuality { get; set; }

  public DocumentExporter Exporter { get; set; }

  public IDocumentContents Document { get; set; }

  public PageSet Pages { get; set; }

  public PdfExportOptions Options
  {
    get => this.options;
    // Assigning runs the PDF/A checks at once. Document is read only when both PdfAConformance and
    // IncludeElecDoc are set, and IsEncrypted is read as it stands now, so assign Document and
    // IsEncrypted before Options; nothing rechecks these later.
    set
    {
      this.options = value;
      this.isPdfAConformant = (value & PdfExportOptions.PdfAConformance) != 0;
      bool includeElecDoc = (value & PdfExportOptions.IncludeElecDoc) != 0;
      if (!this.isPdfAConformant)
        return;
      // A document with no electronic file passes even with IncludeElecDoc set; only an actual
      // attachment is rejected.
      if (includeElecDoc && this.Document.GetStatistics().ElecDocumentSize != 0L)
        throw new ArgumentException("PDF/A restriction: embedded files are prohibited.");
      if (this.IsEncrypted)
        throw new ArgumentException("PDF/A restriction: encryption prohibited.");
    }
  }

  public LfEmbeddedFontCollection EmbeddedFonts { get; set; }

  public bool IncludeAnnotations { get; set; }

  public bool BlackoutRedactions { get; set; }

  public string UserPassword { get; set; }

  public string OwnerPassword { get; set; }

  public bool IsEncrypted { get; set; }

  public PdfEncryption EncryptionAlgorithm { get; set; }

  public PdfPageSize PdfPageSize { get; set; }

  public PdfPageMargins PdfPageMargins { get; set; }

  public char RedactionCharacter { get; set; }

  public IList<WatermarkSpecification> Watermarks { get; set; }

  public int WatermarkIntensity { get; set; }

  public IPdfImageDecompositionHelper ImageDecompositionHelper
  {
    get => this.m_imageDecompositionHelper;
    set => this.m_imageDecompositionHelper = value;
  }

  /// <summary>
  /// No setter: adjust the limits on the returned object before calling Export.
  /// </summary>
  public PdfExporter.Internals.AsyncExportOptions AsyncExportOptions
  {
    get => this.m_asyncExportOptions;
  }

  public void Export(Stream outputStream)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    iTextSharp.text.Document document = null;
    iTextSharp.text.pdf.PdfWriter pdfWriter = null;
    // The default margins only shape the first page, because every page written below sets its own
    // margins.
    if (this.PdfPageMargins == null)
      this.PdfPageMargins = new PdfPageMargins();
    document = new iTextSharp.text.Document(PdfExporter.GetPageSize(this.PdfPageSize), this.PdfPageMargins.Left, this.PdfPageMargins.Right, this.PdfPageMargins.Top, this.PdfPageMargins.Bottom);
    // Fonts must exist before any text is written; this also fills EmbeddedFonts when the caller
    // left it null.
    this.SetPreferredFonts();
    pdfWriter = iTextSharp.text.pdf.PdfWriter.GetInstance(document, outputStream);
    // The caller keeps ownership of the output stream: closing the document below leaves it open.
    pdfWriter.CloseStream = false;
    // A PDF/A export sets the writer's conformance level instead of a version. Otherwise the
    // output is PDF 1.6, the same version CheckCanUseImageDecomposition gives the helper.
    if (this.isPdfAConformant)
      pdfWriter.PdfxConformance = 4;
    else
      pdfWriter.PdfVersion = '6';
    if (this.IsEncrypted)
    {
      int encryptionType;
      // The three supported algorithms map to iText's encryption type codes. Any other enum value
      // stops the export before the document is opened.
      switch (this.EncryptionAlgorithm)
      {
        case PdfEncryption.RC4_40Bit:
          encryptionType = 0;
          break;
        case PdfEncryption.RC4_128Bit:
          encryptionType = 1;
          break;
        case PdfEncryption.AES_128Bit:
          encryptionType = 2;
          break;
        default:
          throw new ArgumentException("Unknown encryption type: " + this.EncryptionAlgorithm.ToString());
      }
      // Encryption has to be set before document.Open. The permission bits come from the Restrict
      // flags through GetPermission.
      pdfWriter.SetEncryption(encryptionType, this.UserPassword, this.OwnerPassword, PdfExporter.GetPermission(this.Options));
    }
    // Must run before any page is written: it decides whether pages use the decomposition helper
    // and whether the batched async path below is taken.
    this.CheckCanUseImageDecomposition();
    document.Open();
    // PDF/A needs an output intent. An sRGB ICC profile is written to the body as an indirect
    // object and listed under the catalog's OutputIntents.
    if (this.isPdfAConformant)
    {
      PdfDictionary pdfDictionary = new PdfDictionary(PdfName.Outputintent);
      PdfString pdfString = new PdfString("sRGB IEC61966-2.1");
      pdfDictionary.Put(PdfName.Outputconditionidentifier, (PdfObject) pdfString);
      pdfDictionary.Put(PdfName.Info, (PdfObject) pdfString);
      pdfDictionary.Put(PdfName.S, (PdfObject) PdfName.GtsPdfa1);
      PdfICCBased pdfIccBased = new PdfICCBased(ICC_Profile.GetInstance(Obnevio.DocumentServices.Properties.Resources.srgb));
      ((PdfDictionary) pdfIccBased).Remove(PdfName.Alternate);
      pdfDictionary.Put(PdfName.Destoutputprofile, (PdfObject) pdfWriter.AddToBody((PdfObject) pdfIccBased).IndirectReference);
      pdfWriter.ExtraCatalog.Put(PdfName.Outputintents, (PdfObject) new PdfArray((PdfObject) pdfDictionary));
    }
    bool includeText = (this.Options & PdfExportOptions.IncludeText) != 0;
    bool pageWritten = false;
    int processedPages = 0;
    // Batched path. Pages are rendered and their decomposition tasks started in one pass, then
    // written in page order in a second pass that waits on each task. A batch closes at
    // MaxPagesPerBatch pages, MaxImagedPagesPerBatch imaged pages or MaxPixelsPerBatch pixels. The
    // check runs before a page is added, so the last imaged page can push the pixel sum past the
    // limit. With 4 processors the defaults allow 40 pages, 4 of them imaged.
    if (this.m_canUseImageDecompAsync)
    {
      // The pages are copied into an array first, and the one enumerator is shared by all batches,
      // so each batch resumes where the previous one stopped.
      using (IEnumerator<IPageContents> asyncPages = ((IEnumerable<IPageContents>) this.Document.GetPageInfos(this.Pages).ToArray<IPageContents>()).GetEnumerator())
      {
        bool hasNext = true;
        while (hasNext)
        {
          int imagedPages = 0;
          long maxPixelSum = 0;
          List<PdfExporter.Internals.AsyncExportedPageData> pageList = new List<PdfExporter.Internals.AsyncExportedPageData>();
          try
          {
            while (pageList.Count < this.m_asyncExportOptions.MaxPagesPerBatch && imagedPages < this.m_asyncExportOptions.MaxImagedPagesPerBatch && maxPixelSum < this.m_asyncExportOptions.MaxPixelsPerBatch)
            {
              // A false hasNext ends this inner loop and, after the current batch is written, the
              // outer batch loop too.
              if (!(hasNext = asyncPages.MoveNext()))
                break;
              IPageContents current = asyncPages.Current;
              int pageNumber = current.PageNumber;
              ImageExporter imageExporter = this.ConfigurePdfPageImageExporter(current);
              LfiWriteableBitmap fullPageBitmap = null;
              Task<IPdfImageDecompositionResult> decompTask = null;
              if (imageExporter != null)
              {
                // An EndOfStreamException while rendering leaves the bitmap null, so the page is
                // handled like one without an image and may be written as text.
                try
                {
                  fullPageBitmap = imageExporter.ExportImageAsBitmap();
                }
                catch (EndOfStreamException ex)
                {
                }
              }
              if (fullPageBitmap != null)
              {
                Dictionary<string, string> settings = new Dictionary<string, string>();
                settings["BitsPerPixel"] = imageExporter.BitsPerPixel.ToString();
                decompTask = this.ProcessImageDecompositionAsync(current, (LfiBitmapSource) fullPageBitmap, settings, CancellationToken.None);
                // The pixel count is computed in long so large pages cannot overflow int; a 2550
                // by 3300 page adds 8,415,000.
                long pixelCount = (long) ((BitmapSource) fullPageBitmap).PixelWidth * (long) ((BitmapSource) fullPageBitmap).PixelHeight;
                maxPixelSum += pixelCount;
                ++imagedPages;
              }
              PdfExporter.Internals.AsyncExportedPageData asyncExportedPageData = new PdfExporter.Internals.AsyncExportedPageData(current, fullPageBitmap, decompTask);
              pageList.Add(asyncExportedPageData);
            }
            foreach (PdfExporter.Internals.AsyncExportedPageData data in pageList)
            {
              IPageContents pageInfo = data.PageInfo;
              // GetDecompositionResult blocks on the task. A faulted task throws here, and the
              // finally block still disposes the whole batch.
              if (data.HasImage)
              {
                pageWritten = this.WriteImagedPage_Decomposed(document, pdfWriter, includeText, pageInfo, data.GetDecompositionResult());
              }
              else
              {
                // Text-only pages reset the page size and margins (left 48, right 48, top 36,
                // bottom 36 points), because an imaged page leaves its own size and zero margins
                // in place.
                if (includeText)
                {
                  document.SetPageSize(PdfExporter.GetPageSize(this.PdfPageSize));
                  document.SetMargins(48f /*0x30*/, 48f, 36f, 36f);
                  document.NewPage();
                  this.WritePageText(pageInfo, document);
                  this.WriteWatermarksAsText(pageInfo, document, pdfWriter);
                  pageWritten = true;
                }
              }
              ++processedPages;
              // Progress is reported for every processed page, including pages that had neither an
              // image nor requested text. A listener that sets StopProcessing ends the export
              // after this page, and the rest of the batch is still disposed by the finally block.
              PageExportedEventArgs e = new PageExportedEventArgs(processedPages, this.Pages.GetTotalPageCount());
              this.Exporter.OnPageExported(e);
              if (e.StopProcessing)
              {
                hasNext = false;
                break;
              }
            }
          }
          finally
          {
            // Each Dispose waits for its decomposition task before freeing the bitmap, so no task
            // outlives the pixels it reads.
            foreach (PdfExporter.Internals.AsyncExportedPageData exportedPageData in pageList)
              exportedPageData.Dispose();
          }
        }
      }
    }
    else
    {
      // Sequential path: each page is rendered and written before the next page starts.
      IPageContents[] array = ((IEnumerable<IPageContents>) this.Document.GetPageInfos(this.Pages)).ToArray<IPageContents>();
      if (array != null)
      {
        foreach (IPageContents pageInfo in array)
        {
          int pageNumber = pageInfo.PageNumber;
          if (pageInfo.ImageDataSize != 0)
          {
            // The |= keeps pageWritten true once any page succeeds, even if a later page yields no
            // image.
            if (this.m_canUseImageDecomposition)
              pageWritten |= this.WriteImagedPage_Decomposed(document, pdfWriter, includeText, pageInfo);
            else
              pageWritten |= this.WriteImagedPage_SingleImage(document, pdfWriter, includeText, pageInfo);
          }
          else if (includeText)
          {
            document.SetPageSize(PdfExporter.GetPageSize(this.PdfPageSize));
            document.SetMargins(48f /*0x30*/, 48f, 36f, 36f);
            document.NewPage();
            this.WritePageText(pageInfo, document);
            this.WriteWatermarksAsText(pageInfo, document, pdfWriter);
            pageWritten = true;
          }
          ++processedPages;
          PageExportedEventArgs e = new PageExportedEventArgs(processedPages, this.Pages.GetTotalPageCount());
          this.Exporter.OnPageExported(e);
          if (e.StopProcessing)
            break;
        }
      }
    }
    // If no page was written, a blank TIFF page is added so the document has at least one page
    // when it closes.
    if (!pageWritten)
    {
      document.NewPage();
      iTextSharp.text.Image tiffImage = TiffImage.GetTiffImage(new RandomAccessFileOrArray(DSUtil.GetBlankTiffImage()), 1);
      document.Add((IElement) tiffImage);
    }
    // The electronic file is attached after all pages. This is the same condition the Options
    // setter rejects under PDF/A.
    if ((this.Options & PdfExportOptions.IncludeElecDoc) != 0 && this.Document.GetStatistics().ElecDocumentSize != 0L)
      this.WriteFileAttachment(document, pdfWriter);
    // XMP metadata is created for every export, not only for PDF/A.
    if (pdfWriter != null)
      pdfWriter.CreateXmpMetadata();
    if (document == null)
      return;
    // Closing the document completes the PDF. The output stream stays open because CloseStream is
    // false.
    document.Close();
  }

  /// <summary>
  /// Draws one imaged page as a single picture. It returns false when the page has no image data or
  /// the export produced an empty stream, and those pages count toward the blank-page fallback in
  /// Export.
  /// </summary>
  private bool WriteImagedPage_SingleImage(
    iTextSharp.text.Document pdfDocument,
    iTextSharp.text.pdf.PdfWriter pdfWriter,
    bool includeText,
    IPageContents pageInfo)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    iTextSharp.text.Image pdfPageImage = this.GetPdfPageImage(pageInfo, 3);
    if (pdfPageImage == null)
      return false;
    float width = ((Rectangle) pdfPageImage).Width;
    float height = ((Rectangle) pdfPageImage).Height;
    int dpiX = pdfPageImage.DpiX;
    int dpiY = pdfPageImage.DpiY;
    // The ratio uses the DPI before clamping; a zero horizontal DPI gives 1.
    float ratio = dpiX > 0 ? (float) dpiY / (float) dpiX : 1f;
    // A DPI at or below 72 is raised to 72, so such images are placed at one pixel per point.
    if (dpiX <= 72 /*0x48*/)
      dpiX = 72 /*0x48*/;
    if (dpiY <= 72 /*0x48*/)
      dpiY = 72 /*0x48*/;
    pdfPageImage.Smask = !this.isPdfAConformant;
    pdfPageImage.SetAbsolutePosition(0.0f, 0.0f);
    // Scaling by 7200/dpi percent maps pixels to points. At 300 DPI the scale is 24%, so a scan
    // 2550 pixels wide becomes 612 points, the width of a letter page.
    pdfPageImage.ScalePercent(7200f / (float) dpiX, 7200f / (float) dpiY);
    // The page takes the scaled image's size, and zero margins let the image at (0, 0) cover the
    // whole page.
    pdfDocument.SetPageSize(new Rectangle(pdfPageImage.ScaledWidth, pdfPageImage.ScaledHeight));
    pdfDocument.SetMargins(0.0f, 0.0f, 0.0f, 0.0f);
    pdfDocument.NewPage();
    // Annotations become PDF annotations here only when ConfigureImageRenderedAnnotations did not
    // already burn them into the image.
    if (this.IncludeAnnotations && !this.Options.HasFlag(PdfExportOptions.RenderAnnotationsAsImage))
    {
      // The rotation passed in is the inverse of the image rotation: 90 becomes 270, and 0 stays
      // 0.
      LfCoordinates coords = new LfCoordinates(width, height, pdfPageImage.ScaledWidth, pdfPageImage.ScaledHeight, ratio, (360 - pageInfo.ImageRotationAngle) % 360);
      // Redactions are drawn as annotations only when BlackoutRedactions is off; when it is on,
      // they are already black in the image.
      this.Annotate(pageInfo, coords, pdfWriter, this.emFonts, !this.BlackoutRedactions);
    }
    // The hidden OCR text uses the same clamped DPI as the image scaling to convert word pixel
    // positions to points.
    if (includeText)
      this.WritePageOcrText(pageInfo, dpiX, dpiY, pdfWriter);
    // The image goes into the document's own layer. iText places that layer below DirectContent,
    // so the invisible OCR text sits over the image.
    pdfDocument.Add((IElement) pdfPageImage);
    return true;
  }

  /// <summary>
  /// Renders and decomposes the page synchronously, then disposes the result after it has been
  /// written.
  /// </summary>
  private bool WriteImagedPage_Decomposed(
    iTextSharp.text.Document pdfDocument,
    iTextSharp.text.pdf.PdfWriter pdfWriter,
    bool includeText,
    IPageContents pageInfo)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    using (IPdfImageDecompositionResult pdfPageImageDecomposed = this.GetPdfPageImageDecomposed(pageInfo))
      return this.WriteImagedPage_Decomposed(pdfDocument, pdfWriter, includeText, pageInfo, pdfPageImageDecomposed);
  }

  /// <summary>
  /// Uses the same page layout as WriteImagedPage_SingleImage, but the decomposition result writes
  /// its own content, so it also gets the page size and zero margins. It returns false for a null
  /// result, which the batched path passes for pages whose task produced nothing.
  /// </summary>
  private bool WriteImagedPage_Decomposed(
    iTextSharp.text.Document pdfDocument,
    iTextSharp.text.pdf.PdfWriter pdfWriter,
    bool includeText,
    IPageContents pageInfo,
    IPdfImageDecompositionResult pageImageDecomposed)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    if (pageImageDecomposed == null)
      return false;
    float width = pageImageDecomposed.Width;
    float height = pageImageDecomposed.Height;
    int dpiX = pageImageDecomposed.DpiX;
    int dpiY = pageImageDecomposed.DpiY;
    float ratio = dpiX > 0 ? (float) dpiY / (float) dpiX : 1f;
    if (dpiX <= 72 /*0x48*/)
      dpiX = 72 /*0x48*/;
    if (dpiY <= 72 /*0x48*/)
      dpiY = 72 /*0x48*/;
    // Same 7200/dpi percent scale as the single-image path; for example, 200 DPI gives 36%.
    pageImageDecomposed.ScalePercent(7200f / (float) dpiX, 7200f / (float) dpiY);
    Rectangle rectangle = new Rectangle(pageImageDecomposed.ScaledWidth, pageImageDecomposed.ScaledHeight);
    pdfDocument.SetPageSize(rectangle);
    pageImageDecomposed.SetPageSize(rectangle);
    pdfDocument.SetMargins(0.0f, 0.0f, 0.0f, 0.0f);
    pageImageDecomposed.SetMargins(0.0f, 0.0f, 0.0f, 0.0f);
    pdfDocument.NewPage();
    if (this.IncludeAnnotations && !this.Options.HasFlag(PdfExportOptions.RenderAnnotationsAsImage))
    {
      LfCoordinates coords = new LfCoordinates(width, height, pageImageDecomposed.ScaledWidth, pageImageDecomposed.ScaledHeight, ratio, (360 - pageInfo.ImageRotationAngle) % 360 /*0x0168*/);
      this.Annotate(pageInfo, coords, pdfWriter, this.emFonts, !this.BlackoutRedactions);
    }
    if (includeText)
      this.WritePageOcrText(pageInfo, dpiX, dpiY, pdfWriter);
    // The decomposed content is written last, after the annotations and OCR text.
    pageImageDecomposed.WriteToPdfPage(pdfDocument, pdfWriter);
    return true;
  }

  /// <summary>
  /// Exports the electronic file to a temp file, embeds it under the document's local name as a
  /// document-level attachment, and deletes the temp file whether or not embedding succeeds.
  /// </summary>
  private void WriteFileAttachment(
    iTextSharp.text.Document pdfDocument,
    iTextSharp.text.pdf.PdfWriter pdfWriter)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    string tempFile = DSUtil.GetTempFile();
    try
    {
      this.Exporter.ExportElecDoc(this.Document, tempFile);
      PdfFileSpecification annotationFromFile = PdfFileSpecification.FileEmbedded(pdfWriter, tempFile, this.Document.GetLocalName(), (byte[]) null);
      pdfWriter.AddFileAttachment(annotationFromFile);
    }
    finally
    {
      DSUtil.SafeDeleteFile(tempFile);
    }
  }

  /// <summary>
  /// Two font sets are prepared: emFonts per instance for PDF/A text, and the static fonts selector
  /// for all other text. The static selector is built once, and later calls return after setting up
  /// emFonts.
  /// </summary>
  private void SetPreferredFonts()
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    if (this.EmbeddedFonts == null)
      this.EmbeddedFonts = LfEmbeddedFontCollection.GetDefault();
    if (this.emFonts == null)
      this.emFonts = this.EmbeddedFonts.GetSelector();
    if (PdfExporter.fonts != null)
      return;
    // iText's FontSelector uses the first added font that has a glyph for each character, so the
    // order sets preference: standard Type 1 fonts first, then Asian CMaps, then caller fonts,
    // then a system Arial.
    FontSelector fontSelector = new FontSelector();
    fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont("Helvetica", "", false), 10f));
    fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont("Courier", "", false), 10f));
    fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont("Symbol", "", false), 10f));
    fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont("Times-Roman", "", false), 10f));
    fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont("ZapfDingbats", "", false), 10f));
    // Asian fonts are tried only when iTextAsian.dll is next to the application. Each goes through
    // SafeAddFont, so one that cannot be created is skipped.
    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iTextAsian.dll");
    if (File.Exists(path))
    {
      BaseFont.AddToResourceSearch(path);
      this.SafeAddFont(fontSelector, "STSong-Light", "UniGB-UCS2-H", false, 10f);
      this.SafeAddFont(fontSelector, "MSung-Light", "UniCNS-UCS2-H", false, 10f);
      this.SafeAddFont(fontSelector, "HeiseiKakuGo-W5", "UniJIS-UCS2-H", false, 10f);
      this.SafeAddFont(fontSelector, "HeiseiKakuGo-W5", "UniJIS-UCS2-HW-H", false, 10f);
      this.SafeAddFont(fontSelector, "HYGoThic-Medium", "UniKS-UCS2-H", false, 10f);
    }
    if (this.Exporter.AdditionalFonts != null)
    {
      // Caller fonts are embedded with Identity-H at 12 points; paths that do not exist are
      // skipped silently.
      foreach (string additionalFont in this.Exporter.AdditionalFonts)
      {
        if (File.Exists(additionalFont))
          fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont(additionalFont, "Identity-H", true), 12f));
      }
    }
    string path2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "..\\font\\arial.ttf");
    if (File.Exists(path2))
      fontSelector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont(path2, "Identity-H", false), 10f));
    PdfExporter.fonts = fontSelector;
  }

  /// <summary>
  /// Adds one font and swallows only DocumentException, so other failures still propagate.
  /// </summary>
  private void SafeAddFont(FontSelector selector, string name, string encoding, bool embedded, float size)
  {
    try
    {
      selector.AddFont(new iTextSharp.text.Font(BaseFont.CreateFont(name, encoding, embedded), size));
    }
    catch (DocumentException ex)
    {
    }
  }

  /// <summary>
  /// Chooses the annotations to burn into the page image. If IncludeAnnotations and
  /// RenderAnnotationsAsImage are both set, it takes every annotation; otherwise, with
  /// BlackoutRedactions set, it takes only redactions; otherwise none. The Exporter then filters
  /// the list and may append extra annotations, so the result can be non-empty even when nothing
  /// was picked here.
  /// </summary>
  private List<AnnotationBase> ConfigureImageRenderedAnnotations(IPageContents pageInfo)
  {
    List<AnnotationBase> annotationBaseList = new List<AnnotationBase>();
    bool renderAnnotationsAsImage = this.Options.HasFlag(PdfExportOptions.RenderAnnotationsAsImage);
    if (this.IncludeAnnotations & renderAnnotationsAsImage || this.BlackoutRedactions)
    {
      foreach (AnnotationBase annotation in pageInfo.GetAnnotations())
      {
        if (this.IncludeAnnotations & renderAnnotationsAsImage)
          annotationBaseList.Add(annotation);
        else if (this.BlackoutRedactions && annotation.AnnotationType == AnnotationType.Redaction)
          annotationBaseList.Add(annotation);
      }
    }
    this.Exporter.FilterOutAnnotation(annotationBaseList);
    this.Exporter.AppendExtraAnnotation(pageInfo, annotationBaseList);
    return annotationBaseList;
  }

  /// <summary>
  /// True for the listed drawn types when annotations are included or EntryId is 0; every other
  /// type, including Redaction and Attachment, gives false.
  /// </summary>
  internal bool NeedTruecolor(AnnotationBase ann)
  {
    switch (ann.AnnotationType)
    {
      case AnnotationType.Highlight:
      case AnnotationType.Note:
      case AnnotationType.Underline:
      case AnnotationType.Bitmap:
      case AnnotationType.Strikeout:
      case AnnotationType.TextBox:
      case AnnotationType.Rectangle:
      case AnnotationType.Line:
      case AnnotationType.Polyline:
      case AnnotationType.Callout:
      case AnnotationType.Stamp:
      case AnnotationType.FreeHand:
        return this.IncludeAnnotations || ann.EntryId == 0;
      default:
        return false;
    }
  }

  /// <summary>
  /// True when any annotation in the list needs true colour; a null or empty list gives false, and
  /// pageInfo is not read.
  /// </summary>
  internal bool NeedTruecolor(IPageContents pageInfo, List<AnnotationBase> annotations)
  {
    if (annotations == null)
      return false;
    foreach (AnnotationBase annotation in annotations)
    {
      if (this.NeedTruecolor(annotation))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Builds an ImageExporter for one page. It returns null for a page without image data, and
  /// callers treat null as "no image".
  /// </summary>
  private ImageExporter ConfigurePdfPageImageExporter(IPageContents pageInfo)
  {
    if (pageInfo.ImageDataSize == 0)
      return null;
    ImageExporter imageExporter = new ImageExporter();
    imageExporter.Exporter = this.Exporter;
    imageExporter.IgnoreProgressReport = true;
    List<AnnotationBase> imageRenderedAnnotations = this.ConfigureImageRenderedAnnotations(pageInfo);
    bool hasImageRenderedAnnotations = imageRenderedAnnotations != null && imageRenderedAnnotations.Count > 0;
    // PDF/A pages are rendered as JPEG and all others as Flate-compressed TIFF; GetPdfPageImage
    // chooses its decoder from this format.
    imageExporter.PageFormat = this.isPdfAConformant ? DocumentPageFormat.Jpeg : DocumentPageFormat.TiffFlate;
    imageExporter.CompressionQuality = this.CompressionQuality;
    imageExporter.Pages = (IImageSource[]) new PageImage[1]
    {
      new PageImage(this.Document, pageInfo)
      {
        annotations = imageRenderedAnnotations,
        BlackoutRedactions = this.BlackoutRedactions,
        Exporter = this.Exporter,
        IncludeAnnotations = hasImageRenderedAnnotations,
        Watermarks = this.Watermarks,
        WatermarkIntensity = this.WatermarkIntensity
      }
    };
    return imageExporter;
  }

  /// <summary>
  /// Exports the page image into memory and wraps it as an iText image. At least one attempt is
  /// made. A failure on attempt index k sleeps 1000 times k ms before the next attempt, and the
  /// final failure is rethrown. With the default of 3: the first failure retries at once, the
  /// second waits one second, and the third is rethrown.
  /// </summary>
  private iTextSharp.text.Image GetPdfPageImage(IPageContents pageInfo, int retryAttempts = 3)
  {
    if (pageInfo.ImageDataSize == 0)
      return null;
    if (retryAttempts < 1)
      retryAttempts = 1;
    ImageExporter pdfPageImageExporter = this.ConfigurePdfPageImageExporter(pageInfo);
    // The buffer is presized to the stored image data size and grows if the export is larger.
    using (MemoryStream output = new MemoryStream((int) pageInfo.ImageDataSize))
    {
      for (int index = 0; index < retryAttempts; ++index)
      {
        try
        {
          pdfPageImageExporter.ExportImages((Stream) output);
          // An empty export means there is nothing to draw, and the caller reports the page as not
          // written.
          if (output.Length == 0L)
            return null;
          break;
        }
        catch (Exception ex)
        {
          if (index == retryAttempts - 1)
            throw;
          Thread.Sleep(1000 * index);
        }
      }
      // Rewinds before decoding. TIFF output is read as its first TIFF page; anything else goes
      // through iText's generic image loader.
      output.Seek(0L, SeekOrigin.Begin);
      return (int) pdfPageImageExporter.PageFormat == 0 || pdfPageImageExporter.PageFormat == DocumentPageFormat.TiffFlate ? TiffImage.GetTiffImage(new RandomAccessFileOrArray((Stream) output), 1) : iTextSharp.text.Image.GetInstance((Stream) output);
    }
  }

  /// <summary>
  /// Synchronous decomposition. It throws when the helper is missing or
  /// CheckCanUseImageDecomposition did not enable it. The bitmap is disposed on return, so Process
  /// must be finished with it by then.
  /// </summary>
  private IPdfImageDecompositionResult GetPdfPageImageDecomposed(IPageContents pageInfo)
  {
    if (this.m_imageDecompositionHelper == null || !this.m_canUseImageDecomposition)
      throw new InvalidOperationException("GetPdfPageImageDecomposed().");
    ImageExporter pdfPageImageExporter = this.ConfigurePdfPageImageExporter(pageInfo);
    if (pdfPageImageExporter == null)
      return null;
    Dictionary<string, string> settings = new Dictionary<string, string>();
    // The helper receives the rendered bit depth as text under the key BitsPerPixel.
    settings["BitsPerPixel"] = pdfPageImageExporter.BitsPerPixel.ToString();
    using (LfiWriteableBitmap bitmap = pdfPageImageExporter.ExportImageAsBitmap())
      return bitmap == null ? (IPdfImageDecompositionResult) null : this.m_imageDecompositionHelper.Process(pageInfo, (LfiBitmapSource) bitmap, settings);
  }

  /// <summary>
  /// Chooses the helper's conformance: 4 when exporting PDF/A and the helper lists 4; otherwise 0
  /// with PDF version 1.6 when the helper lists 0. A PDF/A export whose helper lists 0 but not 4
  /// therefore still decomposes, with conformance 0. Async use additionally needs SupportsAsync and
  /// at least two processors.
  /// </summary>
  private void CheckCanUseImageDecomposition()
  {
    this.m_canUseImageDecomposition = false;
    this.m_canUseImageDecompAsync = false;
    if (this.m_imageDecompositionHelper == null)
      return;
    IList<int> suportedConformanceList = this.m_imageDecompositionHelper.GetSupportedPDFXConformanceList();
    if (suportedConformanceList == null)
      return;
    if (this.isPdfAConformant && suportedConformanceList.Contains(4))
    {
      this.m_imageDecompositionHelper.PDFXConformance = 4;
      this.m_canUseImageDecomposition = true;
    }
    else if (suportedConformanceList.Contains(0))
    {
      this.m_imageDecompositionHelper.PDFXConformance = 0;
      this.m_imageDecompositionHelper.PdfVersion = '6';
      this.m_canUseImageDecomposition = true;
    }
    else
      this.m_canUseImageDecomposition = false;
    if (!this.m_canUseImageDecomposition || !this.m_imageDecompositionHelper.SupportsAsync || Environment.ProcessorCount < 2)
      return;
    this.m_canUseImageDecompAsync = true;
  }

  /// <summary>
  /// ProcessAsync takes the bitmap as a task, so the already-rendered bitmap is wrapped in a
  /// completed TaskCompletionSource task. The bitmap must stay alive until the returned task ends,
  /// and AsyncExportedPageData.Dispose waits for it before freeing the bitmap.
  /// </summary>
  private Task<IPdfImageDecompositionResult> ProcessImageDecompositionAsync(
    IPageContents pageInfo,
    LfiBitmapSource fullPageBitmap,
    Dictionary<string, string> settings,
    CancellationToken cancelToken)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    TaskCompletionSource<LfiBitmapSource> completionSource = new TaskCompletionSource<LfiBitmapSource>();
    completionSource.SetResult(fullPageBitmap);
    return this.m_imageDecompositionHelper.ProcessAsync(pageInfo, completionSource.Task, settings, cancelToken, null);
  }

  /// <summary>
  /// Maps the option to an iText page size in points, at 72 per inch. Sizes without an iText
  /// constant are given literally; for example, Statement is 396 by 612, or 5.5 by 8.5 inches.
  /// Unknown values fall back to Letter.
  /// </summary>
  private static iTextSharp.text.Rectangle GetPageSize(PdfPageSize pageSize)
  {
    switch (pageSize)
    {
      case PdfPageSize.Letter:
        return PageSize.Letter;
      case PdfPageSize.Legal:
        return PageSize.Legal;
      case PdfPageSize.Ledger:
        return PageSize.Ledger;
      case PdfPageSize.Tabloid:
        return PageSize.Tabloid;
      case PdfPageSize.Halfletter:
        return PageSize.Halfletter;
      case PdfPageSize.Folio:
        return PageSize.Flsa;
      case PdfPageSize.Executive:
        return PageSize.Executive;
      case PdfPageSize.Quarto:
        return new iTextSharp.text.Rectangle(648f, 792f);
      case PdfPageSize.USStdFanfold:
        return new iTextSharp.text.Rectangle(792f, 1071f);
      case PdfPageSize.SuperB:
        return new iTextSharp.text.Rectangle(936f, 1368f);
      case PdfPageSize.USGovtLetter:
        return new iTextSharp.text.Rectangle(576f, 756f);
      case PdfPageSize.A0:
        return PageSize.A0;
      case PdfPageSize.A1:
        return PageSize.A1;
      case PdfPageSize.A2:
        return PageSize.A2;
      case PdfPageSize.A3:
        return PageSize.A3;
      case PdfPageSize.A4:
        return PageSize.A4;
      case PdfPageSize.A5:
        return PageSize.A5;
      case PdfPageSize.A6:
        return PageSize.A6;
      case PdfPageSize.A7:
        return PageSize.A7;
      case PdfPageSize.A8:
        return PageSize.A8;
      case PdfPageSize.A9:
        return PageSize.A9;
      case PdfPageSize.A10:
        return PageSize.A10;
      case PdfPageSize.B0:
        return PageSize.B0;
      case PdfPageSize.B1:
        return PageSize.B1;
      case PdfPageSize.B2:
        return PageSize.B2;
      case PdfPageSize.B3:
        return PageSize.B3;
      case PdfPageSize.B4:
        return PageSize.B4;
      case PdfPageSize.B5:
        return PageSize.B5;
      case PdfPageSize.B6:
        return PageSize.B6;
      case PdfPageSize.B7:
        return PageSize.B7;
      case PdfPageSize.B8:
        return PageSize.B8;
      case PdfPageSize.B9:
        return PageSize.B9;
      case PdfPageSize.B10:
        return PageSize.B10;
      case PdfPageSize.ArchA:
        return PageSize.ArchA;
      case PdfPageSize.ArchB:
        return PageSize.ArchB;
      case PdfPageSize.ArchC:
        return PageSize.ArchC;
      case PdfPageSize.ArchD:
        return PageSize.ArchD;
      case PdfPageSize.ArchE:
        return PageSize.ArchE;
      case PdfPageSize.ArchE1:
        return new iTextSharp.text.Rectangle(2160f, 3024f);
      case PdfPageSize.JisB4:
        return new iTextSharp.text.Rectangle(729f, 1032f);
      case PdfPageSize.JisB5:
        return new iTextSharp.text.Rectangle(516f, 729.9f);
      case PdfPageSize.JisB6:
        return new iTextSharp.text.Rectangle(363f, 516f);
      case PdfPageSize.F4:
        return new iTextSharp.text.Rectangle(595f, 935f);
      case PdfPageSize.Statement:
        return new iTextSharp.text.Rectangle(396f, 612f);
      default:
        return PageSize.Letter;
    }
  }

  /// <summary>
  /// Lays out a page's stored text as left-aligned flowing columns on the current PDF page, and
  /// iText adds further pages when the text overflows.
  /// </summary>
  private void WritePageText(IPageContents pageInfo, iTextSharp.text.Document pdfDocument)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    // For a page without text, an imaged page writes nothing. A page with neither image nor text
    // gets a single space, because iText does not emit a page that has no content.
    if (pageInfo.TextDataSize == 0)
    {
      if (pageInfo.ImageDataSize != 0)
        return;
      MultiColumnText multiColumnText = new MultiColumnText();
      Paragraph paragraph = new Paragraph();
      paragraph.Alignment = 0;
      ((Phrase) paragraph).Add(this.GetPhrase(" "));
      multiColumnText.AddSimpleColumn(48f /*0x30*/, PdfExporter.GetPageSize(this.PdfPageSize).Width - 48f /*0x30*/);
      multiColumnText.AddElement((IElement) paragraph);
      pdfDocument.Add((IElement) multiColumnText);
    }
    else
    {
      List<RedactedRange> positions = null;
      // Redaction ranges are character offsets into the page text, taken from the filtered
      // annotation list.
      if (this.BlackoutRedactions)
      {
        List<AnnotationBase> list = Enumerable.ToList<AnnotationBase>((IEnumerable<AnnotationBase>) pageInfo.GetAnnotations());
        this.Exporter.FilterOutAnnotation(list);
        positions = TextExporter.GetRedactedPositions(list);
      }
      int textOffset = 0;
      using (StreamReader streamReader = pageInfo.ReadTextPagePart())
      {
        MultiColumnText multiColumnText = null;
        Paragraph paragraph = new Paragraph();
        paragraph.Alignment = 0;
        int currentRunDirection = -1;
        while (!streamReader.EndOfStream)
        {
          string text = streamReader.ReadLine();
          // Offsets count two terminator characters per line, so they match the stored text when
          // its lines end in a two-character break. For example, lines "abc" and "de" start at
          // offsets 0 and 5. textOffset advances by the length before redaction.
          int lineLength = text.Length + 2;
          if (this.BlackoutRedactions && positions.Count > 0 && text.Length > 0)
            text = TextExporter.GetRedactedString(positions, text, textOffset, textOffset + text.Length - 1, this.RedactionCharacter);
          textOffset += lineLength;
          // Direction is decided per line, with the previous line's direction passed as the
          // default.
          int runDirection = PdfExporter.GetRunDirection(text, currentRunDirection);
          // On each change of direction, and on the first line because -1 matches neither code,
          // the current paragraph is flushed into its column and a new column starts.
          // Right-to-left (3) gets 72-point side margins and left-to-right (2) gets 48.
          if (currentRunDirection != runDirection)
          {
            if (multiColumnText != null)
            {
              multiColumnText.AddElement((IElement) paragraph);
              pdfDocument.Add((IElement) multiColumnText);
              paragraph = new Paragraph();
              paragraph.Alignment = 0;
            }
            multiColumnText = new MultiColumnText();
            if (runDirection == 3)
              multiColumnText.AddSimpleColumn(72f, PdfExporter.GetPageSize(this.PdfPageSize).Width - 72f);
            else
              multiColumnText.AddSimpleColumn(48f /*0x30*/, PdfExporter.GetPageSize(this.PdfPageSize).Width - 48f /*0x30*/);
            multiColumnText.RunDirection = runDirection;
            currentRunDirection = runDirection;
          }
          ((Phrase) paragraph).Add(this.GetPhrase(text));
        }
        if (paragraph.Count > 0)
        {
          multiColumnText.AddElement((IElement) paragraph);
        }
        else
        {
          multiColumnText.AddSimpleColumn(72f, PdfExporter.GetPageSize(this.PdfPageSize).Width - 72f);
          ((Phrase) paragraph).Add(this.GetPhrase(" "));
        }
        pdfDocument.Add((IElement) multiColumnText);
      }
    }
  }

  /// <summary>
  /// Draws each watermark under the page content through DirectContentUnder. A watermark whose Span
  /// is 0 or whose Text is blank draws nothing, including its header and footer.
  /// </summary>
  private void WriteWatermarksAsText(
    IPageContents pageInfo,
    iTextSharp.text.Document pdfDocument,
    iTextSharp.text.pdf.PdfWriter pdfWriter)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    if (this.Watermarks == null || this.Watermarks.Count == 0)
      return;
    BaseFont defaultBaseFont = PdfExporter.GetDefaultBaseFont(this.isPdfAConformant);
    PdfContentByte wmContent = pdfWriter.DirectContentUnder;
    foreach (WatermarkSpecification watermark in (IEnumerable<WatermarkSpecification>) this.Watermarks)
    {
      // An intensity of -1 means WatermarkIntensity is used. Gray is 1 minus the percentage,
      // clamped to 0..1: intensity 30 gives 0.7, a light gray, and 150 gives 0, black.
      float gray = 1f - (float) (watermark.Intensity == -1 ? this.WatermarkIntensity : watermark.Intensity) / 100f;
      if ((double) gray > 1.0)
        gray = 1f;
      else if ((double) gray < 0.0)
        gray = 0.0f;
      BaseColor color = new BaseColor(gray, gray, gray);
      if (watermark.Span > 0 && !string.IsNullOrWhiteSpace(watermark.Text))
      {
        // Span is a percentage of the page size, with a floor of 5%.
        float span = (float) watermark.Span / 100f;
        if ((double) span < 0.05000000074505806)
          span = 0.05f;
        iTextSharp.text.Rectangle pageSize = PdfExporter.GetPageSize(this.PdfPageSize);
        float maxWidth = pageSize.Width * span;
        float maxHeight = pageSize.Height * span;
        // Starts at 128 points and shrinks until the rotated text fits.
        iTextSharp.text.Font font = new iTextSharp.text.Font(defaultBaseFont, 128f /*0x80*/, 0, color);
        Chunk chunk = new Chunk(watermark.Text, font);
        // The angle is negated because iText rotates counterclockwise, so positive watermark
        // angles turn clockwise.
        int angle = -watermark.Angle;
        double radians = (double) angle / 180.0 * Math.PI;
        float cos = (float) Math.Abs(Math.Cos(radians));
        float sin = (float) Math.Abs(Math.Sin(radians));
        float textWidth;
        float textHeight;
        float boxWidth;
        float boxHeight;
        do
        {
          textWidth = chunk.GetWidthPoint();
          textHeight = (float) font.CalculatedSize * 1.5f;
          // Bounding box of the rotated line: width·cos + height·sin by height·cos + width·sin,
          // with the line height taken as 1.5 times the font size.
          boxWidth = (float) ((double) textWidth * (double) cos + (double) textHeight * (double) sin);
          boxHeight = (float) ((double) textHeight * (double) cos + (double) textWidth * (double) sin);
          if ((double) boxWidth > (double) maxWidth || (double) boxHeight > (double) maxHeight)
          {
            // Each pass scales by the tighter of the two ratios and truncates to whole points.
            // Example: a 612 by 792 page with span 50% allows 306 by 396. At 45 degrees, text 1000
            // wide at 128 points gives a box of about 843 by 843, so the shrink is 0.363 and the
            // new size is 46. The next box is about 303 by 303, which fits, and the loop stops.
            float shrink = Math.Min(maxWidth / boxWidth, maxHeight / boxHeight);
            font.Size = (float) (int) ((double) font.Size * (double) shrink);
          }
          else
            break;
        }
        while ((double) font.Size >= 8.0);
        // Sizes below 8 are raised to 8, so very long text can still exceed the span.
        if ((double) font.Size < 8.0)
          font.Size = 8f;
        float size = font.Size;
        Phrase phrase = new Phrase(chunk);
        float anchorX = 0.0f;
        float anchorY = 0.0f;
        // Alignment 1 in ShowTextAligned centres the text, so the anchors are text centres. They
        // keep a 4-point inset from the page edges, and the sin terms shift the anchor by part of
        // the line height depending on the tilt direction.
        switch (watermark.Position)
        {
          case WatermarkPosition.TopLeft:
            anchorX = 4f + ((double) angle < 0.0 ? (float) ((double) cos * (double) textWidth / 2.0) : boxWidth / 2f);
            anchorY = (float) ((double) pageSize.Height - (double) boxHeight / 2.0 - 4.0);
            break;
          case WatermarkPosition.TopCenter:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width / 2.0 - (double) sin * (double) textHeight / 4.0) : (float) ((double) pageSize.Width / 2.0 + (double) sin * (double) textHeight / 4.0);
            anchorY = (float) ((double) pageSize.Height - (double) boxHeight / 2.0 - 4.0);
            break;
          case WatermarkPosition.TopRight:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width - (double) boxWidth / 2.0 - 4.0) : (float) ((double) pageSize.Width - (double) boxWidth / 2.0 + (double) sin * (double) textHeight / 2.0 - 4.0);
            anchorY = (float) ((double) pageSize.Height - (double) boxHeight / 2.0 - 4.0);
            break;
          case WatermarkPosition.MiddleLeft:
            anchorX = 4f + ((double) angle < 0.0 ? (float) ((double) cos * (double) textWidth / 2.0) : boxWidth / 2f);
            anchorY = pageSize.Height / 2f;
            break;
          case WatermarkPosition.DeadCenter:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width / 2.0 - (double) sin * (double) textHeight / 4.0) : (float) ((double) pageSize.Width / 2.0 + (double) sin * (double) textHeight / 4.0);
            anchorY = pageSize.Height / 2f;
            break;
          case WatermarkPosition.MiddleRight:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width - (double) boxWidth / 2.0 - 4.0) : (float) ((double) pageSize.Width - (double) boxWidth / 2.0 + (double) sin * (double) textHeight / 2.0 - 4.0);
            anchorY = pageSize.Height / 2f;
            break;
          case WatermarkPosition.BottomLeft:
            anchorX = 4f + ((double) angle < 0.0 ? (float) ((double) cos * (double) textWidth / 2.0) : boxWidth / 2f);
            anchorY = (float) ((double) sin * (double) textWidth / 2.0) + 4f;
            break;
          case WatermarkPosition.BottomCenter:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width / 2.0 - (double) sin * (double) textHeight / 4.0) : (float) ((double) pageSize.Width / 2.0 + (double) sin * (double) textHeight / 4.0);
            anchorY = (float) ((double) sin * (double) textWidth / 2.0) + 4f;
            break;
          case WatermarkPosition.BottomRight:
            anchorX = (double) angle < 0.0 ? (float) ((double) pageSize.Width - (double) boxWidth / 2.0 - 4.0) : (float) ((double) pageSize.Width - (double) boxWidth / 2.0 + (double) sin * (double) textHeight / 2.0 - 4.0);
            anchorY = (float) ((double) sin * (double) textWidth / 2.0) + 4f;
            break;
        }
        ColumnText.ShowTextAligned(wmContent, 1, phrase, anchorX, anchorY, (float) angle);
        // The header is HeaderScale percent of the main size and sits above the main line along
        // the rotated vertical. It is offset by (size − header/2) times cos upward and the same
        // times sin sideways.
        if (!string.IsNullOrWhiteSpace(watermark.HeaderText) && watermark.HeaderScale > 0)
        {
          font.Size = size * (float) watermark.HeaderScale / 100f;
          float x = anchorX;
          float y = (float) ((double) anchorY + (double) cos * ((double) size - (double) font.Size / 2.0));
          if (angle < 0)
            x += (float) ((double) sin * ((double) size - (double) font.Size / 2.0));
          else
            x -= (float) ((double) sin * ((double) size - (double) font.Size / 2.0));
          Phrase phrase2 = new Phrase(watermark.HeaderText, font);
          ColumnText.ShowTextAligned(wmContent, 1, phrase2, x, y, (float) angle);
        }
        // The footer sits below the main line by its own size along the rotated vertical. The font
        // object is reused, so the header and footer sizes overwrite the main size after the main
        // line has been drawn.
        if (!string.IsNullOrWhiteSpace(watermark.FooterText) && watermark.FooterScale > 0)
        {
          font.Size = size * (float) watermark.FooterScale / 100f;
          float x = anchorX;
          float y = (float) ((double) anchorY - (double) cos * (double) font.Size);
          if (angle < 0)
            x -= sin * font.Size;
          else
            x += sin * font.Size;
          Phrase phrase3 = new Phrase(watermark.FooterText, font);
          ColumnText.ShowTextAligned(wmContent, 1, phrase3, x, y, (float) angle);
        }
      }
    }
  }

  /// <summary>
  /// Appends a newline so each stored line becomes its own line in the paragraph. The text is split
  /// across fonts that have the glyphs, using the static selector normally and embedded fonts for
  /// PDF/A; a null line becomes an empty line.
  /// </summary>
  private Phrase GetPhrase(string line)
  {
    string text = line == null ? "\n" : line + "\n";
    return !this.isPdfAConformant ? PdfExporter.fonts.Process(text) : this.emFonts.ProcessEmbedded(text);
  }

  /// <summary>
  /// Adds each of the page's annotations as a PDF annotation, mapping image positions to page
  /// points through coords.
  /// </summary>
  private void Annotate(
    IPageContents pageInfo,
    LfCoordinates coords,
    iTextSharp.text.pdf.PdfWriter pdfWriter,
    EmbeddedFontSelector fonts,
    bool includeRedacted)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    PdfAnnotater annotater = new PdfAnnotater(coords, pdfWriter, fonts, includeRedacted);
    annotater.Exporter = this.Exporter;
    List<AnnotationBase> list = Enumerable.ToList<AnnotationBase>((IEnumerable<AnnotationBase>) pageInfo.GetAnnotations());
    this.Exporter.FilterOutAnnotation(list);
    // Annotations are drawn in ascending ZOrder, so higher ones end up on top; ties go to the
    // smaller GetAnnotationLeftTopPosition value first.
    list.Sort((Comparison<AnnotationBase>) ((ann1, ann2) => ann1.ZOrder == ann2.ZOrder ? DSUtil.GetAnnotationLeftTopPosition(ann1) - DSUtil.GetAnnotationLeftTopPosition(ann2) : ann1.ZOrder - ann2.ZOrder));
    foreach (AnnotationBase annotationBase in list)
    {
      try
      {
        switch (annotationBase.AnnotationType)
        {
          case AnnotationType.Highlight:
            annotater.WriteAnnotation((HighlightAnnotation) annotationBase, coords, pdfWriter);
            continue;
          case AnnotationType.Attachment:
            annotater.WriteAnnotation((AttachmentAnnotation) annotationBase);
            continue;
          case AnnotationType.Note:
            annotater.WriteAnnotation((NoteAnnotation) annotationBase);
            continue;
          case AnnotationType.Underline:
            annotater.WriteAnnotation((UnderlineAnnotation) annotationBase);
            continue;
          case AnnotationType.Bitmap:
            annotater.WriteAnnotation((BitmapAnnotation) annotationBase, pageInfo.ImageRotationAngle);
            continue;
          // Redactions are skipped when includeRedacted is false.
          case AnnotationType.Redaction:
            if (includeRedacted)
            {
              annotater.WriteAnnotation((RedactionAnnotation) annotationBase);
              continue;
            }
            continue;
          case AnnotationType.Strikeout:
            annotater.WriteAnnotation((StrikeoutAnnotation) annotationBase);
            continue;
          case AnnotationType.TextBox:
            annotater.WriteAnnotation((TextBoxAnnotation) annotationBase);
            continue;
          case AnnotationType.Rectangle:
            annotater.WriteAnnotation((RectangleAnnotation) annotationBase);
            continue;
          case AnnotationType.Line:
            annotater.WriteAnnotation((LineAnnotation) annotationBase);
            continue;
          case AnnotationType.Polyline:
            annotater.WriteAnnotation((MultipointAnnotation) (PolylineAnnotation) annotationBase);
            continue;
          case AnnotationType.Callout:
            annotater.WriteAnnotation((CalloutAnnotation) annotationBase);
            continue;
          case AnnotationType.Stamp:
            annotater.WriteAnnotation((StampAnnotation) annotationBase, pageInfo.ImageRotationAngle);
            continue;
          case AnnotationType.FreeHand:
            annotater.WriteAnnotation((MultipointAnnotation) (FreeHandAnnotation) annotationBase);
            continue;
          default:
            continue;
        }
      }
      catch
      {
        if (annotationBase.AnnotationType == AnnotationType.Redaction)
          throw;
      }
    }
  }

  /// <summary>
  /// Treats the previous code 3 as right-to-left and any other value as left-to-right for the
  /// default. The detected direction maps back to 3 for right-to-left and 2 for left-to-right.
  /// </summary>
  private static int GetRunDirection(string line, int defDirection)
  {
    FlowDirection textDirection = DSUtil.GetTextDirection(line, defDirection == 3 ? FlowDirection.RightToLeft : FlowDirection.LeftToRight);
    return textDirection != FlowDirection.LeftToRight ? 3 : 2;
  }

  /// <summary>
  /// Writes the page's words as invisible text over the image so the PDF can be searched and
  /// copied. Words from the text part and rectangles from the locations part are paired by index,
  /// and writing stops when either runs out.
  /// </summary>
  private void WritePageOcrText(
    IPageContents pageInfo,
    float pageImageDpiX,
    float pageImageDpiY,
    iTextSharp.text.pdf.PdfWriter pdfWriter)
  {
    DSMethodTracer.GetMethodTracer().TraceMethod();
    if (pageInfo.TextDataSize == 0 || pageInfo.LocationsDataSize == 0)
      return;
    List<RedactedRange> redactions = null;
    if (this.BlackoutRedactions)
    {
      List<AnnotationBase> list = Enumerable.ToList<AnnotationBase>((IEnumerable<AnnotationBase>) pageInfo.GetAnnotations());
      this.Exporter.FilterOutAnnotation(list);
      redactions = TextExporter.GetRedactedPositions(list);
    }
    LfRectangle[] locations;
    using (Stream stream = pageInfo.ReadPagePart(PagePart.Locations))
    {
      // Each location takes 8 bytes, so a part shorter than one entry means there are no
      // positions; checked() throws instead of wrapping if the count exceeds int.
      if (stream.Length < 8L)
        return;
      int length = checked ((int) (stream.Length / 8L));
      using (WordLocationsReader wordLocationsReader = new WordLocationsReader(stream))
      {
        locations = new LfRectangle[length];
        wordLocationsReader.Read(locations, 0, locations.Length);
      }
    }
    // Rectangles are moved into the displayed image's pixel space before they are scaled to
    // points.
    PdfExporter.ProcessLocations(locations, pageInfo);
    // Converts pixels to points; at 300 DPI, one pixel is 0.24 points.
    float scaleX = 72f / pageImageDpiX;
    float scaleY = 72f / pageImageDpiY;
    PdfContentByte directContent = pdfWriter.DirectContent;
    directContent.BeginText();
    try
    {
      // Text rendering mode 3 neither fills nor strokes, so the text is present but not visible.
      directContent.SetTextRenderingMode(3);
      using (StreamReader tpReader = pageInfo.ReadTextPagePart())
      {
        using (WordsReader wordsReader = new WordsReader((TextReader) tpReader))
        {
          for (int index = 0; !wordsReader.EndOfStream && index < locations.Length; ++index)
          {
            PageTextWord result;
            if (!wordsReader.Read(out result))
              return;
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
              // Redacted characters become NUL and are then removed, so the hidden text leaves
              // them out. The trailing delimiter is redacted with offsets just past the word.
              if (this.BlackoutRedactions && redactions.Count > 0)
              {
                result.Text = TextExporter.GetRedactedString(redactions, result.Text, result.StartPosition, result.EndPosition, char.MinValue);
                result.Text = result.Text.Replace("\0", "");
                result.TrailingDelimiter = TextExporter.GetRedactedString(redactions, result.TrailingDelimiter, result.EndPosition + 1, result.EndPosition + result.TrailingDelimiter.Length, char.MinValue);
                result.TrailingDelimiter = result.TrailingDelimiter.Replace("\0", "");
              }
              if (result.Text.Length != 0)
              {
                Phrase phrase = this.isPdfAConformant ? this.emFonts.ProcessEmbedded(result.Text) : PdfExporter.fonts.Process(result.Text);
                iTextSharp.text.Font font;
                // If no selector font covers the word, it falls back to the default font so the
                // word still gets a chunk.
                if (phrase.Chunks.Count == 0)
                {
                  font = PdfExporter.GetDefaultFont(this.isPdfAConformant);
                  phrase.Add(new Chunk(result.Text, font));
                }
                else
                  font = ((Chunk) phrase.Chunks[0]).Font;
                BaseFont baseFont = font.BaseFont ?? font.GetCalculatedBaseFont(true);
                // Image Y grows downward, so this rectangle's Bottom holds the scaled top edge of
                // the word and Height holds the box height.
                Rectangle rectangle = new Rectangle((float) locations[index].Left * scaleX, (float) locations[index].Top * scaleY, (float) locations[index].Right * scaleX, (float) locations[index].Bottom * scaleY);
                // The font size is the box height in whole points, at least 1.
                int fontSize = Math.Max((int) rectangle.Height, 1);
                // GetWidth returns units per 1000 of font size, so this value is 1000 times the
                // natural width at the box height.
                float width = baseFont.GetWidth(result.Text) * rectangle.Height;
                if ((double) width != 0.0)
                {
                  directContent.SetFontAndSize(baseFont, (float) fontSize);
                  // Puts the baseline at the box's lower edge in PDF's upward Y. For example, page
                  // height 792 with a word top of 72 points and a height of 12 gives y = 792 − 12
                  // − 72 = 708.
                  directContent.SetTextMatrix(rectangle.Left, pdfWriter.PageSize.Height - rectangle.Height - rectangle.Bottom);
                  // Horizontal scaling stretches the word to the box width. For a box 100 wide and
                  // 10 high with GetWidth 5000, width is 50000, widthPercent is 0.2 and the
                  // scaling is 200, so the 50-point natural width doubles to 100.
                  float widthPercent = rectangle.Width * 100f / width;
                  directContent.SetHorizontalScaling(1000f * widthPercent);
                  // Only the filtered delimiter is appended, so gaps made only of spaces, or of
                  // line breaks and tabs, add nothing.
                  directContent.ShowText(result.Text + PdfExporter.FilterDelimiters(result.TrailingDelimiter));
                }
              }
            }
          }
          return;
        }
      }
    }
    finally
    {
      // Runs even on the early returns inside, keeping BeginText and EndText paired.
      directContent.EndText();
    }
  }

  /// <summary>
  /// Prefers Arial Unicode from the fonts folder beside the system folder, embedded only when
  /// requested. When embedding, plain Arial is tried next. The last resort is non-embedded
  /// Helvetica with Cp1252, which covers Western characters only.
  /// </summary>
  private static BaseFont GetDefaultBaseFont(bool embedded)
  {
    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
    string path = Path.Combine(folderPath, "..\\fonts\\arialuni.ttf");
    if (File.Exists(path))
      return BaseFont.CreateFont(path, "Identity-H", embedded);
    if (embedded)
    {
      path = Path.Combine(folderPath, "..\\fonts\\arial.ttf");
      if (File.Exists(path))
        return BaseFont.CreateFont(path, "Identity-H", true);
    }
    return BaseFont.CreateFont("Helvetica", "Cp1252", false);
  }

  private static iTextSharp.text.Font GetDefaultFont(bool embedded)
  {
    return new iTextSharp.text.Font(PdfExporter.GetDefaultBaseFont(embedded), 12f);
  }

  /// <summary>
  /// Starts with no rights and grants each right whose Restrict flag is clear, using iText's
  /// permission bits. With no flags set, the result is 3900. With only RestrictPrinting set, it is
  /// 1852, because the clear degraded-printing flag still grants bit 4, which is also part of the
  /// printing value 2052.
  /// </summary>
  private static int GetPermission(PdfExportOptions options)
  {
    int permission = 0;
    if ((options & PdfExportOptions.RestrictCopying) == 0)
      permission |= 16 /*0x10*/;
    if ((options & PdfExportOptions.RestrictDegradedPrinting) == 0)
      permission |= 4;
    if ((options & PdfExportOptions.RestrictDocumentAssembly) == 0)
      permission |= 1024 /*0x0400*/;
    if ((options & PdfExportOptions.RestrictFillIn) == 0)
      permission |= 256 /*0x0100*/;
    if ((options & PdfExportOptions.RestrictModifyAnnotations) == 0)
      permission |= 32 /*0x20*/;
    if ((options & PdfExportOptions.RestrictModifyContents) == 0)
      permission |= 8;
    if ((options & PdfExportOptions.RestrictPrinting) == 0)
      permission |= 2052;
    if ((options & PdfExportOptions.RestrictScreenReaders) == 0)
      permission |= 512 /*0x0200*/;
    return permission;
  }

  /// <summary>
  /// Adjusts word rectangles in place for non-square pixels and for page rotation, so they match
  /// the image as displayed.
  /// </summary>
  private static void ProcessLocations(LfRectangle[] locations, IPageContents page)
  {
    LfSize lfSize = new LfSize(page.ImageWidth, page.ImageHeight);
    float yScale = 1f;
    // Y and height are scaled by yRes/xRes when both are non-zero and differ; at 200 by 100 DPI, a
    // word at Y 400 moves to 200.
    if (page.ImageXResolution != page.ImageYResolution && page.ImageXResolution != 0 && page.ImageYResolution != 0)
      yScale = (float) page.ImageYResolution / (float) page.ImageXResolution;
    for (int index = 0; index < locations.Length; ++index)
    {
      locations[index].Y = (int) ((double) yScale * (double) locations[index].Y);
      locations[index].Height = (int) ((double) yScale * (double) locations[index].Height);
      switch (page.ImageRotation)
      {
        // Clockwise: the old Bottom is saved before Y changes. The new X is imageHeight −
        // oldBottom, the new Y is the old X, and width and height swap. In a 1000 by 800 image, a
        // word at X 100, Y 200, 50 by 20 with Bottom 220 ends at X 580, Y 100, 20 by 50.
        case PageRotation.Clockwise:
          int oldBottom = locations[index].Bottom;
          locations[index].Y = locations[index].X;
          locations[index].X = lfSize.Height - oldBottom;
          int oldWidth = locations[index].Width;
          locations[index].Width = locations[index].Height;
          locations[index].Height = oldWidth;
          break;
        // Upside down: the rectangle is mirrored across the image width and height.
        case PageRotation.UpsideDown:
          locations[index].X = lfSize.Width - locations[index].Right;
          locations[index].Y = lfSize.Height - locations[index].Bottom;
          break;
        // Counterclockwise: the old Right is saved before X changes. The new X is the old Y, the
        // new Y is imageWidth − oldRight, and width and height swap.
        case PageRotation.Counterclockwise:
          int oldRight = locations[index].Right;
          locations[index].X = locations[index].Y;
          locations[index].Y = lfSize.Width - oldRight;
          int oldWidthCcw = locations[index].Width;
          locations[index].Width = locations[index].Height;
          locations[index].Height = oldWidthCcw;
          break;
      }
    }
  }

  /// <summary>
  /// Keeps the leading run of spaces and printable characters, stopping at the first tab, line
  /// break or other control character. A run made only of spaces is dropped: ", " stays ", ",
  /// ".\r\n" becomes ".", and both "  " and " \n" become empty.
  /// </summary>
  private static string FilterDelimiters(string delimiter)
  {
    StringBuilder stringBuilder = new StringBuilder();
    bool hasNonSpace = false;
    foreach (char ch in delimiter)
    {
      if (char.IsWhiteSpace(ch) && (int) ch != 32 /*0x20*/ || char.IsControl(ch))
        break;
      if ((int) ch != 32 /*0x20*/)
        hasNonSpace = true;
      stringBuilder.Append(ch);
    }
    return hasNonSpace ? stringBuilder.ToString() : "";
  }

  internal static class Internals
  {
    /// <summary>
    /// Limits for one batch of the async export. The setters and the constructor clamp values the
    /// same way.
    /// </summary>
    public class AsyncExportOptions
    {
      private int m_maxImagedPagesPerBatch;
      private int m_maxPagesPerBatch;
      private long m_maxPixelsPerBatch;

      public int MaxImagedPagesPerBatch
      {
        get => this.m_maxImagedPagesPerBatch;
        set
        {
          // Values below 1 become 1, so a batch can always take at least one imaged page.
          if (value < 1)
            this.m_maxImagedPagesPerBatch = 1;
          else
            this.m_maxImagedPagesPerBatch = value;
        }
      }

      public int MaxPagesPerBatch
      {
        get => this.m_maxPagesPerBatch;
        set
        {
          if (value < 1)
            this.m_maxPagesPerBatch = 1;
          else
            this.m_maxPagesPerBatch = value;
        }
      }

      public long MaxPixelsPerBatch
      {
        get => this.m_maxPixelsPerBatch;
        set
        {
          // Zero or a negative value removes the pixel limit.
          if (value <= 0L)
            this.m_maxPixelsPerBatch = long.MaxValue;
          else
            this.m_maxPixelsPerBatch = value;
        }
      }

      /// <summary>
      /// Defaults to one imaged page and ten pages per processor, and 268,435,456 pixels, about 31
      /// pages of 2550 by 3300.
      /// </summary>
      internal AsyncExportOptions()
      {
        this.m_maxImagedPagesPerBatch = Environment.ProcessorCount;
        this.m_maxPagesPerBatch = Environment.ProcessorCount * 10;
        this.m_maxPixelsPerBatch = 268435456L /*0x10000000*/;
      }

      internal AsyncExportOptions(
        int maxImagedPagesPerBatch,
        int maxPagesPerBatch,
        long maxPixelsPerBatch)
      {
        if (maxImagedPagesPerBatch < 1)
          this.m_maxImagedPagesPerBatch = 1;
        else
          this.m_maxImagedPagesPerBatch = maxImagedPagesPerBatch;
        if (maxPagesPerBatch < 1)
          this.m_maxPagesPerBatch = 1;
        else
          this.m_maxPagesPerBatch = maxPagesPerBatch;
        if (maxPixelsPerBatch <= 0L)
          this.m_maxPixelsPerBatch = long.MaxValue;
        else
          this.m_maxPixelsPerBatch = maxPixelsPerBatch;
      }
    }

    /// <summary>
    /// One page of an async batch: its contents, its rendered bitmap (null when the page has no
    /// image), and the decomposition task that reads that bitmap.
    /// </summary>
    internal class AsyncExportedPageData : IDisposable
    {
      internal IPageContents PageInfo { get; private set; }

      internal LfiWriteableBitmap PageBitmap { get; private set; }

      internal bool HasImage => this.PageBitmap != null;

      internal Task<IPdfImageDecompositionResult> DecompositionTask { get; private set; }

      /// <summary>
      /// Blocks until the task completes, and a faulted task throws AggregateException from Result;
      /// a page without a task gives null.
      /// </summary>
      internal IPdfImageDecompositionResult GetDecompositionResult()
      {
        return this.DecompositionTask == null ? (IPdfImageDecompositionResult) null : this.DecompositionTask.Result;
      }

      internal AsyncExportedPageData(
        IPageContents pageInfo,
        LfiWriteableBitmap pageBitmap,
        Task<IPdfImageDecompositionResult> decompTask)
      {
        this.PageInfo = pageInfo;
        this.PageBitmap = pageBitmap;
        this.DecompositionTask = decompTask;
      }

      /// <summary>
      /// The bitmap and the task belong to this object, and disposing clears both. Dispose waits
      /// for the task to finish first, because disposing an unfinished task throws.
      /// </summary>
      public void Dispose()
      {
        if (this.DecompositionTask != null)
        {
          try
          {
            // Task failures are swallowed so the bitmap is still released; a writer that reads the
            // result sees the failure through GetDecompositionResult.
            this.DecompositionTask.Wait();
          }
          catch (AggregateException)
          {
          }
          this.DecompositionTask.Dispose();
          this.DecompositionTask = null;
        }
        if (this.PageBitmap == null)
          return;
        ((LfiBitmapSource) this.PageBitmap).Dispose();
        this.PageBitmap = null;
      }
    }
  }
}
