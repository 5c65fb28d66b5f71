namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Mask characters.
    /// </summary>
    public enum MaskChars //published enum
    {
        /// <summary>
        /// FIXED_CHAR
        /// </summary>
        FIXED_CHAR = 0x0001_0000,
        /// <summary>
        /// ALNUM
        /// </summary>
        ALNUM = 0x0001_0001,
        /// <summary>
        /// ALPHA
        /// </summary>
        ALPHA = 0x0001_0002,
        /// <summary>
        /// BLANK
        /// </summary>
        BLANK = 0x0001_0003,
        /// <summary>
        /// CONTROL
        /// </summary>
        CONTROL = 0x0001_0004,
        /// <summary>
        /// DIGIT
        /// </summary>
        DIGIT = 0x0001_0005,
        /// <summary>
        /// GRAPH
        /// </summary>
        GRAPH = 0x0001_0006,
        /// <summary>
        /// LOWER
        /// </summary>
        LOWER = 0x0001_0007,
        /// <summary>
        /// PRINT
        /// </summary>
        PRINT = 0x0001_0008,
        /// <summary>
        /// PUNCT
        /// </summary>
        PUNCT = 0x0001_0009,
        /// <summary>
        /// SPACE
        /// </summary>
        SPACE = 0x0001_000A,
        /// <summary>
        /// UPPER
        /// </summary>
        UPPER = 0x0001_000B,
        /// <summary>
        /// XDIGIT
        /// </summary>
        XDIGIT = 0x0001_000C,
        /// <summary>
        /// WORD
        /// </summary>
        WORD = 0x0001_000D,
        /// <summary>
        /// CUSTOM
        /// </summary>
        CUSTOM = 0x0001_000E,
        // The mask slots of LfMaskedField, by the class each one accepts.
        C = ALNUM,
        A = ALPHA,
        P = BLANK,
        Ampersthing = CONTROL,
        D = DIGIT,
        GraphThing = GRAPH,
        L = LOWER,
        PrintThing = PRINT,
        Exclaim = PUNCT,
        Space = SPACE,
        U = UPPER,
        N = XDIGIT,
        Nine = WORD,
        OtherThing = CUSTOM
    } //MaskChars
} //Obnevio.Metadata.UI
