/*
 * Lays out a page that is just the whole image, encoded as one page-sized CCITT bitonal image. The
 * page size is taken from the image's pixel dimensions and resolution.
 */
using Obnevio.Imaging.Core;
using Obnevio.PdfServices.Compression.ImageWriters;

namespace Obnevio.PdfServices.Compression.Strategy
{
    internal class BitonalStrategy : StrategyBase
    {
        public BitonalStrategy(LfBitmapSource image)
        {
            UpdatePageSizeFromImage(image);
            PositionRect positionRect = new PositionRect(PageSize, PageSize);
            ImageOption imageOption = new ImageOption
            {
                Fidelity = ImageFidelity.Bitonal
            };
            m_pageParts.Add(new OpaqueImageWriter(positionRect, image, imageOption));
        }
    }
}
