namespace Obnevio.Metadata.UI.Utility
{
    using Obnevio.Metadata.UI.Properties;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Contains some utility functions that deal with icons.
    /// </summary>
    [CLSCompliant(false)]
    public static class IconsUtil
    {
        /// <summary>
        /// LargeIcon is 0, the absence of SmallIcon, so it cannot be tested for as a set bit.
        /// </summary>
        [Flags]
        private enum SHGFI : uint
        {
            /// <summary>Get icon.</summary>
            Icon = 0x000000100,
            /// <summary>Get display name.</summary>
            DisplayName = 0x000000200,
            /// <summary>Get type name.</summary>
            TypeName = 0x000000400,
            /// <summary>Get attributes.</summary>
            Attributes = 0x000000800,
            /// <summary>Get icon location.</summary>
            IconLocation = 0x000001000,
            /// <summary>Return exe type.</summary>
            ExeType = 0x000002000,
            /// <summary>Get system icon index.</summary>
            SysIconIndex = 0x000004000,
            /// <summary>Put a link overlay on icon.</summary>
            LinkOverlay = 0x000008000,
            /// <summary>Show icon in selected state.</summary>
            Selected = 0x000010000,
            /// <summary>Get only specified attributes.</summary>
            Attr_Specified = 0x000020000,
            /// <summary>Get large icon.</summary>
            LargeIcon = 0x000000000,
            /// <summary>Get small icon.</summary>
            SmallIcon = 0x000000001,
            /// <summary>Get open icon.</summary>
            OpenIcon = 0x000000002,
            /// <summary>Get shell size icon.</summary>
            ShellIconSize = 0x000000004,
            /// <summary>pszPath is a pidl.</summary>
            PIDL = 0x000000008,
            /// <summary>Use passed dwFileAttribute.</summary>
            UseFileAttributes = 0x000000010,
            /// <summary>Apply the appropriate overlays.</summary>
            AddOverlays = 0x000000020,
            /// <summary>Get the index of the overlay.</summary>
            OverlayIndex = 0x000000040,
        }

        [Flags]
        private enum FileAttributes : uint
        {
            /// <summary>
            /// Readonly.
            /// </summary>
            Readonly = 1,
            /// <summary>
            /// Hidden.
            /// </summary>
            Hidden = 2,
            /// <summary>
            /// System.
            /// </summary>
            System = 4,
            /// <summary>
            /// Directory.
            /// </summary>
            Directory = 16,
            /// <summary>
            /// Archive.
            /// </summary>
            Archive = 32,
            /// <summary>
            /// Device.
            /// </summary>
            Device = 64,
            /// <summary>
            /// Normal.
            /// </summary>
            Normal = 128,
            /// <summary>
            /// Temporary.
            /// </summary>
            Temporary = 256,
            /// <summary>
            ///  Sparse File.
            /// </summary>
            SparseFile = 512,
            /// <summary>
            /// Reparse point.
            /// </summary>
            ReparsePoint = 1024,
            /// <summary>
            /// Compressed.
            /// </summary>
            Compressed = 2048,
            /// <summary>
            /// Offline.
            /// </summary>
            Offline = 4096,
            /// <summary>
            /// Content Indexed.
            /// </summary>
            NotContentIndexed = 8192,
            /// <summary>
            /// Encrypted.
            /// </summary>
            Encrypted = 16384,
            /// <summary>
            ///  Virtual.
            /// </summary>
            Virtual = 65536
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            /// <summary>Handle to icon.</summary>
            public IntPtr hIcon;
            /// <summary>Index of icon.</summary>
            public int iIcon;
            /// <summary>User defined data.</summary>
            public uint dwAttributes;
            /// <summary>File name, with extension.</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String szDisplayName;
            /// <summary>File type.</summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public String szTypeName;
            /// <summary>
            /// A struct cannot declare a parameterless constructor here, so the bool only selects
            /// this overload. Its value is ignored.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero;
                iIcon = 0;
                dwAttributes = 0;
                szDisplayName = "";
                szTypeName = "";
            }
        };

        /// <summary>
        /// The size of the small icon in pixels.
        /// </summary>
        public const int SMALL_ICON_SIZE = 16;

        /// <summary>
        /// The size of the large icon in pixels.
        /// </summary>
        public const int LARGE_ICON_SIZE = 32;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phIconLarge, IntPtr[] phIconSmall, int nIcons);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int DestroyIcon(IntPtr hIcon);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        private static Bitmap InnerDrawOverlayIcon(Image original, Image overlay, bool isLarge, bool overlayLeft)
        {
            // The original is rescaled to 32×32 or 16×16, whatever its own size.
            Bitmap bitmap = new Bitmap(original, isLarge ? new Size(IconsUtil.LARGE_ICON_SIZE, IconsUtil.LARGE_ICON_SIZE) : new Size(IconsUtil.SMALL_ICON_SIZE, IconsUtil.SMALL_ICON_SIZE));

            Bitmap overlayImage = new Bitmap(overlay);

            // The overlay is anchored to the bottom edge. For example, an 8×8 overlay on a 16×16
            // icon starts at (0,8) on the left or (8,8) on the right.
            Point startPixel = new Point();
            if (overlayLeft)
            {
                startPixel.X = 0;
                startPixel.Y = Math.Max(0, bitmap.Height - overlayImage.Height);
            }
            else
            {
                startPixel.X = Math.Max(0, bitmap.Width - overlayImage.Width);
                startPixel.Y = Math.Max(0, bitmap.Height - overlayImage.Height);
            }

            for (int i = 0, y = startPixel.Y; i < overlayImage.Height; i++, y++)
            {
                for (int j = 0, x = startPixel.X; j < overlayImage.Width; j++, x++)
                {
                    if (overlayLeft)
                    {
                        // On the left, overlay pixels replace the base pixels as they are, alpha
                        // included.
                        bitmap.SetPixel(x, y, overlayImage.GetPixel(j, i));
                    }
                    else
                    {
                        Color originalColor = bitmap.GetPixel(x, y);
                        Color currentColor = overlayImage.GetPixel(j, i);
                        int r, g, b, a;
                        // On the right, pure white (any alpha) counts as see-through and keeps the
                        // base pixel. Every other colour replaces it, alpha included.
                        if (currentColor.R == 255 && currentColor.G == 255 && currentColor.B == 255) //white
                        {
                            r = originalColor.R;
                            g = originalColor.G;
                            b = originalColor.B;
                            a = originalColor.A;
                        }
                        else
                        {
                            r = currentColor.R;
                            g = currentColor.G;
                            b = currentColor.B;
                            a = currentColor.A;
                        }
                        bitmap.SetPixel(x, y, Color.FromArgb(a, r, g, b));
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The handle arrays are swapped for small icons. This way largeIcons[0] always holds the
        /// icon of the requested size.
        /// </summary>
        private static Icon IconFromExtension(string extension, bool isLarge)
        {
            int numIcons = 0;
            IntPtr[] smallIcons = new IntPtr[] { IntPtr.Zero };
            IntPtr[] largeIcons = new IntPtr[] { IntPtr.Zero };
            try
            {
                if (isLarge)
                    numIcons = IconsUtil.ExtractIconEx(extension, 0, largeIcons, smallIcons, 1);
                else
                    numIcons = IconsUtil.ExtractIconEx(extension, 0, smallIcons, largeIcons, 1);

                if (numIcons > 0 && largeIcons[0] != IntPtr.Zero)
                {
                    // The icon is cloned because the handle it wraps is destroyed in the finally
                    // block.
                    return (Icon)Icon.FromHandle(largeIcons[0]).Clone();
                }
                else
                    return null;
            }
            finally
            {
                // Both handles are destroyed on every path, including the unused size.
                foreach (IntPtr ptr in largeIcons)
                {
                    if (ptr != IntPtr.Zero)
                        DestroyIcon(ptr);
                }
                foreach (IntPtr ptr in smallIcons)
                {
                    if (ptr != IntPtr.Zero)
                        DestroyIcon(ptr);
                }
            }
        }

        private static Icon IconFromExtensionShell(string extension, bool isLarge)
        {
            SHFILEINFO shinfo = new SHFILEINFO(true);
            int cbFileInfo = Marshal.SizeOf(shinfo);
            SHGFI flags;
            if (isLarge)
            {
                // UseFileAttributes makes the shell answer from the extension and the given
                // attribute alone. The file need not exist.
                flags = SHGFI.Icon | SHGFI.UseFileAttributes;
            }
            else
            {
                flags = SHGFI.Icon | SHGFI.SmallIcon | SHGFI.UseFileAttributes;
            }

            IconsUtil.SHGetFileInfo(extension, (uint)IconsUtil.FileAttributes.Temporary, out shinfo, (uint)cbFileInfo, (uint)flags);
            try
            {
                return (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            }
            finally
            {
                if (shinfo.hIcon != IntPtr.Zero)
                    DestroyIcon(shinfo.hIcon);
            }
        }

        private static void ColorToHSV(Color color, out double hue, out double saturation, out double value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            hue = color.GetHue();
            // Black gives saturation 0 rather than dividing by zero. For example, (200,100,50)
            // gives 1 - 50/200 = 0.75.
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }

        private static Color ColorFromHSV(double hue, double saturation, double value)
        {
            // hi is the 60° sector, 0 to 5. The modulo folds a hue of 360 back into sector 0.
            int hi = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
            double f = (hue / 60) - Math.Floor(hue / 60);

            value = value * 255;
            int v = Convert.ToInt32(value);
            int p = Convert.ToInt32(value * (1 - saturation));
            int q = Convert.ToInt32(value * (1 - (f * saturation)));
            // For example, hue 120, saturation 1 and value 1 give hi 2, f 0, v 255 and p 0,
            // producing (0,255,0).
            int t = Convert.ToInt32(value * (1 - ((1 - f) * saturation)));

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
        /// Gets an icon according to file extension.
        /// </summary>
        /// <param name="extension">File extension.</param>
        /// <param name="isLarge">true if the large icon is desired.</param>
        /// <returns>The icon happens to be a specific file extension.</returns>
        public static Icon GetIconByFileExtension(string extension, bool isLarge)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                // "txt" and ".txt" are treated alike. A null or empty extension gets NoIcon.
                if (extension[0] != '.')
                    extension = "." + extension;

                try
                {
                    // The shell lookup is tried first. The extraction path runs only if it throws.
                    return IconFromExtensionShell(extension, isLarge);
                }
                catch
                {
                    try
                    {
                        if (IconFromExtension(extension, isLarge) == null)
                        {
                            return Resources.NoIcon;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return Resources.NoIcon;
        }

        /// <summary>
        /// Gets an overlay icon by drawing an overlay icon on top of an original icon.
        /// The overlay will be placed on the lower left corner of the original icon.
        /// </summary>
        /// <param name="originalIcon">The original icon you want overlay to apply.</param>
        /// <param name="overlay">The overlay image.</param>
        /// <param name="isLarge">If true, the returned icon is large.</param>
        /// <returns>The original icon with overlay image drawn on top of it.</returns>
        public static Icon GetOverlayIcon(Image originalIcon, Image overlay, bool isLarge)
        {
            return GetOverlayIcon(originalIcon, overlay, isLarge, true);
        }

        /// <summary>
        /// Gets an overlay icon by drawing an overlay icon on top of an original icon.
        /// </summary>
        /// <param name="originalIcon">The original icon you want overlay to apply.</param>
        /// <param name="overlay">The overlay image.</param>
        /// <param name="isLarge">If true, the returned icon is large.</param>
        /// <param name="isLeft">If true, return the icon with overlay placed on the left.</param>
        /// <returns>The original icon with overlay image drawn on top of it.</returns>
        public static Icon GetOverlayIcon(Image originalIcon, Image overlay, bool isLarge, bool isLeft)
        {
            using (Bitmap bitmap = InnerDrawOverlayIcon(originalIcon, overlay, isLarge, isLeft))
            {
                IntPtr hIcon = bitmap.GetHicon();
                try
                {
                    return (Icon)Icon.FromHandle(hIcon).Clone();
                }
                finally
                {
                    // Only Windows makes a user32 icon here; Mono's GetHicon hands out no such handle.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        DestroyIcon(hIcon);
                }
            }
        }

        /// <summary>
        /// Changes the color of a black and white icon to the desired color
        /// </summary>
        /// <param name="image">The icon to be colored</param>
        /// <param name="color">The color that the icon should become</param>
        /// <returns>The colored icon as a Bitmap</returns>
        public static Bitmap DrawIconColor(Image image, Color color)
        {
            Bitmap bmp = new Bitmap(image);

            BitmapData bmData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                                ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            IntPtr scan0 = bmData.Scan0;
            // For 32bpp ARGB the stride is width × 4 with no padding. Stepping by 4 over the whole
            // buffer therefore visits each pixel exactly once.
            int bytes = Math.Abs(bmData.Stride) * bmp.Height;
            byte[] rgbValues = new byte[bytes];

            Marshal.Copy(scan0, rgbValues, 0, bytes);

            double hue, saturation, value;

            ColorToHSV(color, out hue, out saturation, out value);

            // Bytes are in B, G, R, A order. The alpha byte is never written, so transparency is
            // preserved.
            for (int i = 0; i < rgbValues.Length; i += 4)
            {
                int r = rgbValues[i + 2];
                int g = rgbValues[i + 1];
                int b = rgbValues[i];

                // Brightness is the channel average scaled by the target's value. White becomes
                // the target colour, and black stays black.
                double val = (r + g + b) / 3.0 / 255.0 * value;

                Color c = ColorFromHSV(hue, saturation, val);

                rgbValues[i + 2] = c.R;
                rgbValues[i + 1] = c.G;
                rgbValues[i] = c.B;
            }

            Marshal.Copy(rgbValues, 0, scan0, bytes);

            bmp.UnlockBits(bmData);

            return bmp;
        }
    }
}
