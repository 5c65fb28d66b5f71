/*
 * Describes a rectangle on a page, in points, measured from a PositionOrigin corner. Rect yields
 * an iTextSharp Rectangle in bottom-left coordinates, converting a top-left rectangle by mirroring
 * its vertical edges across the page height. Example: with page height 792, a top of 72 and a
 * height of 100 give a bottom of 172, which Rect turns into y running from 620 to 720.
 */
using iTextSharp.text;
using System;

namespace Obnevio.PdfServices.Compression
{
    internal class PositionRect
    {
        public PositionOrigin Origin { get; private set; }
        public float PageWidth { get; private set; }
        public float PageHeight { get; private set; }
        public float RectLeft { get; private set; }
        public float RectRight { get; private set; }
        public float RectTop { get; private set; }
        public float RectBottom { get; private set; }
        /// <summary>
        /// Abs keeps width and height positive under either origin, since top lies below bottom in
        /// one system and above it in the other.
        /// </summary>
        public float RectWidth { get { return Math.Abs(RectRight - RectLeft); } }
        public float RectHeight { get { return Math.Abs(RectBottom - RectTop); } }
        public Rectangle PageSize { get { return new Rectangle(PageWidth, PageHeight); } }
        public Rectangle Rect
        {
            get
            {
                if (Origin == PositionOrigin.BottomLeft)
                {
                    return new Rectangle(RectLeft, RectBottom, RectRight, RectTop);
                }
                else
                {
                    PositionRect converted = new PositionRect(this, PositionOrigin.BottomLeft);
                    return converted.Rect;
                }
            }
        }

        /// <summary>
        /// Right and bottom are found by adding width and height to left and top, which matches a
        /// top-left origin where y grows downward.
        /// </summary>
        public PositionRect
        (
            float pageWidth, float pageHeight,
            float rectLeft, float rectTop, float rectWidth, float rectHeight,
            PositionOrigin origin
        )
        {
            PageWidth = pageWidth;
            PageHeight = pageHeight;
            RectLeft = rectLeft;
            RectRight = rectLeft + rectWidth;
            RectTop = rectTop;
            RectBottom = rectTop + rectHeight;
            Origin = origin;
        }

        /// <summary>
        /// iTextSharp rectangles already use a bottom-left origin, so the edges are copied as they
        /// are.
        /// </summary>
        public PositionRect(Rectangle pageSize, Rectangle rect)
        {
            PageWidth = pageSize.Width;
            PageHeight = pageSize.Height;
            RectLeft = rect.Left;
            RectRight = rect.Right;
            RectTop = rect.Top;
            RectBottom = rect.Bottom;
            Origin = PositionOrigin.BottomLeft;
        }

        /// <summary>
        /// Re-expresses another rectangle under a new origin on the same page. The page size must
        /// be set before the vertical copy, because that copy reads PageHeight.
        /// </summary>
        public PositionRect(PositionRect someRect, PositionOrigin origin)
        {
            PageWidth = someRect.PageWidth;
            PageHeight = someRect.PageHeight;
            Origin = origin;
            CopyFromRectHorz(someRect);
            CopyFromRectVert(someRect);
        }

        private void CopyFromRectHorz(PositionRect someRect)
        {
            if (HasHorizontalFlip(this.Origin, someRect.Origin))
            {
                throw new NotImplementedException(nameof(CopyFromRectHorz));
            }
            RectLeft = someRect.RectLeft;
            RectRight = someRect.RectRight;
        }

        private void CopyFromRectVert(PositionRect someRect)
        {
            if (HasVerticalFlip(this.Origin, someRect.Origin))
            {
                RectTop = PageHeight - someRect.RectTop;
                RectBottom = PageHeight - someRect.RectBottom;
            }
            else
            {
                RectTop = someRect.RectTop;
                RectBottom = someRect.RectBottom;
            }
        }

        private static bool HasHorizontalFlip(PositionOrigin oldOrigin, PositionOrigin newOrigin)
        {
            return false;
        }

        /// <summary>
        /// Any change of origin flips the y axis. HasHorizontalFlip returns false, so x values are
        /// copied unchanged.
        /// </summary>
        private static bool HasVerticalFlip(PositionOrigin oldOrigin, PositionOrigin newOrigin)
        {
            return oldOrigin != newOrigin;
        }
    }
}
