/*
 * Builds the drawing parts for one page from a scanned image, all inside the constructor. A 24-bit
 * BGR or 8-bit gray image is copied into a BGR bitmap and split by a decomposition algorithm into
 * layers: solid color rectangles, colored stencils, opaque images, masked images and alpha-masked
 * images. Each layer is copied into a writer in m_pageParts. Any other format goes straight to the
 * fallback, which places the whole image as one page-sized picture. The fallback also runs if the
 * algorithm throws, and if both fail, their exceptions are thrown together in an
 * AggregateException.
 */
using Obnevio.Imaging.Core;
using Obnevio.PdfServices.Compression.ImageWriters;
using System;
using System.Collections.Generic;

namespace Obnevio.PdfServices.Compression.Strategy
{
    internal class MainStrategy : StrategyBase
    {
        public double ColorLayerScalePercent
        {
            get
            { return m_colorLayerScalePercent; }
            set
            {
                // Accepts 0.001 through 100.001 and rejects NaN and infinities, so 0.0005 or 150
                // throws ArgumentOutOfRangeException.
                if (double.IsNaN(value) || double.IsInfinity(value) || value < 0.001 || 100.001 < value)
                {
                    throw new ArgumentOutOfRangeException("value", nameof(MainStrategy) + "." + nameof(ColorLayerScalePercent));
                }

                m_colorLayerScalePercent = value;
            }
        }

        /// <summary>
        /// TryCreateAlgo reads this field during the constructor, when it still holds this initial
        /// value.
        /// </summary>
        private double m_colorLayerScalePercent = 12.5; // It's a default value that works well.

        public MainStrategy(LfBitmapSource image)
        {
            UpdatePageSizeFromImage(image);
            // Only Bgr24 and Gray8 reach the algorithm; a Bgra32 page, for example, becomes a
            // single JPEG at quality 75.
            if (!IsFormatProcessable(image.Format))
            {
                ProcessFallback(image);
                return;
            }
            bool didAlgorithmWork = false;
            List<Exception> exceptions = new List<Exception>();
            try
            {
                ProcessAlgorithm(image);
                didAlgorithmWork = true;
            }
            catch (Exception x)
            {
                exceptions.Add(x);
            }
            // A failure in ProcessAlgorithm is kept rather than rethrown, so the fallback still
            // gets a chance. Any parts added before the failure remain in m_pageParts.
            if (!didAlgorithmWork)
            {
                try
                {
                    ProcessFallback(image);
                    didAlgorithmWork = true;
                }
                catch (Exception x)
                {
                    exceptions.Add(x);
                }
            }
            if (!didAlgorithmWork && exceptions.Count > 0)
            {
                // If there are multiple exceptions, throw them all in an AggregateException.
                throw new AggregateException(exceptions);
            }
        }

        private void ProcessAlgorithm(LfBitmapSource image)
        {
            // The compression bitmap is always Bgr24, whatever the source format, and it is
            // disposed after the layers have been copied out.
            using (Bitmap compressionBitmap = CopyToCompressionBitmap(image))
            {
                // Apply algorithm.
                DecompositionInterface probe = TryCreateAlgo(compressionBitmap.Format);
                if (null == probe)
                {
                    // Throwing here sends the constructor to the fallback.
                    throw new Exception("None of the PDF compression algorithms are applicable to this pixel format.");
                }

                probe.Initialize(compressionBitmap);

                // Get result image(s).
                try
                {
                    // Opaque and masked image layers use JPEG at quality 50. Alpha masks use JPEG
                    // at quality 30 with normal polarity.
                    ImageOption opaqueImageOption = new ImageOption
                    {
                        Fidelity = ImageFidelity.Lossy,
                        Quality = 50
                    };
                    MaskOption maskOption = new MaskOption(ImageFidelity.Lossy, 30, MaskPolarity.Normal);
                    foreach (var layer in probe.Layers)
                    {
                        // Stencils keep normal polarity while masked images invert theirs. Layer
                        // types not listed here are skipped.
                        switch (layer.LayerType)
                        {
                            case LayerType.ColorLayer:
                                AddLayer(layer as ColorLayer);
                                break;
                            case LayerType.StencilLayer:
                                AddLayer(layer as StencilLayer, MaskPolarity.Normal);
                                break;
                            case LayerType.OpaqueImageLayer:
                                AddLayer(layer as OpaqueImageLayer, opaqueImageOption);
                                break;
                            case LayerType.MaskedImageLayer:
                                AddLayer(layer as MaskedImageLayer, opaqueImageOption, MaskPolarity.Inverted);
                                break;
                            case LayerType.AlphaLayer:
                                AddLayer(layer as AlphaLayer, opaqueImageOption, maskOption);
                                break;
                        }
                    }
                }
                finally
                {
                    // contract of DecompositionInterface.Layers: DecompositionInterface owns images...
                    //      disposing of the images is safe because we deep copy each layer above in AddLayer above
                    foreach (var layer in probe.Layers)
                    {
                        // This cleanup runs even when an AddLayer call throws, so every image and
                        // mask the layers report is released.
                        if (layer.HasImage)
                        {
                            layer.Image.Dispose();
                        }
                        if (layer.HasMaskImage)
                        {
                            layer.MaskImage.Dispose();
                        }
                    }
                }
            }
        }

        // Tries to instantiate a decomp algo. Given the pixel format of the image,
        // we can apply only a subset of algos. If more than one of the algos apply,
        // we select based on internal budget of which algo does the best on the most
        // documents/at the best speed.
        private DecompositionInterface TryCreateAlgo(PixelFormat format)
        {
            // Returns null when the detector does not support the format. ProcessAlgorithm turns
            // that null into an exception, and the constructor then uses the fallback.
            ColorSpecialCaseDetect fastDetect = new ColorSpecialCaseDetect();
            if (!fastDetect.IsFormatSupported(format))
            {
                return null;
            }
            // December2016 is tried only for images not flagged by IsSamePixelValue, IsGray or
            // IsBlackWhite. Otherwise, or if it rejects the format, DocumentContrastAlphaTwo is
            // used with the current color-layer scale.
            if (!fastDetect.IsSamePixelValue && !fastDetect.IsGray && !fastDetect.IsBlackWhite)
            {
                December2016 probe = new December2016();
                if (probe.IsFormatSupported(format))
                {
                    return probe;
                }
            }
            DocumentContrastAlphaTwo m_decomposer = new DocumentContrastAlphaTwo();
            if (m_decomposer.IsFormatSupported(format))
            {
                m_decomposer.ColorLayerScalePercent = m_colorLayerScalePercent;
                return m_decomposer;
            }
            return null;
        }

        private void ProcessFallback(LfBitmapSource image)
        {
            PositionRect positionRect = new PositionRect(PageSize, PageSize);
            // BlackWhite pages become one CCITT image, and the final branch makes one JPEG at
            // quality 75.
            if (image.Format == System.Windows.Media.PixelFormats.BlackWhite)
            {
                ImageOption imageOption = new ImageOption
                {
                    Fidelity = ImageFidelity.Bitonal
                };
                m_pageParts.Add(new OpaqueImageWriter(positionRect, image, imageOption));
            }
            else if (IsIndexed(image.Format))
            {
                ImageOption imageOption = new ImageOption
                {
                    Fidelity = ImageFidelity.Indexed
                };
                m_pageParts.Add(new OpaqueImageWriter(positionRect, image, imageOption));
            }
            else
            {
                ImageOption imageOption = new ImageOption
                {
                    Fidelity = ImageFidelity.Lossy,
                    Quality = 75
                };
                m_pageParts.Add(new OpaqueImageWriter(positionRect, image, imageOption));
            }
        }

        private bool IsFormatProcessable(System.Windows.Media.PixelFormat format)
        {
            return format == System.Windows.Media.PixelFormats.Bgr24 || format == System.Windows.Media.PixelFormats.Gray8;
        }

        private bool IsIndexed(System.Windows.Media.PixelFormat format)
        {
            return format == System.Windows.Media.PixelFormats.Indexed1 || format == System.Windows.Media.PixelFormats.Indexed2 || format == System.Windows.Media.PixelFormats.Indexed4 || format == System.Windows.Media.PixelFormats.Indexed8;
        }
    }
}
