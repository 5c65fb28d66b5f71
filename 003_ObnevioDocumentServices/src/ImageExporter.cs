/*
 * Turns stored page images into exported image files, or into one in-memory writeable bitmap,
 * applying annotations, page rotation, watermarks, cropping, free rotation, scaling and bit-depth
 * changes along the way. Each page's stream comes from the exporter's ReadBufferImage and is
 * decoded to its first frame, and GetImageFormat picks the target container, codec and bit depth
 * from PageFormat and BitsPerPixel. CheckTransforms then decides whether the page must be decoded
 * and re-encoded, or can be copied or converted directly. When re-encoding, ApplyAllImageChanges
 * runs the transform chain in a fixed order; every transform helper freezes its input, wraps it in
 * a new bitmap, disposes the input and returns the new one, so callers keep only the latest
 * reference. ExportImages runs that work on a short-lived worker thread when the calling thread
 * has no WPF dispatcher, and reports progress per page through the exporter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Runtime.ExceptionServices;
using System.Threading;

#pragma warning disable 1591

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Settings are plain properties that must be set before calling ExportImageAsBitmap or
    /// ExportImages. The instance keeps no other state between pages, so the same settings apply to
    /// every page in Pages.
    /// </summary>
    internal sealed class ImageExporter
    {
        /// <summary>
        /// Pairs the container format written to the output with the codec used for the frame
        /// inside it. GetImageFormat and DetermineFormatForPdf fill both fields, and
        /// CheckTransforms compares the codec with the source frame's codec.
        /// </summary>
        struct LfImageFormat
        {
            public Obnevio.Imaging.LfiContainerFormat Format {get; set;}
            public Obnevio.Imaging.LfiBitmapCodec Codec {get; set;}
        }

        /// <summary>
        /// Pages are exported in array order; a null or empty array makes both export methods throw
        /// InvalidOperationException.
        /// </summary>
        public IImageSource[] Pages {get; set;}
        /// <summary>
        /// Supplies each page's encoded image stream through ReadBufferImage and receives per-page
        /// progress through OnPageExported.
        /// </summary>
        public DocumentExporter Exporter {get; set;}
        /// <summary>
        /// Selects the branch in GetImageFormat, where unhandled values throw
        /// InvalidOperationException; only the three TIFF values allow more than one page in
        /// ExportImages.
        /// </summary>
        public DocumentPageFormat PageFormat {get; set;}
        /// <summary>
        /// Target bit depth. Zero lets GetImageFormat derive it from the source frame and the
        /// format, except that pages needing true color are targeted at 24 before that choice.
        /// </summary>
        public int BitsPerPixel {get; set;}
        /// <summary>
        /// True chooses high-quality bicubic resampling and false chooses nearest-neighbour; it is
        /// used only when ScaleFactor changes the size.
        /// </summary>
        public bool AllowInterpolation {get; set;}
        /// <summary>
        /// Passed to the encoder and converter as their quality. Any value other than 100 forces
        /// the re-encode path in CheckTransforms, and -1 makes the optimal PDF formats choose PNG
        /// over JPEG for images with 24 or more colors.
        /// </summary>
        public int CompressionQuality {get; set;}
        /// <summary>
        /// Extra rotation in hundredths of a degree, so 9000 is 90 degrees and 4500 is 45; zero
        /// means no extra rotation.
        /// </summary>
        public int RotationAngle {get; set;}
        /// <summary>
        /// Scale in hundredths of a percent, so 10000 keeps the size and 5000 halves it; zero is
        /// treated the same as 10000.
        /// </summary>
        public int ScaleFactor {get; set;}
        /// <summary>
        /// When true, ExportImages raises no PageExported callbacks and so cannot be stopped early
        /// through StopProcessing.
        /// </summary>
        public bool IgnoreProgressReport { get; set; }

        /// <summary>
        /// Produces one writeable bitmap for the single page in Pages, on the calling thread and
        /// without the worker-thread dispatcher handling that ExportImages uses. An empty page
        /// stream, or one that decodes to no frames, throws EndOfStreamException here, whereas
        /// ExportImages skips such pages. Only the first decoded frame is used.
        /// </summary>
        internal Obnevio.Imaging.LfiWriteableBitmap ExportImageAsBitmap()
        {
            if (this.Pages == null || this.Pages.Length == 0)
            {
                throw new InvalidOperationException("No pages have been selected for (image) export.");
            }

            if (this.Pages.Length > 1)
            {
                throw new InvalidOperationException("ExportImageAsBitmap can only export one page at a time. For exporting multiple pages, use a Stream or a File.");
            }

            IImageSource page = this.Pages[0];
            // The stream stays open until the bitmap has been decoded, transformed and made
            // writeable, and is disposed when this block exits.
            using (Stream pageStm = this.Exporter.ReadBufferImage(page))
            {
                if (pageStm.Length == 0)
                {
                    throw new EndOfStreamException("Page image is empty.");
                }

                Obnevio.Imaging.LfiBitmapDecoder decoder = new Obnevio.Imaging.LfiBitmapDecoder(pageStm, BitmapCreateOptions.None);
                if (decoder.Frames.Count == 0)
                {
                    throw new EndOfStreamException("Page image is empty.");
                }

                Obnevio.Imaging.LfiBitmapFrame frame = decoder.Frames[0];
                // Filled by GetImageFormat through its ref parameter. It stays 0 for the optimal
                // PDF formats, which leaves ChangeImageBpp with nothing to do and makes
                // CheckTransforms report a change for any nonzero source depth.
                int bpp = 0;
                int desiredBpp = this.BitsPerPixel;

                // With BitsPerPixel left at 0, a page flagged as needing true color is targeted at
                // 24 bpp. For example, a 1 bpp page exported as Tiff then takes the uncompressed
                // branch with bpp 24 instead of CCITT4.
                if (desiredBpp == 0 && page.NeedTruecolor)
                {
                    desiredBpp = 24;
                }

                LfImageFormat newImageFmt = GetImageFormat(frame, desiredBpp, ref bpp, decoder.Frames[0].Codec);

                Obnevio.Imaging.LfiBitmapSource bmpImg = DecodeBitmap(frame);
                // When nothing needs to change, the decoded bitmap is returned as decoded;
                // otherwise the transform chain replaces bmpImg with each new bitmap it produces.
                if (CheckTransforms(frame, page, newImageFmt, bpp) == true)
                {
                    try
                    {
                        ApplyAllImageChanges(page, bpp, newImageFmt, ref bmpImg);
                    }
                    catch
                    {
                        // On failure bmpImg holds whichever bitmap the chain produced last,
                        // because ApplyAllImageChanges updates it through ref. That bitmap is
                        // disposed before the exception is rethrown unchanged.
                        if (bmpImg != null)
                        {
                            bmpImg.Dispose();
                        }
                        throw;
                    }
                }

                // Frozen before MakeWriteableImage, which returns an already writeable bitmap as
                // is and otherwise copies it and disposes this one.
                bmpImg.Freeze();
                return MakeWriteableImage(bmpImg);
            }
        }

        /// <summary>
        /// Writes every page in Pages to outputStream in PageFormat. Each page takes one of three
        /// paths: decode, transform and re-encode when CheckTransforms finds a change; a direct
        /// conversion with append when several pages need no change; or a raw byte copy of the
        /// stored image when a single page needs none. Pages whose stream is empty or has no frames
        /// are skipped and raise no progress callback, because continue jumps past the report at
        /// the end of the loop body.
        /// </summary>
        internal void ExportImages(Stream outputStream)
        {
            if (this.Pages == null || this.Pages.Length == 0)
            {
                throw new InvalidOperationException("No pages have been selected for (image) export.");
            }

            // Only TIFF variants can hold several frames, so a multi-page request in any other
            // format, the optimal PDF formats included, is rejected before any page is read.
            if (this.Pages.Length > 1 && IsMultiPageCapable(this.PageFormat) == false)
            {
                throw new InvalidOperationException("The selected image format is not multi-page capable.");
            }

            for (int i = 0; i < this.Pages.Length; i++)
            {
                IImageSource page = this.Pages[i];
                using (Stream pageStm = this.Exporter.ReadBufferImage(page))
                {
                    if (pageStm.Length == 0)
                        continue;   // could be a blank page...

                    Obnevio.Imaging.LfiBitmapDecoder decoder = new Obnevio.Imaging.LfiBitmapDecoder(pageStm, BitmapCreateOptions.None);
                    // A stream that decodes to no frames is skipped like an empty one, and nothing
                    // is written for that page.
                    if (decoder.Frames.Count == 0)
                        continue;

                    Obnevio.Imaging.LfiBitmapFrame frame = decoder.Frames[0];

                    // Set by GetImageFormat through ref and captured by the export lambda,
                    // together with frame, page and newImageFmt.
                    int newBpp = 0;
                    int desiredBpp = this.BitsPerPixel;
                    if (desiredBpp == 0 && page.NeedTruecolor == true)
                    {
                        desiredBpp = 24;
                    }

                    LfImageFormat newImageFmt = GetImageFormat(frame, desiredBpp, ref newBpp, decoder.Frames[0].Codec);

                    if (CheckTransforms(frame, page, newImageFmt, newBpp) == true)
                    {
                        // LfExport.DLL makes use of WPF elements, which requires WPF to have a 
                        // dispatcher in place. Even if WPF is never initialized, LfExport.DLL will
                        // create a shutdown timer to tear down these WPF objects automatically upon
                        // finish. The trouble is that this (if left unchecked) will automatically
                        // tear down the current apartment itself, even if it is not meant to be 
                        // torn down. Creating a new thread to spawn the dispatcher in gets around 
                        // this.

                        Exception imageExportException;

                        // Dispatcher.FromThread returns null when no dispatcher exists for the
                        // thread, so this test does not create one.
                        bool dispatcherExistedAlready = CurrentDispatcherOrNull != null;
                        // Decodes, transforms and encodes the page, either inline or on the worker
                        // thread. In both cases the bitmap it owns is disposed in its finally
                        // block, whether or not encoding succeeds.
                        Action imageExportFunc = () =>
                        {
                            Obnevio.Imaging.LfiBitmapSource bmpImg = null;
                            try
                            {
                                bmpImg = DecodeBitmap(frame);
                                ApplyAllImageChanges(page, newBpp, newImageFmt, ref bmpImg);

                                bmpImg.Freeze();

                                // For the optimal PDF formats, the format chosen earlier from the
                                // raw frame is replaced by one chosen from the transformed bitmap.
                                // Colors added by annotations or watermarks therefore count toward
                                // the CCITT, PNG or JPEG choice.
                                if (this.PageFormat == DocumentPageFormat.OptimalPdf ||
                                    this.PageFormat == DocumentPageFormat.OptimalPdfA)
                                {
                                    newImageFmt = DetermineFormatForPdf(bmpImg, this.PageFormat == DocumentPageFormat.OptimalPdfA);
                                }
                                Obnevio.Imaging.LfiBitmapEncoder encoder = new Obnevio.Imaging.LfiBitmapEncoder(newImageFmt.Format);
                                // Append is set for every page of a multi-page export, the first
                                // included, while a single-page export leaves it at the encoder's
                                // default.
                                if (this.Pages.Length > 1)
                                {
                                    encoder.Append = true;
                                }
                                encoder.Quality = this.CompressionQuality;
                                // The frame carries the codec chosen for the page and the encoder
                                // was created for the container format; both come from the same
                                // LfImageFormat.
                                Obnevio.Imaging.LfiBitmapFrame newframe = new Obnevio.Imaging.LfiBitmapFrame(bmpImg);
                                newframe.Codec = newImageFmt.Codec;
                                encoder.Frames.Add(newframe);
                                encoder.Save(outputStream);
                            }
                            finally
                            {
                                if (bmpImg != null)
                                {
                                    bmpImg.Dispose();
                                }
                            }
                        };

                        // A thread that already has a dispatcher runs the work inline, so its
                        // dispatcher is left alone; only the worker thread's own dispatcher is
                        // shut down below.
                        if (dispatcherExistedAlready)
                        {
                            imageExportFunc();
                        }
                        else
                        {
                            // Reset for each page. The worker assigns it, and it is read only
                            // after Join returns.
                            imageExportException = null;
                            Thread imageExportThread = new Thread(() =>
                            {
                                try
                                {
                                    imageExportFunc();
                                }
                                catch (Exception ex)
                                {
                                    imageExportException = ex;
                                }
                                finally
                                {
                                    // Whatever dispatcher the worker thread ended up with is shut
                                    // down in finally, even after a failure. Errors from the
                                    // shutdown itself are swallowed so they cannot replace the
                                    // export exception.
                                    Dispatcher conversionDispatcher = CurrentDispatcherOrNull;
                                    if (conversionDispatcher != null)
                                    {
                                        try
                                        {
                                            conversionDispatcher.InvokeShutdown();
                                        }
                                        catch { }
                                    }
                                }
                            });

                            imageExportThread.Start();
                            // Start followed at once by Join makes the worker run synchronously,
                            // so pages are still processed one at a time and in order.
                            imageExportThread.Join();

                            if (imageExportException != null)
                            {
                                // ExceptionDispatchInfo rethrows the worker's exception on this
                                // thread with its original stack trace instead of wrapping it.
                                ExceptionDispatchInfo.Capture(imageExportException).Throw();
                            }
                        }
                    }
                    else if (this.Pages.Length > 1)
                    {
                        // Several pages with nothing to change: the stored page is converted
                        // straight into the target container and codec without building a bitmap
                        // here, using Append and the same quality as the encoder path.
                        Obnevio.Imaging.LfiImageConverter conv = new Obnevio.Imaging.LfiImageConverter();
                        conv.Append = true;
                        conv.Quality = this.CompressionQuality;
                        // Both streams are rewound before conversion, since the decoder above has
                        // already read pageStm; the converter is given page index 0 of it.
                        pageStm.Seek(0, SeekOrigin.Begin);
                        outputStream.Seek(0, SeekOrigin.Begin);
                        conv.ConvertFile(pageStm, 0, outputStream, newImageFmt.Format, newImageFmt.Codec);
                    }
                    else
                    {
                        // A single page that needs no change is copied byte for byte in 128 KiB
                        // chunks until Read returns 0, so the output is exactly the stored image.
                        const int bufSize = 128 * 1024;
                        byte[] buf = new byte[bufSize];
                        int read = 0;
                        pageStm.Seek(0, SeekOrigin.Begin);

                        while ((read = pageStm.Read(buf, 0, buf.Length)) > 0)
                            outputStream.Write(buf, 0, read);
                    }
                }

                if (!IgnoreProgressReport)
                {
                    // Page numbers are 1-based, so the first page reports 1 of Pages.Length.
                    // Setting StopProcessing in the handler ends the loop after the current page
                    // has been written.
                    PageExportedEventArgs pageExportedArgs = new PageExportedEventArgs(i + 1, this.Pages.Length);
                    this.Exporter.OnPageExported(pageExportedArgs);
                    if (pageExportedArgs.StopProcessing)
                        break;
                }
            }
        }

        /// <summary>
        /// Picks a PDF-oriented image format from the number of colors counted in the bitmap. Two
        /// or fewer colors give CCITT4 in TIFF unless the output is PDF/A; fewer than 24 colors, or
        /// CompressionQuality of -1, give PNG; anything else gives JPEG. For example, a page with
        /// thousands of colors at quality 80 gives JPEG.
        /// </summary>
        private LfImageFormat DetermineFormatForPdf(Obnevio.Imaging.LfiBitmapSource image, bool isPdfa)
        {
            int colors = DSUtil.CountColors(image, 24);
            int numColors = colors;
            // The PDF/A flag only removes the CCITT4 branch, so a two-color PDF/A page falls
            // through to PNG because 2 is under 24.
            if (numColors <= 2 && !isPdfa)
            {
                return new LfImageFormat() { Codec = Obnevio.Imaging.LfiBitmapCodec.CCITT4, Format = Obnevio.Imaging.LfiContainerFormat.Tiff };
            }
            else if (numColors < 24 || this.CompressionQuality == -1)
            {
                return new LfImageFormat() { Codec = Obnevio.Imaging.LfiBitmapCodec.PNG, Format = Obnevio.Imaging.LfiContainerFormat.Png };
            }
            else
            {
                return new LfImageFormat() { Codec = Obnevio.Imaging.LfiBitmapCodec.JPEG, Format = Obnevio.Imaging.LfiContainerFormat.Jpeg };
            }
        }

        /// <summary>
        /// Runs the full transform chain on a decoded page, replacing image through ref after each
        /// step so the caller always holds the newest bitmap; this matters for disposal on failure.
        /// Each step disposes the bitmap it received whenever it produces a new one, so earlier
        /// references must not be used after this call.
        /// </summary>
        private void ApplyAllImageChanges(IImageSource page, int newBpp, LfImageFormat desiredFormat, ref Obnevio.Imaging.LfiBitmapSource image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("Caller must pass in the decoded page bitmap.");
            }

            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(null))
            {
                // A true-color page below 24 bpp is promoted first; the Bmp target only makes
                // ChangeImageBpp pick Bgr24. For example, an 8 bpp page becomes 24 bpp before any
                // drawing.
                if (page.NeedTruecolor == true)
                {
                    if (image.Format.BitsPerPixel < 24)
                    {
                        image = ChangeImageBpp(image, 24, Obnevio.Imaging.LfiContainerFormat.Bmp);
                    }
                }

                // The order matters here. Annotations are drawn first, in unrotated page
                // coordinates, which is why the renderer is always given PageRotation.None. Then
                // comes the page's stored rotation, and then watermarks, so they sit upright and
                // positioned relative to the rotated page. Crop, free rotation and scaling follow.
                // The bit-depth change comes last so it is not undone by the 24 bpp promotion that
                // drawing needs.
                image = DrawAnnotations(page, image);
                image = RotateImage(image, page.Rotation);
                image = DrawWatermarks(page, image);
                image = ApplyTransformations(image, page);
                // A newBpp of 0, as the optimal PDF formats leave it, or any depth missing from
                // ChangeImageBpp's table, leaves the image at whatever depth the earlier steps
                // produced.
                image = ChangeImageBpp(image, newBpp, desiredFormat.Format);
            }
        }

        /// <summary>
        /// Returns true as soon as any reason to decode and re-encode the page is found. It returns
        /// false only when the stored frame can be written unchanged: same codec and bit depth as
        /// the target, no true-color promotion, crop, annotations, watermarks, scaling, page
        /// rotation or extra rotation, and CompressionQuality exactly 100.
        /// </summary>
        private bool CheckTransforms(Obnevio.Imaging.LfiBitmapFrame image, IImageSource page, LfImageFormat desiredFormat, int disiredBpp)
        {
            if (image.Codec != desiredFormat.Codec)
            {
                return true;
            }

            if (image.Format.BitsPerPixel != disiredBpp)
            {
                return true;
            }

            if (page.NeedTruecolor == true)
            {
                if (image.Format.BitsPerPixel < 24)
                {
                    return true;
                }
            }

            // Grayscale images under 8 bpp with a rotation that is not a right angle, or with a
            // scale change, are the cases ApplyTransformations widens to 8 bpp before
            // transforming.
            if (image.Format.BitsPerPixel < 8)
            {
                if (DSUtil.IsGrayscale(image) == true)
                {
                    if ((this.RotationAngle != 0 && this.RotationAngle != 9000 && this.RotationAngle != 18000 && this.RotationAngle != 27000) ||
                        (this.ScaleFactor != 10000 && this.ScaleFactor != 0))
                    {
                        return true;
                    }
                }
            }

            // A crop counts only when both width and height are nonzero, the same test
            // ApplyTransformations uses.
            if (page.CropRectangle.Width != 0 && page.CropRectangle.Height != 0)
            {
                return true;
            }

            // Any annotation forces the re-encode path, including ones that DrawAnnotations will
            // leave out because of the page's include and blackout settings.
            if (page.GetAnnotations().Count != 0)
            {
                return true;
            }

            if (page.Watermarks != null && page.Watermarks.Count > 0)
            {
                return true;
            }

            if (this.ScaleFactor != 10000 && this.ScaleFactor != 0)
            {
                return true;
            }

            // The page's stored rotation or the RotationAngle property alone is enough to force
            // re-encoding.
            if (page.Rotation != RepositoryAccess.PageRotation.None)
            {
                return true;
            }

            if (this.RotationAngle != 0)
            {
                return true;
            }

            if (this.CompressionQuality != 100)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the three TIFF formats count as able to hold several pages; ExportImages uses this
        /// to reject multi-page requests in all other formats.
        /// </summary>
        private static bool IsMultiPageCapable(DocumentPageFormat format)
        {
            switch (format)
            {
                case DocumentPageFormat.Tiff:
                case DocumentPageFormat.TiffJpeg:
                case DocumentPageFormat.TiffFlate:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Applies crop, free rotation and scaling, in that order, to a page that already has its
        /// annotations and watermarks. Each replaced bitmap is disposed inside the helpers.
        /// </summary>
        private Obnevio.Imaging.LfiBitmapSource ApplyTransformations(Obnevio.Imaging.LfiBitmapSource image, IImageSource page)
        {
            DSMethodTracer.GetMethodTracer().TraceMethod();
            if (page.CropRectangle.Width != 0 && page.CropRectangle.Height != 0)
            {
                // The crop rectangle is taken in pixels of the image at this point, which has
                // already been turned by the page rotation.
                Int32Rect rect = new Int32Rect(page.CropRectangle.X, page.CropRectangle.Y, page.CropRectangle.Width, page.CropRectangle.Height);
                image.Freeze();
                image = CropImage(image, rect);
            }

            // Grayscale images under 8 bpp are widened to 8 bpp before a non-right-angle rotation
            // or a scale change. The Jpeg target here only makes ChangeImageBpp pick Gray8 instead
            // of Indexed8; nothing is encoded.
            if (image.Format.BitsPerPixel == 1 || image.Format.BitsPerPixel < 8)
            {
                if (DSUtil.IsGrayscale(image) == true)
                {
                    if ((this.RotationAngle != 0 && this.RotationAngle != 9000 && this.RotationAngle != 18000 && this.RotationAngle != 27000)
                        || (this.ScaleFactor != 10000 && this.ScaleFactor != 0))
                    {
                        image = ChangeImageBpp(image, 8, Obnevio.Imaging.LfiContainerFormat.Jpeg);
                    }
                }
            }

            if (this.RotationAngle != 0)
            {
                image.Freeze();
                // For example, RotationAngle 4500 becomes 45.0 degrees. This overload uses the
                // Default rotation options, while the two-argument RotateImage used for page
                // rotation and watermarks uses NoCrop.
                image = RotateImage(image, this.RotationAngle / 100.0, Obnevio.Imaging.LfiRotationOptions.Default);
            }

            if (this.ScaleFactor != 10000 && this.ScaleFactor != 0)
            {
                image.Freeze();
                // For example, ScaleFactor 5000 gives a ratio of 0.5, so a 2000 by 3000 image
                // becomes 1000 by 1500; ResizeImage rounds the products to whole pixels.
                double ratio = this.ScaleFactor / 10000.0;
                image = ResizeImage(image, image.PixelWidth * ratio, image.PixelHeight * ratio, this.AllowInterpolation == true ? Obnevio.Imaging.LfiResizeOptions.HighQualityBicubic : Obnevio.Imaging.LfiResizeOptions.NearestNeighbor);
            }

            return image;
        }

        /// <summary>
        /// Maps PageFormat to a container, codec and bit depth for one frame, writing the depth
        /// into bpp and returning the format pair. BitsPerPixel 0 means keep or derive the depth
        /// from the source frame, whose depth and grayscale test drive the defaults. For the
        /// optimal PDF formats bpp is not written at all, and the pair comes from counting colors
        /// in a temporary decode.
        /// </summary>
        private LfImageFormat GetImageFormat(Obnevio.Imaging.LfiBitmapFrame image, int desiredBpp, ref int bpp, Obnevio.Imaging.LfiBitmapCodec origCodec)
        {
            LfImageFormat newImageFmt = new LfImageFormat();
            switch (this.PageFormat)
            {
                case DocumentPageFormat.Tiff:
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Tiff;
                    if (desiredBpp == 0)
                    {
                        // By default only a 1 bpp grayscale source keeps CCITT4; every other
                        // source is written uncompressed at its own depth.
                        if (image.Format.BitsPerPixel == 1 && DSUtil.IsGrayscale(image) == true)
                        {
                            bpp = 1;
                            newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.CCITT4;
                        }
                        else
                        {
                            bpp = image.Format.BitsPerPixel;
                            newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.Uncompressed;
                        }
                    }
                    else if (desiredBpp == 1)
                    {
                        bpp = 1;
                        newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.CCITT4;
                    }
                    else
                    {
                        bpp = desiredBpp;
                        newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.Uncompressed;
                    }

                    // A JPEG-coded source whose depth is unchanged keeps JPEG inside the TIFF. For
                    // example, a 24 bpp JPEG frame with BitsPerPixel 0 ends with bpp 24 and codec
                    // JPEG rather than Uncompressed, so CheckTransforms sees a matching codec and
                    // may allow a pass-through.
                    if (origCodec == Obnevio.Imaging.LfiBitmapCodec.JPEG)
                    {
                        if (bpp == image.Format.BitsPerPixel)
                        {
                            newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.JPEG;
                        }
                    }

                    break;
                case DocumentPageFormat.Png:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Png;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.PNG;
                    break;
                case DocumentPageFormat.Bmp:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Bmp;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.BMP;
                    break;
                case DocumentPageFormat.Jpeg:
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Jpeg;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.JPEG;
                    if (desiredBpp == 0)
                    {
                        // Grayscale sources of 8 bpp or less are written at 8 bpp and everything
                        // else at 24 bpp; for example, a 1 bpp grayscale scan becomes 8 bpp and a
                        // color 32 bpp image becomes 24 bpp.
                        if (image.Format.BitsPerPixel <= 8 && DSUtil.IsGrayscale(image) == true)
                        {
                            bpp = 8;
                        }
                        else
                        {
                            bpp = 24;
                        }
                    }
                    else
                    {
                        bpp = desiredBpp;
                    }
                    break;
                case DocumentPageFormat.TiffJpeg:
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Tiff;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.JPEG;
                    if (desiredBpp == 0)
                    {
                        if (image.Format.BitsPerPixel <= 8 && DSUtil.IsGrayscale(image) == true)
                        {
                            bpp = 8;
                        }
                        else
                        {
                            bpp = 24;
                        }
                    }
                    else
                    {
                        bpp = desiredBpp;
                    }
                    break;
                case DocumentPageFormat.Gif:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    // GIF depth is capped at 8, so a 24 bpp source or request becomes 8 bpp.
                    bpp = Math.Min(bpp, 8);
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Gif;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.GIF;
                    break;
                case DocumentPageFormat.JpegXR:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    // JPEG XR depth has a floor of 8, so a 1 bpp source becomes 8 bpp.
                    bpp = Math.Max(bpp, 8);
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.JpegXR;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.JPEGXR;
                    break;
                case DocumentPageFormat.Pcx:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    // PCX depth is capped at 24, so a 32 bpp source becomes 24 bpp.
                    bpp = Math.Min(bpp, 24);
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Pcx;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.PCX;
                    break;
                case DocumentPageFormat.TiffFlate:
                    bpp = desiredBpp == 0 ? (int)image.Format.BitsPerPixel : desiredBpp;
                    // Flate TIFF is capped at 24 bpp the same way.
                    bpp = Math.Min(bpp, 24);
                    newImageFmt.Format = Obnevio.Imaging.LfiContainerFormat.Tiff;
                    newImageFmt.Codec = Obnevio.Imaging.LfiBitmapCodec.Flate;
                    break;
                case DocumentPageFormat.OptimalPdf:
                case DocumentPageFormat.OptimalPdfA:
                    // The frame is decoded a second time here only to count colors, and this
                    // temporary bitmap is disposed in finally even if counting fails. ExportImages
                    // later repeats the choice on the transformed bitmap.
                    Obnevio.Imaging.LfiBitmapSource bmp = image.DecodeBitmap();
                    try
                    {
                        bool forPdfa = (this.PageFormat == DocumentPageFormat.OptimalPdfA);
                        newImageFmt = DetermineFormatForPdf(bmp, forPdfa);
                    }
                    finally
                    {
                        if (bmp != null)
                        {
                            bmp.Dispose();
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException("Invalid image format.");
            }

            return newImageFmt;
        }

        /// <summary>
        /// Draws the page's watermarks, merging all watermarks that share a position so their texts
        /// are joined with line breaks and drawn once. Returns the input unchanged when there are
        /// none; otherwise the image is first raised to 24 bpp.
        /// </summary>
        private Obnevio.Imaging.LfiBitmapSource DrawWatermarks(IImageSource page, Obnevio.Imaging.LfiBitmapSource image)
        {
            if (page.Watermarks == null || page.Watermarks.Count == 0)
                return image;

            DSMethodTracer.GetMethodTracer().TraceMethod();
            // Drawing works at 24 bpp or more; ChangeImageBpp disposes the lower-depth original.
            if (image.Format.BitsPerPixel < 24)
            {
                image = ChangeImageBpp(image, 24, Obnevio.Imaging.LfiContainerFormat.Bmp);
            }

            // collect like watermark text at the same spot all into one watermark.
            for (RepositoryAccess.WatermarkPosition position = RepositoryAccess.WatermarkPosition.TopLeft; position <= RepositoryAccess.WatermarkPosition.BottomRight; position++)
            {
                // A fresh combined watermark is built for each position, stepping through every
                // enum value from TopLeft to BottomRight.
                WatermarkSpecification combinedWatermark = new WatermarkSpecification();
                combinedWatermark.Position = position;
                bool firstWatermarkFound = false;
                foreach (WatermarkSpecification watermark in page.Watermarks)
                {
                    if (watermark.Position == position)
                    {
                        // Watermarks with a span of zero or less are ignored entirely; they
                        // neither add text nor set the combined settings.
                        if (watermark.Span > 0)
                        {
                            // The first qualifying watermark at a position supplies the span,
                            // angle, header, footer and scales. Later ones only add a text line
                            // and can raise the intensity.
                            if (!firstWatermarkFound)
                            {
                                combinedWatermark.Text = watermark.Text;
                                combinedWatermark.Span = watermark.Span;
                                combinedWatermark.Angle = watermark.Angle;
                                combinedWatermark.HeaderScale = watermark.HeaderScale;
                                combinedWatermark.FooterScale = watermark.FooterScale;
                                combinedWatermark.HeaderText = watermark.HeaderText;
                                combinedWatermark.FooterText = watermark.FooterText;
                                combinedWatermark.Intensity = watermark.Intensity;
                                firstWatermarkFound = true;
                            }
                            else
                            {
                                combinedWatermark.Text = combinedWatermark.Text + "\n" + watermark.Text;
                                // Math.Max treats the page-default marker -1 as lowest, so
                                // intensities -1 and 30 combine to 30 and the page default then no
                                // longer applies.
                                combinedWatermark.Intensity = Math.Max(combinedWatermark.Intensity, watermark.Intensity);
                            }
                        }
                    }
                }

                // Nothing is drawn for a position with no qualifying watermark or with empty
                // combined text.
                if (!String.IsNullOrEmpty(combinedWatermark.Text))
                {
                    image = this.DrawWatermark(page, image, combinedWatermark);
                }
            }

            return image;
        }

        /// <summary>
        /// Renders one watermark with optional header and footer lines, sizes it so its rotated
        /// bounding box fits the span fraction of the page, and blends it in at the chosen
        /// position. Two same-sized bitmaps are rendered: one with the text in black, and one with
        /// the text in the intensity gray, which is passed to BlendPixels as the mask. Returns a
        /// writeable bitmap and disposes the temporary watermark and mask bitmaps first.
        /// </summary>
        private Obnevio.Imaging.LfiBitmapSource DrawWatermark(IImageSource page, Obnevio.Imaging.LfiBitmapSource image, WatermarkSpecification watermark)
        {
            // Span and the header and footer scales are percentages: Span 50 targets half the page
            // width and height, and HeaderScale 50 makes the header half the main text size.
            double span = watermark.Span / 100.0;
            double yspan = span;
            double headerSpan = watermark.HeaderScale / 100.0;
            double footerSpan = watermark.FooterScale / 100.0;

            FlowDirection directionOfHeader = DSUtil.GetTextDirection(watermark.HeaderText, FlowDirection.LeftToRight);
            FlowDirection directionOfWatermark = DSUtil.GetTextDirection(watermark.Text, FlowDirection.LeftToRight);
            FlowDirection directionOfFooter = DSUtil.GetTextDirection(watermark.FooterText, FlowDirection.LeftToRight);

            // With non-square pixels the vertical span is corrected by DpiX over DpiY. For DpiX
            // 200 and DpiY 100, a span of 0.5 becomes 1.0 here, and the vertical resize further
            // down brings it back to half the page height.
            if (image.DpiX != image.DpiY && image.DpiX != 0.0 && image.DpiY != 0.0)
            {
                yspan = yspan * image.DpiX / image.DpiY;
            }

            Rect headerRect = new Rect(0, 0, 0, 0), watermarkRect = new Rect(0, 0, 0, 0), footerRect = new Rect(0, 0, 0, 0);

            FormattedText headerFT = null, watermarkFT = null, footerFT = null;

            double fontWidth;
            double fontHeight;
            double newFontSize;
            Typeface tf = new Typeface("Arial");

            // The text is first measured at a 10-unit font size. The ratio between the available
            // area and the rotated size at that font size then scales the font, and all lines are
            // measured again at the new size.
            double fontSize1 = 10.0;
            if (!String.IsNullOrEmpty(watermark.HeaderText) && headerSpan > 0.0)
            {
                headerFT = new FormattedText(watermark.HeaderText,
                                             System.Globalization.CultureInfo.CurrentCulture,
                                             directionOfHeader,
                                             tf,
                                             fontSize1 * headerSpan,
                                             Brushes.Black);
                headerFT.TextAlignment = TextAlignment.Center;
                headerRect = new Rect(0, 0, headerFT.Width, headerFT.Height);
            }

            watermarkFT = new FormattedText(watermark.Text,
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            directionOfWatermark,
                                            tf,
                                            fontSize1,
                                            Brushes.Black);
            watermarkFT.TextAlignment = TextAlignment.Center;
            watermarkRect = new Rect(0, 0, watermarkFT.Width, watermarkFT.Height);

            if (!String.IsNullOrEmpty(watermark.FooterText) && footerSpan > 0.0)
            {
                footerFT = new FormattedText(watermark.FooterText,
                                             System.Globalization.CultureInfo.CurrentCulture,
                                             directionOfFooter,
                                             tf,
                                             fontSize1 * footerSpan,
                                             Brushes.Black);
                footerFT.TextAlignment = TextAlignment.Center;
                footerRect = new Rect(0, 0, footerFT.Width, footerFT.Height);
            }

            // Width is the widest of the three lines and height is their sum, both converted to
            // pixels at DpiX; the difference between the axes is handled later by resizing.
            fontWidth = Math.Max(watermarkRect.Width, Math.Max(headerRect.Width, footerRect.Width));
            fontHeight = watermarkRect.Height + headerRect.Height + footerRect.Height;
            fontWidth = DSUtil.DiuToPixels(fontWidth, image.DpiX);
            fontHeight = DSUtil.DiuToPixels(fontHeight, image.DpiX);
            // Determine where the watermark will be after it is rotated by the supplied angle.
            Rect rotatedBB = ImageExporter.GetBoundingBox(new Rect(0, 0, fontWidth, fontHeight), watermark.Angle);

            // Let's find the largest font size that will fit in the designated area.
            double ratiox = image.PixelWidth * span / rotatedBB.Width;
            double ratioy = image.PixelHeight * yspan / rotatedBB.Height;
            // For example, on a 2000 pixel wide page with span 0.5 and a rotated box 250 pixels
            // wide, ratiox is 4. If ratioy comes out as 6, the smaller ratio 4 wins and the font
            // size becomes 40.
            double ratio = Math.Min(ratiox, ratioy);
            newFontSize = fontSize1 * ratio;

            if (!String.IsNullOrEmpty(watermark.HeaderText) && headerSpan > 0.0)
            {
                headerFT = new FormattedText(watermark.HeaderText,
                                             System.Globalization.CultureInfo.CurrentCulture,
                                             directionOfHeader,
                                             tf,
                                             newFontSize * headerSpan,
                                             Brushes.Black);
                headerFT.TextAlignment = TextAlignment.Center;
                headerRect = new Rect(0, 0, headerFT.Width, headerFT.Height);
            }

            watermarkFT = new FormattedText(watermark.Text,
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            directionOfWatermark,
                                            tf,
                                            newFontSize,
                                            Brushes.Black);
            watermarkFT.TextAlignment = TextAlignment.Center;
            watermarkRect = new Rect(0, 0, watermarkFT.Width, watermarkFT.Height);

            if (!String.IsNullOrEmpty(watermark.FooterText) && footerSpan > 0.0)
            {
                footerFT = new FormattedText(watermark.FooterText,
                                             System.Globalization.CultureInfo.CurrentCulture,
                                             directionOfFooter,
                                             tf,
                                             newFontSize * footerSpan,
                                             Brushes.Black);
                footerFT.TextAlignment = TextAlignment.Center;
                footerRect = new Rect(0, 0, footerFT.Width, footerFT.Height);
            }

            // The second measurement is rounded up to whole units; these values size the render
            // targets and set the drawing origins below.
            double exactFontWidth = Math.Ceiling(Math.Max(watermarkRect.Width, Math.Max(headerRect.Width, footerRect.Width)));
            double exactFontHeight = Math.Ceiling(watermarkRect.Height + headerRect.Height + footerRect.Height);

            // Text that measures zero wide leaves the page unchanged, before any render target is
            // allocated.
            if (exactFontWidth == 0)
            {
                return image;
            }

            int textWidth = (int)Math.Ceiling(DSUtil.DiuToPixels(exactFontWidth, image.DpiX));
            int textHeight = (int)Math.Ceiling(DSUtil.DiuToPixels(exactFontHeight, image.DpiX));
            SolidColorBrush black = new SolidColorBrush(Color.FromArgb(255, 000, 000, 000));
            black.Freeze();

            // An intensity of -1 falls back to the page's WatermarkIntensity. The gray level is
            // intensity times 25500 over 10000, so 0 gives 0, 50 gives 127 and 100 gives 255; only
            // 0 to 100 stay within the byte range.
            int intensity = (watermark.Intensity == -1) ? page.WatermarkIntensity : watermark.Intensity;
            Brush trans = new SolidColorBrush(Color.FromArgb(255, (byte)(intensity * 25500 / 10000), (byte)(intensity * 25500 / 10000), (byte)(intensity * 25500 / 10000)));
            trans.Freeze();

            // Renders the bitmaps for all the watermarks.
            RenderTargetBitmap imageWatermark = new RenderTargetBitmap(textWidth, textHeight, image.DpiX, image.DpiX, PixelFormats.Pbgra32);
            // The mask has the same size and resolution as the watermark image, so both can be
            // rotated and resized identically and stay pixel-aligned for BlendPixels.
            RenderTargetBitmap imageMask = new RenderTargetBitmap(textWidth, textHeight, image.DpiX, image.DpiX, PixelFormats.Pbgra32);

            if (!String.IsNullOrEmpty(watermark.HeaderText) && watermark.HeaderScale > 0)
            {
                DrawingVisual dv = new DrawingVisual();
                using (DrawingContext dc = dv.RenderOpen())
                {
                    // With center alignment the x origin is the middle of the text block, mirrored
                    // against the line's own width for right-to-left text. The header sits at y 0,
                    // the main text below the header's height and the footer at the bottom of the
                    // block.
                    Point p = new Point(exactFontWidth / 2.0, 0);
                    if (directionOfHeader == FlowDirection.RightToLeft)
                    {
                        p.X = headerFT.Width - p.X;
                    }

                    dc.DrawText(headerFT, p);
                }
                imageWatermark.Render(dv);

                // The same formatted text is redrawn onto the mask with the intensity brush, so
                // the mask holds the same glyph shapes in the chosen gray.
                headerFT.SetForegroundBrush(trans);
                dv = new DrawingVisual();
                using (DrawingContext dc = dv.RenderOpen())
                {
                    Point p = new Point(exactFontWidth / 2.0, 0);
                    if (directionOfHeader == FlowDirection.RightToLeft)
                    {
                        p.X = headerFT.Width - p.X;
                    }
                    dc.DrawText(headerFT, p);
                }
                imageMask.Render(dv);
            }

            DrawingVisual dv1 = new DrawingVisual();
            using (DrawingContext dc1 = dv1.RenderOpen())
            {
                Point p1 = new Point(exactFontWidth / 2.0, headerRect.Height);
                if (directionOfWatermark == FlowDirection.RightToLeft)
                {
                    p1.X = watermarkFT.Width - p1.X;
                }
                dc1.DrawText(watermarkFT, p1);
            }
            imageWatermark.Render(dv1);

            watermarkFT.SetForegroundBrush(trans);
            dv1 = new DrawingVisual();
            using (DrawingContext dc1 = dv1.RenderOpen())
            {
                Point p1 = new Point(exactFontWidth / 2.0, headerRect.Height);
                if (directionOfWatermark == FlowDirection.RightToLeft)
                {
                    p1.X = watermarkFT.Width - p1.X;
                }
                dc1.DrawText(watermarkFT, p1);
            }
            imageMask.Render(dv1);

            if (!String.IsNullOrEmpty(watermark.FooterText) && watermark.FooterScale > 0)
            {
                DrawingVisual dv2 = new DrawingVisual();
                using (DrawingContext dc2 = dv2.RenderOpen())
                {
                    // The footer's top is the block height minus the footer's own height, which
                    // puts it at the bottom of the text block.
                    Point p2 = new Point(exactFontWidth / 2.0, exactFontHeight - footerRect.Height);
                    if (directionOfFooter == FlowDirection.RightToLeft)
                    {
                        p2.X = footerFT.Width - p2.X;
                    }
                    dc2.DrawText(footerFT, p2);
                }
                imageWatermark.Render(dv2);

                footerFT.SetForegroundBrush(trans);
                dv2 = new DrawingVisual();
                using (DrawingContext dc2 = dv2.RenderOpen())
                {
                    Point p2 = new Point(exactFontWidth / 2.0, exactFontHeight - footerRect.Height);
                    if (directionOfFooter == FlowDirection.RightToLeft)
                    {
                        p2.X = footerFT.Width - p2.X;
                    }
                    dc2.DrawText(footerFT, p2);
                }
                imageMask.Render(dv2);
            }

            imageWatermark.Freeze();
            imageMask.Freeze();
            Obnevio.Imaging.LfiBitmapSource bmpWatermark = null;
            Obnevio.Imaging.LfiBitmapSource bmpMask = null;
            try
            {
                // Both renders are converted to the page's pixel format so their pixels match the
                // page for blending.
                FormatConvertedBitmap convWatermark = new FormatConvertedBitmap();
                convWatermark.BeginInit();
                convWatermark.Source = imageWatermark;
                convWatermark.DestinationFormat = image.Format;
                convWatermark.EndInit();
                convWatermark.Freeze();

                FormatConvertedBitmap convMask = new FormatConvertedBitmap();
                convMask.BeginInit();
                convMask.Source = imageMask;
                convMask.DestinationFormat = image.Format;
                convMask.EndInit();
                convMask.Freeze();

                bmpWatermark = new Obnevio.Imaging.LfiWriteableBitmap(convWatermark);
                bmpWatermark.Freeze();

                bmpMask = new Obnevio.Imaging.LfiWriteableBitmap(convMask);
                bmpMask.Freeze();

                // Watermark and mask are rotated by the same angle so they stay aligned; a zero
                // angle skips rotation.
                if (watermark.Angle != 0)
                {
                    bmpWatermark = RotateImage(bmpWatermark, (double)watermark.Angle);
                    bmpWatermark.Freeze();

                    bmpMask = RotateImage(bmpMask, (double)watermark.Angle);
                    bmpMask.Freeze();
                }

                // For example, DpiX 200, DpiY 100 and a 400 pixel tall watermark give a new height
                // of 200 with the width unchanged. Each old bitmap is disposed once its resized
                // copy is frozen.
                if (image.DpiX != image.DpiY && image.DpiX != 0.0 && image.DpiY != 0.0)
                {
                    int newResolution = (int)(bmpWatermark.PixelHeight * image.DpiY / image.DpiX);
                    Obnevio.Imaging.LfiResizedBitmap secWatermark = new Obnevio.Imaging.LfiResizedBitmap(bmpWatermark, bmpWatermark.PixelWidth, newResolution, Obnevio.Imaging.LfiResizeOptions.NearestNeighbor);
                    secWatermark.Freeze();
                    bmpWatermark.Dispose();
                    bmpWatermark = secWatermark;

                    Obnevio.Imaging.LfiResizedBitmap secMask = new Obnevio.Imaging.LfiResizedBitmap(bmpMask, bmpMask.PixelWidth, newResolution, Obnevio.Imaging.LfiResizeOptions.NearestNeighbor);
                    secMask.Freeze();
                    bmpMask.Dispose();
                    bmpMask = secMask;
                }

                Rect watermarkPlacement = new Rect(0, 0, bmpWatermark.PixelWidth, bmpWatermark.PixelHeight);
                // Edges keep a 2 percent margin. On a 2000 by 3000 page the offsets are 40 and 60,
                // so TopRight places the watermark at x 2000 - 40 - width and y 60.
                int drawingOffsetWidth = image.PixelWidth * 2 / 100;
                int drawingOffsetHeight = image.PixelHeight * 2 / 100;

                switch (watermark.Position)
                {
                    case RepositoryAccess.WatermarkPosition.TopLeft:
                        watermarkPlacement.X = drawingOffsetWidth;
                        watermarkPlacement.Y = drawingOffsetHeight;
                        break;
                    case RepositoryAccess.WatermarkPosition.TopCenter:
                        // Centering uses integer halves of both the page and the watermark sizes.
                        watermarkPlacement.X = image.PixelWidth / 2 - bmpWatermark.PixelWidth / 2;
                        watermarkPlacement.Y = drawingOffsetHeight;
                        break;
                    case RepositoryAccess.WatermarkPosition.TopRight:
                        watermarkPlacement.X = image.PixelWidth - drawingOffsetWidth - bmpWatermark.PixelWidth;
                        watermarkPlacement.Y = drawingOffsetHeight;
                        break;
                    case RepositoryAccess.WatermarkPosition.MiddleLeft:
                        watermarkPlacement.X = drawingOffsetWidth;
                        watermarkPlacement.Y = image.PixelHeight / 2 - bmpWatermark.PixelHeight / 2;
                        break;
                    case RepositoryAccess.WatermarkPosition.DeadCenter:
                        watermarkPlacement.X = image.PixelWidth / 2 - bmpWatermark.PixelWidth / 2;
                        watermarkPlacement.Y = image.PixelHeight / 2 - bmpWatermark.PixelHeight / 2;
                        break;
                    case RepositoryAccess.WatermarkPosition.MiddleRight:
                        watermarkPlacement.X = image.PixelWidth - drawingOffsetWidth - bmpWatermark.PixelWidth;
                        watermarkPlacement.Y = image.PixelHeight / 2 - bmpWatermark.PixelHeight / 2;
                        break;
                    case RepositoryAccess.WatermarkPosition.BottomLeft:
                        watermarkPlacement.X = drawingOffsetWidth;
                        watermarkPlacement.Y = image.PixelHeight - drawingOffsetHeight - bmpWatermark.PixelHeight;
                        break;
                    case RepositoryAccess.WatermarkPosition.BottomCenter:
                        watermarkPlacement.X = image.PixelWidth / 2 - bmpWatermark.PixelWidth / 2;
                        watermarkPlacement.Y = image.PixelHeight - drawingOffsetHeight - bmpWatermark.PixelHeight;
                        break;
                    case RepositoryAccess.WatermarkPosition.BottomRight:
                        watermarkPlacement.X = image.PixelWidth - drawingOffsetWidth - bmpWatermark.PixelWidth;
                        watermarkPlacement.Y = image.PixelHeight - drawingOffsetHeight - bmpWatermark.PixelHeight;
                        break;
                    default:
                        break;
                }

                // MakeWriteableImage returns the page itself when it is already writeable, and
                // otherwise copies it and disposes the original. The blend writes into that
                // bitmap, which is then returned.
                Obnevio.Imaging.LfiWriteableBitmap bmpConverted = MakeWriteableImage(image);
                // Blends the whole watermark rectangle, starting at its top-left corner and guided
                // by the mask, into the page at the computed placement.
                bmpConverted.BlendPixels(new Int32Rect(0, 0, bmpWatermark.PixelWidth, bmpWatermark.PixelHeight), bmpWatermark, 0, 0, bmpMask, (int)watermarkPlacement.X, (int)watermarkPlacement.Y);

                return bmpConverted;
            }
            finally
            {
                // Only the temporary watermark and mask are disposed here; the returned page
                // bitmap belongs to the caller.
                if (bmpWatermark != null)
                {
                    bmpWatermark.Dispose();
                }

                if (bmpMask != null)
                {
                    bmpMask.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the page's annotations onto a writeable image in z-order and returns the
        /// renderer's image. Annotations are filtered by the page's include and blackout settings,
        /// except that those with EntryId 0 are always drawn.
        /// </summary>
        private Obnevio.Imaging.LfiBitmapSource DrawAnnotations(IImageSource page, Obnevio.Imaging.LfiBitmapSource image)
        {
            DSMethodTracer.GetMethodTracer().TraceMethod();
            // ToList copies the annotations so they can be sorted without touching the page's own
            // collection.
            List<RepositoryAccess.AnnotationBase> annotations = page.GetAnnotations().ToList();
            if (annotations.Count == 0)
            {
                return image;
            }

            Obnevio.Imaging.LfiWriteableBitmap workingImage = null;
            // A writeable image is drawn on in place; any other image is copied into a writeable
            // bitmap and then disposed.
            if (image is Obnevio.Imaging.LfiWriteableBitmap)
            {
                workingImage = (Obnevio.Imaging.LfiWriteableBitmap)image;
            }
            else
            {
                image.Freeze();
                workingImage = new Obnevio.Imaging.LfiWriteableBitmap(image);
                image.Dispose();
                image = null;
            }

            AnnotationRenderer renderer = new AnnotationRenderer(workingImage);
            // Sorts by ZOrder, lower first. On ties, the value from GetAnnotationLeftTopPosition
            // decides, lower first.
            annotations.Sort((ann1, ann2) =>
            {
                if (ann1.ZOrder == ann2.ZOrder)
                {
                    return DSUtil.GetAnnotationLeftTopPosition(ann1) - DSUtil.GetAnnotationLeftTopPosition(ann2);
                }
                else
                {
                    return ann1.ZOrder - ann2.ZOrder;
                }
            });

            // Note numbers start at 1 and count only the notes actually drawn, in sorted order.
            int noteAnnIdx = 1;
            foreach (RepositoryAccess.AnnotationBase ann in annotations)
            {
                // Redactions are drawn only when BlackoutRedactions is set, other types only when
                // IncludeAnnotations is set, and annotations with EntryId 0 bypass both tests. For
                // example, with IncludeAnnotations true and BlackoutRedactions false, a stored
                // highlight is drawn but a stored redaction is not.
                if (ann.EntryId == 0 || ((page.IncludeAnnotations == true || ann.AnnotationType == RepositoryAccess.AnnotationType.Redaction) &&
                    (page.BlackoutRedactions == true || ann.AnnotationType != RepositoryAccess.AnnotationType.Redaction)))
                {
                    // Types without a case here are skipped without error.
                    switch (ann.AnnotationType)
                    {
                        case RepositoryAccess.AnnotationType.Bitmap:
                            renderer.DrawBitmapAnnotation((RepositoryAccess.BitmapAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Highlight:
                            renderer.DrawHighlightAnnotation((RepositoryAccess.HighlightAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Line:
                            renderer.DrawLineAnnotation((RepositoryAccess.LineAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Polyline:
                            renderer.DrawPolylineAnnotation((RepositoryAccess.PolylineAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Rectangle:
                            renderer.DrawRectangleAnnotation((RepositoryAccess.RectangleAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Redaction:
                            renderer.DrawRedactionAnnotation((RepositoryAccess.RedactionAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Stamp:
                            renderer.DrawStampAnnotation((RepositoryAccess.StampAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.Freehand:
                            renderer.DrawFreeHandAnnotation((RepositoryAccess.FreeHandAnnotation)ann);
                            break;
                        case RepositoryAccess.AnnotationType.TextEdit:
                            renderer.DrawTextBoxAnnotation((RepositoryAccess.TextBoxAnnotation)ann, RepositoryAccess.PageRotation.None);
                            break;
                        case RepositoryAccess.AnnotationType.Callout:
                            renderer.DrawCalloutAnnotation((RepositoryAccess.CalloutAnnotation)ann, RepositoryAccess.PageRotation.None);
                            break;
                        case RepositoryAccess.AnnotationType.Strikeout:
                            renderer.DrawStrikeoutAnnotation((RepositoryAccess.StrikeoutAnnotation)ann, RepositoryAccess.PageRotation.None);
                            break;
                        case RepositoryAccess.AnnotationType.Underline:
                            renderer.DrawUnderlineAnnotation((RepositoryAccess.UnderlineAnnotation)ann, RepositoryAccess.PageRotation.None);
                            break;
                        case RepositoryAccess.AnnotationType.Note:
                            renderer.DrawNoteAnnotation((RepositoryAccess.NoteAnnotation)ann, noteAnnIdx);
                            noteAnnIdx++;
                            break;
                    }
                }
            }

            return renderer.GetImage();
        }

        /// <summary>
        /// Returns the dispatcher already attached to the current thread, or null. Unlike
        /// Dispatcher.CurrentDispatcher, it never creates one.
        /// </summary>
        private Dispatcher CurrentDispatcherOrNull
        {
            get
            {
                return Dispatcher.FromThread(Thread.CurrentThread);
            }
        }

        /// <summary>
        /// Wraps the image in a format-converted bitmap with the pixel format for newBpp and
        /// disposes the input. Depths other than 1, 2, 4, 8, 16, 24 and 32, including 0, return the
        /// input unchanged and undisposed, so callers can always assign the result back.
        /// </summary>
        private static Obnevio.Imaging.LfiBitmapSource ChangeImageBpp(Obnevio.Imaging.LfiBitmapSource image, int newBpp, Obnevio.Imaging.LfiContainerFormat targetFormat)
        {
            DSMethodTracer.GetMethodTracer().TraceMethod();
            PixelFormat newFormat;
            switch (newBpp)
            {
                case 1:
                    if (targetFormat == Obnevio.Imaging.LfiContainerFormat.Gif) //  .Gif files require a 1bpp image to be flagged as "indexed"
                    {
                        newFormat = PixelFormats.Indexed1;
                    }
                    else
                    {
                        newFormat = PixelFormats.BlackWhite;
                    }
                    break;
                case 2:
                    newFormat = PixelFormats.Indexed2;
                    break;
                case 4:
                    newFormat = PixelFormats.Indexed4;
                    break;
                case 8:
                    // For 8 bpp the container decides between grayscale and a palette: Jpeg and
                    // WmPhoto get Gray8, all others get Indexed8.
                    if (targetFormat == Obnevio.Imaging.LfiContainerFormat.Jpeg || targetFormat == Obnevio.Imaging.LfiContainerFormat.WmPhoto)
                    {
                        newFormat = PixelFormats.Gray8;
                    }
                    else
                    {
                        newFormat = PixelFormats.Indexed8;
                    }
                    break;
                case 16:
                    // 16 bpp maps to Bgr555, and 32 bpp below maps to premultiplied Pbgra32.
                    newFormat = PixelFormats.Bgr555;
                    break;
                case 24:
                    newFormat = PixelFormats.Bgr24;
                    break;
                case 32:
                    newFormat = PixelFormats.Pbgra32;
                    break;
                default:
                    return image;
            }

            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(newBpp.ToString()))
            {
                // The input is frozen before wrapping and disposed right after; the returned
                // bitmap is the only reference the caller should keep.
                image.Freeze();
                Obnevio.Imaging.LfiFormatConvertedBitmap formatted = new Obnevio.Imaging.LfiFormatConvertedBitmap(image, newFormat);
                image.Dispose();
                return formatted;
            }
        }

        /// <summary>
        /// Maps a stored page rotation to 90, 180 or 270 degrees and rotates with the two-argument
        /// overload. None, or any other value, returns the input unchanged and undisposed.
        /// </summary>
        public static Obnevio.Imaging.LfiBitmapSource RotateImage(Obnevio.Imaging.LfiBitmapSource image, RepositoryAccess.PageRotation rotation)
        {
            int angle = 0;

            switch (rotation)
            {
                case RepositoryAccess.PageRotation.Clockwise:
                    angle = 90;
                    break;
                case RepositoryAccess.PageRotation.UpsideDown:
                    angle = 180;
                    break;
                case RepositoryAccess.PageRotation.Counterclockwise:
                    angle = 270;
                    break;
                default:
                    return image;
            }

            // The int angle converts to double, so this calls the NoCrop overload below.
            return RotateImage(image, angle);
        }

        /// <summary>
        /// Rotates with NoCrop options and disposes the input. It serves page rotation and
        /// watermark bitmaps, while ApplyTransformations uses the three-argument overload with
        /// Default options.
        /// </summary>
        public static Obnevio.Imaging.LfiBitmapSource RotateImage(Obnevio.Imaging.LfiBitmapSource image, double angle)
        {
            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(angle.ToString("F3")))
            {
                image.Freeze();
                Obnevio.Imaging.LfiRotatedBitmap rotaded = new Obnevio.Imaging.LfiRotatedBitmap(image, angle, Obnevio.Imaging.LfiRotationOptions.NoCrop);
                image.Dispose();
                return rotaded;
            }
        }

        /// <summary>
        /// Rotates the four corners of a rectangle about its center and returns the axis-aligned
        /// box around them; DrawWatermark uses only its width and height. For a 100 by 20 rectangle
        /// at the origin rotated 90 degrees, the result sits at 40, -40 with width 20 and height
        /// 100.
        /// </summary>
        private static Rect GetBoundingBox(Rect startingRect, double angle)
        {
            double y = startingRect.Y;
            double x = startingRect.X;
            double y2 = y + startingRect.Height;
            double x2 = x + startingRect.Width;
            double xCtr = x + x2 / 2.0;
            double yCtr = y + y2 / 2.0;

            // Degrees-to-radians factor, pi divided by 180.
            const double PiOver180 = 1.7453292519943295E-2;
            double angleInRadians = PiOver180 * angle;
            double costheta = Math.Cos(angleInRadians);
            double sintheta = Math.Sin(angleInRadians);

            double XP0 = xCtr + (x - xCtr) * costheta + (y - yCtr) * sintheta;
            double YP0 = yCtr - (x - xCtr) * sintheta + (y - yCtr) * costheta;
            double XP1 = xCtr + (x2 - xCtr) * costheta + (y - yCtr) * sintheta;
            double YP1 = yCtr - (x2 - xCtr) * sintheta + (y - yCtr) * costheta;
            double XP2 = xCtr + (x2 - xCtr) * costheta + (y2 - yCtr) * sintheta;
            double YP2 = yCtr - (x2 - xCtr) * sintheta + (y2 - yCtr) * costheta;
            double XP3 = xCtr + (x - xCtr) * costheta + (y2 - yCtr) * sintheta;
            double YP3 = yCtr - (x - xCtr) * sintheta + (y2 - yCtr) * costheta;

            // The returned Rect's size fields are the spans, maximum minus minimum, not the maxima
            // themselves.
            double bbymin = Math.Min(YP0, Math.Min(YP1, Math.Min(YP2, YP3)));
            double bbxmin = Math.Min(XP0, Math.Min(XP1, Math.Min(XP2, XP3)));
            double bbymax = Math.Max(YP0, Math.Max(YP1, Math.Max(YP2, YP3))) - bbymin;
            double bbxmax = Math.Max(XP0, Math.Max(XP1, Math.Max(XP2, XP3))) - bbxmin;

            return new Rect(bbxmin, bbymin, bbxmax, bbymax);
        }

        /// <summary>
        /// Crops to cropRect, given in the image's pixel coordinates, and then disposes the input.
        /// </summary>
        private static Obnevio.Imaging.LfiBitmapSource CropImage(Obnevio.Imaging.LfiBitmapSource image, Int32Rect cropRect)
        {
            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(null))
            {
                image.Freeze();
                Obnevio.Imaging.LfiCroppedBitmap cropped = new Obnevio.Imaging.LfiCroppedBitmap(image, cropRect);
                image.Dispose();
                return cropped;
            }
        }

        /// <summary>
        /// Resizes to newWidth by newHeight, rounded to whole pixels by adding 0.5 and truncating,
        /// so 1000.4 becomes 1000 and 1000.5 becomes 1001; the input is disposed.
        /// </summary>
        private static Obnevio.Imaging.LfiBitmapSource ResizeImage(Obnevio.Imaging.LfiBitmapSource image, double newWidth, double newHeight, Obnevio.Imaging.LfiResizeOptions opts)
        {
            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(newWidth.ToString() + "," + newHeight.ToString()))
            {
                image.Freeze();
                Obnevio.Imaging.LfiResizedBitmap resized = new Obnevio.Imaging.LfiResizedBitmap(image, (int)(newWidth + 0.5), (int)(newHeight + 0.5), opts);
                image.Dispose();
                return resized;
            }
        }

        /// <summary>
        /// Works like the two-argument RotateImage but with caller-chosen rotation options;
        /// ApplyTransformations uses it for RotationAngle with Default options.
        /// </summary>
        public static Obnevio.Imaging.LfiBitmapSource RotateImage(Obnevio.Imaging.LfiBitmapSource image, double angle, Obnevio.Imaging.LfiRotationOptions opts)
        {
            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(angle.ToString()))
            {
                image.Freeze();
                Obnevio.Imaging.LfiRotatedBitmap rotated = new Obnevio.Imaging.LfiRotatedBitmap(image, angle, opts);
                image.Dispose();
                return rotated;
            }
        }

        /// <summary>
        /// Returns the image itself when it is already writeable, with no copy and no disposal.
        /// Otherwise it copies the image into a new writeable bitmap and disposes the original.
        /// </summary>
        public static Obnevio.Imaging.LfiWriteableBitmap MakeWriteableImage(Obnevio.Imaging.LfiBitmapSource image)
        {
            if (image is Obnevio.Imaging.LfiWriteableBitmap)
            {
                return image as Obnevio.Imaging.LfiWriteableBitmap;
            }

            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(image.PixelWidth.ToString() + "," + image.PixelHeight.ToString()))
            {
                image.Freeze();
                Obnevio.Imaging.LfiWriteableBitmap converted = new Obnevio.Imaging.LfiWriteableBitmap(image);
                image.Dispose();
                return converted;
            }
        }

        /// <summary>
        /// Decodes the frame to a bitmap inside a timing trace labelled with its pixel size; the
        /// caller owns the result and must dispose it.
        /// </summary>
        public static Obnevio.Imaging.LfiBitmapSource DecodeBitmap(Obnevio.Imaging.LfiBitmapFrame frame)
        {
            using (DSMethodTracer.GetMethodTracer().TraceMethodTime(frame.PixelWidth.ToString() + "," + frame.PixelHeight.ToString()))
            {
                return frame.DecodeBitmap();
            }
        }
    }
}

#pragma warning restore 1591
