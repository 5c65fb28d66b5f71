using System;

namespace Obnevio.Metadata.Token
{
    /// <summary>
    /// Error type.
    /// </summary>
    [Flags]
    public enum TokenParserError //published eunm
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError = 0x0,

        /// <summary>
        /// Unclose predicate.
        /// </summary>
        UnclosedPredicate = 0x1,

        /// <summary>
        /// Unclosed token index.
        /// </summary>
        UnclosedIndex = 0x2,

        /// <summary>
        /// Unclosed token regex.
        /// </summary>
        UnclosedRegex = 0x4,

        /// <summary>
        /// Unclosed token format.
        /// </summary>
        UnclosedFormat = 0x8,

        /// <summary>
        /// Unclosed token index.
        /// </summary>
        UnclosedToken = 0x10,
        None = NoError
    } //TokenParserError
} //namespace Obnevio.Metadata.Token
