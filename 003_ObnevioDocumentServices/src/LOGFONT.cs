/*
 * Sequential Unicode layout of the Win32 LOGFONT font description, with fields in the native order
 * so it can be marshalled as is.
 */
using System.Runtime.InteropServices;

namespace Obnevio.DocumentServices
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct LOGFONT
    {
        public const int LF_FACESIZE = 32;

        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeout;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        /// <summary>
        /// Marshals as an inline array of 32 UTF-16 characters, terminator included, so longer face
        /// names are cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LF_FACESIZE)]
        string lfFaceName;
    }
}
