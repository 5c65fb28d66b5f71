/*
 * Paper sizes are held as single bits in a 64-bit enum, so several can be chosen at once with OR;
 * for example, Letter | A4 gives 0x4001. The named sizes take bits 0 through 62, one each, None is
 * zero, and bit 63 is left unused. Each size carries an SRDisplayName key for its display text.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Options for specifying paper size when manual scanning.
/// </summary>
/// <remarks>
/// These options are based on the winspool.h API for describing page sizes when printing.
/// For more info, look at TWAIN_32.h or TWSS.h in the TWAIN directory of the SDK.
/// </remarks>
[Flags]
public enum PaperSizes: long
{
	/// <summary>
	/// None has no bits set, so a value equal to None means no size is chosen, and HasFlag(None) is
	/// true for any value.
	/// </summary>
	None = 0,
	[SRDisplayName( "PaperSizeLetter" )]
	Letter = 0x1,
	[SRDisplayName( "PaperSizeLegal" )]
	Legal = 0x2,
	[SRDisplayName( "PaperSizeDouble" )]
	DoubleLetter = 0x4,
	[SRDisplayName( "PaperSizeHalfLetter" )]
	HalfLetter = 0x8,
	[SRDisplayName( "PaperSizeExecutive" )]
	Executive = 0x10,
	[SRDisplayName( "PaperSizeA" )]
	A = 0x20,
	[SRDisplayName( "PaperSizeB" )]
	B = 0x40,
	[SRDisplayName( "PaperSizeC" )]
	C = 0x80,
	[SRDisplayName( "PaperSizeD" )]
	D = 0x100,
	[SRDisplayName( "PaperSizeE" )]
	E = 0x200,
	[SRDisplayName( "PaperSizeA0" )]
	A0 = 0x400,
	[SRDisplayName( "PaperSizeA1" )]
	A1 = 0x800,
	[SRDisplayName( "PaperSizeA2" )]
	A2 = 0x1000,
	[SRDisplayName( "PaperSizeA3" )]
	A3 = 0x2000,
	[SRDisplayName( "PaperSizeA4" )]
	A4 = 0x4000,
	[SRDisplayName( "PaperSizeA5" )]
	A5 = 0x8000,
	[SRDisplayName( "PaperSizeA6" )]
	A6 = 0x10000,
	[SRDisplayName( "PaperSizeB0" )]
	B0 = 0x20000,
	[SRDisplayName( "PaperSizeB1" )]
	B1 = 0x40000,
	[SRDisplayName( "PaperSizeB2" )]
	B2 = 0x80000,
	[SRDisplayName( "PaperSizeB3" )]
	B3 = 0x100000,
	[SRDisplayName( "PaperSizeB4" )]
	B4 = 0x200000,
	[SRDisplayName( "PaperSizeB5" )]
	B5 = 0x400000,
	[SRDisplayName( "PaperSizeCoupon" )]
	Coupon = 0x800000,
	[SRDisplayName( "PaperSizePersonal" )]
	Personal = 0x1000000,
	[SRDisplayName( "PaperSizeBusiness" )]
	Business = 0x2000000,
	[SRDisplayName( "PaperSizePhoto1" )]
	Photo1 = 0x4000000,
	[SRDisplayName( "PaperSizePhoto2" )]
	Photo2 = 0x8000000,
	[SRDisplayName( "PaperSizeB4ISO" )]
	B4ISO = 0x20000000,
	[SRDisplayName( "PaperSizeB5ISO" )]
	B5ISO = 0x40000000,
	/// <summary>
	/// Maximum is declared after B5ISO but holds bit 28, below the bit 29 of B4ISO, so declaration
	/// order is not bit order; list sizes by value, not by position.
	/// </summary>
	[SRDisplayName( "PaperSizeMaximum" )]
	Maximum = 0x10000000,
	/// <summary>
	/// Automatic is bit 31, 0x80000000, and it and every size after it fit only in the long base
	/// type. Narrowing a value to int turns Automatic into -2147483648 and drops bits 32 and up.
	/// </summary>
	[SRDisplayName( "PaperSizeAutomatic" )]
	Automatic = 0x80000000,
	[SRDisplayName( "PaperSizeBuisnessCard" )]
	BuisnessCard = 0x100000000,
	[SRDisplayName( "PaperSizeA0_4" )]
	A0_4 = 0x200000000,
	[SRDisplayName( "PaperSizeA0_2" )]
	A0_2 = 0x400000000,
	[SRDisplayName( "PaperSizeA7" )]
	A7 = 0x800000000,
	[SRDisplayName( "PaperSizeA8" )]
	A8 = 0x1000000000,
	[SRDisplayName( "PaperSizeA9" )]
	A9 = 0x2000000000,
	[SRDisplayName( "PaperSizeA10" )]
	A10 = 0x4000000000,
	[SRDisplayName( "PaperSizeB6" )]
	B6 = 0x8000000000,
	[SRDisplayName( "PaperSizeB7" )]
	B7 = 0x10000000000,
	[SRDisplayName( "PaperSizeB8" )]
	B8 = 0x20000000000,
	[SRDisplayName( "PaperSizeB9" )]
	B9 = 0x40000000000,
	[SRDisplayName( "PaperSizeB10" )]
	B10 = 0x80000000000,
	[SRDisplayName( "PaperSizeC0" )]
	C0 = 0x100000000000,
	[SRDisplayName( "PaperSizeC1" )]
	C1 = 0x200000000000,
	[SRDisplayName( "PaperSizeC2" )]
	C2 = 0x400000000000,
	[SRDisplayName( "PaperSizeC3" )]
	C3 = 0x800000000000,
	[SRDisplayName( "PaperSizeC4" )]
	C4 = 0x1000000000000,
	[SRDisplayName( "PaperSizeC5" )]
	C5 = 0x2000000000000,
	[SRDisplayName( "PaperSizeC6" )]
	C6 = 0x4000000000000,
	[SRDisplayName( "PaperSizeC7" )]
	C7 = 0x8000000000000,
	[SRDisplayName( "PaperSizeC8" )]
	C8 = 0x10000000000000,
	[SRDisplayName( "PaperSizeC9" )]
	C9 = 0x20000000000000,
	[SRDisplayName( "PaperSizeC10" )]
	C10 = 0x40000000000000,
	[SRDisplayName( "PaperSizeJISB0" )]
	JISB0 = 0x80000000000000,
	[SRDisplayName( "PaperSizeJISB1" )]
	JISB1 = 0x100000000000000,
	[SRDisplayName( "PaperSizeJISB2" )]
	JISB2 = 0x200000000000000,
	[SRDisplayName( "PaperSizeJISB3" )]
	JISB3 = 0x400000000000000,
	[SRDisplayName( "PaperSizeJISB4" )]
	JISB4 = 0x800000000000000,
	[SRDisplayName( "PaperSizeJISB5" )]
	JISB5 = 0x1000000000000000,
	[SRDisplayName( "PaperSizeJISB6" )]
	JISB6 = 0x2000000000000000,
	/// <summary>
	/// JISB7 is bit 62, 0x4000000000000000, the highest size; a mask of all sizes is
	/// 0x7FFFFFFFFFFFFFFF, which stays positive in a long.
	/// </summary>
	[SRDisplayName( "PaperSizeJISB7" )]
	JISB7 = 0x4000000000000000,
}
