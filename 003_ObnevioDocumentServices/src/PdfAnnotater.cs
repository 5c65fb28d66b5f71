/*
 * Writes annotations from the repository model into a PDF as annotation dictionaries added through
 * an iTextSharp PdfWriter. Each public WriteAnnotation overload handles one annotation kind.
 * Positions pass through the LfCoordinates transform into PDF space, and shared static helpers
 * turn colors, opacity, dash patterns and line endings into PDF objects. Creator names resolve
 * through a SID cache held by the instance, and every annotation written carries an LFAnnotationID
 * entry with its item id. PDF/A mode is fixed at construction from the writer's conformance level:
 * it forces full opacity, clears image soft masks, takes default-appearance fonts from an embedded
 * selector, and makes the attachment and polyline writers emit nothing. The Exporter property must
 * be set before attachments are written.
 */
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using System.Collections.Generic;
using System.Globalization;
using System;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Windows;
using Color = System.Windows.Media.Color;
using SysMath = System.Math;
using System.IO;
using Obnevio.Imaging;
using Obnevio.Imaging.Core;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace Obnevio.DocumentServices
{
    internal sealed class PdfAnnotater
    {
        /// <summary>
        /// Reads the conformance level once, here, so every later call sees the same mode. When
        /// PDF/A is on and no selector is passed, the default embedded font collection supplies
        /// one, which the PDF/A branches of the text box and callout writers need. Outside PDF/A,
        /// Fonts may stay null because nothing reads it in that mode.
        /// </summary>
        internal PdfAnnotater(LfCoordinates coords, PdfWriter pdfWriter, EmbeddedFontSelector preferredFonts, bool includeRedactions)
        {
            this.coords = coords;
            this.pdfWriter = pdfWriter;
            this.includeRedactions = includeRedactions;
            // Only the PDF/A-1a and PDF/A-1b levels switch on PDF/A mode; any other conformance
            // value leaves the annotater in its normal mode.
            isPdfAConformant = pdfWriter.PdfxConformance == PdfWriter.PDFA1A || pdfWriter.PdfxConformance == PdfWriter.PDFA1B;
            this.Fonts = preferredFonts;
            if (isPdfAConformant && null == Fonts)
            {
                Fonts = LfEmbeddedFontCollection.GetDefault().GetSelector();
            }
        }

        /// <summary>
        /// Read only by the attachment writer, which exports the attached file through it to a
        /// temporary path before embedding it.
        /// </summary>
        public DocumentExporter Exporter { get; set; }
        /// <summary>
        /// Maps repository page positions and rectangles into PDF user space; every writer reads
        /// this field except the highlight writer, which uses the transform passed to it.
        /// </summary>
        LfCoordinates coords;
        PdfWriter pdfWriter;
        /// <summary>
        /// When false, redaction annotations are skipped entirely instead of being drawn as shaded
        /// squares.
        /// </summary>
        bool includeRedactions;
        /// <summary>
        /// Custom key whose value is the repository item id, put on each annotation this class
        /// writes.
        /// </summary>
        static readonly PdfName LfAnnId = new PdfName("LFAnnotationID");
        /// <summary>
        /// Cache from SID to the resolved creator name; every read and write takes a lock on this
        /// dictionary so one annotater can be shared across threads.
        /// </summary>
        private Dictionary<SecurityIdentifier, String> sidToName = new Dictionary<SecurityIdentifier, String>();
        bool isPdfAConformant;
        /// <summary>
        /// True, if the file will be produced as PDF/A; false otherwise
        /// </summary>
        public bool PdfAConformance { get { return isPdfAConformant; } }
        /// <summary>
        /// Preferred fonts to use for non-standard fonts when creating PDF/A
        /// </summary>
        public EmbeddedFontSelector Fonts { get; private set; }

        /// <summary>
        /// Embeds the attachment's file in the PDF as a FileAttachment annotation whose icon area
        /// is 24 by 30 units at the annotation position before transformation. In PDF/A mode
        /// nothing is written.
        /// </summary>
        public void WriteAnnotation(AttachmentAnnotation attachAnn)
        {
            if (PdfAConformance)
                return;

            Rectangle rect = coords.TransformToPdf(new LfRectangle(attachAnn.Position, new LfSize(24, 30)));
            PdfAnnotation annot = new PdfAnnotation(pdfWriter, rect);
            annot.Put(PdfName.Subtype, PdfName.Fileattachment);
            // T carries the resolved creator name as a Unicode string and is written only when the
            // annotation has a creator SID; the other writers follow the same pattern.
            if (attachAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(attachAnn.Creator, attachAnn.Session), PdfObject.TEXT_UNICODE));
            // The attachment is first exported to a temporary file because the embedding call
            // reads from a path; the finally block deletes that file whether the export, the
            // embedding or adding the annotation succeeds or throws.
            string tmpPath = DSUtil.GetTempFile();
            try
            {
                Exporter.ExportAttachment(attachAnn, tmpPath);
                // The embedded file carries the attachment's FileName as its name inside the PDF.
                PdfFileSpecification fs = PdfFileSpecification.FileEmbedded(pdfWriter, tmpPath, attachAnn.FileName, null);
                annot.Put(PdfName.Fs, fs);
                annot.Put(PdfName.M, new PdfDate(attachAnn.LastModified));
                annot.Put(LfAnnId, new PdfNumber(attachAnn.ItemId)); // for Q&A annotation callback retrieval
                pdfWriter.AddAnnotation(annot);
            }
            finally
            {
                DSUtil.SafeDeleteFile(tmpPath);
            }
        }

        /// <summary>
        /// Renders the bitmap as a Stamp annotation whose appearance draws the image with the
        /// annotation's opacity, rotated by the combined annotation and page rotation. Missing or
        /// empty image data writes nothing.
        /// </summary>
        public void WriteAnnotation(BitmapAnnotation bitmapAnn, int rotateAngle)
        {
            iTextSharp.text.Image img = null;
            if (null != bitmapAnn.ImageData && bitmapAnn.ImageData.Length > 0)
            {
                // The image bytes are re-encoded as an LZW-compressed TIFF into memory and
                // rewound, so iTextSharp can load them through its stream reader.
                LfWriteableBitmap bmap = new LfWriteableBitmap(bitmapAnn.ImageData);
                MemoryStream ms = new MemoryStream();
                LfiBitmapEncoder tif = new LfiBitmapEncoder(LfiContainerFormat.LfiContainerFormatTiff);
                var frame = new LfiBitmapFrame(bmap);
                frame.Codec = LfiBitmapCodec.LfiBitmapCodecTiffLzw;
                tif.Frames.Add(frame);
                tif.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);
                img = iTextSharp.text.Image.GetInstance(ms);
                if (PdfAConformance)
                {
                    // Clear SMask
                    // PDF interpreters are allowed to ignore Smask even for PDF/A save/print
                    img.Smask = false;
                }
            }
            if (null == img)
                return;

            // Negates the combined angle modulo 360. Adding 720 keeps the result between 0 and 359
            // as long as Rotation plus rotateAngle lies between 0 and 720; for example Rotation 90
            // with rotateAngle 0 gives 630 % 360 = 270.
            int rot = (720 - bitmapAnn.Rotation - rotateAngle) % 360;
            float rotRadians = (float)(rot * 2 * SysMath.PI / 360);
            float cos = (float)SysMath.Cos(rotRadians);
            float sin = (float)SysMath.Sin(rotRadians);
            float width = img.Width;
            float height = img.Height;
            // The offsets move the rotated image back into the positive quadrant. The matrix sends
            // the corners to (0,0), (w cos, w sin), (-h sin, h cos) and (w cos - h sin, w sin + h
            // cos), and the negated smallest coordinate, capped at 0, becomes the shift. At rot
            // 90, cos is about 0 and sin is 1, so x is about h and y is about 0.
            float x = -SysMath.Min(0, SysMath.Min(SysMath.Min(width * cos, width * cos - height * sin), -height * sin));
            float y = -SysMath.Min(0, SysMath.Min(SysMath.Min(width * sin, width * sin + height * cos), height * cos));
            img.SetAbsolutePosition(0, 0);

            // The appearance box is sized to the unrotated image. Viewers map that box through the
            // matrix set below and fit the result into the annotation rectangle, so the rotated
            // image fills the rectangle.
            var appear = pdfWriter.DirectContent.CreateAppearance(img.Width, img.Height);
            var gs = new PdfGState();
            // GetOpacity turns the percentage into a 0 to 1 fill opacity, so a bitmap stored at 50
            // draws at half strength unless PDF/A forces 1.
            gs.FillOpacity = GetOpacity(bitmapAnn.Opacity);
            appear.SetGState(gs);
            appear.AddImage(img);
            // SetMatrix must be the last method called...the last appear.Add* call erases everything put before it
            appear.SetMatrix(cos, sin, -sin, cos, x, y);

            var rect = coords.TransformToPdf(new LfRectangle(bitmapAnn.Position, bitmapAnn.Size));
            // A new GUID is the stamp name, so each exported stamp gets a distinct name even when
            // the same item is exported twice.
            PdfAnnotation annot = PdfAnnotation.CreateStamp(pdfWriter, rect, bitmapAnn.Comment, Guid.NewGuid().ToString());
            annot.Flags = 132;
            annot.SetAppearance(PdfName.N, appear);
            if (bitmapAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(bitmapAnn.Creator, bitmapAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(bitmapAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(bitmapAnn.ItemId));
            // The same rot that built the matrix is also written as the annotation's Rotate entry.
            annot.Put(PdfName.Rotate, new PdfNumber(rot));
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Writes a FreeText annotation with the callout intent: a text box at BoxCoordinates plus
        /// a callout line from the focus position to the nearest corner or edge midpoint of that
        /// box.
        /// </summary>
        public void WriteAnnotation(CalloutAnnotation calloutAnn)
        {
            Rectangle rect = coords.TransformToPdf(calloutAnn.BoxCoordinates);
            PdfAnnotation annot = new PdfAnnotation(pdfWriter, rect);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            annot.Put(PdfName.Subtype, new PdfName("FreeText"));
            annot.Put(new PdfName("IT"), new PdfName("FreeTextCallout"));
            // GetDashDictionary supplies the border width and dash pattern. The two cloud styles
            // also get a border-effect dictionary with style C and intensity 0 for Cloud1 or 1 for
            // Cloud2.
            annot.Put(PdfName.Bs, GetDashDictionary(calloutAnn.BorderStyle, calloutAnn.BorderThickness));
            if (calloutAnn.BorderStyle == LineStyle.Cloud1 || calloutAnn.BorderStyle == LineStyle.Cloud2)
            {
                PdfDictionary beDict = new PdfDictionary();
                beDict.Put(PdfName.S, PdfName.C);
                beDict.Put(PdfName.I, new PdfNumber(calloutAnn.BorderStyle == LineStyle.Cloud1 ? 0 : 1));
                annot.Put(new PdfName("BE"), beDict);
            }
            // Border color as three components from 0 to 1, so (255, 128, 0) becomes 1, about
            // 0.502 and 0; the non-PDF/A branch formats these three values into the
            // default-appearance string as the text fill color.
            var borderColorFloats = new PdfArray(new float[] { calloutAnn.BorderColor.R / 255f, calloutAnn.BorderColor.G / 255f, calloutAnn.BorderColor.B / 255f });
            // In PDF/A the default-appearance string is the text of a content builder that has set
            // the fill color and a font from the embedded selector, so the font operator refers to
            // an embedded font rather than standard Helvetica.
            if (PdfAConformance)
            {
                var pdfContent = new PdfContentByte(pdfWriter);
                pdfContent.SetRGBColorFillF(calloutAnn.BorderColor.R / 255f, calloutAnn.BorderColor.G / 255f, calloutAnn.BorderColor.B / 255f);
                var baseFont = GetBaseFont(calloutAnn.Text);
                pdfContent.SetFontAndSize(baseFont, calloutAnn.TextSize);
                pdfContent.FormatText(calloutAnn.Text);
                annot.Put(PdfName.Da, new PdfString(pdfContent.ToString()));
            }
            else
            {
                // The invariant culture keeps decimal points in the operators whatever the machine
                // locale is; a red border at text size 12 yields 1 0 0 rg /Helv 12 Tf.
                annot.Put(PdfName.Da, new PdfString(String.Format(CultureInfo.InvariantCulture,
                    "{0} {1} {2} rg /Helv {3} Tf", borderColorFloats.ArrayList[0],
                    borderColorFloats.ArrayList[1], borderColorFloats.ArrayList[2], calloutAnn.TextSize)));
                annot.Put(PdfName.Ds, new PdfString(String.Format(CultureInfo.InvariantCulture,
                    "font:Helvetica sans-serif, {0}pt; text-align:left; color:#000000", calloutAnn.TextSize)));
            }
            // Page rotation plus a quarter-turn step for the text direction. The sum is not
            // reduced modulo 360 here, so a RotationAngle of 270 with RightToLeft writes 450.
            int rotation = coords.RotationAngle;
            switch (calloutAnn.Direction)
            {
                case TextDirection.LeftToRight:
                    rotation += 0;
                    break;
                case TextDirection.BottomToTop:
                    rotation += 90;
                    break;
                case TextDirection.RightToLeft:
                    rotation += 180;
                    break;
                case TextDirection.TopToBottom:
                    rotation += 270;
                    break;
            }
            annot.Put(PdfName.Rotate, new PdfNumber(rotation));
            annot.Put(PdfName.Contents, new PdfString(calloutAnn.Text, PdfObject.TEXT_UNICODE));
            // Only text containing right-to-left script gets a rich-content entry; for other text
            // the helper returns null and Rc is left out.
            var rtl = MakeRtlAnnotationContent(calloutAnn.Text, calloutAnn.FillColor, calloutAnn.TextSize);
            if (null != rtl)
            {
                annot.Put(PdfName.Rc, rtl);
            }
            // For this annotation C is the fill color; a transparent fill becomes an empty array.
            annot.Put(PdfName.C, ColorToFloat(calloutAnn.FillColor));
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(calloutAnn.Opacity)));
            annot.Put(new PdfName("LE"), GetLineEndingStyleName(calloutAnn.FocusStyle));
            // The callout line is written as four numbers: focus x and y, then the x and y of
            // whichever of the box's eight connection points lies closest to the focus.
            var focusPt = coords.TransformToPdf(calloutAnn.FocusPosition);
            var srcPt = FindFocusConnectionPoint(rect, focusPt);
            PdfArray array = new PdfArray();
            array.Add(new PdfNumber(focusPt.X));
            array.Add(new PdfNumber(focusPt.Y));
            array.Add(new PdfNumber(srcPt.X));
            array.Add(new PdfNumber(srcPt.Y));
            annot.Put(new PdfName("CL"), array);
            if (calloutAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(calloutAnn.Creator, calloutAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(calloutAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(calloutAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Squared distance; only comparisons use it, so the square root is not needed. The points
        /// (0,0) and (3,4) give 25.
        /// </summary>
        static double GetDistance2(Point p1, Point p2)
        {
            double dx = SysMath.Abs(p1.X - p2.X);
            double dy = SysMath.Abs(p1.Y - p2.Y);
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Checks the four corners and then the four edge midpoints of rect and returns the closest
        /// to focusPt. The strict comparison keeps the earlier point on a tie, so a corner wins
        /// over a midpoint at equal distance.
        /// </summary>
        static Point FindFocusConnectionPoint(Rectangle rect, Point focusPt)
        {
            Point[] connectPts = new Point[]{ new Point(rect.Left, rect.Top),
				new Point(rect.Right, rect.Top),
				new Point(rect.Left, rect.Bottom),
				new Point(rect.Right, rect.Bottom),
				new Point((rect.Left+rect.Right)/2, rect.Top),
				new Point((rect.Left+rect.Right)/2, rect.Bottom),
				new Point(rect.Left, (rect.Top+rect.Bottom)/2),
				new Point(rect.Right, (rect.Top+rect.Bottom)/2)};
            int index = 0;
            double minDist = GetDistance2(connectPts[0], focusPt);
            for (int i = 1; i < connectPts.Length; ++i)
            {
                double d = GetDistance2(connectPts[i], focusPt);
                if (d < minDist)
                {
                    minDist = d;
                    index = i;
                }
            }
            return connectPts[index];
        }

        /// <summary>
        /// Uses the coords and pdfWriter passed in rather than the fields. Without rectangles
        /// nothing is written.
        /// </summary>
        public void WriteAnnotation(HighlightAnnotation highlightAnn, LfCoordinates coords, PdfWriter pdfWriter)
        {
            if (highlightAnn.ImageRectangles.Count <= 0)
                return;

            string creator = null;
            if (highlightAnn.Creator != null)
                creator = GetCreatorName(highlightAnn.Creator, highlightAnn.Session);
            // In PDF/A the rectangles become one Highlight markup annotation with quad points,
            // always ordered left to right; otherwise each rectangle becomes its own filled square
            // at opacity 50, which GetOpacity turns into 0.5.
            if (PdfAConformance)
                WriteMarkup(highlightAnn.ItemId, PdfAnnotation.MARKUP_HIGHLIGHT, highlightAnn.Color, creator, highlightAnn.Comment, highlightAnn.LastModified,
                    highlightAnn.ImageRectangles, coords, pdfWriter, TextDirection.LeftToRight);
            else
                WriteRectangles(highlightAnn.ItemId, highlightAnn.Color, creator, highlightAnn.Comment, highlightAnn.LastModified, highlightAnn.ImageRectangles, coords, pdfWriter, 50);
        }

        /// <summary>
        /// Builds a Line annotation whose rectangle is the bounding box of the two transformed end
        /// points, while the line itself keeps its direction. Begin (100, 50) and end (40, 80) give
        /// the rectangle 40, 50 to 100, 80.
        /// </summary>
        public void WriteAnnotation(LineAnnotation lineAnn)
        {
            var beginPt = coords.TransformToPdf(lineAnn.BeginPosition);
            var endPt = coords.TransformToPdf(lineAnn.EndPosition);
            float llx, lly, urx, ury;
            if (beginPt.X < endPt.X)
            {
                llx = (float)beginPt.X;
                urx = (float)endPt.X;
            }
            else
            {
                llx = (float)endPt.X;
                urx = (float)beginPt.X;
            }
            if (beginPt.Y < endPt.Y)
            {
                lly = (float)beginPt.Y;
                ury = (float)endPt.Y;
            }
            else
            {
                lly = (float)endPt.Y;
                ury = (float)beginPt.Y;
            }
            Rectangle rect = new Rectangle(llx, lly, urx, ury);
            PdfAnnotation annot = PdfAnnotation.CreateLine(pdfWriter, rect, lineAnn.Comment, (float)beginPt.X, (float)beginPt.Y, (float)endPt.X, (float)endPt.Y);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            annot.Put(PdfName.C, ColorToFloat(lineAnn.Color));
            // IC is the interior color used by closed line endings; C above is the line color.
            annot.Put(new PdfName("IC"), ColorToFloat(lineAnn.EndColor));
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(lineAnn.Opacity)));
            annot.Put(PdfName.Bs, GetDashDictionary(lineAnn.Style, lineAnn.Thickness));
            // Cloud styles add the same border-effect dictionary as the other shape writers,
            // intensity 0 for Cloud1 and 1 for Cloud2.
            if (lineAnn.Style == LineStyle.Cloud1 || lineAnn.Style == LineStyle.Cloud2)
            {
                PdfDictionary beDict = new PdfDictionary();
                beDict.Put(PdfName.S, PdfName.C);
                beDict.Put(PdfName.I, new PdfNumber(lineAnn.Style == LineStyle.Cloud1 ? 0 : 1));
                annot.Put(new PdfName("BE"), beDict);
            }
            // LE holds two names, begin style first and end style second; any style that
            // GetLineEndingStyleName does not map becomes None.
            PdfArray lnEndingStyle = new PdfArray();
            lnEndingStyle.Add(GetLineEndingStyleName(lineAnn.BeginStyle));
            lnEndingStyle.Add(GetLineEndingStyleName(lineAnn.EndStyle));
            annot.Put(new PdfName("LE"), lnEndingStyle);
            if (lineAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(lineAnn.Creator, lineAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(lineAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(lineAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Writes a Text annotation in a 36 by 36 square centered on the transformed position; a
        /// point at (100, 200) gives 82, 182 to 118, 218. The author is an empty string when there
        /// is no creator.
        /// </summary>
        public void WriteAnnotation(NoteAnnotation noteAnn)
        {
            Point pt = coords.TransformToPdf(noteAnn.Position);
            string author = noteAnn.Creator != null ? GetCreatorName(noteAnn.Creator, noteAnn.Session) : "";
            Rectangle r = new Rectangle((float)pt.X - 18, (float)pt.Y - 18, (float)pt.X + 18, (float)pt.Y + 18);
            PdfAnnotation annot = PdfAnnotation.CreateText(pdfWriter, r, author, noteAnn.Text, false, null);
            // Only PDF/A mode sets the print flag here; other modes keep the flags the factory
            // call set.
            if (PdfAConformance)
            {
                annot.Flags = PdfAnnotation.FLAGS_PRINT;
            }
            annot.Put(PdfName.C, ColorToFloat(noteAnn.Color));
            annot.Put(PdfName.M, new PdfDate(noteAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(noteAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
            // The rich-content entry for right-to-left text uses a fixed 12 point size and the
            // note color to pick the text color.
            PdfString rtl = MakeRtlAnnotationContent(noteAnn.Text, noteAnn.Color, 12);
            if (null != rtl)
            {
                annot.Put(PdfName.Rc, rtl);
            }
        }

        /// <summary>
        /// Splits the point list at LfPoint.Break markers and writes one annotation per run. A
        /// leading, trailing or repeated break adds no empty run: A, B, Break, Break, C yields [A,
        /// B] and [C], and the one-point run is later dropped by the per-type writer, which needs
        /// at least two points.
        /// </summary>
        public void WriteAnnotation(MultipointAnnotation multiPtAnn)
        {
            List<LfPoint[]> segments = new List<LfPoint[]>();
            List<LfPoint> segment = new List<LfPoint>();
            foreach (LfPoint pt in multiPtAnn.Points)
            {
                if (pt.Equals(LfPoint.Break))
                {
                    if (segment.Count > 0)
                        segments.Add(segment.ToArray());
                    segment.Clear();
                }
                else
                    segment.Add(pt);
            }
            if (segment.Count > 0)
            {
                segments.Add(segment.ToArray());
            }

            foreach (var seg in segments)
            {
                // The casts follow AnnotationType, so the object's runtime type must match it; any
                // other AnnotationType writes nothing.
                if (multiPtAnn.AnnotationType == AnnotationType.FreeHand)
                    WriteAnnotation((FreeHandAnnotation)multiPtAnn, seg);
                else if (multiPtAnn.AnnotationType == AnnotationType.Polyline)
                    WriteAnnotation((PolylineAnnotation)multiPtAnn, seg);
            }
        }

        /// <summary>
        /// BoxStyle.Oval yields a Circle annotation and every other box style a Square; BorderColor
        /// goes into C and FillColor into IC.
        /// </summary>
        public void WriteAnnotation(RectangleAnnotation rectAnn)
        {
            Rectangle rect = coords.TransformToPdf(rectAnn.Coordinates);
            PdfAnnotation annot = PdfAnnotation.CreateSquareCircle(pdfWriter, rect, rectAnn.Comment,
                rectAnn.Style != BoxStyle.Oval);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            annot.Put(PdfName.Bs, GetDashDictionary(rectAnn.BorderStyle, rectAnn.BorderThickness));
            if (rectAnn.BorderStyle == LineStyle.Cloud1 || rectAnn.BorderStyle == LineStyle.Cloud2)
            {
                PdfDictionary beDict = new PdfDictionary();
                beDict.Put(PdfName.S, PdfName.C);
                beDict.Put(PdfName.I, new PdfNumber(rectAnn.BorderStyle == LineStyle.Cloud1 ? 0 : 1));
                annot.Put(new PdfName("BE"), beDict);
            }
            annot.Put(PdfName.C, ColorToFloat(rectAnn.BorderColor));
            annot.Put(new PdfName("IC"), ColorToFloat(rectAnn.FillColor));
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(rectAnn.Opacity)));

            if (rectAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(rectAnn.Creator, rectAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(rectAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(rectAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Redactions only add annotations here: each rectangle becomes a filled square in one of
        /// two fixed colors chosen by IsWhiteout, at opacity 50 outside PDF/A and fully opaque in
        /// PDF/A.
        /// </summary>
        public void WriteAnnotation(RedactionAnnotation redactionAnn)
        {
            if (!includeRedactions)
                return;
            if (redactionAnn.ImageRectangles.Count > 0)
            {
                LfColor black = LfColor.FromArgb(redactionAnn.IsWhiteout ? 0xd8d8d8 : 0xa0a0a0);
                string creator = null;
                if (redactionAnn.Creator != null)
                    creator = GetCreatorName(redactionAnn.Creator, redactionAnn.Session);
                WriteRectangles(redactionAnn.ItemId, black, creator, redactionAnn.Comment, redactionAnn.LastModified, redactionAnn.ImageRectangles, coords, pdfWriter, 50);
            }
        }

        /// <summary>
        /// Follows the bitmap writer, but the image comes from the stamp's own bitmap bytes or,
        /// when those are empty and StampId is positive, from the stamp record looked up through
        /// the session. With neither, nothing is written.
        /// </summary>
        public void WriteAnnotation(StampAnnotation stampAnn, int rotateAngle)
        {
            iTextSharp.text.Image img = null;
            try
            {
                if (null != stampAnn.Bitmap && stampAnn.Bitmap.Length > 0)
                {
                    img = LoadStampImage(stampAnn.Bitmap, stampAnn.Color, PdfAConformance, out var unused1, out var unused2);
                }
                else if (stampAnn.StampId > 0)
                {
                    StampInfo si = Stamp.GetInfo(stampAnn.StampId, stampAnn.Session);
                    img = LoadStampImage(si, stampAnn.Color, PdfAConformance, out var unused1, out var unused2);
                }
                else
                    return;
            }
            catch (ArgumentException)
            {
                return; // Invalid image bytes
            }

            // Same rotation formula as the bitmap writer, e.g. Rotation 180 with rotateAngle 90
            // gives 450 % 360 = 90; here the radians are computed in float.
            int rot = (720 - stampAnn.Rotation - rotateAngle) % 360;
            float rotRadians = rot * 2 * (float)SysMath.PI / 360;
            float cos = (float)SysMath.Cos(rotRadians);
            float sin = (float)SysMath.Sin(rotRadians);
            float width = img.Width;
            float height = img.Height;
            // Same quadrant shift as the bitmap writer; at rot 180 both cos and sin terms make x
            // about w and y about h.
            float x = -SysMath.Min(0, SysMath.Min(SysMath.Min(width * cos, width * cos - height * sin), -height * sin));
            float y = -SysMath.Min(0, SysMath.Min(SysMath.Min(width * sin, width * sin + height * cos), height * cos));
            img.SetAbsolutePosition(0, 0);

            var appear = pdfWriter.DirectContent.CreateAppearance(img.Width, img.Height);
            var gs = new PdfGState();
            gs.FillOpacity = GetOpacity(stampAnn.Opacity);
            appear.SetGState(gs);
            appear.AddImage(img);
            // SetMatrix must be the last method called...the last appear.Add* call erases everything put before it
            appear.SetMatrix(cos, sin, -sin, cos, x, y);

            // Unlike the bitmap writer, the rectangle comes straight from Coordinates rather than
            // from a position and a size.
            var rect = coords.TransformToPdf(stampAnn.Coordinates);
            PdfAnnotation annot = PdfAnnotation.CreateStamp(pdfWriter, rect, stampAnn.Comment, Guid.NewGuid().ToString());
            annot.Flags = 132;
            annot.SetAppearance(PdfName.N, appear);
            if (stampAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(stampAnn.Creator, stampAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(stampAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(stampAnn.ItemId)); // for Q&A annotation callback retrieval
            annot.Put(PdfName.Rotate, new PdfNumber(rot));
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Overload that loads the image bytes held in the StampInfo.
        /// </summary>
        static iTextSharp.text.Image LoadStampImage(StampInfo stampInfo, LfColor stampColor,
            bool pdfa, out int stampWidth, out int stampHeight)
        {
            return LoadStampImage(stampInfo.ImageData, stampColor, pdfa, out stampWidth, out stampHeight);
        }

        /// <summary>
        /// Turns stamp bytes tinted with stampColor into an iTextSharp image and reports its pixel
        /// size through the out parameters. Outside PDF/A the bitmap is first converted to
        /// premultiplied BGRA so transparency carries into the image; in PDF/A it is encoded as is
        /// and its soft mask is cleared.
        /// </summary>
        static iTextSharp.text.Image LoadStampImage(byte[] imagedata, LfColor stampColor,
            bool pdfa, out int stampWidth, out int stampHeight)
        {
            LfBitmapSource stampBitmap = null, converted = null;
#pragma warning disable CS0618
#pragma warning disable CS0612
            try
            {
                stampBitmap = StampBitmapConverter.GetCoreBitmapFromStamp(imagedata, stampColor);
                #region Convert to PBGRA for transparency
                if (!pdfa)
                {
                    // The background for the conversion is white unless the bitmap has a custom
                    // palette, in which case palette entry 1 is used.
                    Color backgroundColor = Color.FromRgb(255, 255, 255);
                    if (null != stampBitmap.Palette && stampBitmap.Palette.PaletteType == LfBitmapPaletteType.Custom)
                    {
                        backgroundColor = stampBitmap.Palette.Colors[1];
                    }
                    converted = new LfFormatConvertedBitmap(stampBitmap, System.Windows.Media.PixelFormats.Pbgra32, backgroundColor);
                    // The source is disposed once the converted bitmap replaces it, and converted
                    // is reset to null, so the finally block disposes the one remaining bitmap
                    // exactly once.
                    stampBitmap.Dispose();
                    stampBitmap = converted;
                    converted = null;
                }
                #endregion
                // Same in-memory LZW TIFF step as the bitmap writer, rewound so iTextSharp reads
                // it from the start.
                MemoryStream ms = new MemoryStream();
                LfiBitmapEncoder tif = new LfiBitmapEncoder(LfiContainerFormat.LfiContainerFormatTiff);
                var frame = new LfiBitmapFrame(stampBitmap);
                frame.Codec = LfiBitmapCodec.LfiBitmapCodecTiffLzw;
                tif.Frames.Add(frame);
                tif.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);

                // The pixel size is read before the finally block disposes the bitmap.
                stampWidth = stampBitmap.PixelWidth;
                stampHeight = stampBitmap.PixelHeight;
                var img = iTextSharp.text.Image.GetInstance(ms);
                if (pdfa)
                {
                    // Clear SMask
                    // PDF interpreters are allowed to ignore Smask even for PDF/A save/print
                    img.Smask = false;
                }

                return img;
            }
            finally
            {
                #region dispose images
                // Runs on success as well: by then the encoded bytes are in the memory stream and
                // the image has been created from them.
                if (null != stampBitmap)
                    stampBitmap.Dispose();
                if (null != converted)
                    converted.Dispose();
                #endregion
            }
#pragma warning restore CS0612
#pragma warning restore CS0618
        }

        /// <summary>
        /// Writes one StrikeOut markup annotation covering all rectangles, with the annotation's
        /// text direction deciding the corner order of each quad; with no rectangles nothing is
        /// written.
        /// </summary>
        public void WriteAnnotation(StrikeoutAnnotation strikeoutAnn)
        {
            if (strikeoutAnn.ImageRectangles.Count > 0)
            {
                string creator = null;
                if (strikeoutAnn.Creator != null)
                    creator = GetCreatorName(strikeoutAnn.Creator, strikeoutAnn.Session);
                WriteMarkup(strikeoutAnn.ItemId, PdfAnnotation.MARKUP_STRIKEOUT, strikeoutAnn.Color, creator, strikeoutAnn.Comment, strikeoutAnn.LastModified,
                    strikeoutAnn.ImageRectangles, coords, pdfWriter, strikeoutAnn.Direction);
            }
        }

        /// <summary>
        /// Writes a plain FreeText annotation at Coordinates with the same default-appearance,
        /// rotation, rich-content and border handling as the callout writer, but with no callout
        /// intent or line; C is the fill color.
        /// </summary>
        public void WriteAnnotation(TextBoxAnnotation textboxAnn)
        {
            Rectangle rect = coords.TransformToPdf(textboxAnn.Coordinates);
            PdfAnnotation annot = new PdfAnnotation(pdfWriter, rect);
            annot.Put(PdfName.Subtype, PdfName.Freetext);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            PdfArray borderColorFloats = new PdfArray(new float[] { textboxAnn.BorderColor.R / 255f, textboxAnn.BorderColor.G / 255f, textboxAnn.BorderColor.B / 255f });
            // PDF/A needs a font from the embedded selector in the appearance string, so the
            // string is taken from a content builder instead of the fixed Helvetica format.
            if (PdfAConformance)
            {
                var pdfContent = new PdfContentByte(pdfWriter);
                pdfContent.SetRGBColorFillF(textboxAnn.BorderColor.R / 255f, textboxAnn.BorderColor.G / 255f, textboxAnn.BorderColor.B / 255f);
                var baseFont = GetBaseFont(textboxAnn.Text);
                pdfContent.SetFontAndSize(baseFont, textboxAnn.TextSize);
                pdfContent.FormatText(textboxAnn.Text);
                annot.Put(PdfName.Da, new PdfString(pdfContent.ToString()));
            }
            else
            {
                annot.Put(PdfName.Da, new PdfString(String.Format(CultureInfo.InvariantCulture,
                    "{0} {1} {2} rg /Helv {3} Tf", borderColorFloats.ArrayList[0],
                    borderColorFloats.ArrayList[1], borderColorFloats.ArrayList[2], textboxAnn.TextSize)));
                annot.Put(PdfName.Ds, new PdfString(String.Format(CultureInfo.InvariantCulture,
                    "font: Helvetica, sans-serif {0}pt; text-align:left; color:#000000", textboxAnn.TextSize)));
            }
            // Rotation is the page rotation plus the text-direction step, not reduced modulo 360.
            int rotation = coords.RotationAngle;
            switch (textboxAnn.Direction)
            {
                case TextDirection.LeftToRight:
                    rotation += 0;
                    break;
                case TextDirection.BottomToTop:
                    rotation += 90;
                    break;
                case TextDirection.RightToLeft:
                    rotation += 180;
                    break;
                case TextDirection.TopToBottom:
                    rotation += 270;
                    break;
            }
            annot.Put(PdfName.Rotate, new PdfNumber(rotation));
            annot.Put(PdfName.Contents, new PdfString(textboxAnn.Text, PdfObject.TEXT_UNICODE));
            var rtl = MakeRtlAnnotationContent(textboxAnn.Text, textboxAnn.FillColor, textboxAnn.TextSize);
            if (null != rtl)
            {
                annot.Put(PdfName.Rc, rtl);
            }
            annot.Put(PdfName.Bs, GetDashDictionary(textboxAnn.BorderStyle, textboxAnn.BorderThickness));
            if (textboxAnn.BorderStyle == LineStyle.Cloud1 || textboxAnn.BorderStyle == LineStyle.Cloud2)
            {
                PdfDictionary beDict = new PdfDictionary();
                beDict.Put(PdfName.S, PdfName.C);
                beDict.Put(PdfName.I, new PdfNumber(textboxAnn.BorderStyle == LineStyle.Cloud1 ? 0 : 1));
                annot.Put(new PdfName("BE"), beDict);
            }
            annot.Put(PdfName.C, ColorToFloat(textboxAnn.FillColor));
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(textboxAnn.Opacity)));

            if (textboxAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(textboxAnn.Creator, textboxAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(textboxAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(textboxAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Writes one Underline markup annotation covering all rectangles, using the annotation's
        /// text direction for the quad corner order; with no rectangles nothing is written.
        /// </summary>
        public void WriteAnnotation(UnderlineAnnotation ulineAnn)
        {
            if (ulineAnn.ImageRectangles.Count > 0)
            {
                string creator = null;
                if (ulineAnn.Creator != null)
                    creator = GetCreatorName(ulineAnn.Creator, ulineAnn.Session);
                WriteMarkup(ulineAnn.ItemId, PdfAnnotation.MARKUP_UNDERLINE, ulineAnn.Color, creator, ulineAnn.Comment, ulineAnn.LastModified,
                    ulineAnn.ImageRectangles, coords, pdfWriter, ulineAnn.Direction);
            }
        }

        /// <summary>
        /// Writes a PolyLine annotation, or a Polygon with an interior color when a fill style is
        /// set, whose Vertices array lists x then y for each transformed point. PDF/A mode and runs
        /// of fewer than two points write nothing.
        /// </summary>
        private void WriteAnnotation(PolylineAnnotation polyAnn, LfPoint[] points)
        {
            if (PdfAConformance)
                return;

            if (points.Length < 2)
                return;

            // The names top and bottom hold the smallest and largest Y, and they are passed in
            // lower-left, upper-right order, so the rectangle is the points' bounding box; points
            // (10, 90) and (50, 20) give 10, 20 to 50, 90.
            float left = 0, right = 0, bottom = 0, top = 0;
            PdfArray vertices = new PdfArray();
            for (int i = 0; i < points.Length; ++i)
            {
                var pt = coords.TransformToPdf(points[i]);
                // The else-if is enough: a point that lowers left cannot also raise right, and the
                // same holds for the Y bounds.
                if (i == 0)
                    left = right = (float)pt.X;
                else
                    if (pt.X < left)
                    left = (float)pt.X;
                else if (pt.X > right)
                    right = (float)pt.X;

                if (i == 0)
                    top = bottom = (float)pt.Y;
                else
                    if (pt.Y < top)
                    top = (float)pt.Y;
                else if (pt.Y > bottom)
                    bottom = (float)pt.Y;

                vertices.Add(new PdfNumber(pt.X));
                vertices.Add(new PdfNumber(pt.Y));
            }
            Rectangle rect = new Rectangle(left, top, right, bottom);
            PdfAnnotation annot = new PdfAnnotation(pdfWriter, rect);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            if (polyAnn.FillStyle != FillStyle.NoFill)
            {
                annot.Put(PdfName.Subtype, Polygon);
                annot.Put(new PdfName("IC"), ColorToFloat(polyAnn.FillColor));
            }
            else
                annot.Put(PdfName.Subtype, PolyLine);
            annot.Put(Vertices, vertices);
            PdfArray arrColors = ColorToFloat(polyAnn.Color);
            annot.Put(PdfName.C, arrColors);
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(polyAnn.Opacity)));
            annot.Put(PdfName.Bs, GetDashDictionary(polyAnn.Style, polyAnn.Thickness));
            if (polyAnn.Style == LineStyle.Cloud1 || polyAnn.Style == LineStyle.Cloud2)
            {
                PdfDictionary beDict = new PdfDictionary();
                beDict.Put(PdfName.S, PdfName.C);
                beDict.Put(PdfName.I, new PdfNumber(polyAnn.Style == LineStyle.Cloud1 ? 0 : 1));
                annot.Put(new PdfName("BE"), beDict);
            }

            if (polyAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(polyAnn.Creator, polyAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(polyAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(polyAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Writes an Ink annotation. Every point of the run goes into one inner array of the ink
        /// list, since segment is created only on the first point. Runs of fewer than two points
        /// write nothing, and unlike polylines these are written in PDF/A mode too.
        /// </summary>
        private void WriteAnnotation(FreeHandAnnotation freehandAnn, LfPoint[] points)
        {
            if (points.Length < 2)
                return;

            float left = 0, right = 0, bottom = 0, top = 0;
            PdfArray vertices = new PdfArray();
            PdfArray segment = null;
            for (int i = 0; i < points.Length; ++i)
            {
                var pt = coords.TransformToPdf(points[i]);
                if (i == 0)
                    left = right = (float)pt.X;
                else
                    if (pt.X < left)
                    left = (float)pt.X;
                else if (pt.X > right)
                    right = (float)pt.X;

                if (i == 0)
                    top = bottom = (float)pt.Y;
                else
                    if (pt.Y < top)
                    top = (float)pt.Y;
                else if (pt.Y > bottom)
                    bottom = (float)pt.Y;

                if (segment == null)
                {
                    segment = new PdfArray();
                    vertices.Add(segment);
                }
                segment.Add(new PdfNumber(pt.X));
                segment.Add(new PdfNumber(pt.Y));
            }
            Rectangle rect = new Rectangle(left, top, right, bottom);
            PdfAnnotation annot = new PdfAnnotation(pdfWriter, rect);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            annot.Put(PdfName.Subtype, PdfName.Ink);
            annot.Put(PdfName.Inklist, vertices);
            PdfArray arrColors = ColorToFloat(freehandAnn.Color);
            annot.Put(PdfName.C, arrColors);
            // C and IC share one array instance.
            annot.Put(new PdfName("IC"), arrColors);
            annot.Put(PdfName.CA, new PdfNumber(GetOpacity(freehandAnn.Opacity)));
            // The Border array is horizontal radius 0, vertical radius 0 and width; the width is a
            // quarter of Thickness, so 8 gives 2, the same scale GetDashDictionary uses.
            PdfArray borders = new PdfArray();
            borders.Add(new PdfNumber(0));
            borders.Add(new PdfNumber(0));
            borders.Add(new PdfNumber(freehandAnn.Thickness * 0.25f));
            annot.Put(PdfName.Border, borders);

            if (freehandAnn.Creator != null)
                annot.Put(PdfName.T, new PdfString(GetCreatorName(freehandAnn.Creator, freehandAnn.Session), PdfObject.TEXT_UNICODE));
            annot.Put(PdfName.M, new PdfDate(freehandAnn.LastModified));
            annot.Put(LfAnnId, new PdfNumber(freehandAnn.ItemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Lightness on a 0 to 255 scale as (max + min) / 2 with integer division; (30, 10, 50)
        /// gives (50 + 10) / 2 = 30.
        /// </summary>
        static int ComputeLightness(LfColor color)
        {
            return (SysMath.Max(color.R, SysMath.Max(color.G, color.B)) + SysMath.Min(color.R, SysMath.Min(color.G, color.B))) / 2;
        }

        /// <summary>
        /// Matches one character from the Arabic, Hebrew, Syriac or Thaana Unicode blocks; a single
        /// match anywhere in the text is enough to produce rich content.
        /// </summary>
        static readonly Regex rtlRegex = new Regex(@"\p{IsArabic}|\p{IsHebrew}|\p{IsSyriac}|\p{IsThaana}", RegexOptions.Compiled);

        /// <summary>
        /// As a stopgap measure, take a text content and write a PDF string with Unicode escape sequences in case a PDF writer
        /// does not understand Unicode and uses single-byte encodings for text when writing an AP stream.
        /// 
        /// As a compromise solution, we'll only do XML numeric escape sequences for RTL text that appear as
        /// reversed from Obnevio text extraction.
        /// </summary>
        /// <param name="text">Text that needs to go into an output PDF as written to a /Content field.</param>
        /// <param name="backgroundColor">Color of same annotation</param>
        /// <param name="textSize">Size of text in PDF points</param>
        /// <returns>A PDF string suitable for writing out as a Rich Content stream, or null if the string does not have
        /// any RTL characters</returns>
        PdfString MakeRtlAnnotationContent(String text, LfColor backgroundColor, int textSize)
        {
            if (!rtlRegex.IsMatch(text))
                return null;

            // Backgrounds with lightness 40 or below get white text and lighter ones black; (30,
            // 10, 50), with lightness 30, gets white.
            String textColor = ComputeLightness(backgroundColor) <= 40 ?
                "#fff" : "#000";
            // XML-special characters become named entities, whitespace stays literal, and every
            // other UTF-16 unit becomes a decimal numeric reference, so the Hebrew letters alef
            // and bet become &#1488;&#1489;.
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '&')
                {
                    escaped.Append("&amp;");
                }
                else if (c == '<')
                {
                    escaped.Append("&lt;");
                }
                else if (c == '>')
                {
                    escaped.Append("&gt;");
                }
                else if (c == '\"')
                {
                    escaped.Append("&quot;");
                }
                else if (Char.IsWhiteSpace(c))
                {
                    escaped.Append(c);
                }
                else
                {
                    escaped.AppendFormat("&#{0};", Convert.ToInt32(c));
                }
            }

            // The escaped text sits in one right-to-left paragraph of an XHTML body whose style
            // carries the text size and the chosen text color.
            return new PdfString(
     $@"<?xml version=""1.0""?><body xmlns=""http://www.w3.org/1999/xhtml"" xmlns:xfa=""http://www.xfa.org/schema/xfa-data/1.0/"" xfa:APIVersion=""Acrobat:11.0.10"" xfa:spec=""2.0.2"" style=""font-size:{textSize}.0pt;text-align:left;color:{textColor};font-weight:normal;font-style:normal;font-family:Helvetica,sans-serif;font-stretch:normal""><p dir=""rtl""><span style=""font-family:Helvetica;text-align:right"">{escaped.ToString()}</span></p></body>",
     PdfObject.TEXT_UNICODE);
        }

        /// <summary>
        /// PDF/A always gets full opacity; otherwise raw is a percentage, so 50 gives 0.5 and 100
        /// gives 1.
        /// </summary>
        private float GetOpacity(int raw)
        {
            return PdfAConformance ? 1f : raw / 100f;
        }

        /// <summary>
        /// Null or empty text is replaced by x before the selector splits it, and only the font of
        /// the first chunk is used. When that font has no base font, one is computed. Fonts is set
        /// whenever PDF/A is on, and only the PDF/A branches call this.
        /// </summary>
        BaseFont GetBaseFont(string text)
        {
            var font = ((Chunk)Fonts.ProcessEmbedded(text is null || text.Length == 0 ? "x" : text).Chunks[0]).Font;
            return font.BaseFont ?? font.GetCalculatedBaseFont(true);
        }

        /// <summary>
        /// Resolves a SID to account name text and caches it per SID. A null SID gives an empty
        /// string; without a session the SID's own string is returned and not cached; any
        /// exception, including one from the lookup, gives an empty string.
        /// </summary>
        string GetCreatorName(SecurityIdentifier sid, ISession session)
        {
            string result;
            try
            {
                if (null == sid)
                    return "";
                string key;
                // The lock is released during the account lookup, so two threads may resolve the
                // same SID at once; the later store overwrites the earlier one.
                lock (sidToName)
                {
                    if (sidToName.TryGetValue(sid, out key))
                        return key;
                }
                if (null == session)
                    return sid.ToString();

                key = new AccountReference(sid, session).ToString();
                lock (sidToName)
                {
                    sidToName[sid] = key;
                }
                return key;
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Write out an array of axis-aligned rectangles in PDF coordinates space, given an LfRectangle array of
        /// screen or print-ready points, using the marker annotation technique for older PDFs
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="color">Color to use for the marker annotation</param>
        /// <param name="creator">Annotation creator</param>
        /// <param name="comment"></param>
        /// <param name="lastModified"></param>
        /// <param name="rects">Array of screen or print-ready rectangles</param>
        /// <param name="coords">Coordinate transformer</param>
        /// <param name="pdfWriter">Target PDF that will be written with an annotation for each rect array element</param>
        /// <param name="opacity">Fill opacity</param>
        private void WriteRectangles(int itemId, LfColor color, string creator, string comment, DateTime lastModified,
            IEnumerable<LfRectangle> rects, LfCoordinates coords, PdfWriter pdfWriter, int opacity)
        {
            // The id, color, creator and date objects are built once, and the same instances go
            // into every square, so n rectangles yield n Square annotations that share them. C and
            // IC both get the one color array, so border and fill match.
            var oidF = new PdfNumber(itemId);
            var colorF = ColorToFloat(color);
            var creatorF = creator is null ? null : new PdfString(creator, PdfObject.TEXT_UNICODE);
            var lastModifiedF = new PdfDate(lastModified);
            foreach (var r in rects)
            {
                // Each rectangle is transformed on its own; unlike markup, there is no shared
                // bounding rectangle or quad list.
                var page = coords.TransformToPdf(r);
                var m = PdfAnnotation.CreateSquareCircle(pdfWriter, page, comment, true);
                m.Flags = PdfAnnotation.FLAGS_PRINT;
                m.Put(PdfName.C, colorF);
                m.Put(new PdfName("IC"), colorF);
                m.Put(PdfName.CA, new PdfNumber(GetOpacity(opacity)));
                m.Flags = PdfAnnotation.FLAGS_PRINT;
                if (creatorF is object)
                    m.Put(PdfName.T, creatorF);
                m.Put(PdfName.M, lastModifiedF);
                m.Put(LfAnnId, oidF);
                pdfWriter.AddAnnotation(m);
            }
        }

        /// <summary>
        /// Writes a single text-markup annotation of type annType whose QuadPoints cover every
        /// rectangle and whose Rect is their union. Being static, it works only from its parameters
        /// and the shared id key.
        /// </summary>
        private static void WriteMarkup(int itemId, int annType, LfColor color, string creator, string comment, DateTime lastModified,
            IList<LfRectangle> imageRects, LfCoordinates coords, PdfWriter pdfWriter, TextDirection direction)
        {
            Rectangle[] pdfRects;
            float[] quads;
            Rectangle rect = RectsToQuads(coords, imageRects, direction, out pdfRects, out quads);
            PdfAnnotation annot = PdfAnnotation.CreateMarkup(pdfWriter, rect, comment, annType, quads);
            annot.Flags = PdfAnnotation.FLAGS_PRINT;
            annot.Put(PdfName.C, ColorToFloat(color));
            if (null != creator)
                annot.Put(PdfName.T, new PdfString(creator));
            annot.Put(PdfName.M, new PdfDate(lastModified));
            annot.Put(LfAnnId, new PdfNumber(itemId)); // for Q&A annotation callback retrieval
            pdfWriter.AddAnnotation(annot);
        }

        /// <summary>
        /// Transparent maps to an empty array, which PDF reads as no color; otherwise the result is
        /// 0 to 1 RGB components, so (0, 0, 255) gives 0 0 1.
        /// </summary>
        static PdfArray ColorToFloat(LfColor color)
        {
            if (color == LfColor.TRANSPARENT)
                return new PdfArray();
            return new PdfArray(new float[] { color.R / 255.0f, color.G / 255.0f, color.B / 255.0f });
        }

        /// <summary>
        /// Builds a border-style dictionary whose width is a quarter of thickness, so 4 gives 1.
        /// Non-solid styles get style D and a dash array in multiples of that width: Dashes [3 1],
        /// Dots [1 1], DashDot [3 1 1 1], DashDotDot [3 1 1 1 1 1]. Any other non-solid style, the
        /// cloud styles among them, gets style D with an empty dash array.
        /// </summary>
        static PdfDictionary GetDashDictionary(LineStyle style, int thickness)
        {
            PdfDictionary dict = new PdfDictionary();
            float borW = thickness * 0.25f;
            dict.Put(PdfName.W, new PdfNumber(borW));
            if (style != LineStyle.Solid)
            {
                dict.Put(PdfName.S, PdfName.D);
                PdfArray arr = new PdfArray();
                switch (style)
                {
                    case LineStyle.Dashes:
                        arr.Add(new PdfNumber(3 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        break;
                    case LineStyle.Dots:
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        break;
                    case LineStyle.DashDot:
                        arr.Add(new PdfNumber(3 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        break;
                    case LineStyle.DashDotDot:
                        arr.Add(new PdfNumber(3 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        arr.Add(new PdfNumber(1 * borW));
                        break;
                }
                dict.Put(PdfName.D, arr);
            }
            return dict;
        }

        /// <summary>
        /// Line-ending names that PdfName does not predefine, shared by the line and callout
        /// writers.
        /// </summary>
        static PdfName DiamondStyle = new PdfName("Diamond");
        static PdfName OpenArrowStyle = new PdfName("OpenArrow");
        static PdfName ClosedArrowStyle = new PdfName("ClosedArrow");
        static PdfName ButtStyle = new PdfName("Butt");
        static PdfName OpenReversedStyle = new PdfName("ROpenArrow");
        static PdfName SlashStyle = new PdfName("Slash");
        static PdfName CloseReversedStyle = new PdfName("RClosedArrow");

        /// <summary>
        /// Round maps to the predefined Circle name and Square to Square; any value not listed
        /// returns None.
        /// </summary>
        static PdfName GetLineEndingStyleName(LineEndingStyle style)
        {
            switch (style)
            {
                case LineEndingStyle.Butt:
                    return ButtStyle;
                case LineEndingStyle.Closed:
                    return ClosedArrowStyle;
                case LineEndingStyle.Diamond:
                    return DiamondStyle;
                case LineEndingStyle.Open:
                    return OpenArrowStyle;
                case LineEndingStyle.OpenReversed:
                    return OpenReversedStyle;
                case LineEndingStyle.Round:
                    return PdfName.Circle;
                case LineEndingStyle.Square:
                    return PdfName.Square;
                case LineEndingStyle.Slash:
                    return SlashStyle;
                case LineEndingStyle.ClosedReversed:
                    return CloseReversedStyle;
            }
            return PdfName.None;
        }

        /// <summary>
        /// Names used by the polyline writer for its subtype and vertex array.
        /// </summary>
        static PdfName PolyLine = new PdfName("PolyLine");
        static PdfName Polygon = new PdfName("Polygon");
        static PdfName Vertices = new PdfName("Vertices");

        /// <summary>
        /// Convert a list of quadrilaterals to a list of quad points encompassed by
        /// their overall bounding box
        /// </summary>
        /// <param name="coords">Transformation from screen/print coordinates to PDF</param>
        /// <param name="rectList">List of quadrilateral</param>
        /// <param name="direct">TextDirection of the text that produced the quads - 
        /// affects the rotation interpretation of the quads</param>
        /// <param name="pdfRects">Receives the screen coordinate corner points converted to PDF coordinates</param>
        /// <param name="quads">Receives the flat array list of quads in PDF space, containing 8 floats per quad
        /// that tally with <paramref name="pdfRects"/>.</param>
        /// <returns>A PDF rectangle encompassing all the quad rectangles in PDF space</returns>
        static Rectangle RectsToQuads(LfCoordinates coords, IList<LfRectangle> rectList, TextDirection direct, out Rectangle[] pdfRects, out float[] quads)
        {
            // Eight floats per rectangle: four corner points of x and y each.
            pdfRects = new Rectangle[rectList.Count];
            quads = new float[8 * pdfRects.Length];
            Rectangle bounds = null;
            // Total rotation from page and text direction, reduced modulo 360 so the switch below
            // can match 90, 180 or 270; RotationAngle 270 plus BottomToTop gives 360, reduced to
            // 0.
            int rotation = coords.RotationAngle;
            switch (direct)
            {
                case TextDirection.LeftToRight:
                    rotation += 0;
                    break;
                case TextDirection.BottomToTop:
                    rotation += 90;
                    break;
                case TextDirection.RightToLeft:
                    rotation += 180;
                    break;
                case TextDirection.TopToBottom:
                    rotation += 270;
                    break;
            }
            rotation %= 360;
            // Each rectangle is transformed, folded into the running bounds and written as one
            // quad.
            for (int i = 0, n = rectList.Count; i < n; ++i)
            {
                pdfRects[i] = coords.TransformToPdf(rectList[i]);
                if (i == 0)
                    bounds = pdfRects[0];
                else
                {
                    if (pdfRects[i].Left < bounds.Left)
                        bounds.Left = pdfRects[i].Left;
                    if (pdfRects[i].Bottom < bounds.Bottom)
                        bounds.Bottom = pdfRects[i].Bottom;
                    if (pdfRects[i].Right > bounds.Right)
                        bounds.Right = pdfRects[i].Right;
                    if (pdfRects[i].Top > bounds.Top)
                        bounds.Top = pdfRects[i].Top;
                }

                // Slot q is the first of this rectangle's eight floats, so i = 2 fills slots 16 to
                // 23. The corner order tells the viewer which edge is the top of the text: at 0
                // the top edge comes first, left then right, followed by the bottom edge; at 90
                // the left edge comes first, at 180 the bottom edge, at 270 the right edge.
                int q = i * 8;
                switch (rotation)
                {
                    case 90:
                        quads[q] = pdfRects[i].Left;
                        quads[q + 1] = pdfRects[i].Top;
                        quads[q + 2] = pdfRects[i].Left;
                        quads[q + 3] = pdfRects[i].Bottom;
                        quads[q + 4] = pdfRects[i].Right;
                        quads[q + 5] = pdfRects[i].Top;
                        quads[q + 6] = pdfRects[i].Right;
                        quads[q + 7] = pdfRects[i].Bottom;
                        break;
                    case 180:
                        quads[q] = pdfRects[i].Left;
                        quads[q + 1] = pdfRects[i].Bottom;
                        quads[q + 2] = pdfRects[i].Right;
                        quads[q + 3] = pdfRects[i].Bottom;
                        quads[q + 4] = pdfRects[i].Left;
                        quads[q + 5] = pdfRects[i].Top;
                        quads[q + 6] = pdfRects[i].Right;
                        quads[q + 7] = pdfRects[i].Top;
                        break;
                    case 270:
                        quads[q] = pdfRects[i].Right;
                        quads[q + 1] = pdfRects[i].Top;
                        quads[q + 2] = pdfRects[i].Right;
                        quads[q + 3] = pdfRects[i].Bottom;
                        quads[q + 4] = pdfRects[i].Left;
                        quads[q + 5] = pdfRects[i].Top;
                        quads[q + 6] = pdfRects[i].Left;
                        quads[q + 7] = pdfRects[i].Bottom;
                        break;
                    default: // 0 degree cases or unknown case
                        quads[q] = pdfRects[i].Left;
                        quads[q + 1] = pdfRects[i].Top;
                        quads[q + 2] = pdfRects[i].Right;
                        quads[q + 3] = pdfRects[i].Top;
                        quads[q + 4] = pdfRects[i].Left;
                        quads[q + 5] = pdfRects[i].Bottom;
                        quads[q + 6] = pdfRects[i].Right;
                        quads[q + 7] = pdfRects[i].Bottom;
                        break;
                }
            }
            // Null when rectList is empty; every caller in this class checks the rectangle count
            // before calling.
            return bounds;
        }
    }
}
