namespace Obnevio.DocumentServices
{
    using System;
    using System.IO;
    using System.Text;
    using System.Runtime.Remoting;
    using Obnevio.Imaging;
    using System.Diagnostics.CodeAnalysis;
    using Obnevio.RepositoryAccess;

    [Serializable]
    public class DocumentImporterOcrOptions
    {
        public DocumentImporterOcrOptions()
        {
            OptimizationMode = OcrOptimizationMode.Balanced;
        }

        public bool AutoOrient { get; set; }

        public bool Decolumnize { get; set; }

        public OcrOptimizationMode OptimizationMode { get; set; }

        public String Language { get; set; }
    }

    [Serializable]
    public class PageImportedEventArgs : EventArgs
    {
        public int PageNumber
        {
            get;
            internal set;
        }

        public int LastPage
        {
            get;
            internal set;
        }

        public PageImportedEventArgs(int pageNumber, int lastPage)
        {
            PageNumber = pageNumber;
            LastPage = lastPage;
        }

    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "import", Justification = "Import does not match a keyword in VB."), SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Image", Justification = "Image does not match a keyword in VB, VB uses Picture."), SuppressMessage("Microsoft.Naming", "CA1722:IdentifiersShouldNotHaveIncorrectSuffix", MessageId = "Import", Justification = "Import does not match a keyword in VB or C#."), SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Text", Justification = "Text does not match a keyword in VB or C#.")]
    public class DocumentImporter : MarshalByRefObject
    {
        // Specifies a property page option to allow the user to select which page of the document to import into.
        int pagePosition = -1;
        bool extractTextFromEdoc;
        bool overwritePage;
        int textLinesPerPage = 60;
        int charsPerLine = 180;
        /// <summary>
        /// Starts from the encoder's own default quality, so JpegQualityLevel reflects the codec
        /// default until a caller sets it.
        /// </summary>
        int jpegQuality = (new LfiBitmapEncoder(LfiContainerFormat.Jpeg)).Quality;
        bool recompressLossy;

        DocumentImporterOcrOptions ocrOptions;

        /// <summary>
        /// Specifies Canceling OCR Event.  Needs to be volatile, otherwise
        /// the Import methods may never notice that canceling has changed.
        /// </summary>
        volatile bool canceling;

        /// <summary>
        /// Reused event args for page imported events.
        /// </summary>
        PageImportedEventArgs eventArgs;

        /// <summary>
        /// Sender object used in event arguments.
        /// </summary>
        object sender;

        /// <summary>
        /// Gets/Sets the DocumentInfo to import into.
        /// </summary>
        public DocumentInfo Document
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the position at which the page or edoc should be imported. Defaults to -1 to denote the end of the document.
        /// </summary>
        public int PagePosition
        {
            get
            {
                return pagePosition;
            }

            set
            {
                // Permit negative 1 for page position to denote end of the document.
                if (value != -1)
                {
                    // Valid positions are -1 (append) or 1 and up; Int32.MaxValue is excluded so
                    // that advancing one page per imported page cannot overflow.
                    if (value < 1 || value > Int32.MaxValue - 1)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                }

                pagePosition = value;
            }
        }

        /// <summary>
        /// Gets/Sets whether images are recompressed when performing an import, if possible. Only works with source images that are color or have bits per pixel greater than 8.
        /// </summary>
        public bool RecompressImages
        {
            get { return recompressLossy; }
            set { recompressLossy = value; }
        }

        /// <summary>
        /// Gets/Sets the JPEG quality level used when performing an import on images that are color or bit depth greater than 8. Setting a JPEG quality only has an effect when <see cref="RecompressImages"/> is set to <c>true</c>. Valid values are 0 - 100. Defaults to 75.
        /// </summary>
        public int JpegQualityLevel
        {
            get { return jpegQuality; }
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("value", "Invalid JPEG quality value. Valid range is from 0 to 100 inclusive.");
                }

                jpegQuality = value;
            }
        }

        /// <summary>
        /// Gets/Sets whether OCR is performed after importing. Defaults to false.
        /// </summary>
        public bool OcrImages { get; set; }

        /// <summary>
        /// Gets/Sets the OCR options used when OcrImages is set to <c>true</c>.
        /// </summary>
        public DocumentImporterOcrOptions OcrOptions
        {
            get
            {
                if (ocrOptions == null)
                {
                    ocrOptions = new DocumentImporterOcrOptions();
                }

                return ocrOptions;
            }
        }

        // Defaults to false
        public bool ExtractTextFromEdoc
        {
            get
            {
                return extractTextFromEdoc;
            }

            set
            {
                extractTextFromEdoc = value;
            }
        }

        // Defaults to false
        public bool OverwritePages
        {
            get
            {
                return overwritePage;
            }

            set
            {
                overwritePage = value;
            }
        }

        // Default to 60, must be greater than 0.
        public int TextLinesPerPage
        {
            get
            {
                return textLinesPerPage;
            }

            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                textLinesPerPage = value;
            }
        }

        // Default to 180, value of 0 wraps lines by their container.
        public int CharactersPerLine
        {
            get
            {
                return charsPerLine;
            }

            set
            {
                charsPerLine = value;
            }
        }

        /// <summary>
        /// A null sender falls back to this importer, so handlers always receive a non-null sender.
        /// </summary>
        public object EventSender
        {
            get
            {
                return sender ?? this;
            }

            set
            {
                sender = value == null ? this : value;
            }
        }

        public delegate void PageImportedEventHandler(object sender, PageImportedEventArgs e);

        /// <summary>
        /// Notification that a page is about to be imported.
        /// </summary>
        public event PageImportedEventHandler ImportingPageEvent;

        /// <summary>
        /// Notification that a page is about to be OCR'ed.
        /// </summary>
        public event PageImportedEventHandler OcringPageEvent;

        /// <summary>
        /// Notification that a page failed to be OCR'ed.
        /// </summary>
        public event PageImportedEventHandler OcrPageFailedEvent;

        /// <summary>
        /// Notification that a page has been OCR'ed.
        /// </summary>
        public event PageImportedEventHandler OcredPageEvent;

        /// <summary>
        /// Notification that a page has been imported and rendering to the server is complete.
        /// </summary>
        public event PageImportedEventHandler ImportedPageEvent;

        public void ImportEdoc(string contentType, string edocPath)
        {
            if (String.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException("contentType cannot be null or the empty string", "contentType");
            }

            if (edocPath == null)
            {
                throw new ArgumentNullException("edocPath");
            }

            using (Stream edocStream = File.OpenRead(edocPath))
            {
                ImportEdoc(edocStream, edocPath, contentType, File.GetLastWriteTimeUtc(edocPath));
            }
        }

        public void ImportEdoc(string contentType, Stream edocStream)
        {
            if (String.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException("contentType cannot be null or the empty string", "contentType");
            }

            if (edocStream == null)
            {
                throw new ArgumentNullException("edocStream");
            }

            ImportEdoc(edocStream, null, contentType, DateTime.MinValue);
        }

        /// <summary>
        /// Imports the image from the specified image path into the document, and returns the number of pages actually imported.
        /// </summary>
        /// <param name="imagePath">The image path to import the image from.</param>
        /// <returns>The number of pages imported from the image.</returns>
        public int ImportImages(string imagePath)
        {
            if (imagePath == null)
            {
                throw new ArgumentNullException("imagePath");
            }

            return InternalImportImages(imagePath, null);
        }

        /// <summary>
        /// Imports the image from the specified image stream into the document, and returns the number of pages actually imported.
        /// </summary>
        /// <param name="imageStream">The stream to import the image from.</param>
        /// <returns>The number of pages imported from the image.</returns>
        public int ImportImages(Stream imageStream)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }

            return InternalImportImages(imageStream, null);
        }

        /// <summary>
        /// Imports only the specified pages in <paramref name="pagesToImport"/> from the image path into the document. Returns the number of pages actually imported.
        /// To import all remaining pages after a specified page, use a PageRange such as "PageRange(PageMin, n)".
        /// To import all preceding pages prior to specified page, use a PageRange such as "PageRange(n, PageMax)".
        /// </summary>
        /// <param name="imagePath">The image path to import pages from.</param>
        /// <param name="pagesToImport">The range of pages to import from the image.</param>
        /// <returns>The same pages specified in the <paramref name="pagesToImport"/> if they are valid pages, or if specific pages are not contained in the image stream an exception will be thrown.</returns>
        public int ImportImages(string imagePath, PageRange pagesToImport)
        {
            if (imagePath == null)
            {
                throw new ArgumentNullException("imagePath");
            }

            if (pagesToImport == null)
            {
                throw new ArgumentNullException("pagesToImport");
            }

            return InternalImportImages(imagePath, pagesToImport);
        }

        /// <summary>
        /// Imports only the specified pages in <paramref name="pagesToImport"/> from the image stream into the document. Returns the number of pages actually imported.
        /// To import all remaining pages after a specified page, use a PageRange such as "PageRange(PageMin, n)".
        /// To import all preceding pages prior to specified page, use a PageRange such as "PageRange(n, PageMax)".
        /// </summary>
        /// <param name="imageStream">The stream to import the pages from.</param>
        /// <param name="pagesToImport">The range of pages to import from the image.</param>
        /// <returns>The same pages specified in the <paramref name="pagesToImport"/> if they are valid pages, or if specific pages are not contained in the image stream an exception will be thrown.</returns>
        public int ImportImages(Stream imageStream, PageRange pagesToImport)
        {
            if (imageStream == null)
            {
                throw new ArgumentNullException("imageStream");
            }

            if (pagesToImport == null)
            {
                throw new ArgumentNullException("pagesToImport");
            }

            return InternalImportImages(imageStream, pagesToImport);
        }

        public int ImportText(string textPath)
        {
            if (String.IsNullOrEmpty(textPath))
            {
                throw new ArgumentException("TextPath cannot be null or empty.");
            }

            using (Stream stream = File.OpenRead(textPath))
            {
                return ImportText(stream);
            }
        }

        public int ImportText(string textPath, Encoding encoding)
        {
            if (String.IsNullOrEmpty(textPath))
            {
                throw new ArgumentException("Path cannot be empty.", "textPath");
            }

            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            using (Stream stream = File.OpenRead(textPath))
            {
                return ImportText(stream, encoding);
            }
        }

        public int ImportText(Stream textStream)
        {
            if (textStream == null)
            {
                throw new ArgumentNullException("textStream");
            }

            Encoding encoding = DSUtil.DetectBOM(textStream);
            return ImportText(textStream, encoding);
        }

        public int ImportText(Stream textStream, Encoding encoding)
        {
            if (textStream == null)
            {
                throw new ArgumentNullException("textStream");
            }

            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            using (StreamReader reader = new StreamReader(textStream, encoding))
            {
                ImporterTextPaging importer = new ImporterTextPaging(this, reader);
                importer.CharactersPerLine = CharactersPerLine;
                importer.TextLinesPerPage = TextLinesPerPage;
                return importer.Process();
            }
        }

        /// <summary>
        /// Indicates OCR needs to be canceled at the next available opportunity.
        /// Intended to be called from ImportedPageEvent triggers
        /// </summary>
        public void CancelImport()
        {
            canceling = true;
        }

        /// <summary>
        /// Returns true only when a handler ran and asked to cancel; with no subscribers, a pending
        /// cancel is left in place until the next check.
        /// </summary>
        bool TriggerPageImportedEvent(PageImportedEventHandler handler, PageImportedEventArgs args)
        {
            if (handler != null)
            {
                handler(EventSender, args);
                // Checked right after the handler so that CancelImport called from inside the
                // handler stops the import at this page.
                if (IsCanceling())
                {
                    return true;
                }
            }

            return false;
        }

        internal bool TriggerImportedEvent(int pageNumber, int lastPage)
        {
            return TriggerPageImportedEvent(ImportedPageEvent, GetEventArgs(pageNumber, lastPage));
        }

        internal bool TriggerImportingEvent(int pageNumber, int lastPage)
        {
            return TriggerPageImportedEvent(ImportingPageEvent, GetEventArgs(pageNumber, lastPage));
        }

        /// <summary>
        /// Create or return a destination page for an import
        /// Assumes pageNumber is within bounds
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>A destination page.</returns>
        internal PageInfo GetDestPage(int pageNumber)
        {
            // Extend document to specified page number.
            // ex. DocPages = 3, PageNumber = 7; PagesNeeded = PageNumber - DocPages = 4
            if (pageNumber > Document.PageCount + 1)
            {
                int baseDocumentPageCount = Document.PageCount;

                // Example: PageCount 3, pageNumber 7 gives 4, minus one is 3 appends, making pages
                // 4 to 6; the insert or append below supplies page 7.
                int pagesNeeded = pageNumber - baseDocumentPageCount;
                pagesNeeded--; //We want one less than that, because AppendPage will add another to the baseDocumentPageCount
                for (int i = 0; i < pagesNeeded; i++)
                {
                    Document.AppendPage();
                }
            }

            // Insert at pageNumber, or overwrite page never added onto document.
            if (!OverwritePages)
            {
                return Document.InsertPage(pageNumber);
            }
            else
            {
                // Overwriting past the end has no page to reuse, so a new page is appended and its
                // content is written over.
                if (pageNumber > Document.PageCount)
                {
                    // We add the page here with AppendPage then overwrite it below.
                    // Overwriting a non-existent page isn't possible.
                    return Document.AppendPage();
                }
                else
                {
                    return Document.GetPageInfo(pageNumber);
                }
            }
        }

        /// <summary>
        /// Gets existing or creates a new PageImportedEventArgs object.
        /// </summary>
        /// <param name="pageNumber">The current page that is being imported.</param>
        /// <param name="lastPage">The last page that the importer is expected to import.</param>
        /// <returns>A new or existing PageImportedEventArgs to relay to event handlers.</returns>
        internal PageImportedEventArgs GetEventArgs(int pageNumber, int lastPage)
        {
            // A single args instance is reused for every event, so handlers must copy PageNumber
            // and LastPage if they keep them past the call.
            if (eventArgs == null)
            {
                eventArgs = new PageImportedEventArgs(pageNumber, lastPage);
            }

            eventArgs.PageNumber = pageNumber;
            eventArgs.LastPage = lastPage;

            return eventArgs;
        }

        /// <summary>
        /// Imports an image stream into a document. Stream should be seekable, reading the entire stream and writing it to temporary files
        /// will cause much more memory/harddrive overhead.  Returns the number of pages imported.
        /// </summary>
        /// <remarks>
        /// imageStream does NOT need to be seekable.
        /// </remarks>
        /// <param name="imageStream">The stream to import the image from.</param>
        /// <param name="pagesToImport">The range of pages to import from the image. If null, all pages from the image is imported.</param>
        /// <returns>The number of pages imported from the image.</returns>
        int InternalImportImages(Stream imageStream, PageRange pagesToImport)
        {
            int pageStart = 0;
            int pageEnd = 0;
            // -1 means append after the last page; otherwise pages go in from PagePosition, one
            // document page per source page.
            int curDocPage = PagePosition == -1 ? Document.PageCount + 1 : PagePosition;

            LfiBitmapDecoder decoder = new LfiBitmapDecoder(imageStream, System.Windows.Media.Imaging.BitmapCreateOptions.None);

            if (decoder.Frames.Count == 0)
            {
                return 0;
            }

            // Requested ranges are clamped to the image's frames, so a range wider than the image
            // imports only the frames that exist.
            pageStart = Math.Max(pagesToImport == null ? 1 : pagesToImport.Start, 1);
            pageEnd = Math.Min(pagesToImport == null ? decoder.Frames.Count : pagesToImport.End, decoder.Frames.Count);

            for (int curSourcePage = pageStart; curSourcePage <= pageEnd; curSourcePage++, curDocPage++)
            {
                if (TriggerPageImportedEvent(ImportingPageEvent, GetEventArgs(curDocPage, pageEnd)))
                {
                    // Cancelled before this page was written, so only the earlier pages count.
                    return curSourcePage - pageStart; // Imported pages from before cancel (if any).
                }

                string tempPath = DSUtil.GetTempFile();
                FileStream tempImage = null;
                try
                {
                    // The temp file is kept open read/write so the converted bytes can be sought
                    // back and copied to the page without reopening.
                    tempImage = new FileStream(tempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 1, FileOptions.None);
                    System.Windows.Media.PixelFormat format = decoder.Frames[curSourcePage - 1].Format;
                    // Lossy recompression applies only to pages above 8 bits per pixel; bilevel
                    // and palette pages keep their lossless path.
                    if (RecompressImages && format.BitsPerPixel > 8)
                    {
                        LfiImageConverter lossyConvert = new LfiImageConverter();
                        lossyConvert.Quality = JpegQualityLevel;
                        lossyConvert.ConvertFile(imageStream, curSourcePage - 1, tempImage, LfiContainerFormat.Jpeg, LfiBitmapCodec.Jpeg);
                    }
                    else if (!IsServerCompatible(decoder, curSourcePage - 1))
                    {
                        // Incompatible bilevel pages are re-encoded as G3 1D and everything else
                        // as raw TIFF, which are the codecs IsServerCompatible accepts.
                        if (decoder.Frames[curSourcePage - 1].Format.BitsPerPixel == 1)
                        {
                            decoder.Frames[curSourcePage - 1].Codec = LfiBitmapCodec.G31DEncode;
                        }
                        else
                        {
                            decoder.Frames[curSourcePage - 1].Codec = LfiBitmapCodec.Tiff;
                        }

                        //Only Tiff/Raw, G31D, G31DModified recommended for conversion to server compatible image.
                        LfiImageConverter unsupportedConvert = new LfiImageConverter();
                        unsupportedConvert.ConvertFile(imageStream, curSourcePage - 1, tempImage, LfiContainerFormat.Tiff, decoder.Frames[curSourcePage - 1].Codec);
                    }
                    else
                    {
                        //The image is compatible.
                        LfiImageConverter passThruConvert = new LfiImageConverter();
                        passThruConvert.ConvertFile(imageStream, curSourcePage - 1, tempImage, decoder.ContainerFormat, decoder.Frames[curSourcePage - 1].Codec);
                    }

                    PageInfo destPage = GetDestPage(curDocPage);
                    WriteRawImage(tempImage, (int)tempImage.Length, destPage);

                    // Closed before OCR because the OCR engine opens the temp file by path.
                    tempImage.Close();
                    tempImage = null;

                    if (OcrImages && OcrImage(tempPath, destPage))
                    {
                        // The page was written before the cancel, so it is included in the count.
                        return curSourcePage - pageStart + 1;   // Import cancelled
                    }
                }
                finally
                {
                    if (tempImage != null)
                    {
                        tempImage.Close();
                    }

                    // Runs on every path, including cancel and failure, so no temp image is left
                    // behind.
                    File.Delete(tempPath);
                }

                if (TriggerPageImportedEvent(ImportedPageEvent, GetEventArgs(curDocPage, pageEnd)))
                {
                    return curSourcePage - pageStart + 1;   // Import cancelled
                }
            }

            // Did not cancel: return number of pages imported.
            return pageEnd - pageStart + 1;
        }

        /// <summary>
        /// Imports specified pages from an image into a document.  Returns the number of pages imported.
        /// </summary>
        /// <param name="imagePath">The image path to import the image from.</param>
        /// <param name="pagesToImport">The range of pages to import from the image, of null, imports all available pages from the path.</param>
        /// <returns>The number of pages imported from the image path.</returns>
        int InternalImportImages(string imagePath, PageRange pagesToImport)
        {
            int pageStart = 0;
            int pageEnd = 0;
            int curDocPage = PagePosition == -1 ? Document.PageCount + 1 : PagePosition;

            LfiBitmapDecoder decoder = new LfiBitmapDecoder(new Uri(imagePath), System.Windows.Media.Imaging.BitmapCreateOptions.None);

            if (decoder.Frames.Count == 0)
            {
                return 0;
            }

            pageStart = Math.Max(pagesToImport == null ? 1 : pagesToImport.Start, 1);
            pageEnd = Math.Min(pagesToImport == null ? decoder.Frames.Count : pagesToImport.End, decoder.Frames.Count);

            for (int curSourcePage = pageStart; curSourcePage <= pageEnd; curSourcePage++, curDocPage++)
            {
                if (TriggerPageImportedEvent(ImportingPageEvent, GetEventArgs(curDocPage, pageEnd)))
                {
                    return curSourcePage - pageStart; // Imported pages from before cancel (if any).
                }

                // Because page detected text is written to image and must be OCR'ed before rendering,
                // we save the image to the tmp dir instead of writing the data directly to the document's image.
                string tempPath = DSUtil.GetTempFile();
                try
                {
                    System.Windows.Media.PixelFormat format = decoder.Frames[curSourcePage - 1].Format;
                    if (RecompressImages && format.BitsPerPixel > 8)
                    {
                        LfiImageConverter lossyConvert = new LfiImageConverter();
                        lossyConvert.Quality = JpegQualityLevel;
                        lossyConvert.ConvertFile(imagePath, curSourcePage - 1, tempPath, LfiContainerFormat.Jpeg, LfiBitmapCodec.Jpeg);
                    }
                    else if (!IsServerCompatible(decoder, curSourcePage - 1))
                    {
                        if (decoder.Frames[curSourcePage - 1].Format.BitsPerPixel == 1)
                        {
                            decoder.Frames[curSourcePage - 1].Codec = LfiBitmapCodec.G31DEncode;
                        }
                        else
                        {
                            decoder.Frames[curSourcePage - 1].Codec = LfiBitmapCodec.Tiff;
                        }

                        //Only Tiff/Raw, G31D, G31DModified recommended for conversion.
                        LfiImageConverter unsupportedConvert = new LfiImageConverter();
                        unsupportedConvert.ConvertFile(imagePath, curSourcePage - 1, tempPath, LfiContainerFormat.Tiff, decoder.Frames[curSourcePage - 1].Codec);
                    }
                    else
                    {
                        //The image is compatible.
                        LfiImageConverter passThruConvert = new LfiImageConverter();
                        passThruConvert.ConvertFile(imagePath, curSourcePage - 1, tempPath, decoder.ContainerFormat, decoder.Frames[curSourcePage - 1].Codec);
                    }

                    PageInfo destPage = GetDestPage(curDocPage);
                    WriteRawImage(tempPath, destPage);

                    if (OcrImages && OcrImage(tempPath, destPage))
                    {
                        return curSourcePage - pageStart + 1;   // Import cancelled
                    }

                    if (TriggerPageImportedEvent(ImportedPageEvent, GetEventArgs(curDocPage, pageEnd)))
                    {
                        return curSourcePage - pageStart + 1;   // Import cancelled
                    }
                }
                finally
                {
                    DSUtil.SafeDeleteFile(tempPath);
                }
            }

            // Did not cancel: return number of pages imported.
            return pageEnd - pageStart + 1;
        }

        /// <summary>
        /// Decides whether a frame can be stored as is: JPEG in JPEG, or inside TIFF JPEG,
        /// non-bilevel raw, or bilevel G3 1D. All other containers are always converted.
        /// </summary>
        static bool IsServerCompatible(LfiBitmapDecoder decoder, int index)
        {
            if (index < 0 || index > decoder.Frames.Count)
            {
                return false;
            }

            switch (decoder.ContainerFormat)
            {
                case LfiContainerFormat.Jpeg:
                    {
                        return decoder.Frames[index].Codec == LfiBitmapCodec.Jpeg;
                    }

                case LfiContainerFormat.Tiff:
                    {
                        switch (decoder.Frames[index].Codec)
                        {
                            case LfiBitmapCodec.Jpeg:
                                {
                                    return true;
                                }

                            case LfiBitmapCodec.Tiff:
                                {
                                    return decoder.Frames[index].Format.BitsPerPixel != 1;
                                }

                            case LfiBitmapCodec.G31DEncode:
                                {
                                    return decoder.Frames[index].Format.BitsPerPixel == 1;
                                }

                            default:
                                {
                                    return false;
                                }
                        }
                    }

                case (LfiContainerFormat.G3):
                case (LfiContainerFormat.Gif):
                case (LfiContainerFormat.Icon):
                case (LfiContainerFormat.Bmp):
                case (LfiContainerFormat.Png):
                case (LfiContainerFormat.Wmp):
                default:
                    {
                        return false;
                    }
            }
        }

        ///<param name="image">The path to the image.</param>
        ///<param name="page">The destination page.</param>
        bool OcrImage(string image, PageInfo page)
        {
            if (image == null)
            {
                return false;
            }

            try
            {
                // OCR events report the destination page as both current and last page.
                if (TriggerPageImportedEvent(OcringPageEvent, GetEventArgs(page.PageNumber, page.PageNumber)))
                {
                    return true;
                }

                using (OcrEngine engine = OcrEngine.LoadEngine())
                {
                    engine.AutoOrient = OcrOptions.AutoOrient;
                    engine.Decolumnize = OcrOptions.Decolumnize;
                    engine.OptimizationMode = OcrOptions.OptimizationMode;
                    if (OcrOptions.Language != null)
                    {
                        engine.Language = OcrOptions.Language;
                    }

                    engine.ProcessImage(image, Document, page);
                    return TriggerPageImportedEvent(OcredPageEvent, GetEventArgs(page.PageNumber, page.PageNumber));
                }
            }
            catch
            {
                if (OcrPageFailedEvent != null)
                {
                    return TriggerPageImportedEvent(OcrPageFailedEvent, GetEventArgs(page.PageNumber, page.PageNumber));
                }

                throw;
            }
        }

        static void WriteRawImage(string imagePath, PageInfo page)
        {
            using (FileStream stream = File.OpenRead(imagePath))
            {
                WriteRawImage(stream, (int)stream.Length, page);
            }
        }

        /// <summary>
        /// The size is cast to int by callers, so images over 2 GB cannot be written this way.
        /// </summary>
        static void WriteRawImage(Stream imageStream, int size, PageInfo page)
        {
            // Assumes stream is seekable.
            imageStream.Seek(0, SeekOrigin.Begin);

            using (Stream destImage = page.WritePagePart(PagePart.Image, size))
            {
                byte[] buffer = new byte[Constants.BufferSize8K * 16];
                int bytesRead = 0;
                while ((bytesRead = imageStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    destImage.Write(buffer, 0, bytesRead);
                }
            }
        }

        void ImportEdoc(Stream stream, string path, string contentType, DateTime lastModified)
        {
            bool changed = false;

            // Set the elec last modified timestamp first since some get metadata code may get mad at us otherwise
            if (lastModified != DateTime.MinValue)
            {
                Document.ElecDocumentLastModifiedUtc = lastModified;
                changed = true;
            }

            if (!String.IsNullOrEmpty(path))
            {
                string extentionFromPath = System.IO.Path.GetExtension(path);

                if (!String.IsNullOrEmpty(extentionFromPath))
                {
                    // We need to strip the . from the front of the extension we extracted if there is one.
                    string extentionWithoutDot = extentionFromPath.TrimStart(new char[] { '.' });
                    Document.Extension = extentionWithoutDot;
                    changed = true;
                }
            }

            if (changed)
            {
                Document.Save();
            }

            if (ExtractTextFromEdoc)
            {
                string randomFileName = System.IO.Path.GetRandomFileName();
                if (!String.IsNullOrEmpty(path))
                {
                    randomFileName = randomFileName + System.IO.Path.GetExtension(path);
                }

                string textExtractionFilePath = System.IO.Path.Combine(DSUtil.GetTempPath(), randomFileName);

                try
                {
                    // Each chunk read goes to both the temp copy used for extraction and the
                    // stored edoc, so the source stream is read only once.
                    using (Stream textStream = new FileStream(textExtractionFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, Constants.BufferSize8K * 16, FileOptions.None))
                    using (Stream edocStream = Document.WriteEdoc(contentType, stream.Length - stream.Position))
                    {
                        byte[] buffer = new byte[Constants.BufferSize8K * 16];

                        while (true)
                        {
                            if (IsCanceling())
                            {
                                // Cancel stops the copy with the edoc only partly written, and no
                                // text is extracted.
                                return;
                            }

                            int bytesRead = stream.Read(buffer, 0, buffer.Length);

                            if (bytesRead == 0)
                            {
                                break;
                            }

                            textStream.Write(buffer, 0, bytesRead);
                            edocStream.Write(buffer, 0, bytesRead);
                        }
                    }

                    using (TextExtractor extractor = TextExtractor.LoadExtractor())
                    {
                        if (extractor == null)
                        {
                            // With no extractor available, the edoc is still stored but no text
                            // pages are produced.
                            return;
                        }

                        // The extractor writes text back through this importer, so position and
                        // overwrite are forced to page 1 and restored afterwards, even if
                        // extraction throws.
                        int origPagePosition = pagePosition;
                        bool origOverwritePage = overwritePage;
                        try
                        {
                            // Opposed to normal text extraction, replace page 1
                            // Assumption being a Edoc with no pages has already received PageInfo page 1
                            pagePosition = 1;
                            overwritePage = true;

                            extractor.Run(textExtractionFilePath, this);
                        }
                        finally
                        {
                            pagePosition = origPagePosition;
                            overwritePage = origOverwritePage;
                        }
                    }
                }
                finally
                {
                    DSUtil.SafeDeleteFile(textExtractionFilePath);
                }

                return;
            }

            // The length passed is what remains from the current position, so a stream that is not
            // at its start stores only that tail.
            using (Stream edocStream = Document.WriteEdoc(contentType, stream.Length - stream.Position))
            {
                byte[] buffer = new byte[Constants.BufferSize8K * 16];

                while (!IsCanceling())
                {
                    int bytesRead = stream.Read(buffer, 0, buffer.Length);

                    if (bytesRead == 0)
                    {
                        break;
                    }

                    edocStream.Write(buffer, 0, bytesRead);
                }
            }
        }

        /// <summary>
        /// Checks for <see cref="canceling"/>.  If true, sets it false,
        /// and returns true, otherwise returns false.
        /// </summary>
        /// <returns>True if canceling was true, otherwise false.</returns>
        bool IsCanceling()
        {
            if (canceling)
            {
                canceling = false;
                return true;
            }

            return false;
        }
    }
}
