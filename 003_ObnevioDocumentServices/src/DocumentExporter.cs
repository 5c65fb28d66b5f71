using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.DocumentServices.Interfaces;
using Obnevio.DocumentServices.Properties;

using li = Obnevio.Imaging;

namespace Obnevio.DocumentServices
{
	/// <summary>
	/// Exports documents to various formats.
	/// </summary>
	public class DocumentExporter : MarshalByRefObject
	{
		public delegate void ChecksumMismatchEventHandler(object sender, ChecksumMismatchEventArgs e);

		public delegate void PageExportedEventHandler(object sender, PageExportedEventArgs e);

		/// <summary>
		/// This event occurs when the calculated checksum does not match the value stored in Obnevio database.
		/// </summary>
		public event ChecksumMismatchEventHandler ChecksumMismatched;

		/// <summary>
		/// This event occurs right after export of a page.
		/// </summary>
		public event PageExportedEventHandler PageExported;

		/// <summary>
		/// Maps the specified string to a valid file name.
		/// </summary>
		/// <param name="input">The string to be mapped.</param>
		/// <returns>A string that has been mapped to a valid file name.</returns>
		/// <remarks>By default, the underscore character (_) is used to replace invalid ones and as a prefix for the reserved names.</remarks>
		public static string MapStringToFileName(string input)
		{
			return MapStringToFileName(input, '_');
		}

		// This is public mainly for unit testing and localization.
		public static string MapStringToFileName(string input, char replacement)
		{
			if (input == null)
				throw new ArgumentNullException("input");

			// The reserved device names are matched case-insensitively, with or without an
			// extension, so "con.txt" becomes "_con.txt". The prefix is applied before character
			// replacement, so an invalid replacement character would survive as the prefix.
			if (badFileNames.IsMatch(input))
			{
				// Reserved names are not permitted in Windows.  Use a magic prefix.
				// http://msdn.microsoft.com/en-us/library/9hbkh145(v=vs.80).aspx.
				input = replacement.ToString() + input;
			}

			// Each of ? : \ / * " < > | is replaced by one character, so the length is kept apart
			// from the reserved-name prefix. Example: "a:b?.txt" becomes "a_b_.txt".
			return badFileChars.Replace(input, replacement.ToString());
		}

		/// <summary>
		/// Gets and sets the format in which the pages are to be exported.
		/// </summary>
		public DocumentPageFormat PageFormat
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;

				// A bpp of 0 means the format default and is always valid, so it is never reset. A
				// non-zero value left over from the previous format is dropped back to 0 rather
				// than throwing. Example: 32 bpp set for Png becomes 0 when the format is changed
				// to Jpeg.
				if (this.bpp > 0)
				{
					bool bppError = false;
					// Setting the PageFormat might invalidate the BPP setting.  Reset if it does change.
					switch (this.format)
					{
						case DocumentPageFormat.Jpeg:
						case DocumentPageFormat.TiffJpeg:
							bppError = (this.bpp != 8 && this.bpp != 24);
							break;
						case DocumentPageFormat.JpegXR:
							bppError = (this.bpp != 8 && this.bpp != 24 && this.bpp != 32);
							break;
						case DocumentPageFormat.Gif:
							// This check is looser than the BitsPerPixel setter, which allows only
							// 1, 4 or 8 for Gif. A kept value such as 2 would have been rejected
							// by the setter anyway.
							bppError = (this.bpp > 8);
							break;
						case DocumentPageFormat.Tiff:
						case DocumentPageFormat.Pcx:
							bppError = (this.bpp != 1 && this.bpp != 8 && this.bpp != 24);
							break;
						case DocumentPageFormat.Png:
						case DocumentPageFormat.Bmp:
							bppError = (this.bpp != 1 && this.bpp != 4 && this.bpp != 8 && this.bpp != 24 && this.bpp != 32);
							break;
						default:
							bppError = (this.bpp != 1 && this.bpp != 8 && this.bpp != 24 && this.bpp != 32);
							break;
					}

					if (bppError)
					{
						this.bpp = 0;
					}
				}
			}
		}

		/// <summary>
		/// Gets and sets the bits per pixel that is used to export the document to the specified page format.
		/// </summary>
		public int BitsPerPixel
		{
			get
			{
				return this.bpp;
			}
			set
			{
				// Zero is accepted for any format and restores the format default.
				if (value == 0)
				{
					this.bpp = value;
					return;
				}

				bool validBpp;
				// Validation uses the current PageFormat, so set PageFormat before BitsPerPixel.
				// Doing it the other way can throw here, or lose the value when PageFormat resets
				// it.
				switch (PageFormat)
				{
					case DocumentPageFormat.Jpeg:
					case DocumentPageFormat.TiffJpeg:
						validBpp = (value == 8 || value == 24);
						break;
					case DocumentPageFormat.JpegXR:
						validBpp = (value == 8 || value == 24 || value == 32);
						break;
					case DocumentPageFormat.Pcx:
						validBpp = (value == 1 || value == 8 || value == 24);
						break;
					case DocumentPageFormat.Gif:
						validBpp = (value == 1 || value == 4 || value == 8);
						break;
					case DocumentPageFormat.Png:
					case DocumentPageFormat.Bmp:
						validBpp = (value == 1 || value == 4 || value == 8 || value == 24 || value == 32);
						break;
					default:
						validBpp = (value == 1 || value == 8 || value == 24 || value == 32);
						break;
				}

				if (!validBpp)
					throw new ArgumentOutOfRangeException("value", "The BitsPerPixel value is out of range.");
				this.bpp = value;
			}
		}

		/// <summary>
		/// Gets and sets whether or not to allow image interpolation when the image is resized.
		/// </summary>
		public bool AllowInterpolation
		{
            get;
            set;
		}

		/// <summary>
		/// Gets and sets the qualtiy used for image JPEG compression.
		/// </summary>
		public int CompressionQuality
		{
			get
			{
				return this.compressionQuality;
			}
			set
			{
				if (value < 0 || value > 100)
				{
					throw new ArgumentOutOfRangeException("value", "The CompressionLevel property must be in the range 0-100.");
				}

				this.compressionQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets additional typefaces to be embedded into the output PDF. In case any typeface from the exported document is not found in this collection, the default fonts in the machine will be used.
		/// </summary>
		/// <remarks>
		/// <para>A font file name or its full path specifies a true-type (or its variant) font to be embedded.</para>
		/// <para>The special name Helvetica specifies the standard PDF font.</para>
		/// </remarks>
		/// <seealso cref="ExportPdf(IDocumentContents,PageSet,PdfExportOptions,string)"/>
		/// <seealso cref="ExportPdf(IDocumentContents,PageSet,PdfExportOptions,Stream)"/>
		/// <example>This example will tell the exporter to use the built-in font "Arial Unicode".
		/// <code>exporter.AdditionalFonts = new string[] {"ARIALUNI.TTF"};</code></example>
		public IList<string> AdditionalFonts { get; set; }

		/// <summary>
		/// Gets or sets the page size for the PDF document being exported.
		/// </summary>
		public PdfPageSize PdfPageSize { get; set; }

		/// <summary>
		/// Gets or sets the page margins for the PDF document being exported.
		/// </summary>
		public PdfPageMargins PdfPageMargins { get; set; }

		/// <summary>
		/// Gets or sets the text encoding to use when exporting to text format.
		/// </summary>
		/// <seealso cref="PageFormat"/>
		/// <seealso cref="Encoding"/>
		public Encoding TextEncoding { get; set; }

		/// <summary>
		/// Gets or sets whether or not to render annotations in the exported document.
		/// </summary>
		/// <remarks>
		/// If this option is set to <c>true</c>,	then annotations are rendered into exported images, but the text 
		/// of annotations are not embedded when exporting to PDF or XPS.  If this option is set to <c>false</c>,
		/// then annotations are not rendered, but the text of annotations are embedded into the PDF or XPS output.
		/// </remarks>
		public bool IncludeAnnotations { get; set; }

		/// <summary>
		/// Gets or sets annotation types that are NOT exported to PDF or XPS.
		/// </summary>
		/// <remarks>The value is an array of the enum member <see cref="AnnotationType"/>.
		/// For example, if this property is set to
		/// <code>new AnnotationType[] { AnnotationType.Highlight, AnnotationType.Ellipse }</code>
		/// Then the exporter will not export any highlights or ellipses.
		/// </remarks>
		public AnnotationType[] ExcludedAnnotationTypes { get; set; }

		/// <summary>
		/// Gets and sets whether or not to draw black fills to indicate redactions.
		/// </summary>
		public bool BlackoutRedactions { get; set; }

		/// <summary>
		/// Gets and sets the text to replace all redacted or notes characters when exporting to text. 
		/// </summary>
		public char RedactionCharacter
		{
			get
			{
				return this.replaceChar;
			}
			set
			{
				this.replaceChar = value;
			}
		}

		/// <summary>
		/// Gets and sets the rectangles to crop page images that are exported.
		/// </summary>
		/// <value>The rectangle to crop.</value>
		/// <remarks>
		/// <para>Exactly one of the following settings is set.</para>
		/// <list type="bullet">
		/// <item>Width and Height not empty; X and Y both -1</item>
		/// <item>X and Y both non-negative; Width and Height are both 0</item>
		/// <item>X and Y both non-negative; Width or Height not 0; This will crop even further</item>
		/// </list>
		/// </remarks>		
		public LfRectangle CropRectangle { get; set; }

		/// <summary>
		/// Gets and sets the rotation angle that is used when exporting pages.
		/// </summary>
		/// <remarks>The value is multiple of 1/100 of a degree.
		/// The range is <code>[0,35999]</code>.
		/// </remarks>
		public int RotationAngle
		{
			get
			{
				return this.rotationAngle;
			}
			set
			{
				if (value < 0 || value > 35999)
					throw new ArgumentOutOfRangeException("value", "RotationAngle must be between 0 and 35999.");
				this.rotationAngle = value;
			}
		}

		/// <summary>
		/// Gets and sets the scale factor that is used when exporting pages.
		/// </summary>
		/// <remarks>The value is a percentage multiplied by 100.
		/// The range is <code>[100,160000]</code>.
		/// </remarks>		
		public int ScaleFactor
		{
			get
			{
				return this.scaleFactor;
			}
			set
			{
				if (value < 100 || value > 160000)
					throw new ArgumentOutOfRangeException("value", "ScaleFactor must be between 100 and 160000.");
				this.scaleFactor = value;
			}
		}

		/// <summary>
		/// Gets and sets the Watermarks that are overlaid on the pages for all exported formats.
		/// </summary>
		/// <value>A list of the watermarks to be overlaid</value>
		/// <remarks>Setting the collection to <code>null</code> is not permitted.</remarks>
		public IList<WatermarkSpecification> Watermarks
		{
			get
			{
				return this.watermarks;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning the same instance keeps it; any other list is copied, so later changes
				// to the caller's list have no effect.
				if (!Object.ReferenceEquals(value, this.watermarks))
					this.watermarks = new List<WatermarkSpecification>(value);
			}
		}

		/// <summary>
		/// Gets and sets a collection of extra annotations that are rendered on the pages for all exported formats.
		/// </summary>
		/// <remarks>
		/// Setting the collection to <c>null</c> is not permitted.
		/// </remarks>
		public IList<AnnotationBase> ExtraAnnotations
		{
			get
			{
				return this.extraAnnotations;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// As with Watermarks, a new list is copied so that AddSearchHitHighlights can
				// append to it without touching the caller's collection.
				if (!Object.ReferenceEquals(value, this.extraAnnotations))
					this.extraAnnotations = new List<AnnotationBase>(value);
			}
		}

		/// <summary>
		/// Gets and sets the intensity of the watermark being rendered.
		/// </summary>
		public int WatermarkIntensity
		{
			get
			{
				return this.watermarkIntensity;
			}
			set
			{
				if (value < 0 || value > 100)
					throw new ArgumentOutOfRangeException("value", "WatermarkIntensity must be between 0 and 100");

				this.watermarkIntensity = value;
			}
		}

		public object EventSender
		{
			get
			{
				// Event handlers receive EventSender, which defaults to the exporter itself.
				// Setting it to null restores that default.
				return this.sender ?? this;
			}
			set
			{
				// The fallback here means sender is never null after a set, though the getter
				// still guards the initial state.
				this.sender = value != null ? value : this;
			}
		}

		public DocumentExporter()
		{
			this.format = DocumentPageFormat.Tiff;
			this.TextEncoding = Encoding.UTF8;
			// 10000 is 100% under the percentage-times-100 scale.
			this.scaleFactor = 10000;
			// The default PDF page size follows the user's locale paper setting when the exporter
			// is constructed; later changes to the locale are not picked up.
			this.PdfPageSize = GetDefaultPageSize();
			this.PdfPageMargins = new PdfPageMargins();
		}

		[CLSCompliant(false)]
		public void SetImageDecompositionHelper(IPdfImageDecompositionHelper helper)
		{
			this.m_imageDecompositionHelper = helper;
		}
		/// <summary>
		/// Exports a page thumbnail image of a document in memory to a file in the file system.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pageNumber">The page number whose thunmbnail is to be exported.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		public void ExportThumbnail(IDocumentContents document, int pageNumber, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");
			// The upper bound keeps the page number below int.MaxValue, and unlike ExportPage this
			// does not check the document's page count.
			if (pageNumber < 1 || pageNumber > Int32.MaxValue - 1)
				throw new ArgumentOutOfRangeException("pageNumber");
			ExportThumbnails(document, new PageSet(new int[] { pageNumber }), outputPath);
		}

		/// <summary>
		/// Exports a page thumbnail image of a document in memory to a stream.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pageNumber">The page number whose thunmbnail is to be exported.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>
		public void ExportThumbnail(IDocumentContents document, int pageNumber, Stream outputStream)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (pageNumber < 1 || pageNumber > Int32.MaxValue - 1)
				throw new ArgumentOutOfRangeException("pageNumber");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			ExportThumbnails(document, new PageSet(new int[] { pageNumber }), outputStream);
		}

		/// <summary>
		/// Exports a page thumbnail image of a document in memory to a file in the file system.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pages">The page images to be exported.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		public void ExportThumbnails(IDocumentContents document, PageSet pages, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");
			if (pages == null)
				throw new ArgumentNullException("pages");
			if (pages.GetTotalPageCount() == 0)
				throw new ArgumentException("PageSet does not contain any page.", "pages");

			using (var outputStream = System.IO.File.Open(outputPath, FileMode.Create, FileAccess.ReadWrite))
			{
				ExportThumbnails(document, pages, outputStream);
			}
		}
		/// <summary>
		/// Exports  page thumbnail image of a document in memory to a stream.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pages">The page images to be exported.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>		
		public void ExportThumbnails(IDocumentContents document, PageSet pages, Stream outputStream)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			if (pages == null)
				throw new ArgumentNullException("pages");
			if (pages.GetTotalPageCount() == 0)
				throw new ArgumentException("PageSet does not contain any page.", "pages");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			List<IImageSource> pageImages = new List<IImageSource>();
			foreach (Thumbnail t in document.GetThumbnails(pages))
			{
				pageImages.Add(new ThumbnailImage(t));
			}

			var exporter = new ImageExporter();
			exporter.Exporter = this;
			exporter.BitsPerPixel = this.BitsPerPixel;
			exporter.AllowInterpolation = this.AllowInterpolation;
			exporter.CompressionQuality = this.CompressionQuality;
			exporter.PageFormat = this.PageFormat;
			exporter.RotationAngle = this.RotationAngle;
			exporter.ScaleFactor = this.ScaleFactor;
			exporter.Pages = pageImages.ToArray();

			exporter.ExportImages(outputStream);
		}

		/// <summary>
		/// Exports page images from a document in memory to a file in the file system.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pages">The page images to be exported.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		public void ExportPages(IDocumentContents document, PageSet pages, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");
			using (var outputStream = System.IO.File.Open(outputPath, FileMode.Create, FileAccess.ReadWrite))
			{
				ExportPages(document, pages, outputStream);
			}
		}

		/// <summary>
		/// Exports page images from a document in memory to a stream.
		/// </summary>
		/// <param name="document">The document to export.</param>
		/// <param name="pages">The page images to be exported.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>		
		public void ExportPages(IDocumentContents document, PageSet pages, Stream outputStream)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			if (pages == null)
				throw new ArgumentNullException("pages");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			// Text isn't really an image, so use a differnt exporter
			if (this.PageFormat == DocumentPageFormat.Text)
			{
				// Don't pass along the rotation settings.  The TextExporter won't use them.
				var textOut = new TextExporter();
				textOut.Exporter = this;
				textOut.BlackoutRedactions = this.BlackoutRedactions;
				textOut.RedactionCharacter = this.RedactionCharacter;
				textOut.TextEncoding = this.TextEncoding;

				textOut.ExportText(document, pages, outputStream);
			}
			else
			{
				var pageImages = new List<PageImage>();
				foreach (IPageContents p in document.GetPageInfos(pages))
				{
					// Each page gets the exporter's internal watermark list, not a copy, so
					// changes made to Watermarks during an export are visible to pages still
					// waiting.
					pageImages.Add(new PageImage(document, p)
					{
						BlackoutRedactions = this.BlackoutRedactions,
						CropRectangle = this.CropRectangle,
						Exporter = this,
						IncludeAnnotations = this.IncludeAnnotations,
						WatermarkIntensity = this.WatermarkIntensity,
						Watermarks = this.watermarks
					});
				}

				var exporter = new ImageExporter();
				exporter.Exporter = this;
				exporter.BitsPerPixel = this.BitsPerPixel;
				exporter.AllowInterpolation = this.AllowInterpolation;
				exporter.CompressionQuality = this.CompressionQuality;
				exporter.PageFormat = this.PageFormat;
				exporter.RotationAngle = this.RotationAngle;
				exporter.Pages = pageImages.ToArray();
				exporter.ScaleFactor = this.ScaleFactor;
				exporter.ExportImages(outputStream);
			}
		}

		/// <summary>
		/// Exports a page of document in memory in the pages list.
		/// </summary>
		/// <param name="document">The document whose page is to be exported.See also <c>IDocumentContents</c>.</param>
		/// <param name="pageNumber">The page number to be exported.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		public void ExportPage(IDocumentContents document, int pageNumber, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");
			ExportPages(document, new PageSet(new int[] { pageNumber }), outputPath);
		}

		/// <summary>
		/// Exports a page of document in memory in the pages list.
		/// </summary>
		/// <param name="document">The document whose page is to be exported.See also <c>IDocumentContents</c>.</param>
		/// <param name="pageNumber">The page number to be exported.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="pageNumber"/> is less than one or bigger than total page count.</exception>
		public void ExportPage(IDocumentContents document, int pageNumber, Stream outputStream)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			// This overload checks the page against the document's page count, while the path
			// overload passes it on unchecked.
			if (pageNumber < 1 || pageNumber > document.GetStatistics().PageCount)
				throw new ArgumentOutOfRangeException("pageNumber", "Invalid page number.");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			ExportPages(document, new PageSet(new int[] { pageNumber }), outputStream);
		}

		[CLSCompliant(false)]
		public li.LfiWriteableBitmap ExportPageAsBitmap(IDocumentContents document, int pageNumber)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			if (pageNumber < 1 || pageNumber > document.GetStatistics().PageCount)
				throw new ArgumentOutOfRangeException("pageNumber", "Invalid page number.");
			if (this.PageFormat == DocumentPageFormat.Text)
				throw new ArgumentException("Text cannot be exported as LfiWriteableBitmap.");

			var pageImage = new PageImage(document, document.GetPageInfo(pageNumber))
			{
				BlackoutRedactions = this.BlackoutRedactions,
				CropRectangle = this.CropRectangle,
				Exporter = this,
				IncludeAnnotations = this.IncludeAnnotations,
				WatermarkIntensity = this.WatermarkIntensity,
				Watermarks = this.watermarks
			};

			var exporter = new ImageExporter();
			exporter.Exporter = this;
			exporter.BitsPerPixel = this.BitsPerPixel;
			exporter.AllowInterpolation = this.AllowInterpolation;
			exporter.CompressionQuality = this.CompressionQuality;
			exporter.PageFormat = this.PageFormat;
			exporter.RotationAngle = this.RotationAngle;
			exporter.Pages = new PageImage[] { pageImage };
			exporter.ScaleFactor = this.ScaleFactor;
			return exporter.ExportImageAsBitmap();
		}

		/// <summary>
		/// Exports the original electronic document of a document in memory.
		/// </summary>
		/// <param name="document">The document whose original electronic document is to be exported.</param>
		/// <param name="outputPath">The path name for exported electronic document.</param>
		/// <exception cref="ObnevioRepositoryException">An electronic document error occurs.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="outputPath"/> is null.</exception>
		public void ExportElecDoc(IDocumentContents document, string outputPath)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");

			string electronicDocumentExtension;
			using (Stream src = document.ReadEdoc(out electronicDocumentExtension))
			{
				// The caller's outputPath is used as the buffer file, so the electronic document
				// ends up at that path. The document size is passed only as a sizing hint, because
				// a non-empty path always selects a file.
				using (Stream buffer = GetBufferStream(src, document.GetStatistics().ElecDocumentSize, ref outputPath))
				{
					ObnevioReadStream readStream = src as ObnevioReadStream;
					// Closing src before the checksum test is required; the using block closing it
					// again afterwards is harmless for streams.
					src.Close();

					// Streams that are not ObnevioReadStream carry no checksum and are never
					// reported.
					if (readStream != null && IsTriggerChecksumMismatch(readStream))
					{
						ChecksumMismatchEventArgs args = new ChecksumMismatchEventArgs()
						{
							Algorithm = readStream.ChecksumAlgorithm,
							ComputedChecksum = readStream.ComputedChecksum,
							Source = document,
							StoredChecksum = readStream.StoredChecksum
						};
						OnChecksumMismatch(buffer, args);
					}
				}
			}
		}

		/// <summary>
		/// Exports the original electronic document of a document in memory.
		/// </summary>
		/// <param name="document">The document whose original electronic document is to be exported.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>
		/// <exception cref="ObnevioRepositoryException">An electronic document error occurs.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="outputStream"/> is null.</exception>
		public void ExportElecDoc(IDocumentContents document, Stream outputStream)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			Stream src = null;
			string path = null;

			try
			{
				// With a mismatch handler attached, the content is first written to a temp file
				// through the path overload so the checksum can be checked and StopProcessing
				// honoured before any byte reaches outputStream. Without a handler, the data
				// streams straight through with no verification.
				if (this.ChecksumMismatched != null)
				{
					// We need to compute the checksum, so we need to decompress to a file first
					path = DSUtil.GetTempFile();
					ExportElecDoc(document, path);
					src = File.Open(path, FileMode.Open, FileAccess.Read);
				}
				else
				{
					string extension;
					src = document.ReadEdoc(out extension);
				}

				const int BUF_SIZE = 128 * 1024;
				var buffer = new byte[BUF_SIZE];
				while (true)
				{
					int cb = src.Read(buffer, 0, buffer.Length);
					if (cb == 0)
						break;
					outputStream.Write(buffer, 0, cb);
				}
			}
			finally
			{
				if (src != null)
					src.Close();
				// The temp file is removed whether the copy succeeds or fails; path is still null
				// when no handler was attached.
				DSUtil.SafeDeleteFile(path);
			}
		}

		/// <summary>
		///  Exports a document in memory to a portable document format file in the file system.
		/// </summary>
		/// <param name="document">The document containing the pages to export. See also <c>IDocumentContents</c>.</param>
		/// <param name="pages">The page numbers to be exported.</param>
		/// <param name="options">The options to be used when exporting the document.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		/// <exception cref="ObnevioRepositoryException">A repository error occurs while reading data from similator.</exception>
		/// <remarks>
		/// <para>All properties other than <see cref="PageFormat" />, <see cref="BitsPerPixel" />,<see cref="AllowInterpolation" />, and <see cref="RotationAngle" /> are used for this method.</para>
		/// <para>The input page numbers do not have to be sorted.</para>
		/// </remarks>
		/// <seealso cref="DocumentExporter" />
		public void ExportPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, string outputPath)
		{
			ExportPdf(document, pages, options, null, outputPath);
		}

		/// <summary>
		/// Exports a document in memory to a stream.
		/// </summary>
		/// <param name="document">The document whose pages to be exported. See also <c>IDocumentContents</c>.</param>
		/// <param name="pages">The page numbers to be exported.</param>
		/// <param name="options">The options to be used when exporting the document.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>
		/// <exception cref="ObnevioRepositoryException">A repository error occurs while reading data from similator.</exception>
		/// <remarks>
		/// <para>All properties other than <see cref="PageFormat" />, <see cref="BitsPerPixel" />,<see cref="AllowInterpolation" />, and <see cref="RotationAngle" /> are used for this method.</para>
		/// <para>The input page numbers do not have to be sorted.</para>
		/// </remarks>
		/// <seealso cref="DocumentExporter" />
		public void ExportPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, Stream outputStream)
		{
			ExportPdf(document, pages, options, null, outputStream);
		}


		public void ExportPdf(IDocumentContents document, Obnevio.RepositoryAccess.PageSet pages, PdfExportOptions options, LfEmbeddedFontCollection fonts, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");

			using (var outputStream = System.IO.File.Open(outputPath, FileMode.Create, FileAccess.ReadWrite))
			{
				ExportPdf(document, pages, options, fonts, outputStream);
			}
		}

		public void ExportPdf(IDocumentContents document, Obnevio.RepositoryAccess.PageSet pages, PdfExportOptions options, LfEmbeddedFontCollection fonts, Stream outputStream)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			PdfExporter output = new PdfExporter();
			output.Exporter = this;
			output.RedactionCharacter = this.RedactionCharacter;
			output.Document = document;
			output.Pages = pages;
			output.Options = options;
			output.IncludeAnnotations = this.IncludeAnnotations;
			output.BlackoutRedactions = this.BlackoutRedactions;
			output.PdfPageSize = this.PdfPageSize;
			output.PdfPageMargins = this.PdfPageMargins;
			output.CompressionQuality = this.CompressionQuality;
			output.Watermarks = this.Watermarks;
			output.WatermarkIntensity = this.WatermarkIntensity;
			output.EmbeddedFonts = fonts;
			output.ImageDecompositionHelper = this.m_imageDecompositionHelper;
			output.Export(outputStream);
		}

		/// <summary>
		///  Exports a document in memory to an encrypted portable document format file in the file system.
		/// </summary>
		/// <param name="document">The document containing the pages to export. See also <c>IDocumentContents</c>.</param>
		/// <param name="pages">The page numbers to be exported.</param>
		/// <param name="options">The options to be used when exporting the document.</param>
		/// <param name="password">The password to set for the exported document.</param>
		/// <param name="cryptAlg">The PDF encryption type to use.</param>
		/// <param name="outputPath">The path name for the exported document.</param>
		/// <exception cref="ObnevioRepositoryException">A repository error occurs while reading data from similator.
		///		<para>-or-</para>
		///		Failed to add an annotation to a page, or export an image with annotations using DocumentExporter.</exception>
		/// <remarks>
		/// <para>All properties other than <see cref="PageFormat" />, <see cref="BitsPerPixel" />,<see cref="AllowInterpolation" />, and <see cref="RotationAngle" /> are used for this method.</para>
		/// <para>The input page numbers do not have to be sorted.</para>
		/// </remarks>
		/// <seealso cref="DocumentExporter" />
		public void ExportEncryptedPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, string password, PdfEncryption cryptAlg, string outputPath)
		{
			ExportEncryptedPdf(document, pages, options, null, password, password, cryptAlg, outputPath);
		}

		/// <summary>
		/// Exports a document in memory to an encrypted portable document format stream.
		/// </summary>
		/// <param name="document">The document containing the pages to export. See also <c>IDocumentContents</c>.</param>
		/// <param name="pages">The page numbers to be exported.</param>
		/// <param name="options">The options to be used when exporting the document.</param>
		/// <param name="password">The password to set for the exported document.</param>
		/// <param name="cryptAlg">The PDF encryption type.</param>
		/// <param name="outputStream">The output stream to receive exported document.</param>
		/// <exception cref="ObnevioRepositoryException">A repository error occurs while reading data from similator.
		///		<para>-or-</para>
		///		Failed to add an annotation to a page, or export an image with annotations using DocumentExporter.</exception>
		/// <remarks>
		/// <para>All properties other than <see cref="PageFormat" />, <see cref="BitsPerPixel" />,<see cref="AllowInterpolation" />, and <see cref="RotationAngle" /> are used for this method.</para>
		/// <para>The input page numbers do not have to be sorted.</para>
		/// </remarks>
		/// <seealso cref="DocumentExporter" />

		public void ExportEncryptedPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, string password, PdfEncryption cryptAlg, Stream outputStream)
		{
			ExportEncryptedPdf(document, pages, options, null, password, password, cryptAlg, outputStream);
		}

		public void ExportEncryptedPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, LfEmbeddedFontCollection fonts, string userPassword, string ownerPassword, PdfEncryption cryptAlg, string outputPath)
		{
			if (outputPath == null)
				throw new ArgumentNullException("outputPath");

			using (var outputStream = System.IO.File.Open(outputPath, FileMode.Create, FileAccess.ReadWrite))
			{
				ExportEncryptedPdf(document, pages, options, fonts, userPassword, ownerPassword, cryptAlg, outputStream);
			}
		}

		public void ExportEncryptedPdf(IDocumentContents document, PageSet pages, PdfExportOptions options, LfEmbeddedFontCollection fonts, string userPassword, string ownerPassword, PdfEncryption cryptAlg, Stream outputStream)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			if (document == null)
				throw new ArgumentNullException("document");
			// A null is rejected only when both passwords are null; the short overloads pass the
			// same password as both user and owner.
			if (ownerPassword == null && userPassword == null)
				throw new ArgumentNullException("userPassword");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			PdfExporter output = new PdfExporter();
			output.Exporter = this;
			output.RedactionCharacter = this.RedactionCharacter;
			output.Document = document;
			output.Pages = pages;
			output.Options = options;
			output.EmbeddedFonts = fonts;
			output.IncludeAnnotations = this.IncludeAnnotations;
			output.BlackoutRedactions = this.BlackoutRedactions;
			output.PdfPageSize = this.PdfPageSize;
			output.PdfPageMargins = this.PdfPageMargins;
			output.UserPassword = userPassword;
			output.OwnerPassword = ownerPassword;
			// All other settings are copied as in ExportPdf, then encryption is switched on with
			// the given algorithm.
			output.IsEncrypted = true;
			output.EncryptionAlgorithm = cryptAlg;
			output.CompressionQuality = this.CompressionQuality;
			output.Watermarks = this.Watermarks;
			output.WatermarkIntensity = this.WatermarkIntensity;
			output.ImageDecompositionHelper = this.m_imageDecompositionHelper;
			output.Export(outputStream);
		}

		/// <summary>
		/// Adds a collection of the search hit highlights that occur in <paramref name="searchHits"/> to be rendered on the exported pages.
		/// </summary>
		/// <remarks>Redaction hits are excluded.
		/// </remarks>
		public void AddSearchHitHighlights(SearchHitHighlightReader searchHits, LfColor color)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			Dictionary<int, List<LfRectangle>> perPageHighlights = new Dictionary<int, List<LfRectangle>>();

			foreach (SearchHitHighlight hit in searchHits)
			{
				// Only plain search hits are highlighted; redaction and other hit types are
				// skipped.
				if (hit.HitType != HitType.Search)
					continue;

				int pageNumber = hit.PageNumber;
				List<LfRectangle> oneHitRects;
				if (!perPageHighlights.TryGetValue(pageNumber, out oneHitRects))
				{
					oneHitRects = new List<LfRectangle>();
					perPageHighlights.Add(pageNumber, oneHitRects);
				}

				oneHitRects.Add(hit.ImageLocation);
			}

			// One annotation per page
			foreach (var kp in perPageHighlights)
			{
				// A single highlight per page carries all of that page's hit rectangles. The zero
				// ids leave it matching any entry and page id in AppendExtraAnnotation, so only
				// its page number restricts it.
				HighlightAnnotation ann = new HighlightAnnotation(0, 0L, null);
				ann.PageNumber = kp.Key;
				ann.Color = color;
				ann.ImageRectangles = kp.Value;
				// Highlights accumulate across calls and are never cleared here, so calling this
				// twice adds duplicate annotations for the same pages.
				extraAnnotations.Add(ann);
			}
		}

		// Internal workers
		internal void ExportAttachment(AttachmentAnnotation attachment, string outputPath)
		{
			using (ObnevioReadStream readStream = attachment.GetAttachmentReader())
			{
				using (Stream buffer = GetBufferStream(readStream, attachment.AttachmentLength, ref outputPath))
				{
					// Closing the reader first is what makes its computed checksum readable in
					// IsTriggerChecksumMismatch.
					readStream.Close();
					if (IsTriggerChecksumMismatch(readStream))
					{
						ChecksumMismatchEventArgs args = new ChecksumMismatchEventArgs()
						{
							Algorithm = readStream.ChecksumAlgorithm,
							ComputedChecksum = readStream.ComputedChecksum,
							Source = attachment,
							StoredChecksum = readStream.StoredChecksum
						};
						OnChecksumMismatch(buffer, args);
					}
				}
			}
		}

		// internal workers
		internal void FilterOutAnnotation(List<AnnotationBase> allAnns)
		{
			if (ExcludedAnnotationTypes == null)
				return;
			// RemoveAll changes the caller's list in place.
			allAnns.RemoveAll(IsAnnotationExcluded);
		}

		// internal worker
		internal void AppendExtraAnnotation(IPageContents whichPage, List<AnnotationBase> anns)
		{
			int entryId = 0;
			long pageId = 0;

			PageInfo info = whichPage as PageInfo;
			if (info != null)
			{
				entryId = info.EntryId;
				pageId = info.PageId;
			}

			if (this.extraAnnotations != null && this.extraAnnotations.Count > 0)
			{
				foreach (var ann in this.extraAnnotations)
				{
					// A zero on either side acts as a wildcard. An extra annotation with EntryId,
					// PageNumber and PageId all zero is added to every page, and a page that is
					// not a PageInfo matches on page number alone. Example: an annotation with
					// PageNumber 3 and the other ids 0 appears on page 3 of every document
					// exported.
					if (ann.EntryId == 0 || entryId == 0 || ann.EntryId == entryId)
					{
						if (ann.PageNumber == 0 || whichPage.PageNumber == 0 || ann.PageNumber == whichPage.PageNumber)
						{
							if (ann.PageId == 0 || pageId == 0 || ann.PageId == pageId)
								anns.Add(ann);
						}
					}
				}
			}
		}

		private bool IsAnnotationExcluded(AnnotationBase ann)
		{
			if (this.ExcludedAnnotationTypes == null)
				return false;

			return Array.IndexOf(this.ExcludedAnnotationTypes, ann.AnnotationType) != -1;
		}

		private static PdfPageSize GetDefaultPageSize()
		{

			PdfPageSize tmpPageSize;
			const int cchData = 16;
			StringBuilder chData = new StringBuilder(cchData);
			// A return of zero or less means the call failed, and Letter is used in that case. The
			// buffer holds 16 characters, enough for the short numeric paper code.
			if (NativeMethods.GetLocaleInfo(LOCALE_USER_DEFAULT, (UInt32)NativeMethods.LCTYPE.LOCALE_IPAPERSIZE, chData, cchData) <= 0)
				tmpPageSize = PdfPageSize.Letter;
			else
			{
				switch (chData.ToString())
				{
					case "1":
					case "2":
						// DMPAPER_LETTER or DMPAPER_LETTERSMALL
						tmpPageSize = PdfPageSize.Letter;
						break;
					case "3":
						// DMPAPER_TABLOID
						tmpPageSize = PdfPageSize.Tabloid;
						break;
					case "4":
						// DMPAPER_LEDGER
						tmpPageSize = PdfPageSize.Ledger;
						break;
					case "5":
						// DMPAPER_LEGAL
						tmpPageSize = PdfPageSize.Legal;
						break;
					case "6":
						// DMPAPER_STATEMENT
						tmpPageSize = PdfPageSize.Statement;
						break;
					case "7":
						// DMPAPER_EXECUTIVE
						tmpPageSize = PdfPageSize.Executive;
						break;
					case "8":
						// DMPAPER_A3
						tmpPageSize = PdfPageSize.A3;
						break;
					case "10":
					case "9":
						// DMPAPER_A4 or DMPAPER_A4SMALL
						tmpPageSize = PdfPageSize.A4;
						break;
					case "11":
						// DMPAPER_A5
						tmpPageSize = PdfPageSize.A5;
						break;
					case "12":
						// DMPAPER_B4 (JIS)
						tmpPageSize = PdfPageSize.JisB4;
						break;
					case "13":
						// DMPAPER_B5 (JIS)
						tmpPageSize = PdfPageSize.JisB5;
						break;
					case "14":
						// DMPAPER_FOLIO
						tmpPageSize = PdfPageSize.Folio;
						break;
					case "15":
						// DMPAPER_QUARTO
						tmpPageSize = PdfPageSize.Quarto;
						break;
					case "39":
						// DMPAPER_FANFOLD_US
						tmpPageSize = PdfPageSize.USStdFanfold;
						break;
					case "42":
						// DMPAPER_ISO_B4
						tmpPageSize = PdfPageSize.B4;
						break;
					// This value has no DMPAPER comment; it is mapped to A6 as written.
					case "70":
						tmpPageSize = PdfPageSize.A6;
						break;
					// Paper codes not listed here fall back to Letter.
					default:
						tmpPageSize = PdfPageSize.Letter;
						break;
				}
			}
			return tmpPageSize;
		}

		internal Stream ReadBufferImage(IImageSource page)
		{
			DSMethodTracer.GetMethodTracer().TraceMethod();
			using (Stream src = page.GetStream())
			{
				ObnevioReadStream readStream = src as ObnevioReadStream;
				// Checksum computation is switched on only when someone listens, so reads without
				// a handler skip the hashing work. It must be set before GetBufferStream reads the
				// data.
				if (readStream != null && this.ChecksumMismatched != null)
				{
					readStream.ComputeChecksum = true;
				}

				string path = null;
				Stream buffer = GetBufferStream(src, page.ImageDataSize, ref path);
				src.Close();

				if (readStream != null && IsTriggerChecksumMismatch(readStream))
				{
					ChecksumMismatchEventArgs args = new ChecksumMismatchEventArgs()
					{
						Algorithm = readStream.ChecksumAlgorithm,
						ComputedChecksum = readStream.ComputedChecksum,
						Source = page.Source,
						StoredChecksum = readStream.StoredChecksum
					};
					OnChecksumMismatch(buffer, args);
				}

				// GetBufferStream already rewinds the buffer, but a mismatch handler receives no
				// buffer, so this rewind is a second guarantee that the caller reads from the
				// start. The caller owns and must dispose the returned stream.
				buffer.Seek(0, SeekOrigin.Begin);
				return buffer;
			}
		}

		/// <summary>
		/// Copies src into a seekable buffer and returns it positioned at 0; src is always closed
		/// on return. A non-empty filePath is written in place and kept; otherwise sizes from 1
		/// byte up to MEMORY_LIMIT go to memory and filePath is set to null. Zero, negative or
		/// larger sizes go to a temp file that is deleted on close, and its path is passed back
		/// through filePath.
		/// </summary>
		private Stream GetBufferStream(Stream src, long length, ref string filePath)
		{
			const int BUF_SIZE = 128 * 1024;
			Stream buffer;
			if (!String.IsNullOrEmpty(filePath))
				buffer = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, BUF_SIZE, FileOptions.None);
			else if (length <= MEMORY_LIMIT && length > 0)
			{
				filePath = null;
				// The size is only a capacity hint; a MemoryStream still grows if the source
				// yields more bytes than reported. The cast cannot overflow because length is at
				// most MEMORY_LIMIT here.
				buffer = new MemoryStream((int)length);
			}
			else
			{
				filePath = DSUtil.GetTempFile();
				buffer = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, BUF_SIZE, FileOptions.DeleteOnClose);
			}

			var buffer_ = new byte[BUF_SIZE];
			int cb = 0;
			while ((cb = src.Read(buffer_, 0, buffer_.Length)) > 0)
			{
				buffer.Write(buffer_, 0, cb);
			}
			// The source must be closed before IsTriggerChecksumMismatch is called, which throws
			// unless the stream reports IsClosed.
			src.Close();
			buffer.Seek(0, SeekOrigin.Begin);
			return buffer;
		}

		/// <summary>
		/// If a handler sets StopProcessing, the buffered data is truncated to zero length before
		/// the exception is thrown. This stops the partial content from being passed on, and for a
		/// file path it leaves an empty file rather than unverified data.
		/// </summary>
		private void OnChecksumMismatch(Stream buffer, ChecksumMismatchEventArgs args)
		{
			if (this.ChecksumMismatched == null)
				return;

			this.ChecksumMismatched(this.EventSender, args);
			if (args.StopProcessing)
			{
				buffer.SetLength(0);
				throw new ObnevioRepositoryException(Resources.IDS_CHECKSUM_MISMATCH);
			}
		}

		internal void OnPageExported(PageExportedEventArgs args)
		{
			if (this.PageExported == null)
				return;

			this.PageExported(this.EventSender, args);
		}

		/// <summary>
		/// Reports a mismatch only when someone handles ChecksumMismatched and a stored algorithm
		/// and checksum both exist. Entries with no stored checksum are never reported. The
		/// comparison ignores case, so hex digests in upper and lower case still match.
		/// </summary>
		private bool IsTriggerChecksumMismatch(ObnevioReadStream src)
		{
			if (this.ChecksumMismatched == null)
				return false;

			// The computed checksum is only complete after the whole stream has been read and
			// closed, so asking earlier is a usage error.
			if (!src.IsClosed)
				throw new InvalidOperationException();

			if (String.IsNullOrEmpty(src.ChecksumAlgorithm))
				return false;

			if (String.IsNullOrEmpty(src.StoredChecksum))
				return false;

			return !src.StoredChecksum.Equals(src.ComputedChecksum, StringComparison.InvariantCultureIgnoreCase);
		}


		/// <summary>
		/// Names are anchored to the whole string, so "CONFIG" is not treated as reserved while
		/// "COM1.log" is.
		/// </summary>
		private static readonly Regex badFileNames = new Regex(@"^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(\..*)?$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

		private static readonly Regex badFileChars = new Regex(@"[?:\\/*""<>|]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

		// Used with GetLocaleInfo
		private const uint LOCALE_USER_DEFAULT = 0x0400;

		private struct LfImageFormat
		{
			public li.LfiContainerFormat Format { get; set; }
			public li.LfiBitmapCodec Codec { get; set; }
		}

		/// <summary>
		/// 16 MiB is the largest buffer kept in memory; anything larger, or of unknown or zero
		/// size, goes to a temp file.
		/// </summary>
		private const int MEMORY_LIMIT = 16 * 1024 * 1024;


		private char replaceChar = 'X';
		private DocumentPageFormat format;
		private int bpp;
		private int compressionQuality = 75;
		private int rotationAngle;
		private int scaleFactor;
		private List<WatermarkSpecification> watermarks = new List<WatermarkSpecification>();
		private List<AnnotationBase> extraAnnotations = new List<AnnotationBase>();
		private int watermarkIntensity = 20;
		private object sender;
		private IPdfImageDecompositionHelper m_imageDecompositionHelper = null;

	}
}
