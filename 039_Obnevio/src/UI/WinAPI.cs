using System;
using System.Runtime.InteropServices;

namespace Obnevio.UI
{
    /// <summary>
    /// A set of externed functions from the win32 API.
    /// </summary>
    internal static class WinAPI
    {
        #region Windows Messages

        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_SETCURSOR = 0x0020;
        public const int WM_PAINT = 0x000F;
        public const int WM_PASTE = 0x0302;
        public const int WM_CLEAR = 0x0303;

        #endregion

        #region Virtual Keys

        public const int VK_SHIFT = 0x10;
        public const int VK_CONTROL = 0x11;
        public const int VK_CAPITAL = 0x14;

        #endregion

        /// <summary>
        /// _iswgraph is defined to check character of wint_t type defined in Ctype.h
        /// </summary>
        /// <param name="ch">Unicode integer value</param>
        /// <returns>Returns nonzero if a unicode character is a printable character (but not a space character) according to the current locale setting of category LC_ALL; otherwise, returns 0. </returns>
        internal static int _iswgraph(ushort ch)
        {
            char c = (char)ch;
            return (!char.IsControl(c) && !char.IsWhiteSpace(c)) ? 1 : 0;
        }

        /// <summary>
        /// _istprint is defined to check character of wint_t type defined in Ctype.h
        /// </summary>
        /// <param name="ch">Unicode integer value</param>
        /// <returns>Returns nonzero printable character is a printable character (including a space character) according to the current locale setting of category LC_ALL; otherwise, returns 0 </returns>
        internal static int _istprint(ushort ch)
        {
            char c = (char)ch;
            return (!char.IsControl(c) && (c == ' ' || !char.IsWhiteSpace(c))) ? 1 : 0;
        }

        /// <summary>
        /// ToUnicode translates the specified virtual-key code and keyboard state to the corresponding Unicode character or characters
        /// </summary>
        /// <param name="wVirtKey">Specifies the virtual-key to be translated</param>
        /// <param name="wScanCode">Specifies the hardware scan code of the key to be translated. The high-order bit of this value is set if the key is up.</param>
        /// <param name="lpKeyState">Pointer to a 256-byte array that contains the status of each virtual key</param>
        /// <param name="pwszBuff">Pointer to the buffer that receives the translated string</param>
        /// <param name="cchBuff">Specifies the size of the buffer that pwszBuff points to</param>
        /// <param name="wFlags">Specifies whether to insert the character into the keyboard layout buffer. If bit 0 is set, a menu is active. Bits 1-31 are reserved </param>
        /// <returns>If writes translated character into the buffer length of the buffer in characters, or returns 0 for no translation and a negative value if the buffer is too small </returns>
        [DllImport("user32.dll")]
        internal static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState,
               [Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder pwszBuff, int cchBuff, UInt32 wFlags);

        /// <summary>
        /// SendMessage sends the specified message to a window or windows
        /// </summary>
        /// <param name="hWnd">Window where the messages is to be sent</param>
        /// <param name="wMsg">message that need to be send</param>
        /// <param name="wParam">information that is passed to the window procedure </param>
        /// <param name="lParam">information that is passed to the window procedure</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        internal static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// GetStringTypeEx function determines character types for the characters in a wide-character (16-bit) string by using the specified locale and type.
        /// </summary>
        /// <param name="Locale">Identifies the locale the function uses for the translation.</param>
        /// <param name="infoType">Specifies the type of character classification to perform.</param>
        /// <param name="sourceString">Pointer to 16-bit characters to be classified. </param>
        /// <param name="count">Specifies the count, in characters, of characters in the buffer pointed to by the lpSrcStr, or -1 if this function is to perform classification on a null-terminated string.</param>
        /// <param name="charTypes">Pointer to an array of 16-bit values to receive character type information. If GetLastError returns ERROR_INVALID_FLAGS, the array was not allocated with the correct size.</param>
        /// <returns>Returns nonzero when it succeds</returns>
        internal static bool GetStringTypeEx(uint Locale, uint infoType,
           string sourceString, int count, ushort[] charTypes)
        {
            // The direction classes (CTYPE2) from each character's Unicode category and block:
            // letters of the Hebrew and Arabic blocks are right to left, other letters left to right.
            if (infoType != (uint)InfoType.CTYPE2 || sourceString == null || charTypes == null || charTypes.Length < count)
                return false;
            for (int i = 0; i < count; i++)
            {
                char c = sourceString[i];
                bool rightToLeftBlock = (c >= 0x0590 && c <= 0x08FF) || (c >= 0xFB1D && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF);
                CTYPE2 type;
                if (char.IsDigit(c))
                    type = rightToLeftBlock ? CTYPE2.ARABICNUMBER : CTYPE2.EUROPENUMBER;
                else if (char.IsLetter(c))
                    type = rightToLeftBlock ? CTYPE2.RIGHTTOLEFT : CTYPE2.LEFTTORIGHT;
                else if (char.IsWhiteSpace(c))
                    type = CTYPE2.WHITESPACE;
                else
                    type = CTYPE2.OTHERNEUTRAL;
                charTypes[i] = (ushort)type;
            }
            return true;
        }

        internal static int HIWORD(IntPtr param)
        {
            // Uses an arithmetic shift, so a value with bit 31 set gives a negative high word.
            // ToInt32 throws on a 64-bit pointer value that does not fit in 32 bits.
            return param.ToInt32() >> 16;
        }

        internal static int LOWORD(IntPtr param)
        {
            // 65535 keeps only the low 16 bits, for example 0x00120034 gives 0x34.
            return param.ToInt32() & 65535;
        }






        /// <summary>
        /// Locale defines values for use in GetStringTypeEx function.
        /// </summary>
        internal enum Locale : uint
        {
            /// <summary>
            /// Use the system default locale.
            /// </summary>
            LOCALE_SYSTEM_DEFAULT = 0x0800,

            /// <summary>
            /// Use the user default locale.
            /// </summary>
            LOCALE_USER_DEFAULT = 0x0400
        }

        /// <summary>
        /// CTYPE type flag as passed to GetStringTypeEx
        /// </summary>
        internal enum InfoType : uint
        {
            /// <summary>
            /// Returns classification information in CType1 format
            /// </summary>
            CTYPE1 = 0x00000001,

            /// <summary>
            /// Return classification information in CType2 format
            /// </summary>
            CTYPE2 = 0x00000002,

            /// <summary>
            /// Return classification information CType3 format.
            /// </summary>
            CTYPE3 = 0x00000004
        }

        /// <summary>
        /// CTYPE2 type bi-directional flags as returned by GetStringTypeEx
        /// </summary>
        internal enum CTYPE2
        {
            /// <summary>
            /// Left to right
            /// </summary>
            LEFTTORIGHT = 0x0001,

            /// <summary>
            /// Right to left
            /// </summary>
            RIGHTTOLEFT = 0x0002,

            /// <summary>
            /// European digit
            /// </summary>
            EUROPENUMBER = 0x0003,

            /// <summary>
            /// European numeric separator
            /// </summary>
            EUROPESEPARATOR = 0x0004,

            /// <summary>
            /// European numeric terminator
            /// </summary>
            EUROPETERMINATOR = 0x0005,

            /// <summary>
            /// Arabic number
            /// </summary>
            ARABICNUMBER = 0x0006,

            /// <summary>
            /// Common numeric separator
            /// </summary>
            COMMONSEPARATOR = 0x0007,

            /// <summary>
            /// Block separator character
            /// </summary>
            BLOCKSEPARATOR = 0x0008,

            /// <summary>
            /// Segment separator character
            /// </summary>
            SEGMENTSEPARATOR = 0x0009,

            /// <summary>
            /// White space
            /// </summary>
            WHITESPACE = 0x000a,

            /// <summary>
            /// Neutral, other
            /// </summary>
            OTHERNEUTRAL = 0x000b,

            /// <summary>
            /// Not applicable to this string
            /// </summary>
            NOTAPPLICABLE = 0x0000
        }

        /// <summary>
        /// One buffer shared by every caller. It only grows, and each call overwrites it.
        /// </summary>
        private static ushort[] cachedCharTypes;

        /// <summary>
        /// Because the returned array is the shared buffer, it can be longer than the source
        /// string, and a later call overwrites its contents. Only the first source.Length entries
        /// belong to this call. Callers must copy the results before calling again.
        /// </summary>
        public const int WM_COPY = 0x0301;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;

        /// <summary>
        /// Window messages by name.
        /// </summary>
        public static class WM
        {
            public const int CLEAR = 0x0303;
        }

        /// <summary>
        /// The item of a tree view control (TVITEM).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct TV_ITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParam, ref TV_ITEM lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, bool wParam, IntPtr lParam);

        /// <summary>
        /// Stops the control from painting until ResumeDrawing.
        /// </summary>
        internal static void SuspendDrawing(System.Windows.Forms.Control control)
        {
            control.SuspendDrawing();
        }

        /// <summary>
        /// Lets the control paint again and repaints it.
        /// </summary>
        internal static void ResumeDrawing(System.Windows.Forms.Control control)
        {
            control.ResumeDrawing();
        }

        internal static bool GetStringTypeEx(Locale locale, InfoType infoType, string source, out ushort[] charTypes)
        {
            // Attempt to allcoate the data to the cached array
            // To improve load times, we try not to reallocate the array
            if (cachedCharTypes == null || source.Length > cachedCharTypes.Length)
            {
                // The buffer is sized to the number of characters, which gives the
                // one-entry-per-character output array that GetStringTypeEx expects.
                cachedCharTypes = new ushort[source.Length];
            }

            charTypes = cachedCharTypes;

            // Perfrom the call
            return GetStringTypeEx((uint)locale, (uint)infoType, source, source.Length, charTypes);
        }

    }
}
