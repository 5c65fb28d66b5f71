/*
 * Converts rectangles and points between pixel coordinates of the designer's current sample image
 * and a scale on which the image's width and height each span 0 to 10000. When there is no current
 * item designer or sample image, the value is returned unchanged. Both directions share
 * MultiplyPoint, which rounds each result to an int.
 */
using System;
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public static class Extensions
    {
        public static Rectangle PixelsToPercent(this Rectangle rect)
        {
            if (BPManager.Instance.CurrentItemDesigner == null || BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == null)
            {
                return rect;
            }
            Size size = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.Size;
            // For an image 2000 pixels wide, x = 500 becomes 500 times 10000 / 2000 = 2500, and
            // PercentToPixels turns 2500 back into 500.
            return MultiplyRegion(rect, ((float)10000) / size.Width, ((float)10000) / size.Height);
        }

        public static Rectangle PercentToPixels(this Rectangle rect)
        {
            if (BPManager.Instance.CurrentItemDesigner == null || BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == null)
            {
                return rect;
            }
            Size size = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.Size;
            return MultiplyRegion(rect, ((float)size.Width) / 10000, ((float)size.Height) / 10000);
        }

        public static Point PercentToPixels(this Point point)
        {
            if (BPManager.Instance.CurrentItemDesigner == null || BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == null)
            {
                return point;
            }
            Size size = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.Size;
            return MultiplyPoint(point, ((float)size.Width) / 10000, ((float)size.Height) / 10000);
        }

        public static Point PixelsToPercent(this Point point)
        {
            if (BPManager.Instance.CurrentItemDesigner == null || BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == null)
            {
                return point;
            }
            Size size = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.Size;
            return MultiplyPoint(point, ((float)10000) / size.Width, ((float)10000) / size.Height);
        }

        private static Rectangle MultiplyRegion(Rectangle rect, float multX, float multY)
        {
            // Rectangle returns int values so multiply by the point location then create a new region.
            rect.Location = MultiplyPoint(rect.Location, multX, multY);
            // Width and height are scaled and rounded separately from the location rather than
            // derived from scaled corners, so a round trip can change size or position by a pixel.
            rect.Size = new Size((int)Math.Round(rect.Width * multX), (int)Math.Round(rect.Height * multY));
            return rect;
        }

        private static Point MultiplyPoint(Point point, float multX, float multY)
        {
            // Math.Round sends halves to the nearest even number, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            point = new Point((int)Math.Round(point.X * multX), (int)Math.Round(point.Y * multY));
            return point;
        }
    }
}
