using System;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Flags determine how the tokens are resolved for a specific source provider.
    /// </summary>
    internal enum TokenResolverOptions
    {
        /// <summary>
        /// Use default resolution behavior.
        /// </summary>
        Default = 0,
    }

    /// <summary>
    /// Errors that could happen while parsing a token string.
    /// </summary>
    [Flags]
    public enum TokenParserError
    {
        /// <summary>
        /// Flag values are powers of two, so one result can report several errors at once; NoError
        /// means none are set.
        /// </summary>
        NoError = 0,
        UnclosedPredicate = 1,
        UnclosedIndex = 2,
        UnclosedRegex = 4,
        UnclosedFormat = 8,
        UnclosedToken = 16,
        UnclosedBinding = 32,
        UnclosedFunction = 64,
        /// <summary>
        /// Unlike the others, this is reported for a function name that is not recognised, not for
        /// missing closing text.
        /// </summary>
        UnknownFunction = 128,
    }
}
