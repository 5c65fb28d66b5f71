/*
 * Draws annotations onto one writeable page bitmap, supplied to the constructor, which every Draw
 * method changes in place and GetImage hands back. Highlight, redaction, strikeout and underline
 * marks are written straight into the page as filled rectangles trimmed to the page. Shapes,
 * lines, arrows, notes and text boxes are first drawn twice with WPF drawing contexts: once in
 * colour, and once as a mask in a gray whose level is the opacity scaled to 0–255.
 * AddBitmapToImage then converts both drawings to the page's pixel format and blends them in at
 * the target position, while bitmap and stamp annotations are decoded, rotated and resized and
 * then blended the same way. When the page's horizontal and vertical DPI differ, the Adjust
 * helpers scale Y coordinates, sizes and thicknesses, and the Rotate helpers map rectangles and
 * points for rotated pages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;

using Obnevio.RepositoryAccess;
using Obnevio.Imaging;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// This class is used to draw Obnevio annotations on an Image.
    /// The most common error cases are when negative point will be used
    /// To draw on the image. When any of the draw method is called, we will
    /// check if the x and y coordinate:
    /// before draw, each point should be checked that: 0 =< x <= PixelWidth, 0 =< y <= PixelHeight
    /// </summary>

    internal sealed class AnnotationRenderer
    {
        /// <summary>
        /// The page bitmap that every Draw method paints into. The constructor sets it once and
        /// GetImage returns the same instance. Its DpiX, DpiY, pixel size and Format drive all the
        /// scaling and format conversion below.
        /// </summary>
        LfiWriteableBitmap image;

        /// <summary>
        /// True whenever the page's horizontal and vertical DPI differ. When it is false, the
        /// conversion helpers and the AdjustTopLeft methods return their input untouched, so pages
        /// with square pixels skip all vertical rescaling.
        /// </summary>
        private bool NeedAdjustTopLeftPoint
        {
            get
            {
                return !(image.DpiX == image.DpiY);
            }
        }

        #region Constructor

        /// <summary>
        /// Stores the target bitmap; all later drawing goes into this instance.
        /// </summary>
        public AnnotationRenderer(LfiWriteableBitmap lfiImage)
        {
            image = lfiImage;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the bitmap the constructor received, including whatever annotations have been
        /// drawn on it so far.
        /// </summary>
        public LfiBitmapSource GetImage()
        {
            return image;
        }

        /// <summary>
        /// Overlays an embedded image. The first decoded frame supplies the colour, and a one-bit
        /// mask of the same size, filled with the opacity gray, supplies the blend level. Both go
        /// through the same rotation and resize so they stay pixel-aligned before BlendPixels
        /// places them at the annotation position.
        /// </summary>
        public void DrawBitmapAnnotation(BitmapAnnotation bitmapAnn)
        {
            LfiBitmapDecoder decoder = new LfiBitmapDecoder(bitmapAnn.ImageData, BitmapCreateOptions.None);
            // Image data that decodes to no frames is skipped and nothing is drawn.
            if (decoder.Frames.Count < 1)
            {
                return;
            }

            // Opacity is a percentage scaled to a byte and truncated: 80 gives 204 and 50 gives
            // 127.
            byte value = (byte)((float)bitmapAnn.Opacity * 255 / 100);
            // Two-entry palette for the one-bit mask: index 0 is the opacity gray and index 1 is
            // black.
            BitmapPalette palette = new BitmapPalette(new Color[]{Color.FromRgb(value, value, value),
                    Color.FromRgb(0x0,0x0,0x0)});

            using (LfiBitmapSource bitmap = decoder.Frames[0].DecodeBitmap())
            {
                using (LfiWriteableBitmap mask = new LfiWriteableBitmap(bitmap.PixelWidth, bitmap.PixelHeight,
                    bitmap.DpiX, bitmap.DpiY, PixelFormats.Indexed1, palette))
                {

                    Int32Rect rect = new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight);
                    // Fills the whole mask with the opacity gray, so every pixel of the decoded
                    // image is marked with the same opacity level.
                    mask.FillRectangle(rect, Color.FromRgb(value, value, value));

                    // Image and mask are rotated by the same angle with the same option, so their
                    // pixel grids stay aligned after rotation.
                    using (LfiRotatedBitmap annotationWithRotate = new LfiRotatedBitmap(bitmap,
                                                                    (double)bitmapAnn.Rotation,
                                                                        LfiRotationOptions.RotateNoDither))
                    {

                        using (LfiRotatedBitmap maskWithRotate = new LfiRotatedBitmap(mask,
                                                                    (double)bitmapAnn.Rotation,
                                                                        LfiRotationOptions.RotateNoDither))
                        {
                            // resize for annotation and mask
                            using (LfiBitmapSource annotationImage = this.ResizeBitmapImage(bitmapAnn, annotationWithRotate))
                            {
                                // ResizeBitmapImage returns null for a size that is not positive.
                                // A using block accepts a null resource, so the null check just
                                // below is what stops the drawing.
                                using (LfiBitmapSource maskImage = this.ResizeBitmapImage(bitmapAnn, maskWithRotate))
                                {
                                    if (annotationImage == null || maskImage == null)
                                    {
                                        return;
                                    }

                                    annotationImage.Freeze();
                                    maskImage.Freeze();

                                    // On pages with unequal DPI only the Y position is scaled, by
                                    // DpiY/DpiX. For example, DpiX 200 and DpiY 100 turn a Y of
                                    // 400 into 200. A DPI that is not positive leaves the factor
                                    // at 1.
                                    double heightFactor = 1;
                                    if (image.DpiY != image.DpiX)
                                    {
                                        if (image.DpiY > 0 && image.DpiX > 0)
                                        {
                                            heightFactor = image.DpiY / image.DpiX;
                                        }
                                    }
                                    int x = bitmapAnn.Position.X;
                                    int y = (int)(bitmapAnn.Position.Y * heightFactor);
                                    Int32Rect rectDecodedPixels = new Int32Rect(0, 0, annotationImage.PixelWidth,
                                        annotationImage.PixelHeight);

                                    // Blends the whole resized image, weighted by the resized
                                    // mask, with its top-left corner at (x, y) in the page.
                                    image.BlendPixels(rectDecodedPixels, annotationImage, 0, 0, maskImage, x, y);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every highlight rectangle that overlaps the page, trimmed at the right and
        /// bottom edges, and hands them all to DrawHighlight in one batch. Unlike the other colour
        /// conversions in this class, this one keeps the annotation's alpha channel.
        /// </summary>
        public void DrawHighlightAnnotation(HighlightAnnotation highlightAnn)
        {
            // An annotation with no rectangles draws nothing.
            if (highlightAnn.ImageRectangles.Count == 0)
                return;

            Color color = Color.FromArgb(highlightAnn.Color.A, highlightAnn.Color.R, highlightAnn.Color.G,
                                            highlightAnn.Color.B);

            List<Int32Rect> rectList = new List<Int32Rect>();

            for (int i = 0, count = highlightAnn.ImageRectangles.Count; i < count; i++)
            {
                // On pages with unequal DPI, the rectangle's Y and height are scaled by DpiY/DpiX.
                Rect rect = LfRectangleToRect(highlightAnn.ImageRectangles[i]);

                // the rect is out of the image, so skip it
                if (rect.X >= image.PixelWidth ||
                    rect.Y >= image.PixelHeight ||
                    rect.X + rect.Width <= 0 ||
                    rect.Y + rect.Height <= 0)
                    continue;

                // Clamps the extent at the page's right and bottom edges. For example, a rectangle
                // 300 wide at X 900 on a page 1000 pixels wide becomes 100 wide. The origin itself
                // is not moved.
                int width = Math.Min((int)rect.Width, image.PixelWidth - (int)rect.X);
                int height = Math.Min((int)rect.Height, image.PixelHeight - (int)rect.Y);

                // Rectangle coordinates are truncated to whole pixels.
                rectList.Add(new Int32Rect((int)rect.X, (int)rect.Y, width, height));
            }

            // The call is skipped when every rectangle lay outside the page.
            if (rectList.Count > 0)
            {
                DrawHighlight(rectList.ToArray(), color);
            }

        }

        /// <summary>
        /// Lines share the arrow renderer with callouts and are drawn with no page rotation.
        /// </summary>
        public void DrawLineAnnotation(LineAnnotation lineAnn)
        {
            DrawArrow(lineAnn);
        }

        /// <summary>
        /// Draws a sticky note whose size comes from the page width rather than from the
        /// annotation: 10 percent of the width wide and 13 percent tall, so a page 1000 pixels wide
        /// gives a 100 by 130 note at the annotation position. The body is a rectangle with its
        /// bottom-left corner cut off and a folded flap drawn in, filled with the note colour. The
        /// text is prefixed with stickynotenum and a colon.
        /// </summary>
        public void DrawNoteAnnotation(NoteAnnotation noteAnn, Int32 stickynotenum)
        {
            int noteHeight = Convert.ToInt32((image.PixelWidth * .13));
            int noteWidth = Convert.ToInt32((image.PixelWidth * .10));
            NoteAnnotation a = noteAnn;
            Int32Rect rect = LfRectangleToInt32Rect(new LfRectangle(a.Position.X, a.Position.Y, noteWidth,
                noteHeight));

            // Fixed settings for every note: 80 percent opacity, a 2-pixel border and 12-unit
            // Arial text.
            const int opacity = 80;
            const int strokeWidth = 2;
            LfColor strokeColor = a.Color;
            string text = stickynotenum.ToString() + ": " + a.Text;
            const int fontSize = 12;
            LfColor textColor = LfColor.BLACK;
            LfColor fillColor = a.Color;
            LineStyle style = LineStyle.Solid;

            // the rect is out of the image, so skip it
            if (rect.X >= image.PixelWidth ||
                rect.Y >= image.PixelHeight ||
                rect.X + rect.Width <= 0 ||
                rect.Y + rect.Height <= 0)
                return;

            // Fraction of the note box's width and height taken by the folded bottom-left corner.
            double alpha = 0.2;

            // frame please
            SolidColorBrush brushStroke = new SolidColorBrush(Color.FromRgb(textColor.R, textColor.G, textColor.B));
            // The outline brush uses textColor, which is fixed to black, not the note colour held
            // in strokeColor.
            brushStroke.Freeze();

            Brush brushFill = new SolidColorBrush(Color.FromRgb(fillColor.R, fillColor.G, fillColor.B));
            brushFill.Freeze();

            // Pen width is the 2-pixel border converted to device-independent units at the page's
            // horizontal DPI. Caps and joins are round and the style maps to a WPF dash pattern.
            Pen pen = new Pen(brushStroke, DSUtil.PixelsToDiu(strokeWidth, image.DpiX));
            pen.StartLineCap = PenLineCap.Round;
            pen.EndLineCap = PenLineCap.Round;
            pen.DashCap = PenLineCap.Round;
            pen.LineJoin = PenLineJoin.Round;
            pen.DashStyle = LineStyleToDashStyle(style);
            pen.Freeze();

            // text should be black or white whichever has good contrast to background color
            SolidColorBrush blackOrWhite = !(fillColor == LfColor.TRANSPARENT) &&
                0.299 * fillColor.R + 0.587 * fillColor.G + 0.114 * fillColor.B < 96 ? Brushes.White : Brushes.Black;

            // opacity
            byte alphaValue = (byte)((float)opacity * 255 / 100);
            // The mask brush is a gray at the fixed 80 percent opacity, level 204. The mask pen
            // clones the outline pen, so the border covers the same pixels in both drawings.
            Brush opacityBrush = new SolidColorBrush(Color.FromRgb(alphaValue, alphaValue, alphaValue));
            opacityBrush.Freeze();
            Pen opacityPen = pen.Clone();
            opacityPen.Brush = opacityBrush;
            opacityPen.Freeze();

            // We need to save the calculating result to following
            int annotRectWidth = (int)Math.Min(rect.Width, image.PixelWidth - rect.X);
            // Width and height are trimmed so the note does not reach past the page's right and
            // bottom edges; the origin is left as it is.
            int annotRectHeight = (int)Math.Min(rect.Height, image.PixelHeight - rect.Y);
            // The literal 0 arguments here convert to the PageRotation and TextDirection members
            // whose value is zero.
            Rect rectAnnotationImage = RotateRectangle(new Rect(rect.X, rect.Y, annotRectWidth, annotRectHeight), 0);
            float annotationImageRotation = GetAngleFromRotationAndTextDirection(0, 0);

            // text is display horizontally or vertically
            if (annotationImageRotation == 90 || annotationImageRotation == 270)
            {
                // swap width and height
                double t = rectAnnotationImage.Width;
                // For vertical text the box is laid out with width and height swapped. The
                // finished drawing is later turned back by the negative angle.
                rectAnnotationImage.Width = rectAnnotationImage.Height;
                rectAnnotationImage.Height = t;
            }

            // create bitmap
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)rectAnnotationImage.Width + strokeWidth * 2,
                            (int)rectAnnotationImage.Height + strokeWidth * 2, image.DpiX, image.DpiY,
                                    PixelFormats.Pbgra32);

            // create opacity mask
            RenderTargetBitmap annotOpacityMask = new RenderTargetBitmap((int)rectAnnotationImage.Width + strokeWidth * 2,
            (int)rectAnnotationImage.Height + strokeWidth * 2, image.DpiX, image.DpiY, PixelFormats.Pbgra32);

            // From here on the layout rectangle is in device-independent units. It is offset by
            // the border width, so the stroke fits inside the bitmap, which was sized with
            // strokeWidth pixels of margin on every side.
            rectAnnotationImage = new Rect(DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiY),
                                                DSUtil.PixelsToDiu(rectAnnotationImage.Width, image.DpiX),
                                                        DSUtil.PixelsToDiu(rectAnnotationImage.Height, image.DpiY));
            // Outline of the note body, traced from the top-left: to the top-right, to the
            // bottom-right, along the bottom to alpha of the width, diagonally up to the left edge
            // at alpha of the height above the bottom, and back to the start. This leaves the
            // bottom-left corner cut off.
            PathFigure borderBody = new PathFigure();
            borderBody.StartPoint = new Point(DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX));
            PathSegmentCollection borderBodySegments = new PathSegmentCollection();
            borderBodySegments.Add(
                        new LineSegment(
                        new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                DSUtil.PixelsToDiu(rectAnnotationImage.Width, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX)),
                                        true));
            borderBodySegments.Add(
                        new LineSegment(
                        new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                DSUtil.PixelsToDiu(rectAnnotationImage.Width, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height, image.DpiX)),
                                        true));
            borderBodySegments.Add(
                    new LineSegment(
                     new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                DSUtil.PixelsToDiu(alpha * rectAnnotationImage.Width, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height, image.DpiX)),
                                        true));
            borderBodySegments.Add(
                    new LineSegment(
                     new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height -
                                        alpha * rectAnnotationImage.Height, image.DpiX)),
                                        true));
            borderBodySegments.Add(
                    new LineSegment(
                     new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX)),
                                        true));
            borderBody.Segments = borderBodySegments;
            PathGeometry borderBodyGeometry = new PathGeometry();
            borderBodyGeometry.Figures.Add(borderBody);
            // Second, open figure for the folded flap. It starts at the top of the cut on the left
            // edge, runs right to alpha of the width, then down to the bottom edge, forming the
            // flap's inner sides.
            PathFigure a2 = new PathFigure();
            a2.StartPoint = new Point(DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height - alpha * rectAnnotationImage.Height,
                                        image.DpiX));
            PathSegmentCollection aSegments = new PathSegmentCollection();
            aSegments.Add(
                        new LineSegment(
                        new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                DSUtil.PixelsToDiu(rectAnnotationImage.Width * alpha, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height -
                                        alpha * rectAnnotationImage.Height,
                                            image.DpiX)),
                                                true));
            aSegments.Add(
                        new LineSegment(
                         new Point(
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                DSUtil.PixelsToDiu(rectAnnotationImage.Width * alpha, image.DpiX),
                                    DSUtil.PixelsToDiu(strokeWidth, image.DpiX) +
                                    DSUtil.PixelsToDiu(rectAnnotationImage.Height, image.DpiX)),
                                        true));
            a2.Segments = aSegments;
            PathGeometry aGeometry = new PathGeometry();
            aGeometry.Figures.Add(a2);

            // create visual
            DrawingVisual imageVisual = new DrawingVisual();
            DrawingVisual opacityVisual = new DrawingVisual();

            // open drawing context and draw visual
            using (DrawingContext imageContext = imageVisual.RenderOpen())
            {
                using (DrawingContext opacityContext = opacityVisual.RenderOpen())
                {
                    // draw border in image
                    imageContext.DrawGeometry(brushFill, pen, borderBodyGeometry);

                    // The flap lies inside the body outline, so only the colour drawing adds it
                    // and the mask needs only the body geometry.
                    imageContext.DrawGeometry(brushFill, pen, aGeometry);

                    // fill visual color
                    if (fillColor == LfColor.TRANSPARENT)
                    {
                        opacityContext.DrawGeometry(null, opacityPen, borderBodyGeometry);
                    }
                    else
                    {
                        opacityContext.DrawGeometry(opacityBrush, opacityPen, borderBodyGeometry);
                    }

                    // The flow direction is chosen from the text content, with left-to-right as
                    // the starting value.
                    FlowDirection directionTxt =
                        DSUtil.GetTextDirection(text, FlowDirection.LeftToRight);

                    // Any word wider than the box is rewritten as a line break followed by its
                    // characters, each one followed by a zero-width space, so text layout can wrap
                    // inside the word. Replace rewrites every occurrence of that word in the text.
                    // For example, a word "abc" that is too wide becomes a new line holding a, b
                    // and c separated by break points.
                    string[] words = Regex.Split(text, @"\s+");

                    for (int i = 0; i < words.Length; i++)
                    {
                        FormattedText formattedWords =
                            new FormattedText(words[i], CultureInfo.CurrentCulture, directionTxt,
                                new Typeface("Arial"), fontSize, blackOrWhite);

                        if (formattedWords.Width > rectAnnotationImage.Width)
                        {
                            char[] wordsChar = words[i].ToCharArray();
                            string newStr = "\n";

                            for (int j = 0; j < wordsChar.Length; j++)
                            {
                                newStr += wordsChar[j].ToString();

                                newStr += "\u200B";
                            }

                            text = text.Replace(words[i], newStr);
                        }
                    }

                    // Text starts at the border width on both axes. Its layout is capped to the
                    // box width and to the height above the folded corner.
                    double xyCoord = DSUtil.PixelsToDiu(strokeWidth, image.DpiX);
                    FormattedText formattedText =
                        new FormattedText(text, CultureInfo.CurrentCulture, directionTxt,
                            new Typeface("Arial"), fontSize, blackOrWhite);
                    formattedText.MaxTextWidth = DSUtil.PixelsToDiu(rectAnnotationImage.Width, image.DpiX);
                    formattedText.MaxTextHeight = DSUtil.PixelsToDiu(rectAnnotationImage.Height - rectAnnotationImage.Height * alpha,
                                                                        image.DpiY);

                    imageContext.DrawText(formattedText, new Point(xyCoord, xyCoord));

                    // The same layout is drawn again into the mask with the opacity brush, so the
                    // glyphs get the same blend level as the body.
                    formattedText.SetForegroundBrush(opacityBrush);
                    opacityContext.DrawText(formattedText, new Point(xyCoord, xyCoord));
                }
            }

            // Rendering happens only here, after the using blocks have closed both drawing
            // contexts.
            bitmap.Render(imageVisual);
            bitmap.Freeze();

            annotOpacityMask.Render(opacityVisual);
            annotOpacityMask.Freeze();

            // The WPF drawings are wrapped as Lfi bitmaps so ImageExporter can rotate them. Both
            // are rotated by the negative text angle, which undoes the width-height swap.
            LfiBitmapSource annotationImg = new LfiWriteableBitmap(bitmap);
            annotationImg.Freeze();

            LfiBitmapSource annotationMask = new LfiWriteableBitmap(annotOpacityMask);
            annotationMask.Freeze();

            annotationImg = ImageExporter.RotateImage(annotationImg, -annotationImageRotation,
                                            LfiRotationOptions.NearestNeighbor);

            annotationImg.Freeze();

            annotationMask = ImageExporter.RotateImage(annotationMask, -annotationImageRotation,
                                        LfiRotationOptions.NearestNeighbor);

            annotationMask.Freeze();

            // The bitmap's top-left is moved up and left by the border margin, so the box interior
            // lands on the note position. Only X and Y of this rectangle reach the blend.
            Rect rectDest = new Rect(rect.X - strokeWidth, rect.Y - strokeWidth,
                            annotationImg.PixelWidth, annotationImg.PixelHeight);

            AddBitmapToImage(annotationImg, annotationMask,
                RotateRectangle(rectDest, 0));

        }

        /// <summary>
        /// Strokes a polyline made of several parts, optionally filled, in a bitmap just large
        /// enough for its points plus half the pen width on each side. The bitmap is then blended
        /// at that bounding box. LfPoint.Break entries split the point list into separate figures.
        /// </summary>
        public void DrawPolylineAnnotation(PolylineAnnotation polyAnn)
        {
            // Fewer than two points cannot form a segment, so nothing is drawn.
            if (polyAnn.PointCount < 2)
                return;

            // On pages with unequal DPI the thickness is reduced, so strokes keep the same visual
            // weight along both axes.
            byte alpha = (byte)((float)polyAnn.Opacity * 255 / 100);
            int thickness = AdjustThickness(polyAnn.Thickness);

            IList<LfPoint> points = polyAnn.Points;

            List<List<LfPoint>> figurePtsList = new List<List<LfPoint>>();
            List<LfPoint> figure = new List<LfPoint>();
            // minX and minY start at Int32.MaxValue, and maxX and maxY start at 0. With no usable
            // points, the bounding-box check below rejects the polyline.
            int minX = Int32.MaxValue;
            int minY = Int32.MaxValue;
            int maxX = 0;
            int maxY = 0;
            // pull the polyline's point
            foreach (LfPoint pt in points)
            {
                // encounter break
                if (pt.Equals(LfPoint.Break))
                {
                    // A break closes the current figure. A leading break or consecutive breaks add
                    // no empty figure.
                    if (figure.Count > 0)
                    {
                        figurePtsList.Add(figure);
                        figure = new List<LfPoint>();
                    }
                    continue;
                }

                // On pages with unequal DPI, Y is scaled by DpiY/DpiX before the point is clamped
                // into the page. For example, X -5 becomes 0, and X 1200 on a page 1000 pixels
                // wide becomes 1000.
                Point ptAdjust = AdjustTopLeftPoint(new Point(pt.X, pt.Y), 0);

                int figurePtX = (int)ptAdjust.X;
                int figurePtY = (int)ptAdjust.Y;

                if (figurePtX < 0)
                    figurePtX = 0;
                else if (figurePtX > image.PixelWidth)
                    figurePtX = image.PixelWidth;
                if (figurePtY < 0)
                    figurePtY = 0;
                else if (figurePtY > image.PixelHeight)
                    figurePtY = image.PixelHeight;

                // The bounding box is taken over the clamped points, so it never reaches past the
                // page.
                if (figurePtX < minX)
                    minX = figurePtX;
                if (figurePtY < minY)
                    minY = figurePtY;

                if (figurePtX > maxX)
                    maxX = figurePtX;
                if (figurePtY > maxY)
                    maxY = figurePtY;


                figure.Add(new LfPoint(figurePtX, figurePtY));
            }

            // Points after the last break form the final figure.
            if (figure.Count > 0)
            {
                figurePtsList.Add(figure);
            }

            // A polyline whose clamped points all share one X, or all share one Y, fails this
            // check and is not drawn.
            if (minX < 0 || minY < 0 || maxX <= minX || maxY <= minY)
                return;

            // Example: points (10,10) and (110,60) with thickness 4 give a box of (10,10,100,50).
            // Inflating by 2 on each side gives (8,8,104,54). A point's local coordinate is then
            // its value minus the minimum plus half the thickness, so (10,10) maps to (2,2).
            Rect polyBorderRect = new Rect(minX, minY,
                maxX - minX, maxY - minY);

            // enlarge rect to fit polyline border
            polyBorderRect.Inflate(thickness / 2, thickness / 2);

            // create renderer
            RenderTargetBitmap polylineBitmap = new RenderTargetBitmap((int)polyBorderRect.Width, (int)polyBorderRect.Height, image.DpiX, image.DpiX, PixelFormats.Pbgra32);
            // The mask bitmap matches the colour bitmap in size and DPI, so the two align pixel
            // for pixel.
            RenderTargetBitmap opacityMaskBitmap = new RenderTargetBitmap((int)polyBorderRect.Width, (int)polyBorderRect.Height, image.DpiX, image.DpiX, PixelFormats.Pbgra32);

            // create brush
            SolidColorBrush polylineColor = new SolidColorBrush(Color.FromRgb(
               polyAnn.Color.R, polyAnn.Color.G, polyAnn.Color.B));
            polylineColor.Freeze();
            // Pen width is converted from pixels to device-independent units at the bitmap's DPI,
            // and the line style maps to a WPF dash pattern.
            Pen polylinePen = new Pen(polylineColor, DSUtil.PixelsToDiu(thickness, polylineBitmap.DpiX));
            polylinePen.StartLineCap = PenLineCap.Round;
            polylinePen.EndLineCap = PenLineCap.Round;
            polylinePen.DashCap = PenLineCap.Round;
            polylinePen.LineJoin = PenLineJoin.Round;
            polylinePen.DashStyle = LineStyleToDashStyle(polyAnn.Style);
            polylinePen.Freeze();

            // create polyline opacity mask brush/pen
            SolidColorBrush brushOpacity = new SolidColorBrush(Color.FromRgb(alpha, alpha, alpha));
            brushOpacity.Freeze();
            // The mask pen is a clone with only the brush replaced, which keeps width, caps and
            // dashes identical.
            Pen penOpacity = polylinePen.Clone();
            penOpacity.Brush = brushOpacity;
            penOpacity.Freeze();


            // create fill brush
            SolidColorBrush polylineFillColor = new SolidColorBrush(Color.FromRgb(
              polyAnn.FillColor.R, polyAnn.FillColor.G, polyAnn.FillColor.B));
            polylineFillColor.Freeze();

            DrawingVisual shapeVisual = new DrawingVisual();
            DrawingVisual maskVisual = new DrawingVisual();
            using (DrawingContext shapeContext = shapeVisual.RenderOpen())
            {
                using (DrawingContext maskContext = maskVisual.RenderOpen())
                {
                    PathFigureCollection pathPathFigureCollection = new PathFigureCollection();
                    // Each figure becomes an open PathFigure. It starts at the figure's first
                    // point and has one line segment for each following point, translated into
                    // bitmap-local coordinates and converted to device-independent units.
                    for (int figureNum = 0; figureNum < figurePtsList.Count; figureNum++)
                    {
                        List<LfPoint> figurePts = figurePtsList[figureNum];
                        PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                        Point startPoint = new Point(DSUtil.PixelsToDiu(figurePts[0].X - minX + thickness / 2,
                            polylineBitmap.DpiX),
                            DSUtil.PixelsToDiu(figurePts[0].Y - minY + thickness / 2, polylineBitmap.DpiY));

                        for (int i = 1; i < figurePts.Count; i++)
                        {
                            Point pt = new Point(
                                DSUtil.PixelsToDiu(figurePts[i].X - minX + thickness / 2,
                                    polylineBitmap.DpiX),
                                DSUtil.PixelsToDiu(figurePts[i].Y - minY + thickness / 2,
                                    polylineBitmap.DpiY));

                            pathSegmentCollection.Add(new LineSegment(pt, true));
                        }

                        pathPathFigureCollection.Add(new PathFigure(startPoint, pathSegmentCollection, false));
                    }

                    PathGeometry pathGeometry = new PathGeometry(pathPathFigureCollection);

                    // With a fill style, WPF fills the area each open figure encloses as well as
                    // stroking it. The mask gets the same fill at the opacity level.
                    if (polyAnn.FillStyle != FillStyle.Transparent)
                    {
                        // Fill polyline with specific color and typical thickness.
                        shapeContext.DrawGeometry(polylineFillColor, polylinePen, pathGeometry);
                        maskContext.DrawGeometry(brushOpacity, penOpacity, pathGeometry);
                    }
                    else
                    {
                        shapeContext.DrawGeometry(null, polylinePen, pathGeometry);
                        maskContext.DrawGeometry(null, penOpacity, pathGeometry);
                    }
                }
            }

            // Both visuals are rendered and frozen, then blended at the top-left of the inflated
            // bounding box.
            polylineBitmap.Render(shapeVisual);
            polylineBitmap.Freeze();

            opacityMaskBitmap.Render(maskVisual);
            opacityMaskBitmap.Freeze();
            AddBitmapToImage(polylineBitmap, opacityMaskBitmap, polyBorderRect);

        }

        /// <summary>
        /// Draws one freehand stroke, whose points the caller has already adjusted for DPI, as an
        /// unfilled polyline. The stroke gets its own bitmap, sized to its bounding box plus half
        /// the pen width on each side.
        /// </summary>
        private void DrawRawFreeHandAnnotation(FreeHandAnnotation freehandAnn, LfPoint[] ptList)
        {
            byte alpha = (byte)((float)freehandAnn.Opacity * 255 / 100);
            int thickness = AdjustThickness(freehandAnn.Thickness);
            // The bounds start at the extreme int values, so the first point sets all four.
            int minX = Int32.MaxValue;
            int minY = Int32.MaxValue;
            int maxX = Int32.MinValue;
            int maxY = Int32.MinValue;
            foreach (LfPoint pt in ptList)
            {
                if (pt.X < minX)
                    minX = pt.X;
                if (pt.Y < minY)
                    minY = pt.Y;
                if (pt.X > maxX)
                    maxX = pt.X;
                if (pt.Y > maxY)
                    maxY = pt.Y;

            }

            // A stroke with any point left of or above the page origin is skipped entirely. The
            // max-less-than-min test holds only for an empty array.
            if (minX < 0 || minY < 0 || maxX < minX || maxY < minY)
                return;

            // A stroke made of a single point gives a box of zero size, which the inflation grows
            // to the pen width.
            Rect freehandBorderRect = new Rect(minX, minY,
                maxX - minX, maxY - minY);
            // enlarge rect to fit freeHand border
            freehandBorderRect.Inflate(thickness / 2, thickness / 2);
            // freehand path geometry
            PathGeometry freehandPath = new PathGeometry();
            PathSegmentCollection freeHandLines = new PathSegmentCollection();
            PolyLineSegment polyLine = new PolyLineSegment();
            // Every point, the first included, is shifted into bitmap-local coordinates and
            // converted to device-independent units. The figure also starts at the first point, so
            // its first segment has zero length.
            for (int i = 0; i < ptList.Length; i++)
            {
                double x = DSUtil.PixelsToDiu(ptList[i].X - minX + thickness / 2, image.DpiX);
                double y = DSUtil.PixelsToDiu(ptList[i].Y - minY + thickness / 2, image.DpiY);
                polyLine.Points.Add(new Point(x, y));
            }
            freeHandLines.Add(polyLine);
            freehandPath.Figures.Add(new PathFigure(polyLine.Points[0], freeHandLines, false));

            // create renderer
            RenderTargetBitmap freehandBitmap = new RenderTargetBitmap((int)freehandBorderRect.Width,
                (int)freehandBorderRect.Height, image.DpiX, image.DpiY, PixelFormats.Pbgra32);
            RenderTargetBitmap maskBitmap = new RenderTargetBitmap((int)freehandBorderRect.Width,
                (int)freehandBorderRect.Height, image.DpiX, image.DpiY, PixelFormats.Pbgra32);

            // create brush
            SolidColorBrush solidColor = new SolidColorBrush(Color.FromRgb(
               freehandAnn.Color.R, freehandAnn.Color.G, freehandAnn.Color.B));
            solidColor.Freeze();
            SolidColorBrush brushOpacity = new SolidColorBrush(Color.FromRgb(alpha, alpha, alpha));
            brushOpacity.Freeze();

            Pen penPen = new Pen(solidColor, DSUtil.PixelsToDiu(thickness, freehandBitmap.DpiX));
            penPen.StartLineCap = PenLineCap.Round;
            penPen.EndLineCap = PenLineCap.Round;
            penPen.DashCap = PenLineCap.Round;
            penPen.LineJoin = PenLineJoin.Round;
            // The colour pass and the mask pass use the same pen, and its brush is swapped to the
            // opacity gray between them. Rendering the colour bitmap before that swap keeps the
            // colour pass in the stroke colour.
            DrawingVisual freeHandVisual = new DrawingVisual();
            using (DrawingContext freehandContext = freeHandVisual.RenderOpen())
            {
                freehandContext.DrawGeometry(null, penPen, freehandPath);
            }
            freehandBitmap.Render(freeHandVisual);
            freehandBitmap.Freeze();

            freeHandVisual = new DrawingVisual();
            using (DrawingContext freehandMaskCOntext = freeHandVisual.RenderOpen())
            {
                penPen.Brush = brushOpacity;
                freehandMaskCOntext.DrawGeometry(null, penPen, freehandPath);
            }
            maskBitmap.Render(freeHandVisual);
            maskBitmap.Freeze();

            // convert to the same format as png so we can call resize
            FormatConvertedBitmap formatConverter1 = new FormatConvertedBitmap();
            formatConverter1.BeginInit();
            formatConverter1.Source = freehandBitmap;
            formatConverter1.DestinationFormat = image.Format;
            formatConverter1.EndInit();
            formatConverter1.Freeze();
            FormatConvertedBitmap formatConverter2 = new FormatConvertedBitmap();
            formatConverter2.BeginInit();
            formatConverter2.Source = maskBitmap;
            formatConverter2.DestinationFormat = image.Format;
            formatConverter2.EndInit();
            formatConverter2.Freeze();

            // The converted bitmaps are blended at the top-left of the inflated box.
            AddBitmapToImage(formatConverter1, formatConverter2, freehandBorderRect);
        }
        /// <summary>
        /// Draws freehand annotation and maintains transparency.
        /// </summary>
        /// <param name="freehandAnn"></param>
        public void DrawFreeHandAnnotation(FreeHandAnnotation freehandAnn)
        {
            // Splits the point list at LfPoint.Break entries into strokes, adjusting each point's
            // Y for unequal DPI. Each stroke is then drawn separately with the shared colour,
            // thickness and opacity.
            List<LfPoint[]> figurePtList = new List<LfPoint[]>();
            List<LfPoint> figurePts = new List<LfPoint>();

            foreach (LfPoint pt in freehandAnn.Points)
            {
                //encounter break
                if (pt.Equals(LfPoint.Break))
                {
                    if (figurePts.Count > 0)
                    {
                        // ToArray copies the points, so clearing the reused list afterwards leaves
                        // the stored strokes intact.
                        figurePtList.Add(figurePts.ToArray());
                    }
                    figurePts.Clear();
                    continue;
                }

                Point ptAdjust = AdjustTopLeftPoint(new Point(pt.X, pt.Y), 0);

                figurePts.Add(new LfPoint((int)ptAdjust.X, (int)ptAdjust.Y));
            }
            if (figurePts.Count > 0)
            {
                figurePtList.Add(figurePts.ToArray());
            }

            foreach (LfPoint[] points in figurePtList)
            {
                DrawRawFreeHandAnnotation(freehandAnn, points);
            }

        }

        /// <summary>
        /// Draws an ellipse, rectangle or rounded rectangle, with border and fill, inside a bitmap
        /// padded by the border thickness on every side, plus a matching opacity mask. It then
        /// blends them so the shape lands on the annotation's coordinates.
        /// </summary>
        public void DrawRectangleAnnotation(RectangleAnnotation rectAnn)
        {
            byte alpha = (byte)((float)(rectAnn.Opacity) * 255 / 100);
            // On pages with unequal DPI, the coordinates get their Y and height scaled. The bitmap
            // is the shape size plus twice the border thickness in each dimension, so 100 by 50
            // with a 3-pixel border gives 106 by 56.
            Int32Rect rect = LfRectangleToInt32Rect(rectAnn.Coordinates);
            int thickness = rectAnn.BorderThickness;
            RenderTargetBitmap bitmap = new RenderTargetBitmap(rect.Width + thickness * 2,
                            rect.Height + thickness * 2, image.DpiX, image.DpiY,
                            PixelFormats.Pbgra32);

            RenderTargetBitmap opacityMaskBitmap = new RenderTargetBitmap(rect.Width + thickness * 2,
                            rect.Height + thickness * 2, image.DpiX, image.DpiY,
                            PixelFormats.Pbgra32);

            // create render brush and pen
            SolidColorBrush brushRender = new SolidColorBrush(Color.FromRgb(
                rectAnn.BorderColor.R, rectAnn.BorderColor.G, rectAnn.BorderColor.B));
            brushRender.Freeze();
            Brush fillBrush = new SolidColorBrush(Color.FromRgb(
                rectAnn.FillColor.R, rectAnn.FillColor.G, rectAnn.FillColor.B));
            fillBrush.Freeze();
            Pen penRender = new Pen(
                brushRender, DSUtil.PixelsToDiu(thickness, bitmap.DpiX));
            penRender.StartLineCap = PenLineCap.Round;
            penRender.EndLineCap = PenLineCap.Round;
            penRender.DashCap = PenLineCap.Round;
            penRender.LineJoin = PenLineJoin.Round;
            penRender.DashStyle = LineStyleToDashStyle(rectAnn.BorderStyle);
            brushRender.Freeze();

            // create opacity mask brush and pen
            Brush opacityBrush = new SolidColorBrush(Color.FromRgb(alpha, alpha, alpha));
            opacityBrush.Freeze();
            // The mask pen clones the border pen, so dash pattern and width match; only its brush
            // is set to the opacity gray.
            Pen opacityPen = penRender.Clone();
            opacityPen.Brush = opacityBrush;
            opacityPen.Freeze();

            DrawingVisual shapeVisual = new DrawingVisual();
            DrawingVisual opacityVisual = new DrawingVisual();

            using (DrawingContext shapeContext = shapeVisual.RenderOpen())
            {
                using (DrawingContext opacityContext = opacityVisual.RenderOpen())
                {
                    // The shape sits thickness pixels in from the bitmap's top-left, so a border
                    // centred on its edge stays inside the bitmap. The coordinates are then
                    // converted to device-independent units.
                    Rect drawingRect = new Rect(thickness, thickness,
                                                rect.Width,
                                                rect.Height);
                    // pixels to dpu coordinate
                    drawingRect.X = DSUtil.PixelsToDiu(drawingRect.X, bitmap.DpiX);
                    drawingRect.Width = DSUtil.PixelsToDiu(drawingRect.Width, bitmap.DpiX);
                    drawingRect.Y = DSUtil.PixelsToDiu(drawingRect.Y, bitmap.DpiY);
                    drawingRect.Height = DSUtil.PixelsToDiu(drawingRect.Height, bitmap.DpiY);

                    switch (rectAnn.Style)
                    {
                        case BoxStyle.Ellipse:
                            {
                                // The ellipse is inscribed in the drawing rectangle: centred on
                                // it, with half its width and half its height as radii.
                                double radiusX = drawingRect.Width / 2;
                                double radiusY = drawingRect.Height / 2;
                                Point ptCenter = new Point(drawingRect.X + radiusX, drawingRect.Y + radiusY);
                                shapeContext.DrawEllipse(fillBrush, penRender, ptCenter, radiusX, radiusY);

                                // A transparent fill leaves the mask interior empty, so only the
                                // outline is masked. Any other fill masks the interior at the
                                // opacity level too.
                                if (rectAnn.FillColor == LfColor.TRANSPARENT)
                                {
                                    opacityContext.DrawEllipse(null, opacityPen, ptCenter, radiusX, radiusY);
                                }
                                else
                                {
                                    opacityContext.DrawEllipse(opacityBrush, opacityPen, ptCenter, radiusX, radiusY);
                                }

                                break;
                            }
                        case BoxStyle.Rectangle:
                            shapeContext.DrawRectangle(fillBrush, penRender, drawingRect);
                            if (rectAnn.FillColor == LfColor.TRANSPARENT)
                            {
                                opacityContext.DrawRectangle(null, opacityPen, drawingRect);
                            }
                            else
                            {
                                opacityContext.DrawRectangle(opacityBrush, opacityPen, drawingRect);
                            }

                            break;
                        case BoxStyle.RoundedRectangle:
                            // The corner radius is one eighth of the shorter side, so an 80 by 40
                            // rectangle gets 5-unit corners.
                            double radius = Math.Min(drawingRect.Width, drawingRect.Height) / 8;
                            shapeContext.DrawRoundedRectangle(fillBrush, penRender, drawingRect, radius, radius);
                            if (rectAnn.FillColor == LfColor.TRANSPARENT)
                            {
                                opacityContext.DrawRoundedRectangle(null, opacityPen, drawingRect, radius, radius);
                            }
                            else
                            {
                                opacityContext.DrawRoundedRectangle(opacityBrush, opacityPen, drawingRect, radius, radius);
                            }

                            break;
                    }
                }
            }
            bitmap.Render(shapeVisual);
            bitmap.Freeze();
            opacityMaskBitmap.Render(opacityVisual);
            opacityMaskBitmap.Freeze();

            // Offsets the bitmap by the border thickness, so the drawing rectangle's origin lands
            // on the annotation's X and Y. Only X and Y of this rectangle are used for the blend;
            // the size comes from the bitmap.
            Rect rectDest = new Rect(rect.X - thickness, rect.Y - thickness,
                rect.Width + thickness, rect.Height + thickness);

            AddBitmapToImage(bitmap, opacityMaskBitmap, rectDest);
        }

        /// <summary>
        /// Paints each redaction rectangle that overlaps the page as a solid block, white for
        /// whiteout and black otherwise, trimmed at the page's right and bottom edges.
        /// </summary>
        public void DrawRedactionAnnotation(RedactionAnnotation redactionAnn)
        {
            if (redactionAnn.ImageRectangles.Count == 0)
                return;

            // get color
            Color fillColor = redactionAnn.IsWhiteout ? Colors.White : Colors.Black;

            for (int i = 0, count = redactionAnn.ImageRectangles.Count; i < count; i++)
            {
                // On pages with unequal DPI, the coordinates get their Y and height scaled before
                // the overlap test.
                Int32Rect rect = LfRectangleToInt32Rect(redactionAnn.ImageRectangles[i]);

                // the rect is out of the image, so skip it
                if (rect.X >= image.PixelWidth ||
                    rect.Y >= image.PixelHeight ||
                    rect.X + rect.Width <= 0 ||
                    rect.Y + rect.Height <= 0)
                    continue;

                int width = (int)Math.Min(rect.Width, image.PixelWidth - rect.X);
                int height = (int)Math.Min(rect.Height, image.PixelHeight - rect.Y);
                rect = new Int32Rect(rect.X, rect.Y, width, height);

                // Written straight into the page, with no mask and no blending.
                image.FillRectangle(rect, fillColor);
            }
        }
        /// <summary>
        /// Renders the stamp's stored bitmap in the stamp colour and builds a mask at the stamp
        /// opacity. Both are rotated and resized alike and then blended at the stamp position. The
        /// finally block disposes whichever final bitmaps exist, including after the early returns.
        /// </summary>
        public void DrawStampAnnotation(StampAnnotation stampAnn)
        {
            // Declared outside the try so the finally block can dispose them whichever step fails.
            LfiBitmapSource stampBitmap = null;
            LfiBitmapSource stampMask = null;
            try
            {
                try
                {
                    // get stamp bitmap from byte array
                    stampBitmap = StampBitmapConverter.GetBitmapFromStamp(stampAnn.Bitmap, stampAnn.Color);
                    stampBitmap.Freeze();
                    // The mask is built from the coloured stamp bitmap, so its shape follows the
                    // stamp's pixels.
                    stampMask = CreateStampMask(stampBitmap, (byte)((float)stampAnn.Opacity * 255 / 100));
                    stampMask.Freeze();
                }
                catch (ArgumentException)
                {
                    // the code should not reach this point. However, if annotation.Bitmap is damaged and failed
                    // to create a bitmap from it a writeable bitmap cannot be created.
                    // failing silently from AddAnnotationToTiff as it is not mandatory to render.
                    return;
                }

                // Rotation is applied only when it is not zero, to image and mask with the same
                // option, so they stay aligned.
                if (stampAnn.Rotation != 0)
                {
                    // rotate 
                    stampBitmap = ImageExporter.RotateImage(stampBitmap, stampAnn.Rotation, LfiRotationOptions.RotateNoDither);
                    stampBitmap.Freeze();
                    stampMask = ImageExporter.RotateImage(stampMask, stampAnn.Rotation, LfiRotationOptions.RotateNoDither);
                    stampMask.Freeze();
                }

                // A zero or negative stamp size cannot be resized, so the stamp is not drawn.
                if (stampAnn.Coordinates.Width <= 0 || stampAnn.Coordinates.Height <= 0)
                    return;

                // resize
                stampBitmap = this.ResizeBitmapImage(stampAnn, stampBitmap);
                stampBitmap.Freeze();
                // The mask is resized the same way as the stamp image, to the same pixel size,
                // which keeps them aligned for the blend.
                stampMask = this.ResizeBitmapImage(stampAnn, stampMask);
                stampMask.Freeze();

                // As with bitmap annotations, only the Y position is scaled, by DpiY/DpiX, when
                // the page DPI differs and both values are positive.
                double heightFactor = 1;
                if (image.DpiX != image.DpiY)
                {
                    if (image.DpiX > 0 && image.DpiY > 0)
                    {
                        heightFactor = image.DpiY / image.DpiX;
                    }
                }

                Rect rect = new Rect(stampAnn.Position.X, (int)(stampAnn.Position.Y * heightFactor),
                                stampBitmap.PixelWidth, stampBitmap.PixelHeight);

                // The whole resized stamp is blended, with its top-left at the computed position
                // truncated to whole pixels.
                Int32Rect rectDecodedPixels = new Int32Rect(0, 0, stampBitmap.PixelWidth, stampBitmap.PixelHeight);
                image.BlendPixels(rectDecodedPixels, stampBitmap, 0, 0, stampMask,
                    (int)rect.X, (int)rect.Y);
            }
            finally
            {
                if (stampBitmap != null)
                    stampBitmap.Dispose();
                if (stampMask != null)
                    stampMask.Dispose();
            }
        }

        /// <summary>
        /// Draws a thin bar through each text rectangle, mapped for the page rotation and DPI and
        /// running along the reading direction. Bars are solid colour with no opacity and are
        /// trimmed at the page's right and bottom edges.
        /// </summary>
        public void DrawStrikeoutAnnotation(StrikeoutAnnotation strikeoutAnn, PageRotation rotation)
        {
            if (strikeoutAnn.ImageRectangles.Count == 0)
                return;

            // define color
            Color color = Color.FromRgb(strikeoutAnn.Color.R, strikeoutAnn.Color.G, strikeoutAnn.Color.B);

            for (int i = 0, count = strikeoutAnn.ImageRectangles.Count; i < count; i++)
            {
                // The rectangle is first mapped into the rotated page. Then, on pages with unequal
                // DPI, one of its axes is scaled by the DPI ratio.
                Rect rect = RotateRectangle(new Rect(strikeoutAnn.ImageRectangles[i].X,
                    strikeoutAnn.ImageRectangles[i].Y,
                    strikeoutAnn.ImageRectangles[i].Width,
                    strikeoutAnn.ImageRectangles[i].Height), rotation);
                rect = AdjustRectForDpi(rect, rotation);
                // The bar is two pixels thick, reduced on pages with unequal DPI depending on
                // orientation.
                int thickness = AdjustThickness(2, rotation);
                // Narrows the rectangle to the bar itself before the overlap test, so a bar
                // outside the page is skipped even if the text rectangle overlapped the page.
                rect = GetStrikeoutRectangle(rect, rotation, strikeoutAnn.Direction, thickness);

                // the rect is out of the image, so skip it
                if (rect.X >= image.PixelWidth ||
                    rect.Y >= image.PixelHeight ||
                    rect.X + rect.Width <= 0 ||
                    rect.Y + rect.Height <= 0)
                    continue;

                int width = Math.Min((int)rect.Width, image.PixelWidth - (int)rect.X);
                int height = Math.Min((int)rect.Height, image.PixelHeight - (int)rect.Y);
                Int32Rect realRect = new Int32Rect((int)rect.X, (int)rect.Y, width, height);

                image.FillRectangle(realRect, color);
            }
        }

        /// <summary>
        /// Shrinks the base rectangle to a bar of the given thickness through its middle: a
        /// vertical bar for 90 or 270 degrees, a horizontal bar otherwise. For example, base Y 100
        /// and height 20 with thickness 2 give Y 109 and height 2. Because of integer division,
        /// thickness 3 still subtracts only 1. A horizontal bar needs a height above 3 and a
        /// vertical bar a width that is not zero; otherwise the base rectangle is returned
        /// unchanged and its whole area is filled.
        /// </summary>
        static Rect GetStrikeoutRectangle(Rect baseRect, PageRotation rotation, TextDirection direction, int thickness)
        {

            Rect strikeoutRect = baseRect;
            switch (GetAngleFromRotationAndTextDirection(rotation, direction))
            {
                case 90:
                case 270:
                    if (baseRect.Left != baseRect.Right)
                    {
                        strikeoutRect.X = (baseRect.Right - baseRect.Left) / 2 + baseRect.Left - thickness / 2;
                        strikeoutRect.Width = thickness;
                    }
                    break;


                case 0:
                case 180:
                default:
                    if (baseRect.Bottom - baseRect.Top > 3)
                    {
                        strikeoutRect.Y = (baseRect.Bottom - baseRect.Top) / 2 + baseRect.Top - thickness / 2;
                        strikeoutRect.Height = thickness;
                    }
                    break;
            }
            return strikeoutRect;
        }

        /// <summary>
        /// Works like strikeout, but places the bar near the edge that lies under the text in its
        /// reading direction. Bars are solid colour and trimmed to the page.
        /// </summary>
        public void DrawUnderlineAnnotation(UnderlineAnnotation ulineAnn, PageRotation rotation)
        {
            if (ulineAnn.ImageRectangles.Count == 0)
                return;


            // define color
            Color color = Color.FromRgb(ulineAnn.Color.R, ulineAnn.Color.G, ulineAnn.Color.B);

            for (int i = 0, count = ulineAnn.ImageRectangles.Count; i < count; i++)
            {
                LfRectangle lfRect = ulineAnn.ImageRectangles[i];

                // adjust the underline position
                Rect rect = RotateRectangle(new Rect(lfRect.X, lfRect.Y, lfRect.Width,
                                    lfRect.Height), rotation);
                // On pages with unequal DPI, scales one axis by the DPI ratio, the same way as the
                // strikeout path.
                rect = AdjustRectForDpi(rect, rotation);


                int thickness = AdjustThickness(2, rotation);
                rect = GetUnderlineRectangle(rect, rotation, ulineAnn.Direction, thickness);

                // the rect is out of the image, so skip it
                if (rect.X >= image.PixelWidth ||
                    rect.Y >= image.PixelHeight ||
                    rect.X + rect.Width <= 0 ||
                    rect.Y + rect.Height <= 0)
                    continue;

                int width = Math.Min((int)rect.Width, image.PixelWidth - (int)rect.X);
                int height = Math.Min((int)rect.Height, image.PixelHeight - (int)rect.Y);
                Int32Rect realRect = new Int32Rect((int)rect.X, (int)rect.Y, width, height);

                image.FillRectangle(realRect, color);

            }

        }

        /// <summary>
        /// Moves a bar of the given thickness to the edge that ends up under the text. At 0 degrees
        /// it sits just above the bottom edge, at 90 just inside the right edge, and at 180 and 270
        /// just outside the top and left edges. The offset is thickness * 3 / 2 in integer
        /// arithmetic, so thickness 2 gives 3, and at 0 degrees a base bottom of 120 puts the bar
        /// from Y 117 to 119. Rectangles with zero width or zero height are returned unchanged.
        /// </summary>
        static Rect GetUnderlineRectangle(Rect baseRect, PageRotation rotation, TextDirection direction,
            int thickness)
        {
            Rect underlineRect = baseRect;
            switch (GetAngleFromRotationAndTextDirection(rotation, direction))
            {
                case 90:
                    if (baseRect.Left != baseRect.Right)
                    {
                        underlineRect.X = baseRect.Right - (thickness * 3 / 2);
                        underlineRect.Width = thickness;
                    }
                    break;

                case 180:
                    if (baseRect.Top != baseRect.Bottom)
                    {
                        underlineRect.Y = baseRect.Y - (thickness * 3 / 2);
                        underlineRect.Height = thickness;
                    }
                    break;

                case 270:
                    if (baseRect.Left != baseRect.Right)
                    {
                        underlineRect.X = baseRect.X - (thickness * 3 / 2);
                        underlineRect.Width = thickness;
                    }
                    break;

                case 0:
                default:
                    if (baseRect.Top != baseRect.Bottom)
                    {
                        underlineRect.Y = baseRect.Bottom - ((thickness * 3) / 2);
                        underlineRect.Height = thickness;
                    }
                    break;
            }
            return underlineRect;
        }
        /// <summary>
        /// Text boxes and callouts share DrawTextBox; the text direction controls how text is laid
        /// out inside the box.
        /// </summary>
        public void DrawTextBoxAnnotation(TextBoxAnnotation textboxAnn, PageRotation rotation)
        {
            DrawTextBox(textboxAnn, rotation, textboxAnn.Direction);
        }
        /// <summary>
        /// A callout is its text box plus a leader line from the focus point to the box corner or
        /// edge midpoint nearest to it. The line is blended after the box, so it is drawn over it.
        /// </summary>
        public void DrawCalloutAnnotation(CalloutAnnotation calloutAnn, PageRotation rotation)
        {
            DrawTextBox(calloutAnn, rotation, calloutAnn.Direction);
            DrawArrow(calloutAnn, rotation);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Blends with no page rotation.
        /// </summary>
        private void AddBitmapToImage(BitmapSource annotImage, BitmapSource maskImage, Rect rectDest)
        {
            AddBitmapToImage(annotImage, maskImage, rectDest, PageRotation.None);
        }

        /// <summary>
        /// The final step for every annotation drawn with WPF. It converts the colour and mask
        /// drawings to the page's pixel format, wraps them as writeable Lfi bitmaps, and blends the
        /// full converted image into the page with its top-left at rectDest's X and Y, truncated.
        /// The width and height of rectDest do not bound the copy. The temporary bitmaps are
        /// disposed even if the blend throws.
        /// </summary>
        private void AddBitmapToImage(BitmapSource annotImage, BitmapSource maskImage, Rect rectDest,
            PageRotation rotation)
        {
            // convert to the same format as png so we can call resize
            FormatConvertedBitmap formatConverter1 = new FormatConvertedBitmap();
            formatConverter1.BeginInit();
            formatConverter1.Source = annotImage;
            formatConverter1.DestinationFormat = image.Format;
            formatConverter1.EndInit();
            formatConverter1.Freeze();
            FormatConvertedBitmap formatConverter2 = new FormatConvertedBitmap();
            formatConverter2.BeginInit();
            formatConverter2.Source = maskImage;
            formatConverter2.DestinationFormat = image.Format;
            formatConverter2.EndInit();
            formatConverter2.Freeze();

            LfiBitmapSource formatConvert1 = null;
            LfiBitmapSource formatConvert2 = null;
            try
            {
                formatConvert1 = new LfiWriteableBitmap(formatConverter1);
                formatConvert1.Freeze();
                formatConvert2 = new LfiWriteableBitmap(formatConverter2);
                formatConvert2.Freeze();
                // 1400674 - Creating a StampAnnotation with a rectangle that doesn't fit the image caused an exception
                // Blend pixels properly according to its width and height, use formatConverter1's pixel information.
                // There's could be case that formatConverter1 is a stamp annotation that partial of its image outside of the rectangle.
                image.BlendPixels(new Int32Rect(0, 0, formatConvert1.PixelWidth, formatConvert1.PixelHeight),
                                formatConvert1, 0, 0, formatConvert2, (int)rectDest.X, (int)rectDest.Y);
            }
            finally
            {
                if (formatConvert1 != null)
                    formatConvert1.Dispose();
                if (formatConvert2 != null)
                    formatConvert2.Dispose();
            }
        }

        /// <summary>
        /// Draws a text box or callout box: a rectangle with border and fill, plus wrapped Arial
        /// text. The box is rendered in the text's own frame, rotated for the text direction, then
        /// placed in the rotated page. Any other annotation type, or a box wholly off the page,
        /// draws nothing.
        /// </summary>
        private void DrawTextBox(AnnotationBase annotation, PageRotation rotation, TextDirection direction)
        {
            Int32Rect rect;
            int opacity;
            int strokeWidth;
            LfColor strokeColor;
            string text;
            int fontSize;
            LfColor fillColor = LfColor.TRANSPARENT;
            LineStyle style = LineStyle.Solid;
            // Gathers the same properties from whichever of the two box types was passed; the
            // callout's box comes from BoxCoordinates.
            if (annotation is TextBoxAnnotation)
            {
                TextBoxAnnotation a = (TextBoxAnnotation)annotation;
                rect = LfRectangleToInt32Rect(a.Coordinates);

                opacity = a.Opacity;
                strokeWidth = a.BorderThickness;
                fillColor = a.FillColor;
                text = a.Text;
                fontSize = a.TextSize;
                strokeColor = a.BorderColor;
                fillColor = a.FillColor;
                style = a.BorderStyle;
            }
            else if (annotation is CalloutAnnotation)
            {
                CalloutAnnotation a = (CalloutAnnotation)annotation;
                rect = LfRectangleToInt32Rect(a.BoxCoordinates);
                opacity = a.Opacity;
                strokeWidth = a.BorderThickness;
                fillColor = a.FillColor;
                text = a.Text;
                fontSize = a.TextSize;
                strokeColor = a.BorderColor;
                fillColor = a.FillColor;
                style = a.BorderStyle;
            }
            else
            {
                return;
            }

            // the rect is out of the image, so skip it
            if (rect.X >= image.PixelWidth ||
                rect.Y >= image.PixelHeight ||
                rect.X + rect.Width <= 0 ||
                rect.Y + rect.Height <= 0)
                return;

            // frame please
            SolidColorBrush brushStroke = new SolidColorBrush(Color.FromRgb(strokeColor.R, strokeColor.G, strokeColor.B));
            // The setup of border, fill, pen and mask follows the same pattern as the sticky note,
            // but with the annotation's own border colour, width, style and opacity.
            brushStroke.Freeze();
            Brush brushFill = new SolidColorBrush(Color.FromRgb(fillColor.R, fillColor.G, fillColor.B));
            brushFill.Freeze();

            Pen pen = new Pen(brushStroke, DSUtil.PixelsToDiu(strokeWidth, image.DpiX));
            pen.StartLineCap = PenLineCap.Round;
            pen.EndLineCap = PenLineCap.Round;
            pen.DashCap = PenLineCap.Round;
            pen.LineJoin = PenLineJoin.Round;
            pen.DashStyle = LineStyleToDashStyle(style);
            // The text colour below follows weighted luminance 0.299R + 0.587G + 0.114B with a
            // threshold of 96. Pure blue scores about 29 and gets white text, yellow scores about
            // 225 and keeps black, and a transparent fill always gets black.
            pen.Freeze();

            // text should be black or white whichever has good contrast to background color
            SolidColorBrush blackOrWhite = !(fillColor == LfColor.TRANSPARENT) &&
                0.299 * fillColor.R + 0.587 * fillColor.G + 0.114 * fillColor.B < 96 ? Brushes.White : Brushes.Black;


            // opacity
            byte alphaValue = (byte)((float)opacity * 255 / 100);
            // Opacity percentage to gray level: 100 gives 255, and 30 gives 76 after truncation.
            Brush opacityBrush = new SolidColorBrush(Color.FromRgb(alphaValue, alphaValue, alphaValue));
            opacityBrush.Freeze();
            Pen opacityPen = pen.Clone();
            opacityPen.Brush = opacityBrush;
            opacityPen.Freeze();

            // We need to save the calculating result to following
            int annotRectWidth = (int)Math.Min(rect.Width, image.PixelWidth - rect.X);
            // The box size is trimmed at the page's right and bottom edges and then mapped into
            // the rotated page. The text angle takes the literal 0 for the page rotation, so only
            // the text direction turns the rendering; RotateRectangle applies the page rotation to
            // the box.
            int annotRectHeight = (int)Math.Min(rect.Height, image.PixelHeight - rect.Y);
            Rect rectAnnotationImage = RotateRectangle(new Rect(rect.X, rect.Y, annotRectWidth, annotRectHeight), rotation);
            float annotationImageRotation = GetAngleFromRotationAndTextDirection(0, direction);


            // text is display horizontally or vertically
            if (annotationImageRotation == 90 || annotationImageRotation == 270)
            {
                // swap width and height
                double t = rectAnnotationImage.Width;
                // Vertical text is laid out in a frame with width and height swapped; the
                // rendering is turned back once both bitmaps are built.
                rectAnnotationImage.Width = rectAnnotationImage.Height;
                rectAnnotationImage.Height = t;
            }

            // create bitmap
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)rectAnnotationImage.Width + strokeWidth * 2,
                            (int)rectAnnotationImage.Height + strokeWidth * 2, image.DpiX, image.DpiY,
                                    PixelFormats.Pbgra32);

            // create opacity mask
            RenderTargetBitmap annotOpacityMask = new RenderTargetBitmap((int)rectAnnotationImage.Width + strokeWidth * 2,
            (int)rectAnnotationImage.Height + strokeWidth * 2, image.DpiX, image.DpiY, PixelFormats.Pbgra32);

            // The drawing rectangle is now in device-independent units, offset by the border
            // width, so the stroke stays inside the margin added to the bitmap size.
            rectAnnotationImage = new Rect(DSUtil.PixelsToDiu(strokeWidth, image.DpiX),
                                DSUtil.PixelsToDiu(strokeWidth, image.DpiY),
                                                DSUtil.PixelsToDiu(rectAnnotationImage.Width, image.DpiX),
                                                        DSUtil.PixelsToDiu(rectAnnotationImage.Height, image.DpiY));

            // create visual
            DrawingVisual imageVisual = new DrawingVisual();
            DrawingVisual opacityVisual = new DrawingVisual();

            // open drawing context and draw visual
            using (DrawingContext imageContext = imageVisual.RenderOpen())
            {
                using (DrawingContext opacityContext = opacityVisual.RenderOpen())
                {
                    // draw border in image
                    imageContext.DrawRectangle(brushFill, pen, rectAnnotationImage);

                    // fill visual color
                    if (fillColor == LfColor.TRANSPARENT)
                    {
                        // A transparent box leaves the mask interior empty and masks only the
                        // border. Other boxes mask the whole rectangle.
                        opacityContext.DrawRectangle(null, opacityPen, rectAnnotationImage);
                    }
                    else
                    {
                        opacityContext.DrawRectangle(opacityBrush, opacityPen, rectAnnotationImage);
                    }

                    FlowDirection directionTxt =
                        DSUtil.GetTextDirection(text, FlowDirection.LeftToRight);

                    // Words too wide for the box are moved to a new line and spread out with a
                    // zero-width space after every character, so layout can break them mid-word.
                    // Replace changes every occurrence of such a word.
                    string[] words = Regex.Split(text, @"\s+");

                    for (int i = 0; i < words.Length; i++)
                    {
                        FormattedText formattedWords =
                            new FormattedText(words[i], CultureInfo.CurrentCulture, directionTxt,
                                new Typeface("Arial"), fontSize, blackOrWhite);

                        if (formattedWords.Width > rectAnnotationImage.Width)
                        {
                            char[] wordsChar = words[i].ToCharArray();
                            string newStr = "\n";

                            for (int j = 0; j < wordsChar.Length; j++)
                            {
                                newStr += wordsChar[j].ToString();

                                newStr += "\u200B";
                            }

                            text = text.Replace(words[i], newStr);
                        }
                    }

                    // 1400578 - Clipping issue when drawing text box/callout onto the image.
                    // Xpos and Ypos are supposed to be the dpu location on the x,y coordinate inside rectAnnotationImage
                    double astrokeWidthInDpu = DSUtil.PixelsToDiu(strokeWidth, image.DpiX);
                    // Text starts three units inside the border on both axes, and its layout is
                    // limited to the box size.
                    double xPos = astrokeWidthInDpu;
                    double yPos = astrokeWidthInDpu;

                    FormattedText formattedText =
                        new FormattedText(text, CultureInfo.CurrentCulture, directionTxt,
                            new Typeface("Arial"), fontSize, blackOrWhite);
                    formattedText.MaxTextWidth = rectAnnotationImage.Width;
                    formattedText.MaxTextHeight = rectAnnotationImage.Height;

                    xPos += 3;
                    yPos += 3;
                    imageContext.DrawText(formattedText, new Point(xPos, yPos));

                    // The same layout goes into the mask in the opacity gray, so the glyph pixels
                    // line up across both drawings.
                    formattedText.SetForegroundBrush(opacityBrush);
                    opacityContext.DrawText(formattedText, new Point(xPos, yPos));
                }
            }

            bitmap.Render(imageVisual);
            bitmap.Freeze();

            annotOpacityMask.Render(opacityVisual);
            annotOpacityMask.Freeze();

            // Both drawings become Lfi bitmaps and are rotated by the negative text angle with
            // nearest-neighbour sampling. For example, top-to-bottom text drawn in a swapped frame
            // is turned by -90 degrees.
            LfiBitmapSource annotationImg = new LfiWriteableBitmap(bitmap);
            annotationImg.Freeze();

            LfiBitmapSource annotationMask = new LfiWriteableBitmap(annotOpacityMask);
            annotationMask.Freeze();
            annotationImg = ImageExporter.RotateImage(annotationImg, -annotationImageRotation,
                                            LfiRotationOptions.NearestNeighbor);
            annotationImg.Freeze();

            annotationMask = ImageExporter.RotateImage(annotationMask, -annotationImageRotation,
                                        LfiRotationOptions.NearestNeighbor);
            annotationMask.Freeze();

            // 1400073: Conversions to int32 introduce rounding errors:
            //          The xy have to match to what is used in the actual x,y (rotate) - 1400578 
            Rect rectDest = new Rect((double)rect.X - strokeWidth, (double)rect.Y - strokeWidth,
                annotationImg.PixelWidth, annotationImg.PixelHeight);

            // The destination is shifted up and left by the border margin and mapped through the
            // page rotation. Only its X and Y decide where the rotated rendering lands.
            AddBitmapToImage(annotationImg, annotationMask,
                RotateRectangle(rectDest, rotation));
        }


        /// <summary>
        /// Arrows for plain lines use no page rotation.
        /// </summary>
        private void DrawArrow(AnnotationBase annot)
        {
            DrawArrow(annot, PageRotation.None);
        }

        /// <summary>
        /// Draw arrow into Tiff
        /// </summary>
        /// <param name="annotation"></param>
        /// <param name="rotation"></param>
        private void DrawArrow(AnnotationBase annotation, PageRotation rotation)
        {
            Point startPoint, endPoint;
            int opacity;
            LineStyle lineStyle;
            int lineThickness;
            Color lineColor;
            LfColor arrowColor;
            Color keyColor;
            LineEndingStyle endingStyle;

            if (annotation is CalloutAnnotation)
            {
                CalloutAnnotation a = (CalloutAnnotation)annotation;
                // For a callout, the line starts at the focus point, adjusted for DPI, and ends at
                // the box corner or edge midpoint nearest to it. Both points are then mapped
                // through the page rotation.
                startPoint = AdjustTopLeftPoint(new Point(a.FocusPosition.X, a.FocusPosition.Y), 0);

                endPoint = FindFocusConnectionPoint(LfRectangleToRect(a.BoxCoordinates), startPoint);

                startPoint = RotatePoint(startPoint, rotation);
                endPoint = RotatePoint(endPoint, rotation);
                opacity = a.Opacity;
                lineStyle = a.BorderStyle;
                // The border thickness is scaled for unequal DPI depending on the rotation.
                lineThickness = AdjustThickness(a.BorderThickness, rotation);
                lineColor = Color.FromRgb(a.BorderColor.R, a.BorderColor.G, a.BorderColor.B);
                arrowColor = a.FillColor;
                keyColor = Color.FromRgb(arrowColor.R, arrowColor.G, arrowColor.B);
                endingStyle = a.FocusStyle;
            }
            else if (annotation is LineAnnotation)
            {
                // For a line, startPoint takes the end position and endPoint takes the begin
                // position. The calls below therefore draw the end style at the end position and
                // the begin style at the begin position.
                LineAnnotation a = (LineAnnotation)annotation;
                startPoint = AdjustTopLeftPoint(new Point(a.EndPosition.X, a.EndPosition.Y), 0);

                endPoint = AdjustTopLeftPoint(new Point(a.BeginPosition.X, a.BeginPosition.Y), 0);

                opacity = a.Opacity;
                lineStyle = a.Style;
                lineThickness = AdjustThickness(a.Thickness, rotation);
                lineColor = Color.FromRgb(a.Color.R, a.Color.G, a.Color.B);
                arrowColor = a.EndColor;
                keyColor = Color.FromRgb(arrowColor.R, arrowColor.G, arrowColor.B);
                endingStyle = a.EndStyle;
            }
            else
            {
                return;
            }

            // convert to DPU coordinates
            double lineThicknessInDiu = DSUtil.PixelsToDiu(lineThickness, image.DpiX);

            // determine size of bitmap
            Rect rectDest = new Rect(
                (int)Math.Min(startPoint.X, endPoint.X),
                (int)Math.Min(startPoint.Y, endPoint.Y),
                (int)Math.Abs(startPoint.X - endPoint.X),
                (int)Math.Abs(startPoint.Y - endPoint.Y)
                );

            // The bitmap spans the line's bounding box grown by 15 line thicknesses on every side.
            // This leaves room for the endings, which DrawEnd sizes at five times the thickness;
            // for example, thickness 2 adds 30 pixels on each side. A negative origin is clamped
            // to 0 without shrinking the size.
            rectDest.Inflate(15 * lineThickness, 15 * lineThickness);

            if (rectDest.X < 0)
                rectDest.X = 0;
            if (rectDest.Y < 0)
                rectDest.Y = 0;

            // The mask is a gray at the opacity level, applied to the line and its endings.
            byte alpha = (byte)((float)opacity * 255 / 100);
            Color annotationColor = Color.FromRgb(alpha, alpha, alpha);

            Brush brushLineColor = (Brush)new SolidColorBrush(lineColor);
            brushLineColor.Freeze();

            Brush brushOpacity = new SolidColorBrush(annotationColor);
            brushOpacity.Freeze();

            Brush brushArrowColor = new SolidColorBrush(keyColor);
            brushArrowColor.Freeze();

            // A plain black brush, used to fill endings in the mask when the arrow colour is
            // transparent.
            Brush fillBrush = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            fillBrush.Freeze();

            // create pen
            Pen penShape = new Pen(brushLineColor, lineThicknessInDiu);
            penShape.StartLineCap = PenLineCap.Round;
            penShape.EndLineCap = PenLineCap.Round;
            penShape.DashCap = PenLineCap.Round;
            penShape.LineJoin = PenLineJoin.Round;
            penShape.DashStyle = LineStyleToDashStyle(lineStyle);
            penShape.Freeze();

            // create pen for opacity mask
            Pen penOpacity = penShape.Clone();
            penOpacity.Brush = brushOpacity;
            penOpacity.Freeze();

            // create bitmap
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)rectDest.Width, (int)rectDest.Height,
                image.DpiX, image.DpiY, PixelFormats.Pbgra32);

            // create opacity mask
            RenderTargetBitmap annotOpacityMask = new RenderTargetBitmap((int)rectDest.Width, (int)rectDest.Height,
                image.DpiX, image.DpiY, PixelFormats.Pbgra32);


            // create visual
            DrawingVisual imageVisual = new DrawingVisual();
            DrawingVisual opacityVisual = new DrawingVisual();

            // open drawing context and draw visual
            using (DrawingContext imageContext = imageVisual.RenderOpen())
            {
                using (DrawingContext opacityContext = opacityVisual.RenderOpen())
                {
                    // Points are moved into the bitmap's local frame, then converted to
                    // device-independent units at each axis's DPI.
                    startPoint.X -= rectDest.X;
                    startPoint.Y -= rectDest.Y;
                    endPoint.X -= rectDest.X;
                    endPoint.Y -= rectDest.Y;

                    Point start = new Point(DSUtil.PixelsToDiu(startPoint.X, image.DpiX), DSUtil.PixelsToDiu(startPoint.Y, image.DpiY));
                    Point end = new Point(DSUtil.PixelsToDiu(endPoint.X, image.DpiX), DSUtil.PixelsToDiu(endPoint.Y, image.DpiY));

                    // draw overall shape
                    imageContext.DrawLine(penShape, end, start);

                    // draw arrow opacity
                    opacityContext.DrawLine(penOpacity, end, start);

                    // fill color set to transparent
                    if (arrowColor == LfColor.TRANSPARENT)
                    {
                        // ending points of overall shape
                        DrawEnd(imageContext, penShape, endingStyle, lineThicknessInDiu, end, start, null);
                        // With a transparent arrow colour, the colour pass leaves the ending
                        // unfilled while the mask fills it with black.
                        DrawEnd(opacityContext, penOpacity, endingStyle, lineThicknessInDiu, end, start, fillBrush);
                    }
                    else
                    {
                        // A coloured ending is filled with the arrow colour in the image and with
                        // the opacity gray in the mask.
                        DrawEnd(imageContext, penShape, endingStyle, lineThicknessInDiu, end, start, brushArrowColor);
                        DrawEnd(opacityContext, penOpacity, endingStyle, lineThicknessInDiu, end, start, brushOpacity);
                    }

                    // Only lines get a second ending, at the begin position; from and end are
                    // swapped so it points the other way. Callouts have no ending at the box side.
                    if (annotation is LineAnnotation)
                    {

                        // ending points of overall shape
                        if (arrowColor == LfColor.TRANSPARENT)
                        {
                            DrawEnd(imageContext, penShape, ((LineAnnotation)annotation).BeginStyle,
                                    lineThicknessInDiu, start, end, null);
                            DrawEnd(opacityContext, penOpacity, ((LineAnnotation)annotation).BeginStyle,
                                    lineThicknessInDiu, start, end, fillBrush);
                        }
                        else
                        {
                            DrawEnd(imageContext, penShape, ((LineAnnotation)annotation).BeginStyle,
                                    lineThicknessInDiu, start, end, brushArrowColor);
                            DrawEnd(opacityContext, penOpacity, ((LineAnnotation)annotation).BeginStyle,
                                    lineThicknessInDiu, start, end, brushOpacity);
                        }
                    }
                }
            }
            bitmap.Render(imageVisual);
            bitmap.Freeze();

            annotOpacityMask.Render(opacityVisual);
            annotOpacityMask.Freeze();

            // The arrow bitmap is blended at the clamped origin of the bounding box.
            AddBitmapToImage(bitmap, annotOpacityMask, rectDest, rotation);
        }

        /// <summary>
        /// Resizes a stamp to its Coordinates size, or a bitmap annotation to its Size. On pages
        /// with unequal DPI the height is scaled, and each side is rounded to the nearest pixel, so
        /// 99.6 becomes 100 and 99.4 becomes 99. Returns null for any other annotation type or for
        /// a width or height that is not positive; DrawStampAnnotation checks the size before
        /// calling, and DrawBitmapAnnotation checks the result for null afterwards.
        /// </summary>
        private LfiBitmapSource ResizeBitmapImage(AnnotationBase annotation, LfiBitmapSource annImage)
        {
            if (annotation is StampAnnotation)
            {
                StampAnnotation stamp = (StampAnnotation)annotation;
                if (stamp.Coordinates.Width <= 0 || stamp.Coordinates.Height <= 0)
                    return null;

                Size size = LfSizeToSize(stamp.Coordinates.Size);

                return new LfiResizedBitmap(annImage, (int)(size.Width + 0.5),
                        (int)(size.Height + 0.5), LfiResizeOptions.Linear);
            }
            else if (annotation is BitmapAnnotation)
            {
                BitmapAnnotation bmp = (BitmapAnnotation)annotation;
                if (bmp.Size.Height <= 0 || bmp.Size.Width <= 0)
                    return null;

                Size size = LfSizeToSize(bmp.Size);

                return new LfiResizedBitmap(annImage, (int)(size.Width + 0.5),
                        (int)(size.Height + 0.5), LfiResizeOptions.Linear);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// When ever there is thickness, we need to call this to maintain the
        /// thickness ratio between x and y
        /// </summary>
        /// <param name="thickness"></param>
        /// <returns></returns>
        private int AdjustThickness(int thickness)
        {
            // Overload for callers without a page rotation; the literal 0 becomes the PageRotation
            // member whose value is zero.
            return AdjustThickness(thickness, 0);
        }

        /// <summary>
        /// Shrinks a pixel thickness on pages with unequal DPI and otherwise returns it unchanged.
        /// For quarter turns it scales by DpiY/DpiX only when DpiX is larger; for upright or
        /// upside-down pages it scales by DpiX/DpiY only when DpiY is larger. For example,
        /// thickness 6 on an upright page at 100 by 200 DPI becomes 3, while at 200 by 100 DPI it
        /// stays 6. Results are truncated, so a thickness of 1 can become 0.
        /// </summary>
        private int AdjustThickness(int thickness, PageRotation rotation)
        {
            int adjustedThickness = thickness;
            if (image.DpiX == image.DpiY)
            {
                return adjustedThickness;
            }

            if (image.DpiX <= 0 || image.DpiY <= 0)
            {
                return adjustedThickness;
            }

            if (rotation == PageRotation.Clockwise || rotation == PageRotation.Counterclockwise)
            {
                // Both X & Y has the factor in X.
                if (image.DpiX > image.DpiY)
                {
                    adjustedThickness = (int)(adjustedThickness * image.DpiY / image.DpiX);
                }
            }
            else if (rotation == PageRotation.None || rotation == PageRotation.UpsideDown)
            {
                // Both X & Y has the factor in Y.
                if (image.DpiX < image.DpiY)
                {
                    adjustedThickness = (int)(adjustedThickness * image.DpiX / image.DpiY);
                }
            }

            return adjustedThickness;
        }

        /// <summary>
        /// Maps a point into a page turned a quarter or half turn. Clockwise sends (x, y) to (y,
        /// PixelHeight - x), so (100, 50) on a 1000 by 800 page becomes (50, 700). The other two
        /// turns first scale the page width or height by the DPI ratio when the DPI differs. Any
        /// other rotation returns the point unchanged.
        /// </summary>
        private Point RotatePoint(Point pt, PageRotation rotation)
        {
            double heightFactor = 1;
            double widthFactor = 1;
            if (image.DpiX != image.DpiY)
            {
                if (image.DpiX > 0 && image.DpiY > 0)
                {
                    heightFactor = (double)image.DpiY / (double)image.DpiX;
                    widthFactor = (double)image.DpiX / (double)image.DpiY;
                }
            }

            switch (rotation)
            {
                case PageRotation.Counterclockwise:
                    return new Point((int)(image.PixelWidth * heightFactor - pt.Y), pt.X);

                case PageRotation.UpsideDown:
                    return new Point(image.PixelWidth - pt.X, (int)(image.PixelHeight * widthFactor - pt.Y));

                case PageRotation.Clockwise:
                    return new Point(pt.Y, image.PixelHeight - pt.X);

                default:
                    return pt;
            }
        }



        /// <summary>
        /// Maps a rectangle into a rotated page, swapping width and height for quarter turns.
        /// Clockwise, (100, 50, 200, 30) on a page 800 pixels high becomes (50, 500, 30, 200).
        /// Counterclockwise and upside-down include the DPI ratio in the page extent they subtract
        /// from.
        /// </summary>
        private Rect RotateRectangle(Rect rect, PageRotation rotation)
        {
            switch (rotation)
            {
                case PageRotation.Counterclockwise:
                    return new Rect(image.PixelWidth * image.DpiY / image.DpiX - rect.Y - rect.Height, rect.X, rect.Height, rect.Width);

                case PageRotation.UpsideDown:
                    return new Rect(image.PixelWidth - rect.X - rect.Width, image.PixelHeight * image.DpiX / image.DpiY - rect.Y - rect.Height, rect.Width, rect.Height);

                case PageRotation.Clockwise:
                    return new Rect(rect.Y, image.PixelHeight - rect.X - rect.Width, rect.Height, rect.Width);

                default:
                    return rect;
            }

        }

        /// <summary>
        /// On pages with unequal and positive DPI, scales one axis and truncates the result.
        /// Upright or upside-down pages get Y and height scaled by DpiY/DpiX; quarter turns get X
        /// and width scaled by DpiX/DpiY. For example, with DpiX 200 and DpiY 100 on an upright
        /// page, Y 300 and height 40 become 150 and 20.
        /// </summary>
        private Rect AdjustRectForDpi(Rect rect, PageRotation rotation)
        {
            if (image.DpiX != image.DpiY)
            {
                if (image.DpiX > 0 && image.DpiY > 0)
                {
                    if (rotation == PageRotation.None || rotation == PageRotation.UpsideDown)
                    {
                        return new Rect(rect.X, (int)(rect.Y * image.DpiY / image.DpiX),
                            rect.Width, (int)(rect.Height * image.DpiY / image.DpiX));
                    }
                    else if (rotation == PageRotation.Counterclockwise || rotation == PageRotation.Clockwise)
                    {
                        return new Rect((int)(rect.X * image.DpiX / image.DpiY), rect.Y,
                            (int)(rect.Width * image.DpiX / image.DpiY), rect.Height);
                    }
                }
            }
            return rect;
        }

        /// <summary>
        /// Scales a point's Y for unequal DPI, truncating the result: by DpiY/DpiX for upright or
        /// upside-down pages and by DpiX/DpiY for quarter turns. For example, with DpiX 200 and
        /// DpiY 100 on an upright page, (50, 300) becomes (50, 150). Pages with equal DPI get the
        /// point back as it is; on a page with unequal DPI, a rotation outside the four named
        /// values throws.
        /// </summary>
        private Point AdjustTopLeftPoint(Point point, PageRotation rotation)
        {
            if (!this.NeedAdjustTopLeftPoint)
            {
                return point;
            }

            switch (rotation)
            {
                case PageRotation.None:
                case PageRotation.UpsideDown:
                    return new Point(point.X, (int)(point.Y * image.DpiY / image.DpiX));
                case PageRotation.Clockwise:
                case PageRotation.Counterclockwise:
                    return new Point(point.X, (int)(point.Y * image.DpiX / image.DpiY));
                default:
                    throw new ArgumentOutOfRangeException("rotation");
            }
        }

        /// <summary>
        /// Size counterpart of AdjustTopLeftPoint: only the height is scaled, with the same ratios
        /// and truncation.
        /// </summary>
        private Size AdjustTopLeftSize(Size size, PageRotation rotation)
        {
            if (!this.NeedAdjustTopLeftPoint)
            {
                return size;
            }
            switch (rotation)
            {
                case PageRotation.None:
                case PageRotation.UpsideDown:
                    return new Size(size.Width, (int)(size.Height * image.DpiY / image.DpiX));
                case PageRotation.Clockwise:
                case PageRotation.Counterclockwise:
                    return new Size(size.Width, (int)(size.Height * image.DpiX / image.DpiY));
                default:
                    throw new ArgumentOutOfRangeException("rotation");
            }
        }

        /// <summary>
        /// Scales a Rect's location and size together, using the point and size rules.
        /// </summary>
        private Rect AdjustTopLeftRect(Rect rect, PageRotation rotate)
        {
            if (!NeedAdjustTopLeftPoint)
            {
                return rect;
            }
            Point topLeft = this.AdjustTopLeftPoint(rect.Location, rotate);
            Size size = this.AdjustTopLeftSize(rect.Size, rotate);
            return new Rect(topLeft, size);
        }
        /// <summary>
        /// Int32Rect version of the same, truncating the scaled values back to integers.
        /// </summary>
        private Int32Rect AdjustTopLeftRect(Int32Rect rect, PageRotation rotate)
        {
            if (!NeedAdjustTopLeftPoint)
                return rect;
            Point topLeft = AdjustTopLeftPoint(new Point(rect.X, rect.Y), rotate);
            Size size = AdjustTopLeftSize(new Size(rect.Width, rect.Height), rotate);
            return new Int32Rect((int)topLeft.X, (int)topLeft.Y, (int)size.Width, (int)size.Height);
        }

        /// <summary>
        /// Converts an Lf rectangle to a WPF Rect, applying the Y scaling for unequal DPI. This
        /// overload passes PageRotation.None.
        /// </summary>
        private Rect LfRectangleToRect(LfRectangle lfRect)
        {
            return LfRectangleToRect(lfRect, PageRotation.None);
        }
        private Rect LfRectangleToRect(LfRectangle lfRect, PageRotation rotation)
        {
            Rect orginalRect = new Rect(lfRect.X, lfRect.Y, lfRect.Width, lfRect.Height);
            if (!NeedAdjustTopLeftPoint)
                return orginalRect;
            return AdjustTopLeftRect(orginalRect, rotation);
        }
        /// <summary>
        /// Integer counterpart, used for annotation coordinates and for redaction and note boxes.
        /// </summary>
        private Int32Rect LfRectangleToInt32Rect(LfRectangle lfRect)
        {
            return LfRectangleToInt32Rect(lfRect, PageRotation.None);
        }
        private Int32Rect LfRectangleToInt32Rect(LfRectangle lfRect, PageRotation rotation)
        {
            Int32Rect orginalRect = new Int32Rect(lfRect.X, lfRect.Y, lfRect.Width, lfRect.Height);
            if (!NeedAdjustTopLeftPoint)
                return orginalRect;
            return AdjustTopLeftRect(orginalRect, rotation);
        }

        /// <summary>
        /// Converts an Lf size, scaling only the height on pages with unequal DPI.
        /// </summary>
        private Size LfSizeToSize(LfSize lfSize)
        {
            return LfSizeToSize(lfSize, PageRotation.None);
        }
        private Size LfSizeToSize(LfSize lfSize, PageRotation rotation)
        {
            Size orginalSize = new Size(lfSize.Width, lfSize.Height);
            if (!NeedAdjustTopLeftPoint)
                return orginalSize;
            return AdjustTopLeftSize(orginalSize, rotation);
        }

        /// <summary>
        /// Maps annotation line styles to WPF dash patterns; any style not listed draws solid.
        /// </summary>
        private static DashStyle LineStyleToDashStyle(LineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case LineStyle.Dashes: return DashStyles.Dash;
                case LineStyle.Dots: return DashStyles.Dot;
                case LineStyle.DashDot: return DashStyles.DashDot;
                case LineStyle.DashDotDot: return DashStyles.DashDotDot;
                default: return DashStyles.Solid;
            }
        }



        /// <summary>
        /// Find out the point on the rect that the
        /// line segment from focusPt to its center will cross
        /// The focusPt can be on the edgee of the rect or within the rect
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="focusPt"></param>
        /// <returns></returns>
        private static Point FindFocusConnectionPoint(Rect rect, Point focusPt)
        {
            // These assertions run only in debug builds and require a rectangle with width and
            // height that are not zero.
            Debug.Assert(rect.Left != rect.Right);
            Debug.Assert(rect.Top != rect.Bottom);
            double centerX = (rect.Left + rect.Right) / 2;
            double centerY = (rect.Top + rect.Bottom) / 2;
            // Eight candidates: the four corners, then the midpoints of the top, bottom, left and
            // right edges. The nearest one wins; on a tie the earlier one in this order is kept,
            // because the comparison is strict.
            Point[] possiblePoints = new Point[]{
                new Point(rect.Left, rect.Top),
                new Point(rect.Right, rect.Top),
                new Point(rect.Left, rect.Bottom),
                new Point(rect.Right, rect.Bottom),
                    new Point(centerX, rect.Top),
                    new Point(centerX, rect.Bottom),
                    new Point(rect.Left, centerY),
                    new Point(rect.Right, centerY),
                };

            int min = 0;
            int minDistance = GetDistance2(possiblePoints[0], focusPt);
            for (int i = 1; i < possiblePoints.Length; i++)
            {
                int distance = GetDistance2(possiblePoints[i], focusPt);
                if (distance < minDistance)
                {
                    min = i;
                    minDistance = distance;
                }
            }
            return possiblePoints[min];
        }

        /// <summary>
        /// Get distance square of two points, because we are only comparing the distance's size
        /// we don't need the distance
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private static int GetDistance2(Point p1, Point p2)
        {
            // Differences are truncated to whole units before squaring, so points 3.9 apart in X
            // count as 3.
            int dx = (int)(p1.X - p2.X);
            int dy = (int)(p1.Y - p2.Y);
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Draws one line ending at end, oriented along the direction from from to end. (dpuKx,
        /// dpuKy) is that direction scaled to size, which is five times the pen thickness, and
        /// (dpuKy, -dpuKx) is the same length at a right angle. Polygon styles collect points that
        /// are stroked and filled with fillBrush at the bottom; the other styles stroke lines or an
        /// ellipse directly.
        /// </summary>
        private static void DrawEnd(DrawingContext imageContext, Pen pen, LineEndingStyle style,
                double thickness, Point from, Point end, Brush fillBrush)
        {
            if (style == LineEndingStyle.None)
            {
                return;
            }

            // Example: thickness 2 gives size 10, and a line from (0, 0) to (100, 0) gives dpuKx
            // 10 and dpuKy 0.
            double size = thickness * 5;
            double ux = end.X - from.X;
            double uy = end.Y - from.Y;
            double dist = Math.Sqrt(ux * ux + uy * uy);
            double dpuKx = size * ux / dist, dpuKy = size * uy / dist;

            // The points on the arrow
            PointCollection points = new PointCollection();

            switch (style)
            {
                case LineEndingStyle.Butt:
                    {
                        // Butt: a bar across the end reaching one size to each side, from (100,
                        // -10) to (100, 10) in the example.
                        imageContext.DrawLine(pen, new Point(end.X + dpuKy, end.Y - dpuKx),
                                              new Point(end.X - dpuKy, end.Y + dpuKx));
                        break;
                    }

                case LineEndingStyle.Closed:
                    {
                        // Closed: the two barbs sit 1.732 (about the square root of 3) sizes back
                        // along the line and one size to each side. Each barb is therefore 30
                        // degrees off the line and two sizes long. The example gives (82.68, -10)
                        // and (82.68, 10), closed into a triangle with the tip.
                        double arrow1X = end.X + (dpuKy - dpuKx * 1.732);
                        double arrow1Y = end.Y - (dpuKy * 1.732 + dpuKx);
                        double arrow2X = end.X - (dpuKx * 1.732 + dpuKy);
                        double arrow2Y = end.Y - (dpuKy * 1.732 - dpuKx);
                        points.Add(new Point(arrow1X, arrow1Y));
                        points.Add(new Point(arrow2X, arrow2Y));
                        points.Add(end);
                        break;
                    }
                case LineEndingStyle.ClosedReversed:
                    {
                        // Reversed: the barbs are placed ahead of the tip instead, at (117.32,
                        // -10) and (117.32, 10) in the example, so the head points back along the
                        // line.
                        double arrow1X = end.X + (dpuKy + dpuKx * 1.732);
                        double arrow1Y = end.Y + (dpuKy * 1.732 - dpuKx);
                        double arrow2X = end.X + (dpuKx * 1.732 - dpuKy);
                        double arrow2Y = end.Y + (dpuKy * 1.732 + dpuKx);
                        points.Add(new Point(arrow1X, arrow1Y));
                        points.Add(new Point(arrow2X, arrow2Y));
                        points.Add(end);
                        break;
                    }
                case LineEndingStyle.Diamond:
                    {
                        // Diamond: points one size to each side of the end and one size back and
                        // forward along the line, giving a rhombus centred on the end: (100, -10),
                        // (90, 0), (100, 10) and (110, 0).
                        points.Add(new Point(end.X + dpuKy, end.Y - dpuKx));
                        points.Add(new Point(end.X - dpuKx, end.Y - dpuKy));
                        points.Add(new Point(end.X - dpuKy, end.Y + dpuKx));
                        points.Add(new Point(end.X + dpuKx, end.Y + dpuKy));
                        break;
                    }
                case LineEndingStyle.Open:
                    {
                        // Open uses the same barb points as Closed but only strokes the two barbs.
                        double arrow1X = end.X + (dpuKy - dpuKx * 1.732);
                        double arrow1Y = end.Y - (dpuKy * 1.732 + dpuKx);
                        double arrow2X = end.X - (dpuKx * 1.732 + dpuKy);
                        double arrow2Y = end.Y - (dpuKy * 1.732 - dpuKx);
                        imageContext.DrawLine(pen, new Point(arrow1X, arrow1Y), end);
                        imageContext.DrawLine(pen, new Point(arrow2X, arrow2Y), end);
                        break;
                    }
                case LineEndingStyle.OpenReversed:
                    {
                        // OpenReversed strokes the reversed barbs without closing them.
                        double arrow1X = end.X + (dpuKy + dpuKx * 1.732);
                        double arrow1Y = end.Y + (dpuKy * 1.732 - dpuKx);
                        double arrow2X = end.X + (dpuKx * 1.732 - dpuKy);
                        double arrow2Y = end.Y + (dpuKy * 1.732 + dpuKx);
                        imageContext.DrawLine(pen, new Point(arrow1X, arrow1Y), end);
                        imageContext.DrawLine(pen, new Point(arrow2X, arrow2Y), end);
                        break;
                    }
                case LineEndingStyle.Slash:
                    {
                        // Slash: tail is the direction vector turned 60 degrees, and the stroke
                        // runs from tail through end to its mirror point, from (105, -8.66) to
                        // (95, 8.66) in the example.
                        double tailX = end.X + (dpuKy * 0.866 + dpuKx * 0.5);
                        double tailY = end.Y + (dpuKy * 0.5 - dpuKx * 0.866);

                        imageContext.DrawLine(pen, new Point(tailX, tailY), new Point((2f * end.X) - tailX, (2f * end.Y) - tailY));

                        break;
                    }
                case LineEndingStyle.Round:
                    {
                        double xCenter = end.X;
                        double yCenter = end.Y;
                        // Round: a circle of radius size centred on the end and filled with
                        // fillBrush.
                        imageContext.DrawEllipse(fillBrush, pen, new Point(xCenter, yCenter), size, size);
                        break;
                    }
                case LineEndingStyle.Square:
                    {
                        // Square: corners at the end plus or minus the along-line and across-line
                        // vectors, a square two sizes wide centred on the end: (90, -10), (90,
                        // 10), (110, 10) and (110, -10).
                        points.Add(new Point(end.X + dpuKy - dpuKx, end.Y - dpuKx - dpuKy));
                        points.Add(new Point(end.X - dpuKy - dpuKx, end.Y + dpuKx - dpuKy));
                        points.Add(new Point(end.X - dpuKy + dpuKx, end.Y + dpuKx + dpuKy));
                        points.Add(new Point(end.X + dpuKy + dpuKx, end.Y - dpuKx + dpuKy));
                        break;
                    }
            }

            // Fill in the arrow
            if (points.Count > 0)
            {
                // The collected points form one closed figure starting at the first point. It is
                // stroked with the pen and filled with fillBrush, which is null when only an
                // outline is wanted.
                PathGeometry pathGeomitry = new PathGeometry();
                PathSegmentCollection polyLineList = new PathSegmentCollection();
                PolyLineSegment polyline = new PolyLineSegment();
                polyline.Points = points;
                polyLineList.Add(polyline);
                pathGeomitry.Figures.Add(new PathFigure(points[0], polyLineList, true));
                imageContext.DrawGeometry(fillBrush, pen, pathGeomitry);
            }
        }

        /// <summary>
        /// Passes every rectangle, each paired with the same colour in a parallel array, to the
        /// page's own highlight routine in a single call.
        /// </summary>
        private void DrawHighlight(Int32Rect[] rects, Color color)
        {
            if (rects.Length == 0)
            {
                return;
            }

            Color[] colors = new Color[rects.Length];
            for (int i = 0; i < rects.Length; i++)
            {
                colors[i] = color;
            }
            this.image.DrawHighlights(rects, colors);
        }

        #endregion

        #region Other Utility methods

        /// <summary>
        /// Builds a two-colour mask from a stamp image. The image is copied, reduced to one bit per
        /// pixel, and given a palette whose first entry is the opacity gray and whose second is
        /// black. The caller owns and must dispose the result; on any failure the partly built
        /// bitmap is disposed and the exception rethrown.
        /// </summary>
        public static LfiBitmapSource CreateStampMask(LfiBitmapSource stampImage, byte opacity)
        {
            LfiWriteableBitmap img = null;
            try
            {
                img = new LfiWriteableBitmap(stampImage);
                img.Freeze();

                LfiFormatConvertedBitmap source = new LfiFormatConvertedBitmap(img, PixelFormats.Indexed1);
                source.Freeze();

                // The first copy is disposed here and img is replaced, so the catch block only
                // ever disposes the bitmap currently held.
                img.Dispose();
                img = new LfiWriteableBitmap(source);

                BitmapPalette paletter = new BitmapPalette(new List<Color>(2)
                                                    {Color.FromRgb(opacity, opacity, opacity),
                                                     Colors.Black});
                img.Palette = paletter;

            }
            catch (Exception)
            {
                if (img != null)
                    img.Dispose();
                throw;
            }

            return img;
        }

        /// <summary>
        /// Return angle from the rotation and text direction.
        /// We can do the calculation since the angle between the text
        /// direction and the rotation always being multiply of 90 degree
        /// The angle is in the clockwise direction.
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private static int GetAngleFromRotationAndTextDirection(PageRotation rotation, TextDirection direction)
        {
            // The page rotation contributes 0, 90, 180 or 270 degrees, and the text direction adds
            // another 0 to 270, with the sum wrapping at 360. For example, Clockwise with
            // BottomToTop gives 360, returned as 0, and UpsideDown with TopToBottom gives 270.
            int angle;

            switch (rotation)
            {
                case PageRotation.Clockwise:
                    angle = 90;
                    break;
                case PageRotation.UpsideDown:
                    angle = 180;
                    break;
                case PageRotation.Counterclockwise:
                    angle = 270;
                    break;
                case PageRotation.None:
                default:
                    angle = 0;
                    break;
            }

            switch (direction)
            {
                case TextDirection.TopToBottom:
                    angle += 90;
                    break;
                case TextDirection.RightToLeft:
                    angle += 180;
                    break;
                case TextDirection.BottomToTop:
                    angle += 270;
                    break;
                case TextDirection.LeftToRight:
                default:
                    break;
            }

            return angle % 360;
        }
    }
    #endregion
}
