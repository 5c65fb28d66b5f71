using System.Collections.Generic;
using System;
using Obnevio.Metadata.Error;

namespace Obnevio.Metadata.Token
{
    /// <summary>
    /// A token found by the token parser.
    /// </summary>
    public class TokenParserMatch : IComparable<TokenParserMatch>
    {
        /// <summary>
        ///     Gets or sets whether the token has a custom token
        /// </summary>
        public bool IsCustomToken { get; set; }
        /// <summary>
        ///     Gets or sets whether the token is indexed
        /// </summary>
        public bool IsIndexed { get; set; }
        /// <summary>
        ///      Gets or sets whether the token is supposed to capture all instances.
        /// </summary>
        public bool IsAllIndex { get; set; }
        /// <summary>
        ///     Gets or sets whether the token is a regexp filter
        /// </summary>
        public bool IsRegExp { get; set; }
        /// <summary>
        ///     Gets or sets whether the token is a format filter
        /// </summary>
        public bool IsFormatted { get; set; }
        /// <summary>
        ///     Gets or sets the character used to determine how to join multi word values.
        /// </summary>
        public string IsAllIndexJoinChar { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the custom token name
        /// </summary>
        public string CustomTokenName { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the custom token value
        /// </summary>
        public string CustomTokenValue { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the index text
        /// </summary>
        public string IndexText { get; set; }
        /// <summary>
        ///     Gets or sets the regexp text
        /// </summary>
        public string RegExpText { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the format text
        /// </summary>
        public string FormatText { get; set; } = string.Empty;
        /// <summary>
        ///     Gets the error state of the token
        /// </summary>
        public bool HasError
        {
            // Only UnclosedToken counts as an error; every other flag is a warning.
            get
            {
                return (ParseError & TokenParserError.UnclosedToken) == TokenParserError.UnclosedToken;
            }
        }

        /// <summary>
        ///     Gets the warning state of the token
        /// </summary>
        public bool HasWarning
        {
            get
            {
                // False when UnclosedToken is the only flag. A token with UnclosedToken and any
                // other flag has both an error and a warning.
                return ParseError != TokenParserError.None && ParseError != TokenParserError.UnclosedToken;
            }
        }

        /// <summary>
        ///     Gets the parsing error of the token
        /// </summary>
        public TokenParserError ParseError { get; internal set; }

        /// <summary>
        /// Creates an array of ParseException that represent all known errors in the token match.
        /// </summary>
        /// <param name="match">The match to generate the parse errors from</param>
        /// <returns>An array of parse errors; a generic error if there are no known errors</returns>
        public static Exception[] CreateParseErrors(TokenParserMatch match)
        {
            // One exception per flag set. The "IsWarning" entry in Data follows HasError and
            // HasWarning: only UnclosedToken is not a warning.
            List<Exception> parseExceptions = new List<Exception>();
            if ((match.ParseError & TokenParserError.UnclosedToken) == TokenParserError.UnclosedToken)
            {
                Exception e = ER.NewInvalidOperationException(ER.ErrorCode.TokenUnclosedToken, match.DelimitedFullTokenName);
                e.Data.Add("IsWarning", false);
                parseExceptions.Add(e);
            }
            if ((match.ParseError & TokenParserError.UnclosedPredicate) == TokenParserError.UnclosedPredicate)
            {
                Exception e = ER.NewInvalidOperationException(ER.ErrorCode.TokenUnclosedPredicate, match.DelimitedFullTokenName);
                e.Data.Add("IsWarning", true);
                parseExceptions.Add(e);
            }
            if ((match.ParseError & TokenParserError.UnclosedIndex) == TokenParserError.UnclosedIndex)
            {
                Exception e = ER.NewInvalidOperationException(ER.ErrorCode.TokenUnclosedIndex, match.DelimitedFullTokenName);
                e.Data.Add("IsWarning", true);
                parseExceptions.Add(e);
            }

            if ((match.ParseError & TokenParserError.UnclosedRegex) == TokenParserError.UnclosedRegex)
            {
                Exception e = ER.NewInvalidOperationException(ER.ErrorCode.TokenUnclosedRegex, match.DelimitedFullTokenName);
                e.Data.Add("IsWarning", true);
                parseExceptions.Add(e);
            }

            if ((match.ParseError & TokenParserError.UnclosedFormat) == TokenParserError.UnclosedFormat)
            {
                Exception e = ER.NewInvalidOperationException(ER.ErrorCode.TokenUnclosedFormat, match.DelimitedFullTokenName);
                e.Data.Add("IsWarning", true);
                parseExceptions.Add(e);
            }

            //if we don't have any errors, return a generic error with an IsWarning of false.
            if (parseExceptions.Count == 0)
            {
                Exception e = ER.NewInvalidOperationException();
                e.Data.Add("IsWarning", false);
                parseExceptions.Add(e);
            }

            return parseExceptions.ToArray();
        }

        /// <summary>
        ///     Gets or sets the start index of the token in the text
        /// </summary>
        public int StartIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the end index of the token in the text
        /// </summary>
        public int EndIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the start index of the index of the token in the text
        /// </summary>
        public int IndexStartIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the end index of the index of the token in the text
        /// </summary>
        public int IndexEndIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the start index of the regexp of the token in the text
        /// </summary>
        public int RegExpStartIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the end index of the regexp of the token in the text
        /// </summary>
        public int RegExpEndIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the start index of the format of the token in the text
        /// </summary>
        public int FormatStartIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the end index of the format of the token in the text
        /// </summary>
        public int FormatEndIndex { get; set; } = -1;
        /// <summary>
        ///     Gets or sets the token name
        /// </summary>
        public string TokenName { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the actual text
        /// </summary>
        public string DelimitedFullTokenName { get; set; } = string.Empty;
        /// <summary>
        ///     Gets or sets the display text
        /// </summary>
        public string DisplayText { get; set; } = string.Empty;

        /// <summary>
        ///     Gets a string representation of the token
        /// </summary>
        /// <returns>The delimited full token name</returns>
        public override string ToString()
        {
            return DelimitedFullTokenName;
        }

        /// <summary>
        ///     See IComparable.CompareTo
        /// </summary>
        /// <param name="match">The match to compare with</param>
        /// <returns>0 if all values are equal, -1 otherwise</returns>
        public int CompareTo(TokenParserMatch match)
        {
            // Throws NullReferenceException when match is null, or when a string property compared
            // with CompareTo was set to null on this instance.
            if (CustomTokenName.CompareTo(match.CustomTokenName) == 0 && CustomTokenValue.CompareTo(match.CustomTokenValue) == 0)
            {
                if (DelimitedFullTokenName.CompareTo(match.DelimitedFullTokenName) == 0 && DisplayText.CompareTo(match.DisplayText) == 0 && EndIndex.CompareTo(match.EndIndex) == 0)
                {
                    // IndexText defaults to null, so it and FormatText are compared with the
                    // static string.Compare, which accepts null values.
                    if (IndexEndIndex.CompareTo(match.IndexEndIndex) == 0 && IndexStartIndex.CompareTo(match.IndexStartIndex) == 0 && string.Compare(IndexText, match.IndexText) == 0)
                    {
                        if (IsCustomToken.CompareTo(match.IsCustomToken) == 0 && IsIndexed.CompareTo(match.IsIndexed) == 0 && IsRegExp.CompareTo(match.IsRegExp) == 0)
                        {
                            if (RegExpEndIndex.CompareTo(match.RegExpEndIndex) == 0 && RegExpStartIndex.CompareTo(match.RegExpStartIndex) == 0 && RegExpText.CompareTo(match.RegExpText) == 0)
                            {
                                if (StartIndex.CompareTo(match.StartIndex) == 0 && TokenName.CompareTo(match.TokenName) == 0)
                                {
                                    if (IsAllIndex.CompareTo(match.IsAllIndex) == 0 && IsAllIndexJoinChar.CompareTo(match.IsAllIndexJoinChar) == 0 && string.Compare(FormatText, match.FormatText) == 0)
                                    {
                                        if (IsFormatted.CompareTo(match.IsFormatted) == 0)
                                        {
                                            if (FormatStartIndex.CompareTo(match.FormatStartIndex) == 0)
                                            {
                                                if (FormatEndIndex.CompareTo(match.FormatEndIndex) == 0)
                                                {
                                                    return 0;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }

    }

}
