using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;

using Drawing = System.Drawing;
using Imaging = System.Drawing.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;


using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.UI;
using Obnevio.UI;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Imports and scans sample images, optionally running OCR on them.
    /// </summary>
    public class QFSampleImageImporter : SampleImageImporter
    {
        private static ProcessProxy ocrProxy = null;
        /// <summary>
        /// Converts and adds the passed SampleImage to the DocumentClass if it is convertible
        /// otherwise it will add the non-convertible image to the first one that is found from the selected SessionItem
        /// </summary>
        /// <param name="sessionItem"></param>
        /// <param name="sampleImage"></param>
        public void ConvertAndAddSampleImage(ISessionItem sessionItem, ISampleImage sampleImage)
        {
            if (sessionItem == null)
                throw ER.NewArgumentNullException("sessionItem");
            if (sampleImage == null)
                throw ER.NewArgumentNullException("sampleImage");

            DocumentClass m_documentClass = BPManager.Instance.FindDocumentClass(sessionItem);
            // A missing document class counts as pre-processing, so the image goes to the
            // session's pre-processing sample and not to a class.
            Boolean m_parentIsPreProcessing = m_documentClass == null ||
                                              sessionItem.ItemType == SessionItemType.PreProcessing ||
                                              BPManager.Instance.HasAncestorOfType(sessionItem, SessionItemType.PreProcessing);

            // A non-convertible image is silently ignored; nothing is added anywhere.
            if (sampleImage != null && sampleImage.IsConvertible)
            {
                //First update the Global Sample Image or the appropriate Document Class Sample Image
                if (m_parentIsPreProcessing)
                {
                    QFManager.CurrentSession.PreProcessing.SampleImage.ImageFile = sampleImage.ImageFile;
                }
                else if (m_documentClass != null)
                {
                    // A new SampleImage wraps the file, so the passed object itself is never
                    // inserted into the class.
                    SampleImage convertedSampleImage = new SampleImage();
                    convertedSampleImage.ImageFile = sampleImage.ImageFile;
                    m_documentClass.SampleImages.Add(convertedSampleImage);

                    // And then view the selected SampleImage node for the opportunity to perform an OCR on the Image.
                    BPManager.Instance.CurrentItemDesigner.ViewItem(convertedSampleImage);
                }
            }
        }

        /// <summary>
        /// Brings up a dialog to import a text file 
        /// </summary>
        /// <param name="item">
        /// Will only be used to insert the Sample Image if the file
        /// is actually added by the user.
        /// </param>
        /// <returns><c>SampleImage</c> of text if user imported one, <c>null</c> otherwise.</returns>
        public SampleImage DoSampleTextImport(ISessionItem item)
        {
            return DoSampleImageImport(item, true, true, false, DefaultImportTextOptions);
        }

        /// <summary>
        /// Imports a file to the selected Sample Text.  This is different from
        /// ImportSampleImage because it does not do an OCR on the file - instead it just
        /// takes the ascii text and assumes it is empty space otherwise.
        /// </summary>
        /// <param name="returnImage">
        /// SampleImage created to store the ImageFile and
        /// TextFile to be imported into the SampleImage object
        /// </param>
        /// <returns><c>true</c> if the import is successful, <c>false</c> otherwise</returns>
        public bool ImportSampleText(SampleImage returnImage)
        {
            return base.ImportSampleImage(returnImage, DefaultImportTextOptions);
        }

        /// <summary>
        /// This function imports a sample image using the import sample image dialog, which includes a dialog for import or scan.
        /// </summary>
        /// <param name="item">This parameter is the item that needs to possibly get the returned image.</param>
        /// <param name="doOCR">A <c>bool</c> value indicating whether the QuickFields project performs an OCR  
        /// on imported document being imported.  OCR performance can be optimized by ensuring high resolution of the image file.  
        /// Additionally, a project will not be able to check indexes if the text file is not present.  OCR processing may take some time.</param>
        /// <returns>The SampleImage returned by the dialog if any.  Returns null if no Sample Image is selected.</returns>
        public SampleImage DoSampleImageImport(ISessionItem item, bool doOCR)
        {
            return DoSampleImageImport(item, true, true, doOCR);
        }

        public virtual SampleImage DoSampleImageImport(ISessionItem item, bool autoAdd, bool autoView, bool doOCR, SampleImageImportOptions options = null)
        {
            SampleImage returnValue = null;
            // A null item returns null without showing any dialog.
            if (item == null)
                return returnValue;

            // A null options argument becomes a fresh options object here. ImportNewSampleImages
            // instead substitutes DefaultImportOptions.
            if (options == null)
                options = new SampleImageImportOptions();

            Obnevio.UI.Viewer.IViewer viewer = BPManager.Instance.ItemViewer;

            ISessionItem selectedItem = null;

            DocumentClass m_documentClass = BPManager.Instance.FindDocumentClass(item);

            switch (item.ItemType)
            {
                case SessionItemType.SampleImage:
                    // For a SampleImage or PreProcessing item the existing sample object is reused
                    // and its files are replaced. Multipage splitting is not applied on this path.
                    returnValue = (SampleImage)item;
                    ImportSampleImage(returnValue, doOCR, options);
                    selectedItem = returnValue;
                    break;
                case SessionItemType.PreProcessing:
                    returnValue = ((PreProcessing)item).SampleImage;
                    ImportSampleImage(returnValue, doOCR, options);
                    selectedItem = returnValue;
                    break;
                case SessionItemType.Variable:
                default:
                    if (m_documentClass != null)
                    {
                        // Any item type not matched above, including Variable, imports new pages
                        // into its document class. Without a document class, it falls back to the
                        // session's pre-processing sample when the item sits under pre-processing.
                        List<SampleImage> sampleImages = ImportNewSampleImages(doOCR, m_documentClass.SampleImages.ExistingPageNumbers, m_documentClass.SampleImages.GetNextPageNumber(), options);
                        if (sampleImages != null)
                        {
                            if (autoAdd)
                            {
                                m_documentClass.SampleImages.AddRange(sampleImages);
                            }

                            // The first page becomes the return value and the item that is viewed.
                            // The other pages are reached only through the collection, and only
                            // when autoAdd is true.
                            returnValue = sampleImages[0];
                            selectedItem = returnValue;
                        }
                    }
                    else if (BPManager.Instance.HasAncestorOfType(item, SessionItemType.PreProcessing))
                    {
                        returnValue = QFManager.CurrentSession.PreProcessing.SampleImage;
                        ImportSampleImage(returnValue, doOCR, options);
                        selectedItem = returnValue;
                    }
                    break;
            }

            // And then view the selected SampleImage node for the opportunity to perform an OCR on the Image.

            AutoViewItem(autoView, selectedItem);
            return returnValue;
        }

        /// <summary>
        /// Returns the new pages, or null if the user cancelled, the files are missing, splitting
        /// failed, or OCR failed. The existingPages and nextPage arguments are accepted but not
        /// read here.
        /// </summary>
        public List<SampleImage> ImportNewSampleImages(bool doOCR, List<int> existingPages, int nextPage, SampleImageImportOptions options)
        {
            if (options == null)
            {
                options = SampleImageImporter.DefaultImportOptions;
            }
            SampleImage preReturnImage = ImportNewSampleImage(options);
            if (preReturnImage == null)
                return null;

            List<SampleImage> images = GetAllImages(preReturnImage);
            if (images == null)
                return null;

            //Show options dialog if desired
            if (doOCR)
            {
                //Get OCR Options

                using (SampleImageOCROptionsDialog dlg = new SampleImageOCROptionsDialog())
                {
                    // Cancelling the options dialog aborts the whole import, even though the image
                    // files have already been created.
                    if (dlg.ShowDialogRtl() != DialogResult.OK)
                        return null;
                }

                // OCR is all or nothing. If any page fails, every page of this import is deleted
                // and null is returned, so no page is left without its text file.
                foreach (SampleImage img in images)
                {
                    // force is false, so pages that already have both text and location files skip
                    // OCR.
                    if (!DoOCR(img, false))
                    {
                        //Cleanup
                        foreach (SampleImage fromDelete in images)
                        {
                            fromDelete.Delete();
                        }
                        return null;
                    }
                }
            }
            return images;
        }


        /// <summary>
        /// Expands an imported sample into one SampleImage per page, or returns it unchanged when
        /// it is text or single-page. Returns null on failure, after the error has been shown.
        /// </summary>
        private List<SampleImage> GetAllImages(SampleImage initialImage)
        {
            // Null is returned when neither the image nor the text file exists. Callers treat null
            // as a cancelled import.
            if (!File.Exists(initialImage.ImageFile) && !File.Exists(initialImage.TextFile))
                return null;


            List<SampleImage> returnImages = new List<SampleImage>();

            // When a text file already exists, the sample is treated as a text import and is never
            // split into pages.
            if (File.Exists(initialImage.TextFile))
            {
                returnImages.Add(initialImage);
            }
            else
            {
                try
                {
                    using (Drawing.Bitmap currentImage = new Drawing.Bitmap(initialImage.ImageFile))
                    {
                        int pages = currentImage.GetFrameCount(Imaging.FrameDimension.Page);

                        // A single-page image, or a format that reports no page frames, is
                        // returned as the original object, so no extra files are written.
                        if (pages <= 1)
                        {
                            returnImages.Add(initialImage);
                            return returnImages;
                        }

                        // The source format is captured once, before any frame is selected,
                        // because every page is checked against it inside the loop.
                        Imaging.ImageFormat imgFormat = currentImage.RawFormat;
                        Imaging.ImageCodecInfo tiffEncoder = SampleImage.GetEncoderInfo("image/tiff");

                        for (int i = 0; i < pages; i++)
                        {
                            SampleImage sampleImage = new SampleImage();

                            // Each iteration selects frame i of the source bitmap, so every save
                            // below writes only that page. A three-page TIFF yields three new
                            // SampleImage objects, each with its own ImageFile, in page order.
                            currentImage.SelectActiveFrame(Imaging.FrameDimension.Page, i);

                            //Mandatory compression scheme for a binary tiff image is CCITTa4
                            //therefore change the format of the image if the source image is a TIFF
                            //binary image

                            if (currentImage.PixelFormat == Imaging.PixelFormat.Format1bppIndexed &&
                                imgFormat.Guid == Imaging.ImageFormat.Tiff.Guid &&
                                tiffEncoder != null)
                            {
                                //encoder for compression scheme
                                Encoder eCompression = Encoder.Compression;

                                //ceate an EncoderParameters object
                                //expect the single EncoderParameter 
                                Imaging.EncoderParameters encoderParams = new Imaging.EncoderParameters(1);

                                Imaging.EncoderParameter eccittparam = new Imaging.EncoderParameter(eCompression,
                                                                 (long)Imaging.EncoderValue.CompressionCCITT4);

                                encoderParams.Param[0] = eccittparam;

                                //Save the bitmap as a TIFF file
                                currentImage.Save(sampleImage.ImageFile, tiffEncoder, encoderParams);
                            }
                            else
                            {
                                //Save the bitmap as a TIFF file
                                currentImage.Save(sampleImage.ImageFile);
                            }

                            returnImages.Add(sampleImage);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Pages already written before the failure are deleted, so a partial split
                    // leaves no orphan files behind.
                    foreach (SampleImage sample in returnImages)
                    {
                        sample.Delete();
                    }

                    // GDI+ reports an unreadable image as ExternalException and an oversized one
                    // as OutOfMemoryException. Both are wrapped with a message the user can act
                    // on, and the original exception is kept as the inner exception.
                    if (exc is System.Runtime.InteropServices.ExternalException)
                        exc = new System.Exception(Resources.SampleImageIsCorrupt, exc);
                    else if (exc is OutOfMemoryException)
                        exc = new System.Exception(Resources.SampleImageIsTooLarge, exc);

                    BaseProject.ShowErrorMessage(exc, true);
                    BPManager.ShowErrorBox(exc.Message);

                    // Null, not an empty list, signals failure to ImportNewSampleImages.
                    returnImages.Clear();
                    returnImages = null;
                }
            }
            return returnImages;
        }

        private static Type ReturnValidTypeOrNull(Type typeToCheck)
        {
            // Only proxy types whose simple name is in the list below are instantiated. Any other
            // default OCR process leaves OCRProxy null.
            return ocrProcessProxyWhitelist.Contains(typeToCheck.Name) ? typeToCheck : null;
        }

        private static List<string> ocrProcessProxyWhitelist = new List<string>() {
            "ABBYYOcrProcessProxy",
            "ABBYYOcrPagedProcessProxy",
            "OCRProcessProxy",
            "OmniOcrProcessProxy",
            "OmniOcrPagedProcessProxy",
            "VietnameseOCRProcessProxy",
            "VietnameseOCRPagedProcessProxy"
        };

        /// <summary>
        /// Takes the Imported Sample Image and does an OCR to add the Text File
        /// </summary>
        /// <param name="returnImage"></param>
        /// <returns>
        /// True if OCR is successful and associated files are successfully created.  False otherwise.
        /// </returns>
        public bool ImportSampleImage(SampleImage returnImage, bool doOCR, SampleImageImportOptions options = null)
        {
            if (options == null)
                options = SampleImageImporter.DefaultImportOptions;

            // OCR runs only after the base import has copied the file. A failed or cancelled
            // import returns false before any OCR dialog appears.
            if (!base.ImportSampleImage(returnImage, options))
                return false;

            //Do OCR operation only if MakeCopy Sample Image Operation is successful
            if (doOCR)
            {
                //Get OCR Options

                using (SampleImageOCROptionsDialog dlg = new SampleImageOCROptionsDialog())
                {
                    if (dlg.ShowDialogRtl() != DialogResult.OK)
                        return false;
                }

                if (!DoOCR(returnImage, true))
                    return false;
            }
            // Some import sample image functions can import other file types
            else if (options.Filter != Resources.TextFileFilter)
            {
                returnImage.TextFile = null;
            }

            return true;
        }

        public bool DoOCR(SampleImage sample, bool force = false)
        {
            //They did OCR.  So do it
            if (!force && File.Exists(sample.TextFile) && File.Exists(sample.LocFile))
                return true;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // MakeCopy runs the process on a copy, so the sample's image file itself is not
                // modified by the test run.
                using (ProcessTester tester = new ProcessTester(ProcessTester.Options.MakeCopy |
                                                                ProcessTester.Options.SingleProcessTest))
                {
                    QFPage newImage = tester.TestProcesses(OCRProxy as ProcessProxy, sample.ImageFile);

                    // Success requires a returned page whose text file exists on disk. Only then
                    // are both the text and location paths copied onto the sample.
                    if (newImage != null && File.Exists(newImage.TextFile))
                    {
                        sample.TextFile = newImage.TextFile;
                        sample.LocFile = newImage.LocationFile;
                    }
                    else
                    {
                        RtlMessageBox.Show(BPManager.Instance.MainForm,
                            Resources.SampleText_OCRFailedMessage,
                            Resources.SampleText_OCRFailed,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
                return false;
            }
            finally
            {
                // The cursor is reset in finally, so it is restored on success, failure and
                // exceptions alike.
                Cursor.Current = Cursors.Default;
            }

            return true;
        }

        public virtual SampleImage DoSampleImageScan(ISessionItem item, bool autoAdd, bool autoView, bool doOCR)
        {
            if (item == null)
            {
                return null;
            }

            SampleImage returnValue = null;
            try
            {
                // Scan failures are reported here and end the operation with null before any item
                // is modified.
                returnValue = ScanNewSampleImage(doOCR);
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
                return null;
            }

            if (returnValue == null)
                return null;

            //Now just a matter of moving the new returnImage to the correct place.

            SampleImage sampleImg = null;
            SampleImage selectedItem = null;
            DocumentClass m_documentClass = BPManager.Instance.FindDocumentClass(item);

            switch (item.ItemType)
            {
                case SessionItemType.SampleImage:
                    // Scanning into an existing sample or pre-processing item overwrites all three
                    // file paths in place. The scanned object itself is not inserted.
                    sampleImg = (SampleImage)item;
                    ((SampleImage)item).ImageFile = returnValue.ImageFile;
                    ((SampleImage)item).TextFile = returnValue.TextFile;
                    ((SampleImage)item).LocFile = returnValue.LocFile;
                    selectedItem = sampleImg;
                    break;
                case SessionItemType.Variable:
                    if (m_documentClass == null)
                        goto default;
                    sampleImg = returnValue;

                    if (autoAdd)
                    {
                        m_documentClass.SampleImages.Add(sampleImg);
                    }

                    selectedItem = sampleImg;
                    break;
                case SessionItemType.PreProcessing:
                    sampleImg = ((PreProcessing)item).SampleImage;
                    sampleImg.ImageFile = returnValue.ImageFile;
                    sampleImg.TextFile = returnValue.TextFile;
                    sampleImg.LocFile = returnValue.LocFile;
                    selectedItem = sampleImg;
                    break;
                default:
                    // Other item types mirror the import path: add to the document class if one
                    // exists, otherwise update the pre-processing sample when the item is under
                    // pre-processing.
                    if (m_documentClass != null)
                    {
                        sampleImg = returnValue;

                        if (autoAdd)
                        {
                            m_documentClass.SampleImages.Add(sampleImg);
                        }

                        selectedItem = sampleImg;
                    }
                    else if (BPManager.Instance.HasAncestorOfType(item, SessionItemType.PreProcessing))
                    {
                        sampleImg = QFManager.CurrentSession.PreProcessing.SampleImage;
                        sampleImg.ImageFile = returnValue.ImageFile;
                        sampleImg.TextFile = returnValue.TextFile;
                        sampleImg.LocFile = returnValue.LocFile;
                        selectedItem = sampleImg;
                    }
                    break;
            }

            // And then view the selected SampleImage node for the opportunity to perform an OCR on the Image.
            AutoViewItem(autoView, selectedItem);
            return sampleImg;
        }
		
		/// <summary>
        /// Does an OCR (can be turned off with the parameter) to add the Text File to a Scanned image
        /// </summary>
        /// <param name="doOCR"><c>true</c> if OCR is to be performed, <c>false</c> otherwise</param>
        /// <returns>Sample Image created with the custom dialog box.  <c>null</c> otherwise</returns>
        public SampleImage ScanNewSampleImage(bool doOCR)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                SampleImage returnImage = ScanNewSampleImage();
                // No scanned image is reported to the user. When the engine name is available it
                // goes into the message; otherwise the default text is used.
                if (returnImage == null)
                {
                    string message = Resources.SampleImage_NoScannedImagesDefault;
                    if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.EngineManager != null &&
                        !string.IsNullOrWhiteSpace(BPManager.Instance.CurrentSession.EngineManager.CurrentEngineName))
                    {
                        message = string.Format(Resources.SampleImage_NoScannedImages, BPManager.Instance.CurrentSession.EngineManager.CurrentEngineName);
                    }
                    RtlMessageBox.Show(BPManager.Instance.MainForm,
                        message,
                        Resources.SampleImage_NoImagesFound,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (doOCR && returnImage != null)
                {
                    //If OCR Info doesn't exist or they indicated they want to force OCR
                    if (!File.Exists(returnImage.TextFile) || !File.Exists(returnImage.LocFile))
                    {
                        using (ProcessTester tester = new ProcessTester(ProcessTester.Options.MakeCopy |
                                                                        ProcessTester.Options.SingleProcessTest))
                        {
                            QFPage newImage = tester.TestProcesses(OCRProxy as ProcessProxy, returnImage.ImageFile);

                            if (newImage != null && File.Exists(newImage.TextFile))
                            {
                                returnImage.TextFile = newImage.TextFile;
                                returnImage.LocFile = newImage.LocationFile;
                            }
                            else
                            {
                                RtlMessageBox.Show(BPManager.Instance.MainForm,
                                    Resources.SampleText_OCRFailedMessage,
                                    Resources.SampleText_OCRFailed,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }

                return returnImage;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
                return null;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// This method scans a new image using the <see cref="DoOCR">OCR</see> process from
        /// the Options dialog.  Returns null if the user cancels the operation.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="doOCR"></param>
        /// <returns></returns>
        public SampleImage DoSampleImageScan(ISessionItem item, bool doOCR)
        {
            return DoSampleImageScan(item, true, true, doOCR);
        }

        protected virtual void AutoViewItem(bool autoView, ISessionItem itemToView)
        {
            // Nothing is shown when viewing is turned off or no target was chosen, for example
            // after a cancelled import.
            if (itemToView != null && autoView)
            {
                BPViewerOptions opts = BPViewerOptions.CreateItemOptions(itemToView);
                // RefreshDisplay forces a redraw, because the item may be the same object with new
                // files and an unchanged identity.
                opts.ImageOptions.RefreshDisplay = true;
                BPManager.Instance.CurrentItemDesigner.ViewItem(itemToView, opts);
            }
        }


        /// <summary>
        /// Function to lazy-load a new copy of the OCR Proxy
        /// </summary>
        private static IOCRProcessProxy OCRProxy
        {
            get
            {
                if (ocrProxy == null)
                {
                    // The proxy is created once and cached in a static field. All design-time OCR
                    // calls and settings then share one instance, which is why the settings
                    // accessors below persist between calls.
                    Type proxyType = ReturnValidTypeOrNull(new QFProcessFactory2("process").DefaultOcrProcess);
                    if (proxyType != null)
                    {
                        ocrProxy = (Activator.CreateInstance(proxyType) as ProcessProxy);
                    }
                }
                // This is null when no allowed type is configured. Every accessor below checks for
                // that and falls back to a default value or does nothing.
                return ocrProxy as IOCRProcessProxy;
            }
        }


        private static SampleImageImportOptions defaultImportTextOptions;
        private static SampleImageImportOptions DefaultImportTextOptions
        {
            get
            {
                // These options are built once and shared. The Filter value identifies text
                // imports in ImportSampleImage, so it must stay equal to Resources.TextFileFilter.
                if (defaultImportTextOptions == null)
                {
                    defaultImportTextOptions = new SampleImageImportOptions();
                    defaultImportTextOptions.Extension = "txt";
                    defaultImportTextOptions.Title = Resources.ImportTextFileTitle;
                    defaultImportTextOptions.Filter = Resources.TextFileFilter;
                }
                return defaultImportTextOptions;
            }
        }

        // Accessors for the background OCR process proxy settings dialog ======================

        /// <summary>
        /// Get the languages that the current OCR process supports.
        /// </summary>
        /// <remarks>
        /// This method is primarily a workaround for 38255. Eventually it would be nice
        /// to use the Obnevio.Collections.Display<string>.Display property of the
        /// OCR process language names, but unfortunately that is not available here.
        /// </remarks>
        /// <seealso cref="OCRLanguageCodes"/>
        internal static Dictionary<string, string> SupportedOCRLanguages
        {
            get
            {
                // Null means no OCR proxy is available, not an empty language list.
                if (OCRProxy == null)
                    return null;
                else
                    return OCRProxy.SupportedLanguages;
            }
        }

        internal static ReadOnlyCollection<Display<object>> SupportedOCRLanguagesAsComboBoxItems
        {
            get
            {
                // Combo box items exist only when the proxy implements ISupportComboBoxValues;
                // otherwise this is null.
                if (OCRProxy is ISupportComboBoxValues)
                {
                    return ((ISupportComboBoxValues)OCRProxy).ComboBoxItems;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Get or set the current language used for OCR processing.
        /// </summary>
        internal static string CurrentOCRLanguage
        {
            get
            {
                if (OCRProxy == null)
                    return null;
                else
                    return OCRProxy.CurrentLanguage;
            }
            set
            {
                // Setters on these settings are silently dropped when no proxy exists.
                if (OCRProxy != null)
                    OCRProxy.CurrentLanguage = value;
            }
        }

        /// <summary>
        /// Get or set whether to reorganize text columns during OCR.
        /// </summary>
        internal static bool OCRDecolumnize
        {
            get
            {
                if (OCRProxy == null)
                    return false;
                else
                    return OCRProxy.Decolumnize;
            }
            set
            {
                if (OCRProxy != null)
                    OCRProxy.Decolumnize = value;
            }
        }

        /// <summary>
        /// Get or set whether to attempt to correct the rotation of text during OCR.
        /// </summary>
        internal static bool OCRAutoRotate
        {
            get
            {
                if (OCRProxy == null)
                    return false;
                else
                    return OCRProxy.AutoRotate;
            }
            set
            {
                if (OCRProxy != null)
                    OCRProxy.AutoRotate = value;
            }
        }

        /// <summary>
        /// Get or set the optimization used during OCR.
        /// </summary>
        internal static OcrOptimization OCROptimization
        {
            get
            {
                // Balanced is reported as the optimization when there is no proxy.
                if (OCRProxy == null)
                    return OcrOptimization.Balanced;
                else
                    return OCRProxy.OcrOptimization;
            }
            set
            {
                if (OCRProxy != null)
                    OCRProxy.OcrOptimization = value;
            }
        }
    }
}
