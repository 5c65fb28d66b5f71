/*
 * Mirrors the Win32 property-sheet header field by field; a C# struct lays out sequentially by
 * default, so declaration order matters.
 */
using System;

namespace Obnevio.Project.TaskScheduler
{
    internal struct PropSheetHeader
    {
        public uint dwSize;
        public uint dwFlags;
        public IntPtr hwndParent;
        public IntPtr hInstance;
        public IntPtr hIcon;
        public string pszCaption;
        public uint nPages;
        public uint nStartPage;
        public IntPtr phpage;
        public IntPtr pfnCallback;
        public IntPtr hbmWatermark;
        public IntPtr hplWatermark;
        public IntPtr hbmHeader;
    };
}
