/*
 * Mask character classes numbered from 0x10000 upward, above every 16-bit char value, so none can
 * equal a character code.
 */
namespace Obnevio.ComponentModel
{
	internal enum MaskChars
	{

		FIXED_CHAR	= 0x10000,
		ALNUM		= 0x10001,
		ALPHA		= 0x10002,
		BLANK		= 0x10003,
		CONTROL		= 0x10004,
		DIGIT		= 0x10005,
		GRAPH		= 0x10006,
		LOWER		= 0x10007,
		PRINT		= 0x10008,
		PUNCT		= 0x10009,
		SPACE		= 0x1000A,
		UPPER		= 0x1000B,
		XDIGIT		= 0x1000C,
		
		WORD		= 0x1000D,
		CUSTOM		= 0x1000E
	}
}
