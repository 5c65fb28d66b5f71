using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public static class DrawingUtil
    {
        public static int ScaleValue(decimal scale, int value)
        {
            // Math.Round on decimal uses banker's rounding: 2.5 rounds to 2 and 3.5 rounds to 4.
            // The cast throws OverflowException if the scaled value exceeds the int range.
            return (int)Math.Round(value * scale);
        }

        public static int ScaleValueAndMakeEven(decimal scale, int value)
        {
            // Halving before rounding and doubling afterwards makes the result always even. For
            // example, scale 1.5 with value 5 gives 7.5 / 2 = 3.75, which rounds to 4, giving 8.
            // Math.Round on decimal rounds half to even, so 2.5 becomes 2.
            return (int)Math.Round(value * scale / 2) * 2;
        }

        public static Rectangle ScaleValue(decimal scale, Rectangle value)
        {
            // Each field is rounded separately, so the right and bottom edges can land one pixel
            // away from a separately scaled Right or Bottom. For example, X = 1 and Width = 1 at
            // scale 1.5 give X = 2 and Width = 2, a right edge of 4, whereas Right = 2 scaled
            // alone gives 3.
            value.X = (int)Math.Round(value.X * scale);
            value.Y = (int)Math.Round(value.Y * scale);
            value.Width = (int)Math.Round(value.Width * scale);
            value.Height = (int)Math.Round(value.Height * scale);
            return value;
        }

        /// <summary>
        /// First translates then scales all of the inputs.  This essentially 
        /// "scales" the drawing but does not change the real location(s) 
        /// (i.e. the control(s) will not become larger/smaller) 
        /// </summary>
        /// <param name="g">Device context to draw to.</param>
        /// <param name="scale">Scale factor</param>
        /// <param name="origin">New origin to use for the drawing.</param>
        /// <param name="pen">Pen that is used to draw.</param>
        /// <param name="x1">x-axis location for start of line*</param>
        /// <param name="y1">y-axis location for start of line</param>
        /// <param name="x2">x-axis location for end of line</param>
        /// <param name="y2">y-axis location for end of line</param>
        public static void DrawLineScaled(Graphics g, decimal scale, Point origin, Pen pen, int x1, int y1, int x2, int y2)
        {
            // The origin offset is added before scaling, so it is scaled too. For example, origin
            // X = 10 with x1 = 5 at scale 2 draws at x = 30.
            x1 = ScaleValue(scale, x1 + origin.X);
            y1 = ScaleValue(scale, y1 + origin.Y);
            x2 = ScaleValue(scale, x2 + origin.X);
            y2 = ScaleValue(scale, y2 + origin.Y);

            g.DrawLine(pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// First translates then scales all of the inputs.  This essentially 
        /// "scales" the drawing but does not change the real location(s) 
        /// (i.e. the control(s) will not become larger/smaller) 
        /// </summary>
        /// <param name="g">Device context to draw to.</param>
        /// <param name="scale">Scale factor</param>
        /// <param name="origin">New origin to use for the drawing.</param>
        /// <param name="pen">Pen that is used to draw.</param>
        /// <param name="points"></param>
        public static void DrawLinesScaled(Graphics g, decimal scale, Point origin, Pen pen, Point[] points)
        {
            // A null array or one with fewer than two points draws nothing. Graphics.DrawLines
            // needs at least two points.
            if ((points != null) && (points.Length > 1))
            {
                for (int i = 0; i < points.Length; i++)
                {
                    // The caller's array is rewritten in place. Passing the same array twice
                    // scales and offsets it twice.
                    points[i].X = ScaleValue(scale, points[i].X + origin.X);
                    points[i].Y = ScaleValue(scale, points[i].Y + origin.Y);
                }

                g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// Draws a shadow effect beneath the specified rectangle
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bounds">The rectangle that will have shadow drawn beneath it.</param>
        /// <param name="thickness"></param>
        /// <param name="darkness">Darkness of the shadow where 255 is fully dark, and 0 is not at all visible.</param>
        /// <param name="rightToLeft">True to draw shadow from right to Left, false to draw normally.</param>
        public static void DrawShadow(Graphics g, Rectangle bounds, int thickness, byte darkness, bool rightToLeft)
        {
            GraphicsPath rightSideRegion = null;
            GraphicsPath topRightCornerRegion = null;
            GraphicsPath bottomCornerRegion = null;
            GraphicsPath bottomRightCornerRegion = null;
            Brush rightSideBrush = null;
            Brush topRightCornerBrush = null;
            Brush bottomCornerBrush = null;
            Brush bottomRightCornerBrush = null;

            try
            {
                rightSideRegion = new GraphicsPath();
                topRightCornerRegion = new GraphicsPath();
                bottomCornerRegion = new GraphicsPath();
                bottomRightCornerRegion = new GraphicsPath();

                Color shadowColor = Color.FromArgb(darkness, Color.Black);

                // region of shadow to the right of bounds
                Point[] rightSideQuad = new Point[4];
                if (!rightToLeft)
                {
                    // The right-hand strip starts two thicknesses below the top. The gap between
                    // thickness and two thicknesses is filled by the top corner triangle, so the
                    // shadow tapers in instead of starting square.
                    rightSideQuad[0] = new Point(bounds.X + bounds.Width, bounds.Y + thickness + thickness);
                    rightSideQuad[1] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    rightSideQuad[2] = new Point(bounds.X + bounds.Width + thickness, bounds.Y + bounds.Height + thickness);
                    rightSideQuad[3] = new Point(bounds.X + bounds.Width + thickness, bounds.Y + thickness);
                }
                else
                {
                    rightSideQuad[0] = new Point(bounds.X, bounds.Y + thickness + thickness);
                    rightSideQuad[1] = new Point(bounds.X, bounds.Y + bounds.Height);
                    // In right-to-left mode the strip extends one pixel further, to X - thickness
                    // - 1, matching the gradient rectangle below, which also starts at X -
                    // thickness - 1.
                    rightSideQuad[2] = new Point(bounds.X - thickness - 1, bounds.Y + bounds.Height + thickness);
                    rightSideQuad[3] = new Point(bounds.X - thickness - 1, bounds.Y + thickness);
                }
                rightSideRegion.AddPolygon(rightSideQuad);

                if (!rightToLeft)
                {
                    // The gradient rectangle starts one pixel inside the right edge.
                    // LinearGradientBrush tiles outside its rectangle, so the fill must lie within
                    // it to fade smoothly from shadowColor to Transparent. The Height - thickness
                    // value must be positive, or the brush constructor throws.
                    rightSideBrush = new LinearGradientBrush(new Rectangle(
                        bounds.X + bounds.Width - 1,
                        bounds.Y + thickness,
                        thickness + 1,
                        bounds.Height - thickness),
                        shadowColor,
                        Color.Transparent,
                        LinearGradientMode.Horizontal);
                }
                else
                {
                    rightSideBrush = new LinearGradientBrush(new Rectangle(
                        bounds.X - thickness - 1,
                        bounds.Y + thickness,
                        thickness + 1,
                        bounds.Height - thickness),
                        Color.Transparent,
                        shadowColor,
                        LinearGradientMode.Horizontal);
                }

                // region of shadow in the upper right corner
                Point[] topRightQuad = new Point[3];
                if (!rightToLeft)
                {
                    topRightQuad[0] = new Point(bounds.X + bounds.Width, bounds.Y + thickness + thickness);
                    topRightQuad[1] = new Point(bounds.X + bounds.Width + thickness, bounds.Y + thickness);
                    topRightQuad[2] = new Point(bounds.X + bounds.Width, bounds.Y + thickness);
                }
                else
                {
                    topRightQuad[0] = new Point(bounds.X, bounds.Y + thickness + thickness);
                    topRightQuad[1] = new Point(bounds.X - thickness, bounds.Y + thickness);
                    topRightQuad[2] = new Point(bounds.X, bounds.Y + thickness);
                }

                topRightCornerRegion.AddPolygon(topRightQuad);

                // The gradient runs vertically from the bottom of the corner triangle (Y + 2 *
                // thickness) up to one pixel above its top, so the corner fades upward. With
                // thickness 0 the two points still differ by one pixel, which avoids a zero-length
                // gradient.
                Point topRightBrushLocation1 = new Point(bounds.X + (rightToLeft ? 0 : bounds.Width), topRightQuad[0].Y - 1 + 1);
                Point topRightBrushLocation2 = new Point(bounds.X + (rightToLeft ? 0 : bounds.Width), topRightQuad[2].Y - 1);
                topRightCornerBrush = new LinearGradientBrush(topRightBrushLocation1, topRightBrushLocation2, shadowColor, Color.Transparent);

                // region of shadow beneath bounds
                int offsetForJogX = rightToLeft ? -thickness : thickness;

                Point[] bottomQuad = new Point[4];
                // This is a trapezoid whose top edge is inset by thickness at each end. The
                // slanted ends meet the corner triangles drawn next.
                bottomQuad[0] = new Point(bounds.X + thickness + offsetForJogX, bounds.Y + bounds.Height);
                bottomQuad[1] = new Point(bounds.X + offsetForJogX, bounds.Y + bounds.Height + thickness);
                bottomQuad[2] = new Point(bounds.X + bounds.Width + offsetForJogX, bounds.Y + bounds.Height + thickness);
                bottomQuad[3] = new Point(bounds.X + bounds.Width + offsetForJogX - thickness, bounds.Y + bounds.Height);
                bottomCornerRegion.AddPolygon(bottomQuad);
                bottomCornerBrush = new LinearGradientBrush(
                    new Rectangle(
                        bounds.X + (rightToLeft ? -thickness : thickness),
                        bounds.Y + bounds.Height - 1,
                        bounds.Width - thickness,
                        thickness + 1),
                        shadowColor,
                        Color.Transparent,
                        LinearGradientMode.Vertical);

                // region of shadow in the lower right corner
                Point[] bottomRightQuad = new Point[3];
                if (!rightToLeft)
                {
                    bottomRightQuad[0] = new Point(bounds.X + offsetForJogX + thickness, bounds.Y + bounds.Height);
                    bottomRightQuad[1] = new Point(bounds.X + offsetForJogX, bounds.Y + bounds.Height + thickness);
                    bottomRightQuad[2] = new Point(bounds.X + offsetForJogX, bounds.Y + bounds.Height);
                }
                else
                {
                    bottomRightQuad[0] = new Point(bounds.X + bounds.Width + offsetForJogX - thickness, bounds.Y + bounds.Height);
                    bottomRightQuad[1] = new Point(bounds.X + bounds.Width + offsetForJogX, bounds.Y + bounds.Height + thickness);
                    bottomRightQuad[2] = new Point(bounds.X + bounds.Width + offsetForJogX, bounds.Y + bounds.Height);
                }
                bottomRightCornerRegion.AddPolygon(bottomRightQuad);

                if (!rightToLeft)
                {
                    // The +1 (or -1 in right-to-left mode) keeps the two gradient points distinct
                    // when thickness is 0. LinearGradientBrush rejects two equal points.
                    Point bottomRightLocation1 = new Point(bottomRightQuad[0].X + 1, bounds.Y + bounds.Height);
                    Point bottomRightLocation2 = new Point(bottomRightQuad[2].X, bounds.Y + bounds.Height);
                    bottomRightCornerBrush = new LinearGradientBrush(bottomRightLocation1, bottomRightLocation2, shadowColor, Color.Transparent);
                }
                else
                {
                    Point bottomRightLocation1 = new Point(bottomRightQuad[0].X - 1, bounds.Y + bounds.Height);
                    Point bottomRightLocation2 = new Point(bottomRightQuad[2].X, bounds.Y + bounds.Height);
                    bottomRightCornerBrush = new LinearGradientBrush(bottomRightLocation1, bottomRightLocation2, shadowColor, Color.Transparent);

                }

                // The fill order sets which piece wins where pieces touch. The top and bottom
                // corner triangles sit next to the side strip and bottom trapezoid, so a shared
                // edge can be drawn twice with a darker seam.
                g.FillPath(rightSideBrush, rightSideRegion);
                g.FillPath(topRightCornerBrush, topRightCornerRegion);
                g.FillPath(bottomCornerBrush, bottomCornerRegion);
                g.FillPath(bottomRightCornerBrush, bottomRightCornerRegion);
            }
            finally
            {
                // Every object is created inside the try block. The null checks let the finally
                // block release whatever was built before an exception, for example when a
                // gradient constructor rejects a zero-size rectangle.
                if (topRightCornerBrush != null)
                {
                    topRightCornerBrush.Dispose();
                }
                if (rightSideBrush != null)
                {
                    rightSideBrush.Dispose();
                }
                if (bottomRightCornerBrush != null)
                {
                    bottomRightCornerBrush.Dispose();
                }
                if (bottomCornerBrush != null)
                {
                    bottomCornerBrush.Dispose();
                }

                if (rightSideRegion != null)
                {
                    rightSideRegion.Dispose();
                }
                if (topRightCornerRegion != null)
                {
                    topRightCornerRegion.Dispose();
                }
                if (bottomCornerRegion != null)
                {
                    bottomCornerRegion.Dispose();
                }
                if (bottomRightCornerRegion != null)
                {
                    bottomRightCornerRegion.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws an arrow head.
        /// <code>
        /// Up                 +
        ///                   /|\
        ///                  / | \
        ///                 /  |  \
        ///                /   |   \
        ///               +---+---+
        ///                   |
        /// 
        /// Down              +---+---+
        ///                    \   |   /
        ///                     \  |  /
        ///                      \ | /
        ///                       \|/
        ///                        +
        ///        
        /// Left                 /
        ///                     /
        ///                    /
        ///                   +-----+
        ///                    \
        ///                     \
        ///                      \
        ///                       
        /// Right          /
        ///               /
        ///              /
        ///             /-----+
        ///            /
        ///           /
        ///          /
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="color"></param>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        public static void DrawArrowHead(Graphics g, Color color, Point location, ArrowDirection direction)
        {
            using (Brush brush = new SolidBrush(color))
            {
                DrawArrowHead(g, brush, location, direction, null);
            }
        }


        /// <summary>
        /// Draws an arrow head.
        /// <code>
        /// Up                 +
        ///                   /|\
        ///                  / | \
        ///                 /  |  \
        ///                /   |   \
        ///               +---+---+
        ///                   |
        /// 
        /// Down              +---+---+
        ///                    \   |   /
        ///                     \  |  /
        ///                      \ | /
        ///                       \|/
        ///                        +
        ///        
        /// Left                 /
        ///                     /
        ///                    /
        ///                   +-----+
        ///                    \
        ///                     \
        ///                      \
        ///                       
        /// Right          /
        ///               /
        ///              /
        ///             /-----+
        ///            /
        ///           /
        ///          /
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="color"></param>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <param name="height">The height of the head (not including the tail)</param>
        /// <param name="width">The width of the central line of the arrow (not including the width of the tail)</param>
        /// <param name="indentDepth"></param>
        /// <param name="outlinePen">Pen that is used to draw the outline around the head.</param>
        public static void DrawArrowHead(Graphics g, Color color, Point location, ArrowDirection direction, int height, int width, int indentDepth, Pen outlinePen = null)
        {
            using (Brush brush = new SolidBrush(color))
            {
                DrawArrowHead(g, brush, location, direction, height, width, indentDepth, outlinePen);
            }
        }

        /// <summary>
        /// Draws an arrow head.
        /// <code>
        /// Up                 +
        ///                   /|\
        ///                  / | \
        ///                 /  |  \
        ///                /   |   \
        ///               +---+---+
        ///                   |
        /// 
        /// Down              +---+---+
        ///                    \   |   /
        ///                     \  |  /
        ///                      \ | /
        ///                       \|/
        ///                        +
        ///        
        /// Left                 /
        ///                     /
        ///                    /
        ///                   +-----+
        ///                    \
        ///                     \
        ///                      \
        ///                       
        /// Right          /
        ///               /
        ///              /
        ///             /-----+
        ///            /
        ///           /
        ///          /
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <param name="outlinePen">Pen that is used to draw the outline around the head.</param>
        public static void DrawArrowHead(Graphics g, Brush brush, Point location, ArrowDirection direction, Pen outlinePen = null)
        {
            // The defaults are a 6x6 head with no notch.
            DrawArrowHead(g, brush, location, direction, 6, 6, 0, outlinePen);

        }

        /// <summary>
        /// Draws an arrow head.
        /// <code>
        /// Up                 +
        ///                   /|\
        ///                  / | \
        ///                 /  |  \
        ///                /   |   \
        ///               +---+---+
        ///                   |
        /// 
        /// Down              +---+---+
        ///                    \   |   /
        ///                     \  |  /
        ///                      \ | /
        ///                       \|/
        ///                        +
        ///        
        /// Left                 /
        ///                     /
        ///                    /
        ///                   +-----+
        ///                    \
        ///                     \
        ///                      \
        ///                       
        /// Right          /
        ///               /
        ///              /
        ///             /-----+
        ///            /
        ///           /
        ///          /
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <param name="height">The height of the head (not including the tail)</param>
        /// <param name="width">The width of the central line of the arrow (not including the width of the tail)</param>
        /// <param name="indentDepth"></param>
        /// <param name="outlinePen">Pen that is used to draw the outline around the head.</param>
        public static void DrawArrowHead(Graphics g, Brush brush, Point location, ArrowDirection direction, int height, int width, int indentDepth, Pen outlinePen = null)
        {
            Point[] polyPoints;
            // The polygon is filled, and optionally outlined, as a 4-point shape: the two wing
            // tips, the tip at location, and the notch. An indentDepth of 0 puts the notch on the
            // base line, giving a plain triangle.
            polyPoints = CreateArrowHead(location, direction, height, width, indentDepth);


            // Anti-aliasing is turned on only for this drawing and then restored. If FillPolygon
            // throws, the caller's Graphics is left in AntiAlias mode.
            SmoothingMode originalSmoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, polyPoints);

            if (outlinePen != null)
            {
                g.DrawPolygon(outlinePen, polyPoints);
            }

            g.SmoothingMode = originalSmoothing;
        }

        /// <summary>
        /// Draws an arrow that comes from a stem that is rectangular to an arrow head.
        /// <code>
        /// Up                 +             - Top of bounds rectangle
        ///                   /|\ 
        ///                  / | \
        ///                 /  |  \
        ///                /   |   \ \
        ///               +---+---+ | - Height of stemThickness
        ///               +---+---+ |
        ///               |---|     - width of stemLength
        ///
        ///                   |    - Left of bounds rectangle
        ///
        /// Down              +---+---+
        ///                    \       /
        ///                     \     /
        ///                      \   /
        ///                       \ / 
        ///                        + 
        ///               | A---B   /
        ///               | F---C  /
        ///               | |  /  /
        ///               | | /  /
        ///               | |/  /
        ///               | E  /
        ///               |  \/
        ///               |  D
        ///               
        /// Left                   /
        ///                       /
        ///                      /
        ///               +-----+
        ///               +----\
        ///               |     \
        ///               |      \
        ///               |       \
        ///
        /// Right            /
        ///                 /
        ///                /
        ///               /-----+
        ///              /+-----+
        ///             /       | 
        ///            /        | 
        ///           /         | 
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="bounds"></param>
        /// <param name="direction"></param>
        /// <param name="stemLength"></param>
        /// <param name="stemThickness"></param>
        /// <param name="outlinePen">Pen that is used to draw the outline around the arrow.</param>
        public static void DrawArrow(
            Graphics g,
            Brush brush,
            Rectangle bounds,
            ArrowDirection direction,
            int stemLength,
            int stemThickness,
            Pen outlinePen = null)
        {
            Point[] arrow;
            arrow = CreateArrow(bounds, direction, stemLength, stemThickness);

            SmoothingMode originalSmoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, arrow);

            if (outlinePen != null)
            {
                g.DrawPolygon(outlinePen, arrow);
            }

            g.SmoothingMode = originalSmoothing;
        }

        /// <summary>
        /// <code>
        ///       +     centerY-(height/2)
        ///      / \
        ///     /   \   \
        /// C  +     +  | height
        ///     \   /   /
        ///      \ /     centerY+(height/2)
        ///       +
        ///            |-----------| width
        /// C-->centerX
        /// </code>
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void DrawDiamond(Graphics g, Brush brush, int centerX, int centerY, int width, int height)
        {
            int halfWidth = width / 2;
            int halfHeight = height / 2;

            Point[] polyPoints = new Point[4];
            polyPoints[0] = new Point(centerX, centerY - halfHeight); // top
            // The right and bottom points get +1 so the filled diamond covers pixels on both sides
            // of the centre symmetrically. FillPolygon without anti-aliasing leaves out the far
            // edge.
            polyPoints[1] = new Point(centerX + halfWidth + 1, centerY); // right
            polyPoints[2] = new Point(centerX, centerY + halfHeight + 1); // bottom
            polyPoints[3] = new Point(centerX - halfWidth, centerY); // left

            g.FillPolygon(brush, polyPoints);
        }

        /// <summary>
        /// See <see cref="DrawArrow"/> for details about shape created.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="direction"></param>
        /// <param name="stemLength">The x offset from <param name="bounds"/> Left that x-values of thickness will be located.</param>
        /// <param name="stemThickness">The height of the stem of the arrow.</param>
        /// <returns>An array of points that represents an arrow as described in <see cref="DrawArrow"/>.</returns>
        private static Point[] CreateArrow(Rectangle bounds, ArrowDirection direction, int stemLength, int stemThickness)
        {
            int stemY;

            // stemY is the gap above and below the stem, so the stem is centred vertically. For
            // example, Height 20 with stemThickness 8 gives stemY = 6, so the stem spans Y + 6 to
            // Y + 14.
            stemY = (bounds.Height - stemThickness) / 2;

            Point[] poly = new Point[7];

            // The polygon is built pointing right, starting at the tip in the middle of the right
            // edge. It then goes clockwise through the lower barb, along the stem, and back to the
            // upper barb.
            poly[0] = new Point(
                            bounds.X + bounds.Width,
                            bounds.Y + (bounds.Height / 2)
                            );

            poly[1] = new Point(
                            bounds.X + stemLength,
                            bounds.Y + bounds.Height
                            );

            poly[2] = new Point(
                            bounds.X + stemLength,
                            bounds.Y + bounds.Height - stemY
                            );

            poly[3] = new Point(
                            bounds.X,
                            bounds.Y + bounds.Height - stemY
                            );

            poly[4] = new Point(
                            bounds.X,
                            bounds.Y + stemY
                            );

            poly[5] = new Point(
                            bounds.X + stemLength,
                            bounds.Y + stemY
                            );

            poly[6] = new Point(
                            bounds.X + stemLength,
                            bounds.Y
                            );

            //poly is created with an arrow shape
            //so rotate it, as needed,
            //depending on the desired direction

            if (direction != ArrowDirection.Right)
            {
                int degrees;

                degrees = 180;

                if (direction == ArrowDirection.Up)
                {
                    degrees = 270;
                }

                if (direction == ArrowDirection.Down)
                {
                    degrees = 90;
                }

                // Matrix is IDisposable and is not disposed here, so the native handle waits for
                // finalization.
                Matrix xform = new Matrix();

                xform.RotateAt(
                    degrees,
                    new PointF(bounds.X + (bounds.Width / 2), bounds.Y + (bounds.Height / 2)));

                // TransformPoints on integer Points rounds each rotated coordinate back to whole
                // pixels.
                xform.TransformPoints(poly);
            }

            return poly;
        }

        /// <summary>
        /// <code>
        /// The arrow head drawn looks...
        ///  Up                 +
        ///                    /|\
        ///                   / | \
        ///                  /  |  \
        ///                 /   |   \
        ///                +---+---+
        ///                    |
        ///  
        ///  Down              +---+---+
        ///                     \   |   /
        ///                      \  |  /
        ///                       \ | /
        ///                        \|/
        ///                         +
        ///         
        ///  Left
        ///                      /
        ///                     /
        ///                    /
        ///                   +-----+
        ///                    \
        ///                     \
        ///                      \
        ///                       
        ///  Right          /
        ///                /
        ///               /
        ///              /-----+
        ///             /
        ///            /
        ///           /
        /// </code>
        /// </summary>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="indentDepth"></param>
        /// <returns>An array of points that represent the point of an arrow.</returns>
        private static Point[] CreateArrowHead(
            Point location,
            ArrowDirection direction,
            int height,
            int width,
            int indentDepth)
        {
            Point[] poly = new Point[4];

            if (direction == ArrowDirection.Up)
            {
                // Odd widths lose a pixel to integer division. For example, width 7 places the
                // wings at X - 3 and X + 3, making the head 6 pixels wide.
                poly[0] = new Point(location.X - width / 2, location.Y + height);
                poly[1] = new Point(location.X, location.Y);
                poly[2] = new Point(location.X + width / 2, location.Y + height);
                // The notch moves back from the base toward the tip by indentDepth. A value larger
                // than height flips it past the tip and the outline crosses itself.
                poly[3] = new Point(location.X, location.Y + height - indentDepth);
            }
            else if (direction == ArrowDirection.Down)
            {
                poly[0] = new Point(location.X - width / 2, location.Y - height);
                poly[1] = new Point(location.X, location.Y);
                poly[2] = new Point(location.X + width / 2, location.Y - height);
                poly[3] = new Point(location.X, location.Y - height + indentDepth);
            }
            else if (direction == ArrowDirection.Left)
            {
                poly[0] = new Point(location.X + height, location.Y - width / 2);
                poly[1] = new Point(location.X, location.Y);
                poly[2] = new Point(location.X + height, location.Y + width / 2);
                poly[3] = new Point(location.X + height - indentDepth, location.Y);
            }
            else if (direction == ArrowDirection.Right)
            {
                poly[0] = new Point(location.X - height, location.Y - width / 2);
                poly[1] = new Point(location.X, location.Y);
                poly[2] = new Point(location.X - height, location.Y + width / 2);
                poly[3] = new Point(location.X - height + indentDepth, location.Y);
            }

            return poly;
        }


        /// <summary>
        /// Updates the passed in brush if the brush doesn't match the requested color.
        /// The Brush.Dispose method closes the underlying unmanaged GDI+ object that keeps track of the color, etc..
        /// </summary>
        /// <param name="current"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static SolidBrush CheckBrush(SolidBrush current, Color color)
        {
            // The caller must store the return value. The brush passed in may have been disposed,
            // and the returned brush is then a new instance. Colours are compared by value
            // including the known-colour name, so Color.Red and FromArgb(255, 0, 0) are unequal
            // and cause a new brush.
            if (current != null)
            {
                if (current.Color != color)
                {
                    current.Dispose();
                    current = null;
                }
            }

            if (current == null)
            {
                current = new SolidBrush(color);
            }

            return current;
        }

        /// <summary>
        /// Updates the passed in pen if the pen doesn't match recommended parameters. 
        /// The Pen.Dispose method closes the underlying unmanaged GDI+ object that keeps track of the color, width, etc..
        /// </summary>
        /// <param name="current"></param>
        /// <param name="color"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static Pen CheckPen(Pen current, Color color, int width = 1)
        {
            if (current != null)
            {
                // The pen width is float and is compared after rounding. For example, a pen of
                // width 1.4 counts as matching width 1 and is reused, while 1.6 is replaced.
                if (current.Color != color || width != Math.Round(current.Width))
                {
                    current.Dispose();
                    current = null;
                }
            }
            if (current == null)
            {
                current = new Pen(color, width);
            }

            return current;
        }

        /// <summary>
        /// Draws a border in-side of bounds rectangle (this differs from a normal draw rectangle call).
        /// This is useful for redrawing a border without leaving behind artifacts outside the bounds.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="thickness"></param>
        /// <param name="bounds"></param>
        public static void DrawBorder(Graphics g, Brush brush, int thickness, Rectangle bounds)
        {
            DrawBorder(g, brush, new Padding(thickness), bounds);
        }

        /// <summary>
        /// Draws a border in-side of bounds rectangle
        /// (this differs from a normal draw rectangle call).
        /// This is useful for redrawing a border without leaving behind artifacts outside the bounds.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="brush"></param>
        /// <param name="thickness"></param>
        /// <param name="bounds"></param>
        public static void DrawBorder(Graphics g, Brush brush, Padding thickness, Rectangle bounds)
        {
            Rectangle[] borderRects = new Rectangle[4];
            // The left and right strips run the full height, and the top and bottom strips run the
            // full width. The corners are filled twice, which only matters for translucent
            // brushes.
            borderRects[0] = new Rectangle(bounds.Left, bounds.Top, thickness.Left, bounds.Height);
            borderRects[1] = new Rectangle(bounds.Left, bounds.Top, bounds.Width, thickness.Top);
            // The right and bottom strips are placed against Left + Width and Top + Height. This
            // keeps every filled pixel inside bounds, unlike DrawRectangle, which spills one pixel
            // to the right and bottom.
            borderRects[2] = new Rectangle((bounds.Left + bounds.Width) - thickness.Right, bounds.Top, thickness.Right, bounds.Height);
            borderRects[3] = new Rectangle(bounds.Left, (bounds.Top + bounds.Height) - thickness.Bottom, bounds.Width, thickness.Bottom);

            g.FillRectangles(brush, borderRects);
        }

        /// <summary>
        /// Draws double border with different colors.
        /// In dark mode, this border is highly visible in both dark & light background colors.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rectangle"></param>
        /// <param name="foreColor"></param>
        public static void DrawFocusRectangle(this Graphics graphics, Rectangle rectangle, Color foreColor)
        {
            DrawFocusRectangle(graphics, rectangle, foreColor, Color.Transparent, true);
        }

        /// <summary>
        /// Draws double border with different colors.
        /// In dark mode, this border is highly visible in both dark & light background colors.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rectangle"></param>
        /// <param name="foreColor"></param>
        /// <param name="offsetForOddLocations"></param>
        public static void DrawFocusRectangle(this Graphics graphics, Rectangle rectangle, Color foreColor, bool offsetForOddLocations)
        {
            DrawFocusRectangle(graphics, rectangle, foreColor, Color.Transparent, offsetForOddLocations);
        }

        /// <summary>
        /// Draws double border with different colors.
        /// In dark mode, this border is highly visible in both dark & light background colors.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rectangle"></param>
        /// <param name="foreColor"></param>
        /// <param name="backColor"></param>
        public static void DrawFocusRectangle(this Graphics graphics, Rectangle rectangle, Color foreColor, Color backColor)
        {
            DrawFocusRectangle(graphics, rectangle, foreColor, backColor, true);
        }

        /// <summary>
        /// Draws double border with different colors.
        /// In dark mode, this border is highly visible in both dark & light background colors.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="rectangle"></param>
        /// <param name="foreColor"></param>
        /// <param name="backColor"></param>
        /// <param name="offsetForOddLocations">"Marching ants" reverse direstion.</param>
        public static void DrawFocusRectangle(this Graphics graphics, Rectangle rectangle, Color foreColor, Color backColor, bool offsetForOddLocations)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // Color.Transparent and Color.Empty are different values under !=, so both are checked
            // to skip the background pass.
            if (backColor != Color.Transparent && backColor != Color.Empty)
            {
                using (Pen pen = new Pen(backColor))
                {
                    pen.DashStyle = DashStyle.Dot;
                    if (offsetForOddLocations)
                    {
                        // The background dots start one pixel off from the foreground dots below,
                        // so the two pens interleave and every pixel of the outline gets one
                        // colour or the other. Basing the phase on the parity of X + Y keeps the
                        // pattern aligned to the screen grid when the rectangle moves by one
                        // pixel. With a negative X + Y, % 2 gives -1 and the odd branch is not
                        // taken.
                        pen.DashOffset = ((rectangle.X + rectangle.Y) % 2 == 1) ? 0f : 1f;
                    }
                    else
                    {
                        // Without parity alignment, the foreground keeps its default offset of 0
                        // and the background is shifted by 1, so the two still alternate.
                        pen.DashOffset = 1f;
                    }

                    // Width and Height are reduced by 1 because DrawRectangle with a one-pixel pen
                    // covers Width + 1 by Height + 1 pixels. This keeps the outline inside the
                    // rectangle.
                    graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
                }
            }
            using (Pen pen = new Pen(foreColor))
            {
                pen.DashStyle = DashStyle.Dot;
                if (offsetForOddLocations)
                {
                    pen.DashOffset = ((rectangle.X + rectangle.Y) % 2 == 1) ? 1f : 0f;
                }

                graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
            }
        }

        /// <summary>
        /// Draws a grip at the specified point.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        /// <param name="columnsOfDots">Number of dots in each row of the grip.</param>
        /// <param name="rowsOfDots">Number of dots in each column of the grip.</param>
        /// <remarks>Dots are 4 pixels apart.</remarks>
        public static void DrawGrip(this Graphics graphics, int x, int y, Color color, int columnsOfDots, int rowsOfDots)
        {
            // Dots are 4 pixels apart. For rowsOfDots = 3, the line runs from y + 1 to y + 1 + 11
            // + 1 = y + 13, long enough for the last 2-pixel dot to be drawn in full.
            int maxY = y + 1 + (rowsOfDots * 4 - 2 + 1) + 1;
            using (Pen pen = new Pen(color, 2))
            {
                pen.DashStyle = DashStyle.Dot;
                for (int dotColumnIndex = 0; dotColumnIndex < columnsOfDots; dotColumnIndex++)
                {
                    // The +1 centres the 2-pixel pen on the column, so dot columns cover x..x+1,
                    // x+4..x+5, and so on.
                    int px = x + (dotColumnIndex * 4) + 1;
                    graphics.DrawLine(pen, px, y + 1, px, maxY);
                }
            }
        }

        /// <summary>
        /// Blends two colors together by alpha value specified.
        /// </summary>
        /// <param name="backgroundColor">The background color.</param>
        /// <param name="sourceColor">The source color.</param>
        /// <param name="alpha">The alpha channel an int value range between 0 - 255.</param>
        /// <returns></returns>
        public static Color BlendColors(Color backgroundColor, Color sourceColor, int alpha)
        {
            // Each channel is a weighted average: source * alpha/255 + background * (255 -
            // alpha)/255. Worked example: source 255, background 0, alpha 128 gives 255 * 0.50196
            // = 128. Decimal arithmetic keeps the two weights summing to exactly 1 before the cast
            // truncates toward zero.
            int r = (int)((decimal)(sourceColor.R) * ((decimal)alpha / 255) + (decimal)(backgroundColor.R) * ((decimal)(255 - alpha) / 255));

            int g = (int)((decimal)(sourceColor.G) * ((decimal)alpha / 255) + (decimal)(backgroundColor.G) * ((decimal)(255 - alpha) / 255));

            int b = (int)((decimal)(sourceColor.B) * ((decimal)alpha / 255) + (decimal)(backgroundColor.B) * ((decimal)(255 - alpha) / 255));

            // The result is always opaque. An alpha outside 0-255 can push a channel outside
            // 0-255, and FromArgb then throws ArgumentException.
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Inverts a color.  This inverts the hue but maintains the saturation and value of the original color.
        /// </summary>
        /// <param name="color">The color to invert.</param>
        /// <returns>The inverted color.</returns>
        public static Color Invert(Color color)
        {
            double hue;
            double saturation;
            double value;
            ToHSV(color, out hue, out saturation, out value);

            // now invert the hue
            hue = 360.0d - hue;

            return FromHSV(hue, saturation, value);
        }

        /// <summary>
        /// Gets the hue, saturation, and value of a color.
        /// </summary>
        /// <param name="color">The color to get the hue, saturation, and value for.</param>
        /// <param name="hue">Outputs the hue value (a double between 0 and 360)</param>
        /// <param name="saturation">Outputs the saturation value (a double between 0 and 1)</param>
        /// <param name="value">Outputs the value, or brightness (a double between 0 and 1)</param>
        public static void ToHSV(Color color, out double hue, out double saturation, out double value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            // we purposely don't call color.GetSaturation() or color.GetBrightness() here, 
            // because in opposition to the other methods, these methods calculate black as being
            // completely saturated instead of totally unsaturated, and they calculate white as being
            // completely unsaturated (0) brightness instead of full (1) brightness.

            hue = color.GetHue(); // hue and color.GetHue() return between 0 and 360.
            // This is HSV saturation, (max - min) / max, not the HSL value from
            // Color.GetSaturation. Black is forced to 0 so the division by max never sees zero.
            // For example, RGB(200, 100, 50) gives 1 - 50/200 = 0.75.
            saturation = max == 0 ? 0 : 1d - (1d * min / max);
            // Value is the brightest channel only, so pure red and white both give 1.0.
            value = max / 255d;
        }

        /// <summary>
        /// Creates a new color from a "hue, saturation, and value" model.
        /// </summary>
        /// <param name="hue">The hue. (between 0 and 360)</param>
        /// <param name="saturation">The saturation. (between 0 and 1)</param>
        /// <param name="value">The value (or brightness). (between 0 and 1)</param>
        /// <returns>The color.</returns>
        public static Color FromHSV(double hue, double saturation, double value)
        {
            // Worked example: hue 90 gives hue/60 = 1.5, so hi = 1 (green dominant) and f = 0.5.
            // The "% 6" folds a hue of exactly 360, which Invert produces from a hue of 0, back
            // into sector 0 so it is treated as red.
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = (hue / 60) - Math.Floor(hue / 60);

            // Scaling to 0-255 happens before p, q and t are derived so each channel is rounded
            // only once. Convert.ToInt32 rounds half to even, so 127.5 becomes 128 but 126.5
            // becomes 126.
            value = value * 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - (f * saturation)));
            int t = Convert.ToInt32(value * (1 - ((1 - f) * saturation)));

            // Each sector places v (the brightest channel), p (the darkest) and the rising t or
            // falling q into a different RGB order. Alpha is always 255, so any transparency in
            // the source colour is lost.
            if (hi == 0)
                return Color.FromArgb(255, v, t, p);
            else if (hi == 1)
                return Color.FromArgb(255, q, v, p);
            else if (hi == 2)
                return Color.FromArgb(255, p, v, t);
            else if (hi == 3)
                return Color.FromArgb(255, p, q, v);
            else if (hi == 4)
                return Color.FromArgb(255, t, p, v);
            else
                return Color.FromArgb(255, v, p, q);
        }

        /// <summary>
        /// Checks if 2 different colors have enough contrast so that the user 
        /// can easily distinguish between objects using these colors.
        /// </summary>
        /// <param name="color1">Color of the 1st element.</param>
        /// <param name="color2">Color of the 2nd element.</param>
        /// <returns>Returns "true" if the colors are "contrasting" enough, 
        /// and false otherwise.</returns>
        public static bool HasSufficientContrast(Color color1, Color color2)
        {
            // Sum the differences of the RGB values.  500 was found to be a good cut-off point based on some experimentation, but it is just
            // arbitrary right now.
            int differenceOfR = Math.Max(color1.R, color2.R) - Math.Min(color1.R, color2.R);
            int differenceOfG = Math.Max(color1.G, color2.G) - Math.Min(color1.G, color2.G);
            int differenceOfB = Math.Max(color1.B, color2.B) - Math.Min(color1.B, color2.B);

            // The maximum possible sum is 765 (black against white), so more than 500 needs
            // roughly two thirds of the full range across all three channels. For example, white
            // against RGB(100, 100, 100) sums to 465 and fails, while white against RGB(80, 80,
            // 80) sums to 525 and passes.
            return differenceOfR + differenceOfG + differenceOfB > 500;
        }

        /// <summary>
        /// Draws a rectangle with rounded corners.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pen"></param>
        /// <param name="bounds"></param>
        /// <param name="sizeOfCurve"></param>
        /// <param name="fillBrush">If not null, the brush is used to fill the rounded rectangle.</param>
        /// <remarks>Created to be like the 2007 Microsoft Office theme elements. </remarks>
        public static void DrawRectangleWithRoundedCorners(Graphics g, Pen pen, Rectangle bounds, int sizeOfCurve, Brush fillBrush = null)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                //pen could be drawing lines on the inside or outside of the default bounds be offset by the pen's width
                int boundsOffset = (int)(pen.Width / 2);

                // Each corner arc uses a sizeOfCurve by sizeOfCurve box, so the corner radius is
                // half of sizeOfCurve. A value of 0 gives an arc with a zero-size box, which
                // GraphicsPath rejects with ArgumentException.
                path.AddArc(bounds.Left + boundsOffset, bounds.Top + boundsOffset, sizeOfCurve, sizeOfCurve, 180, 90);
                // The -1 on the right and bottom edges keeps the path inside bounds, for the same
                // reason DrawRectangle needs Width - 1.
                path.AddArc(bounds.Left + bounds.Width - 1 - boundsOffset - sizeOfCurve, bounds.Top + boundsOffset, sizeOfCurve, sizeOfCurve, 270, 90);
                path.AddArc(bounds.Left + bounds.Width - 1 - boundsOffset - sizeOfCurve, bounds.Top + bounds.Height - 1 - boundsOffset - sizeOfCurve, sizeOfCurve, sizeOfCurve, 0, 90);
                path.AddArc(bounds.Left + boundsOffset, bounds.Top + bounds.Height - 1 - boundsOffset - sizeOfCurve, sizeOfCurve, sizeOfCurve, 90, 90);
                path.CloseFigure();

                SmoothingMode originalSmooting = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                if (fillBrush != null)
                {
                    // The fill is drawn first so the outline stays on top of it.
                    g.FillPath(fillBrush, path);
                }
                g.DrawPath(pen, path);

                g.SmoothingMode = originalSmooting;
            }
        }

        /// <summary>
        /// Makes a (bitmap) image translucent
        /// </summary>
        /// <param name="image"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public static Image MakeTranslucent(this Image image, float opacity)
        {
            //create a Color Matrix
            ColorMatrix colorMatrix = new ColorMatrix();

            //set the opacity
            colorMatrix.Matrix33 = opacity;

            //create image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color(opacity) of the image
            attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            //now draw the image
            Bitmap bmp = new Bitmap(image.Width, image.Height);
            using (Graphics gfx = Graphics.FromImage(bmp))
            {
                gfx.SmoothingMode = SmoothingMode.AntiAlias;
                // Matrix33 multiplies the alpha channel. For example, opacity 0.5 turns an opaque
                // pixel into one with alpha 128 and leaves its colour channels as they were.
                gfx.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            return bmp;
        }
    }
}
