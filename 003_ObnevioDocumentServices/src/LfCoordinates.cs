using System;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess;
using iTextSharp.text;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Maps page-image pixel coordinates (origin top left, y down) to PDF points on the page the image was
    /// scaled onto (origin bottom left, y up). Ratio is the image's Y/X DPI ratio: annotation positions are
    /// stored in X-DPI units, so y values are stretched by it. RotationAngle (0, 90, 180, 270) is the angle
    /// the image was turned by to lie upright on the page.
    /// </summary>
    internal class LfCoordinates
    {
        readonly float imageWidth, imageHeight, pdfWidth, pdfHeight, ratio;

        public LfCoordinates(float imageWidth, float imageHeight, float pdfWidth, float pdfHeight, float ratio, int rotationAngle)
        {
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
            this.pdfWidth = pdfWidth;
            this.pdfHeight = pdfHeight;
            this.ratio = ratio;
            RotationAngle = ((rotationAngle % 360) + 360) % 360;
        }

        public int RotationAngle { get; private set; }

        public System.Windows.Point TransformToPdf(LfPoint point)
        {
            double x = point.X, y = point.Y * ratio;
            double w = imageWidth, h = imageHeight;
            // turn the point with the image: (x, y) in an image of w x h
            switch (RotationAngle)
            {
                case 90: { double t = x; x = h - y; y = t; double s = w; w = h; h = s; break; }
                case 180: x = w - x; y = h - y; break;
                case 270: { double t = x; x = y; y = w - t; double s = w; w = h; h = s; break; }
            }
            double sx = w > 0 ? pdfWidth / w : 1, sy = h > 0 ? pdfHeight / h : 1;
            return new System.Windows.Point(x * sx, pdfHeight - y * sy);
        }

        public Rectangle TransformToPdf(LfRectangle rect)
        {
            var a = TransformToPdf(new LfPoint(rect.Left, rect.Top));
            var b = TransformToPdf(new LfPoint(rect.Right, rect.Bottom));
            return new Rectangle((float)Math.Min(a.X, b.X), (float)Math.Min(a.Y, b.Y), (float)Math.Max(a.X, b.X), (float)Math.Max(a.Y, b.Y));
        }
    }
}
