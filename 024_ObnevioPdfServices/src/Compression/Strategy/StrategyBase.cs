/*
 * Holds what every page strategy shares: the page size and pixel-to-point factors taken from the
 * source image, helpers that copy between the compression Bitmap and LfBitmapSource types, and the
 * AddLayer overloads that turn decomposition layers into image writers. Each AddLayer converts the
 * layer's pixel rectangle to a top-left PositionRect in points, copies its bitmaps, builds a
 * writer and appends it to m_pageParts. WriteToPdfPage then draws the parts in the order they were
 * added, so later parts paint over earlier ones.
 */
using Obnevio.Imaging.Core;
using Obnevio.PdfServices.Compression.ImageWriters;
using System.Collections.Generic;
using System.Windows.Media;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Windows;

namespace Obnevio.PdfServices.Compression.Strategy
{
    internal class StrategyBase
    {
        /// <summary>
        /// Holds the writers in insertion order, which is also their drawing order on the page.
        /// </summary>
        protected List<ImageWriter> m_pageParts = new List<ImageWriter>();
        public Rectangle PageSize { get; protected set; }
        protected int m_pageWidthPixels;
        protected int m_pageHeightPixels;
        protected double m_pageDpiX;
        protected double m_pageDpiY;
        protected double m_pixelsToPointsHorz;
        protected double m_pixelsToPointsVert;

        // Needs to be called first, if anything else is going to work.
        protected void UpdatePageSizeFromImage(LfBitmapSource image)
        {
            // Until this runs, the factors are 0 and PageSize is null, so the other helpers cannot
            // produce positions. Example: at 300 DPI one pixel is 72 / 300 = 0.24 points, so a
            // 2550x3300 pixel page becomes 612x792 points.
            m_pageDpiX = image.DpiX;
            m_pageDpiY = image.DpiY;
            float inchToPoints = iTextSharp.text.Utilities.InchesToPoints(1.0f);
            m_pixelsToPointsHorz = inchToPoints / m_pageDpiX;
            m_pixelsToPointsVert = inchToPoints / m_pageDpiY;
            m_pageWidthPixels = image.PixelWidth;
            m_pageHeightPixels = image.PixelHeight;
            float pageWidth = (float)(m_pixelsToPointsHorz * m_pageWidthPixels);
            float pageHeight = (float)(m_pixelsToPointsVert * m_pageHeightPixels);
            PageSize = new Rectangle(pageWidth, pageHeight);
        }

        protected PositionRect FromPixelRectToPositionRect(Int32Rect pixelRect)
        {
            // Example: at 300 DPI, a pixel rect at (100, 200) sized 50x25 becomes left 24, top 48,
            // width 12 and height 6 points. These are measured from the top-left corner, and
            // PositionRect.Rect later flips them for PDF.
            float left = (float)(m_pixelsToPointsHorz * pixelRect.X);
            float top = (float)(m_pixelsToPointsVert * pixelRect.Y);
            float width = (float)(m_pixelsToPointsHorz * pixelRect.Width);
            float height = (float)(m_pixelsToPointsVert * pixelRect.Height);
            return new PositionRect(PageSize.Width, PageSize.Height, left, top, width, height, PositionOrigin.TopLeft);
        }

        // NOTE: The width and height of the two bitmaps must be the same.
        protected LfWriteableBitmap CopyToLfBitmap(Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            System.Windows.Media.PixelFormat format = BitmapUtil.ToWicPixelFormat(bitmap.Format);
            // The copy is stamped with the page resolution and is owned by the caller. If the copy
            // fails, it is disposed before the exception propagates.
            LfWriteableBitmap image = new LfWriteableBitmap(width, height, m_pageDpiX, m_pageDpiY, format);
            try
            {
                LfWriteableBitmapAdapter adapterBmp = new LfWriteableBitmapAdapter(image);
                BitmapUtil.CopyBitmap(bitmap, adapterBmp);
                return image;
            }
            catch
            {
                image.Dispose();
                throw;
            }
        }

        // NOTE: The width and height of the two bitmaps must be the same.
        protected Bitmap CopyToCompressionBitmap(LfBitmapSource bitmap)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;

            // Converts to Bgr24 only when needed, so Gray8 input is expanded to three channels.
            // The temporary conversion is disposed after the copy, and the caller owns the
            // returned Bitmap.
            using (var maybeConverted = new PdfImageUtility.MaybeConverted(bitmap, System.Windows.Media.PixelFormats.Bgr24))
            {
                Bitmap image = new Bitmap(width, height, PixelFormats.Bgr24);
                try
                {
                    BitmapUtil.CopyBitmap(new LfBitmapSourceAdapter(maybeConverted.Image), image);
                    return image;
                }
                catch
                {
                    image.Dispose();
                    throw;
                }
            }
        }

        protected LfBitmapSource MakeBitonal(LfBitmapSource bitmap)
        {
            // Wraps the bitmap in a grayscale threshold at 128; the caller disposes the result.
            return new LfGrayscaleThresholdBitmap(bitmap, 128);
        }

        public void WriteToPdfPage(Document pdfDocument, PdfWriter pdfWriter)
        {
            // Parts are drawn in list order, so a stencil added after an opaque image lands on top
            // of it.
            foreach (var pagePart in m_pageParts)
            {
                pagePart.WriteToPdfPage(pdfDocument, pdfWriter);
            }
        }

        // All the AddLayer() methods copy the relevant layer data into LfWriteableBitmap.
        // Layer images can be enormous in memory, so copying by each layer and disposing after
        // copy saves memory (CPU time is not a concern).
        protected void AddLayer(AlphaLayer layer, ImageOption imageOption, MaskOption maskOption)
        {
            // Writers are built while the copied bitmaps are alive, and the copies are disposed
            // right after. Each writer must therefore take what it needs in its constructor, as
            // AlphaImageWriter does.
            var positionRect = FromPixelRectToPositionRect(layer.Rect);

            using (var image = CopyToLfBitmap(layer.Image))
            using (var maskImage = CopyToLfBitmap(layer.MaskImage))
            {
                m_pageParts.Add(new AlphaImageWriter(positionRect, image, imageOption, maskImage, maskOption));
            }
        }

        protected void AddLayer(ColorLayer layer)
        {
            var positionRect = FromPixelRectToPositionRect(layer.Rect);
            var color = new iTextSharp.text.BaseColor(layer.Color);
            m_pageParts.Add(new ColorRectWriter(positionRect, color));
        }

        protected void AddLayer(MaskedImageLayer layer, ImageOption imageOption, MaskPolarity maskPolarity)
        {
            var positionRect = FromPixelRectToPositionRect(layer.Rect);

            using (var image = CopyToLfBitmap(layer.Image))
            using (var maskImage = CopyToLfBitmap(layer.MaskImage))
            using (var bitonalMaskImage = MakeBitonal(maskImage))
            {
                m_pageParts.Add(new MaskedImageWriter(positionRect, image, imageOption, bitonalMaskImage, maskPolarity));
            }
        }

        protected void AddLayer(OpaqueImageLayer layer, ImageOption imageOption)
        {
            var positionRect = FromPixelRectToPositionRect(layer.Rect);

            using (var image = CopyToLfBitmap(layer.Image))
            {
                m_pageParts.Add(new OpaqueImageWriter(positionRect, image, imageOption));
            }
        }

        protected void AddLayer(StencilLayer layer, MaskPolarity maskPolarity)
        {
            var positionRect = FromPixelRectToPositionRect(layer.Rect);

            // A stencil layer contributes only its mask and its color; no image is copied.
            var color = new iTextSharp.text.BaseColor(layer.Color);

            using (var maskImage = CopyToLfBitmap(layer.MaskImage))
            using (var bitonalMaskImage = MakeBitonal(maskImage))
            {
                m_pageParts.Add(new StencilWriter(positionRect, bitonalMaskImage, color, maskPolarity));
            }
        }
    }
}
