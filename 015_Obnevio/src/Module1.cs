/*
 * Turns UErrorCode values into .NET exceptions and tests codes by sign. ga always throws: four
 * codes map to standard exceptions, parse errors found by FormattingParseException.IsParseError
 * become FormattingParseException, and every other code becomes InternationalizationException. The
 * gb to gn helpers return 1 or 0 as an sbyte; gf and gh return 1 for codes at or below 0, and all
 * the others return 1 for codes above 0.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime;

using b;
using Obnevio.I18n;

using __WideChar = System.Char;
using __time64_t = System.Int64;

internal unsafe partial class Module1
{
    /// <summary>
    /// Throws for every input, including 0 or negative codes, so the caller must first decide that
    /// the code is an error, for example with gb.
    /// </summary>
    internal static void ga(UErrorCode ec)
    {
        switch (ec)
        {
            case UErrorCode.U_ILLEGAL_ARGUMENT_ERROR:
                {
                    throw new ArgumentException();
                }
            case UErrorCode.U_MEMORY_ALLOCATION_ERROR:
                {
                    throw new InsufficientMemoryException();
                }
            case UErrorCode.U_INDEX_OUTOFBOUNDS_ERROR:
                {
                    throw new IndexOutOfRangeException();
                }
            case UErrorCode.U_UNSUPPORTED_ERROR:
                {
                    throw new InvalidOperationException();
                }
        }
        // Reached only by codes not matched by the switch. For example, U_ILLEGAL_ARGUMENT_ERROR
        // already threw ArgumentException above.
        if (FormattingParseException.IsParseError(ec))
        {
            throw new FormattingParseException(ec);
        }
        throw new InternationalizationException(ec);
    }

    internal static sbyte gb(UErrorCode code)
    {
        // Example: a code of 0 or any negative value gives 0, and any positive value gives 1.
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gc(UErrorCode code)
    {
        // Gives the same result as gb; it tests <= 0 instead and swaps the two results.
        sbyte result = ((int)code <= 0 ? (sbyte)0 : (sbyte)1);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gd(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte ge(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gf(UErrorCode code)
    {
        // The inverse of gb: 0 and negative codes give 1, and positive codes give 0.
        sbyte result = ((int)code > 0 ? (sbyte)0 : (sbyte)1);
        /* return code <= 0 */
        return (result);
    }

    internal static sbyte gg(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gh(UErrorCode code)
    {
        // Same test and result as gf.
        sbyte result = ((int)code > 0 ? (sbyte)0 : (sbyte)1);
        /* return code <= 0 */
        return (result);
    }

    internal static sbyte gi(UErrorCode code)
    {
        // gi, gj, gl, gm and gn all give exactly gb's result.
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gj(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gl(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gm(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }

    internal static sbyte gn(UErrorCode code)
    {
        sbyte result = ((int)code > 0 ? (sbyte)1 : (sbyte)0);
        /* return code > 0 */
        return (result);
    }
}
