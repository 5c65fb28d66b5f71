using System;
using System.Collections.Generic;
using System.Windows;
using Obnevio.Imaging.Core;

namespace Obnevio.PdfServices.Compression
{
    internal enum LayerType
    {
        ColorLayer,
        StencilLayer,
        OpaqueImageLayer,
        MaskedImageLayer,
        AlphaLayer,
    }

    /// <summary>
    /// One layer of a decomposed page: where it lies (pixel rectangle of the page) and its images. An image may
    /// be smaller than the rectangle (a scaled-down background); it is stretched over the rectangle. Masks are
    /// Gray8 at full size, 0 where the layer is painted and 255 elsewhere.
    /// </summary>
    internal abstract class Layer
    {
        public abstract LayerType LayerType { get; }
        public Int32Rect Rect { get; set; }
        public Bitmap Image { get; set; }
        public Bitmap MaskImage { get; set; }
        public bool HasImage { get { return Image != null; } }
        public bool HasMaskImage { get { return MaskImage != null; } }
    }

    /// <summary>The rectangle filled with one colour.</summary>
    internal class ColorLayer : Layer
    {
        public override LayerType LayerType { get { return LayerType.ColorLayer; } }
        public System.Drawing.Color Color { get; set; }
    }

    /// <summary>The mask's painted pixels filled with one colour.</summary>
    internal class StencilLayer : Layer
    {
        public override LayerType LayerType { get { return LayerType.StencilLayer; } }
        public System.Drawing.Color Color { get; set; }
    }

    /// <summary>An image painted over the whole rectangle.</summary>
    internal class OpaqueImageLayer : Layer
    {
        public override LayerType LayerType { get { return LayerType.OpaqueImageLayer; } }
    }

    /// <summary>An image painted where its bitonal mask says.</summary>
    internal class MaskedImageLayer : Layer
    {
        public override LayerType LayerType { get { return LayerType.MaskedImageLayer; } }
    }

    /// <summary>An image blended through a gray alpha mask.</summary>
    internal class AlphaLayer : Layer
    {
        public override LayerType LayerType { get { return LayerType.AlphaLayer; } }
    }

    /// <summary>
    /// A page decomposition algorithm: it takes a page bitmap and yields the layers that, painted in order,
    /// give the page back. The algorithm owns the layer images.
    /// </summary>
    internal abstract class DecompositionInterface
    {
        protected readonly List<Layer> layers = new List<Layer>();

        public IList<Layer> Layers { get { return layers; } }

        public virtual bool IsFormatSupported(PixelFormat format)
        {
            return format == PixelFormat.Bgr24;
        }

        public abstract void Initialize(Bitmap bitmap);

        internal static int Luma(byte[] data, int offset)
        {
            // BGR order
            return (data[offset + 2] * 299 + data[offset + 1] * 587 + data[offset] * 114) / 1000;
        }

        /// <summary>Gray8 mask of the dark (text) pixels: 0 where the luma is below the threshold, 255 elsewhere.</summary>
        internal static Bitmap DarkMask(Bitmap page, int threshold, out int count, out System.Drawing.Color meanDark, out System.Drawing.Color meanLight)
        {
            var mask = new Bitmap(page.Width, page.Height, PixelFormat.Gray8);
            long[] dark = new long[3], light = new long[3];
            count = 0;
            int lightCount = 0;
            for (int y = 0; y < page.Height; y++)
            {
                for (int x = 0; x < page.Width; x++)
                {
                    int o = y * page.Stride + x * 3;
                    bool isDark = Luma(page.Data, o) < threshold;
                    mask.Data[y * mask.Stride + x] = isDark ? (byte)0 : (byte)255;
                    long[] sum = isDark ? dark : light;
                    sum[0] += page.Data[o + 2]; sum[1] += page.Data[o + 1]; sum[2] += page.Data[o];
                    if (isDark) count++; else lightCount++;
                }
            }
            meanDark = Mean(dark, count);
            meanLight = Mean(light, lightCount);
            return mask;
        }

        static System.Drawing.Color Mean(long[] sum, int count)
        {
            return count == 0 ? System.Drawing.Color.White
                : System.Drawing.Color.FromArgb((int)(sum[0] / count), (int)(sum[1] / count), (int)(sum[2] / count));
        }

        /// <summary>The page with the masked (dark) pixels replaced by the background colour, scaled by the factor.</summary>
        internal static Bitmap Background(Bitmap page, Bitmap mask, System.Drawing.Color fill, double scale)
        {
            int w = Math.Max(1, (int)Math.Round(page.Width * scale)), h = Math.Max(1, (int)Math.Round(page.Height * scale));
            var background = new Bitmap(w, h, PixelFormat.Bgr24);
            for (int y = 0; y < h; y++)
            {
                int sy = Math.Min(page.Height - 1, (int)(y / scale));
                for (int x = 0; x < w; x++)
                {
                    int sx = Math.Min(page.Width - 1, (int)(x / scale));
                    int so = sy * page.Stride + sx * 3, d = y * background.Stride + x * 3;
                    if (mask.Data[sy * mask.Stride + sx] == 0)
                    {
                        background.Data[d] = fill.B; background.Data[d + 1] = fill.G; background.Data[d + 2] = fill.R;
                    }
                    else
                    {
                        background.Data[d] = page.Data[so]; background.Data[d + 1] = page.Data[so + 1]; background.Data[d + 2] = page.Data[so + 2];
                    }
                }
            }
            return background;
        }
    }

    /// <summary>
    /// Looks at a page for the cases that need no decomposition: every pixel the same, only grays, or only black
    /// and white.
    /// </summary>
    internal class ColorSpecialCaseDetect : DecompositionInterface
    {
        public bool IsSamePixelValue { get; private set; }
        public bool IsGray { get; private set; }
        public bool IsBlackWhite { get; private set; }

        public override void Initialize(Bitmap bitmap)
        {
            bool same = true, gray = true, blackWhite = true;
            byte b0 = bitmap.Data[0], g0 = bitmap.Data[1], r0 = bitmap.Data[2];
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int o = y * bitmap.Stride + x * 3;
                    byte b = bitmap.Data[o], g = bitmap.Data[o + 1], r = bitmap.Data[o + 2];
                    same &= b == b0 && g == g0 && r == r0;
                    bool isGray = b == g && g == r;
                    gray &= isGray;
                    blackWhite &= isGray && (r == 0 || r == 255);
                }
            }
            IsSamePixelValue = same;
            IsGray = gray;
            IsBlackWhite = blackWhite;
        }
    }

    /// <summary>
    /// Colour pages: the dark pixels keep their own colours in a full-resolution masked image over a
    /// half-resolution background from which they are removed.
    /// </summary>
    internal class December2016 : DecompositionInterface
    {
        public override void Initialize(Bitmap bitmap)
        {
            layers.Clear();
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            Bitmap mask = DarkMask(bitmap, 128, out int darkCount, out _, out System.Drawing.Color meanLight);
            layers.Add(new OpaqueImageLayer { Rect = rect, Image = Background(bitmap, mask, meanLight, 0.5) });
            if (darkCount == 0)
            {
                mask.Dispose();
                return;
            }
            var foreground = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Bgr24);
            Array.Copy(bitmap.Data, foreground.Data, bitmap.Data.Length);
            layers.Add(new MaskedImageLayer { Rect = rect, Image = foreground, MaskImage = mask });
        }
    }

    /// <summary>
    /// Document pages in general: a page of one colour becomes a colour layer; otherwise the dark pixels become a
    /// stencil in their mean colour over a background scaled down to ColorLayerScalePercent.
    /// </summary>
    internal class DocumentContrastAlphaTwo : DecompositionInterface
    {
        public double ColorLayerScalePercent { get; set; } = 12.5;

        public override void Initialize(Bitmap bitmap)
        {
            layers.Clear();
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var detect = new ColorSpecialCaseDetect();
            detect.Initialize(bitmap);
            if (detect.IsSamePixelValue)
            {
                layers.Add(new ColorLayer { Rect = rect, Color = System.Drawing.Color.FromArgb(bitmap.Data[2], bitmap.Data[1], bitmap.Data[0]) });
                return;
            }
            Bitmap mask = DarkMask(bitmap, 128, out int darkCount, out System.Drawing.Color meanDark, out System.Drawing.Color meanLight);
            layers.Add(new OpaqueImageLayer { Rect = rect, Image = Background(bitmap, mask, meanLight, ColorLayerScalePercent / 100.0) });
            if (darkCount == 0)
            {
                mask.Dispose();
                return;
            }
            layers.Add(new StencilLayer { Rect = rect, MaskImage = mask, Color = meanDark });
        }
    }
}
