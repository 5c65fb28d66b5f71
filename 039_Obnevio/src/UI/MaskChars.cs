namespace Obnevio.UI
{
    /// <summary>
    /// Enumerates the character classes that can be used in an edit mask.
    /// </summary>
    public enum MaskChars
    {
        /// <summary>
        /// Values start at 0x10000, above the range of a char, so a class code cannot be mistaken
        /// for a literal character.
        /// </summary>
        FIXED_CHAR = 0x10000,
        ALNUM = 0x10001,
        ALPHA = 0x10002,
        BLANK = 0x10003,
        CONTROL = 0x10004,
        DIGIT = 0x10005,
        GRAPH = 0x10006,
        LOWER = 0x10007,
        PRINT = 0x10008,
        PUNCT = 0x10009,
        SPACE = 0x1000A,
        UPPER = 0x1000B,
        XDIGIT = 0x1000C,
        WORD = 0x1000D,
        CUSTOM = 0x1000E,

        // The names the masked field uses for the same character classes.
        cLetterOrDigit = ALNUM,
        cLetter = ALPHA,
        cSpaceLimited = BLANK,
        cControl = CONTROL,
        cDigit = DIGIT,
        cPrintable = GRAPH,
        cLowerCase = LOWER,
        cSpacePrintable = PRINT,
        cPunctuation = PUNCT,
        cSpace = SPACE,
        cUpperCase = UPPER,
        cNumber = XDIGIT,
        cZeroOrLetterOrDigit = WORD,
        cOptionalChar = CUSTOM
    }

    internal struct StringChecks
    {
        public string SubString;
        public int CharClass;
    }
}
