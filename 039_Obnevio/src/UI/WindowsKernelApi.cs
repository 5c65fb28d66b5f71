using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Obnevio.UI
{
	/// <summary>
	/// Provides access to methods in the Windows API's kernel32.dll library.
	/// </summary>
	public static class WindowsKernelApi
	{
		/// <summary>
		/// One buffer shared by every call, grown on demand and never shrunk, so the method is not
		/// safe to call from more than one thread at once.
		/// </summary>
		static ushort[] cachedCharTypes;

		/// <summary>
		/// Reads the character types for each character in the string.  The caller can specify CTYPE1, CTYPE2
		/// or CTYPE3 information.  The function provides character type persed out in increasing amounts of detail
		/// depending on the information type.
		/// </summary>
		[CLSCompliant(false)]
		public static bool GetStringTypeEx(WindowsKernelApi.Locale locale, WindowsKernelApi.InfoType infoType, string source, out ushort[] charTypes)
		{
			// we encase this function to cache the charType array and to provide enumerated types for the Locale and InfoType parameters

			if ((cachedCharTypes == null) || (source.Length > cachedCharTypes.Length))
			{
				// Sized to exactly the source length, so a longer string later forces a new,
				// larger array.
				cachedCharTypes = new ushort[source.Length];
			}


			// The caller receives the shared buffer itself, so its contents change on the next
			// call, and entries beyond source.Length hold values from earlier, longer strings.
			charTypes = cachedCharTypes;

			// Passes the string length as the count, so one type entry is written per UTF-16 code
			// unit.
			return GetStringTypeEx((uint) locale, (uint) infoType, source, source.Length, charTypes);
		}


		/// <summary>
		/// Closes an open object handle.
		/// </summary>
		/// <param name="hObject">handle to an open object.</param>
		[DllImport("kernel32.dll", SetLastError=true)]
		public static extern bool CloseHandle(IntPtr hObject);

		/// <summary>
		/// Raw import; the overload above adds the typed Locale and InfoType parameters and the
		/// buffer reuse.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		[CLSCompliant(false)]
		public static extern bool GetStringTypeEx(uint Locale, uint infoType, [MarshalAs(UnmanagedType.LPWStr)] String sourceString, int count, [Out] ushort[] charTypes);

		/// <summary>
		/// Character type information. 
		/// </summary>
		[Flags]
		public enum CTYPE1
		{
			/// <summary>
			/// Uppercase. 
			/// </summary>
			UPPER = 0x0001,
			/// <summary>
			/// Lowercase. 
			/// </summary>
			LOWER = 0x0002,
			/// <summary>
			/// Decimal digits. 
			/// </summary>
			DIGIT = 0x0004,
			/// <summary>
			/// Space characters. 
			/// </summary>
			SPACE = 0x0008,
			/// <summary>
			/// Punctuation. 
			/// </summary>
			PUNCT = 0x0010,
			/// <summary>
			/// Control characters. 
			/// </summary>
			CNTRL = 0x0020,
			/// <summary>
			/// Blank characters. 
			/// </summary>
			BLANK = 0x0040,
			/// <summary>
			/// Hexadecimal digits. 
			/// </summary>
			XDIGIT = 0x0080,
			/// <summary>
			/// Combined with the other flags, a single character can report several of these bits
			/// at once.
			/// </summary>
			ALPHA = 0x0100,
		}



		/// <summary>
		/// Not marked as flags; each character gets exactly one of these values, so compare with
		/// equality rather than bit tests.
		/// </summary>
		public enum CTYPE2
		{
			/// <summary>
			/// Left to right. 
			/// </summary>
			LEFTTORIGHT = 0x0001,
			/// <summary>
			/// Right to left. 
			/// </summary>
			RIGHTTOLEFT = 0x0002,
			/// <summary>
			/// European number, digit. 
			/// </summary>
			EUROPENUMBER = 0x0003,
			/// <summary>
			/// European numeric separator. 
			/// </summary>
			EUROPESEPARATOR = 0x0004,
			/// <summary>
			/// European numeric terminator. 
			/// </summary>
			EUROPETERMINATOR = 0x0005,
			/// <summary>
			/// Arabic number. 
			/// </summary>
			ARABICNUMBER = 0x0006,
			/// <summary>
			/// Common numeric separator. 
			/// </summary>
			COMMONSEPARATOR = 0x0007,
			/// <summary>
			/// Block separator. 
			/// </summary>
			BLOCKSEPARATOR = 0x0008,
			/// <summary>
			/// Segment separator. 
			/// </summary>
			SEGMENTSEPARATOR = 0x0009,
			/// <summary>
			/// White space. 
			/// </summary>
			WHITESPACE = 0x000A,
			/// <summary>
			/// Other neutrals. 
			/// </summary>
			OTHERNEUTRAL = 0x000B,
			/// <summary>
			/// No implicit directionality. For example, format characters or control characters. 
			/// </summary>
			NOTAPPLICABLE = 0x0000,
			DIRECTIONALITY_LEFT_TO_RIGHT = LEFTTORIGHT,
			DIRECTIONALITY_RIGHT_TO_LEFT = RIGHTTOLEFT
		}

		/// <summary>
		/// Character type information. 
		/// </summary>
		[Flags]
		public enum CTYPE3
		{
			/// <summary>
			/// Nonspacing character. 
			/// </summary>
			NONSPACING = 0x0001,
			/// <summary>
			/// Diacritic (nonspacing) mark. 
			/// </summary>
			DIACRITIC = 0x0002,
			/// <summary>
			/// Vowel (nonspacing) mark. 
			/// </summary>
			VOWELMARK = 0x0004,

			/// <summary>
			/// Symbol. 
			/// </summary>
			SYMBOL = 0x0008,
			/// <summary>
			/// Full-width (wide) Katakana character. 
			/// </summary>
			KATAKANA = 0x0010,
			/// <summary>
			/// Full-width (wide) Hiragana character. 
			/// </summary>
			HIRAGANA = 0x0020,
			/// <summary>
			/// Half-width (narrow) character. 
			/// </summary>
			HALFWIDTH = 0x0040,
			/// <summary>
			/// Full-width (wide) character. 
			/// </summary>
			FULLWIDTH = 0x0080,
			/// <summary>
			/// Ideographic character. 
			/// </summary>
			IDEOGRAPH = 0x0100,
			/// <summary>
			/// Arabic kashida (extender). 
			/// </summary>
			KASHIDA   = 0x0200,
			/// <summary>
			/// Alphabetic character. 
			/// </summary>
			ALPHA     = 0x8000,
			/// <summary>
			/// Zero means no bits are set, so a bitwise test against this member can never succeed.
			/// </summary>
			NOTAPPLICABLE = 0x0000,
		}

		/// <summary>
		/// Selects which of the three enumerations the returned entries should be read as.
		/// </summary>
		[CLSCompliant(false)]
		public enum InfoType : uint
		{
			CTYPE1 = 0x00000001,
			CTYPE2 = 0x00000002,
			CTYPE3 = 0x00000004
		};


		[CLSCompliant(false)]
		public enum Locale : uint
		{
			/// <summary>
			/// The default system locale. 
			/// </summary>
			LOCALE_SYSTEM_DEFAULT = 0x0800,

			/// <summary>
			/// The default user locale. 
			/// </summary>
			LOCALE_USER_DEFAULT = 0x0400,
		}

	}

}
