/*
 * Finds the shell icon for a file's type and wraps it as a managed icon, which is loaded on the
 * first read of Icon and released by Dispose. The lookup starts in the registry: the extension
 * key's default value names a class, and that class's DefaultIcon entry, or the one reached
 * through CurVer, gives an icon source and index for ExtractIconEx. ExtractIcon falls back to a
 * resized default icon when this finds nothing. GetRawIcons falls back to SHGetFileInfo and then
 * splits the icon into its mask and color bitmaps. Each lookup failure, thrown or not, ends as a
 * zero handle or null instead of an exception.
 */
namespace Obnevio.UI
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using Obnevio.Collections;

    public class FileIcon : IDisposable
    {
        private System.Drawing.Icon innerIcon;
        private bool isLargeIcon;
        private string filePath;
        private System.Drawing.Icon defaultIcon;

        #region Win32 Utils

        /// <summary>
        /// The large flag is zero, so OR-ing it changes nothing, and large is what SHGetFileInfo
        /// returns unless the small flag is set.
        /// </summary>
        private const uint SHGFI_LARGEICON = 0x0;         // 'Large icon
        private const uint SHGFI_SMALLICON = 0x1;         // 'Small icon
        /// <summary>
        /// With this flag the shell picks the icon from the name and the attributes passed in, so
        /// the file need not exist.
        /// </summary>
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint SHGFI_ICON = 0x100;             // 'Get icon

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// Sequential layout and a CharSet that matches SHGetFileInfo keep the marshaled size
        /// passed as cbFileInfo in step with what the native call writes into the inline
        /// fixed-length string buffers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private struct ICONINFO
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        #endregion

        #region Constructor

        public FileIcon(string @file, bool largeSize, System.Drawing.Icon defaultIcon)
        {
            this.filePath = @file;
            this.isLargeIcon = largeSize;
            this.defaultIcon = defaultIcon;
        }

        #endregion

        public string FilePath
        {
            get { return filePath; }
        }

        public bool IsLargeSize
        {
            get { return isLargeIcon; }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                // A null result is not cached, so every read tries the lookup again until an icon
                // is found; after Dispose clears the field, the next read extracts again.
                if (innerIcon == null)
                {
                    innerIcon = ExtractIcon(filePath, isLargeIcon, defaultIcon);
                }

                return innerIcon;
            }
        }

        /// <summary>
        /// Tries the registry icon first, then a scaled copy of defaultIcon at 32 by 32 for large
        /// or 16 by 16 for small, and returns null when both are unavailable.
        /// </summary>
        public static System.Drawing.Icon ExtractIcon(string @file, bool isLargeIcon, System.Drawing.Icon defaultIcon)
        {
            System.Drawing.Icon ico = InternalExtractIcon(@file, isLargeIcon);
            if (ico != null)
            {
                return (ico);
            }

            if (defaultIcon != null)
            {
                int sz = isLargeIcon ? 32 : 16;
                return new System.Drawing.Icon(defaultIcon, sz, sz);
            }

            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Icon.FromHandle does not own the handle it wraps, so the native icon is destroyed
        /// explicitly before the wrapper is disposed; any failure of that call is ignored.
        /// </summary>
        public void Dispose()
        {
            if (innerIcon != null)
            {
                try
                {
                    if (innerIcon.Handle != IntPtr.Zero)
                    {
                        WindowsAdvApi.DestroyIcon(innerIcon.Handle);
                    }
                }
                catch { }
                innerIcon.Dispose();
                // Clearing the field lets Dispose be called again without effect and lets Icon
                // extract a fresh icon.
                innerIcon = null;
            }
        }

        #endregion

        #region Get Icons For File Type

        /// <summary>
        /// A zero handle and any exception both become null, so ExtractIcon can move on to the
        /// default icon.
        /// </summary>
        private static System.Drawing.Icon InternalExtractIcon(string @file, bool isLargeIcon)
        {
            try
            {
                IntPtr hIcon = GetIconHandle(@file, isLargeIcon);
                if (hIcon == IntPtr.Zero)
                {
                    return null;
                }

                return System.Drawing.Icon.FromHandle(hIcon);
            }
            catch
            {
                return null;
            }
        }

        private static IntPtr GetIconHandle(string @file, bool isLargeIcon)
        {
            try
            {
                // For "report.txt" this gives ".txt", the name of the extension's key under the
                // classes root.
                string szExt = System.IO.Path.GetExtension(@file);
                var rkExt = Registry.ClassesRoot.OpenSubKey(szExt, false);
                if (rkExt == null)
                {
                    return IntPtr.Zero;
                }

                // The extension key's default value names the class key; a missing value reads as
                // empty and ends the lookup with a zero handle.
                string szClass = rkExt.GetValue(string.Empty, string.Empty).ToString();
                rkExt.Close();

                if (string.IsNullOrEmpty(szClass))
                {
                    return IntPtr.Zero;
                }

                rkExt = Registry.ClassesRoot.OpenSubKey(szClass);
                if (rkExt == null)
                {
                    return IntPtr.Zero;
                }

                // When the class has no DefaultIcon, the default value of its CurVer subkey names
                // another class whose DefaultIcon is used instead; only this one step is followed.
                var IconKey = rkExt.OpenSubKey("DefaultIcon");
                if (IconKey == null)
                {
                    var CLSIDKey = rkExt.OpenSubKey("CurVer");
                    if (CLSIDKey != null)
                    {
                        string CLSIDStr = CLSIDKey.GetValue(string.Empty) as string;
                        CLSIDKey.Close();
                        if (!string.IsNullOrEmpty(CLSIDStr))
                        {
                            CLSIDKey = Registry.ClassesRoot.OpenSubKey(CLSIDStr);
                            if (CLSIDKey != null)
                            {
                                IconKey = CLSIDKey.OpenSubKey("DefaultIcon");
                                CLSIDKey.Close();
                            }
                        }
                    }
                }
                rkExt.Close();
                if (IconKey == null)
                {
                    return IntPtr.Zero;
                }

                // A DefaultIcon key with no default value throws here, and the outer catch turns
                // that into IntPtr.Zero.
                string szDefaultIcon = IconKey.GetValue(string.Empty).ToString();
                IconKey.Close();
                szDefaultIcon = szDefaultIcon.Replace("\"", string.Empty);

                // The value has the form path or path,index: "app.dll,2" gives the tokens
                // "app.dll" and "2" and icon index 2, while "app.ico" alone uses index 0. A
                // non-numeric index throws and ends as IntPtr.Zero.
                string[] tokens = szDefaultIcon.Split(new char[] { ',' });

                // Both handles start at zero, so a size that ExtractIconEx does not fill comes
                // back as zero, which callers read as no icon.
                IntPtr small = new IntPtr();
                IntPtr large = new IntPtr();

                if (tokens.Length > 1)
                {
                    // Asking for one icon fills both the large and the small handle for the same
                    // index.
                    WindowsAdvApi.ExtractIconEx(tokens[0], Convert.ToInt32(tokens[1]), ref large, ref small, 1);
                }
                else
                {
                    WindowsAdvApi.ExtractIconEx(tokens[0], 0, ref large, ref small, 1);
                }

                // The handle of the size not asked for is destroyed, so only the returned handle
                // is left for the caller to release.
                if (isLargeIcon)
                {
                    try
                    {
                        WindowsAdvApi.DestroyIcon(small);
                    }
                    catch { }
                    return large;
                }
                else
                {
                    try
                    {
                        WindowsAdvApi.DestroyIcon(large);
                    }
                    catch { }
                    return small;
                }
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Gets the raw icon for the file type
        /// </summary>
        /// <param name="file">File Path</param>
        /// <param name="isLargeIcon">Indicate whether to extract the large icon, otherwise, retrieve the small icon.</param>
        /// <returns>Returns a pair of icon mask and icon color</returns>
        public static Pair<IntPtr, IntPtr> GetRawIcons(string @file, bool isLargeIcon)
        {
            try
            {
                // The registry path is tried first, and the shell query below runs only when that
                // path gives no handle.
                IntPtr hIcon = GetIconHandle(@file, isLargeIcon);
                if (hIcon == IntPtr.Zero)
                {
                    SHFILEINFO shinfo = new SHFILEINFO();
                    // The flags start at 0x110; the small case ORs in 0x1 to make 0x111, while the
                    // large flag is zero and leaves 0x110.
                    uint shgfi_flags = SHGFI_USEFILEATTRIBUTES | SHGFI_ICON;
                    if (isLargeIcon)
                    {
                        shgfi_flags |= SHGFI_LARGEICON;
                    }
                    else
                    {
                        shgfi_flags |= SHGFI_SMALLICON;
                    }
                    // A nonzero return means the call succeeded and shinfo.hIcon holds the icon.
                    if (SHGetFileInfo(@file, FILE_ATTRIBUTE_NORMAL, ref shinfo, (uint)Marshal.SizeOf(shinfo), shgfi_flags) != IntPtr.Zero)
                    {
                        hIcon = shinfo.hIcon;
                    }
                }

                if (hIcon != IntPtr.Zero)
                {
                    ICONINFO iconInfo;
                    // GetIconInfo gives separate mask and color bitmaps, so the icon handle itself
                    // can be destroyed right after; the bitmap handles in the returned pair are
                    // then the caller's to manage.
                    FileIcon.GetIconInfo(hIcon, out iconInfo);
                    try
                    {
                        WindowsAdvApi.DestroyIcon(hIcon);
                    }
                    catch { }
                    return new Pair<IntPtr, IntPtr>(iconInfo.hbmMask, iconInfo.hbmColor);
                }

                // Null means neither lookup produced an icon; exceptions inside the method also
                // end as null.
                return null;
            }
            catch { return null; }
        }

        #endregion
    }
}
