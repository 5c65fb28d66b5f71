using System.Collections.Generic;

namespace Obnevio.FieldsViewer.Controls
{
    internal partial class TokenParserMatch
    {
        /// <summary>
        /// The matches of the core library's TokenParser as this assembly's matches, nested index tokens included.
        /// </summary>
        internal static List<TokenParserMatch> FromCore(List<Obnevio.TokenParserMatch> matches)
        {
            // A null list throws here. Each input match gives exactly one result, in the same
            // order, so positions in the two lists correspond.
            List<TokenParserMatch> result = new List<TokenParserMatch>(matches.Count);
            foreach (Obnevio.TokenParserMatch match in matches)
            {
                result.Add(FromCore(match));
            }
            return result;
        }

        internal static TokenParserMatch FromCore(Obnevio.TokenParserMatch match)
        {
            TokenParserMatch result = new TokenParserMatch();
            // Recurses through the list overload, so index tokens nested at any depth are
            // converted too. The recursion ends at a match whose IndexTokens is empty; a null
            // IndexTokens throws.
            result.indexTokens.AddRange(FromCore(match.IndexTokens));
            result.IsCustomToken = match.IsCustomToken;
            result.IsIndexed = match.IsIndexed;
            result.IsWholeString = match.IsWholeString;
            result.HasBinding = match.HasBinding;
            result.IsAllIndex = match.IsAllIndex;
            result.IsAllIndexJoinChar = match.IsAllIndexJoinChar;
            result.IsRegExp = match.IsRegExp;
            result.IsFunction = match.IsFunction;
            result.IsFormatted = match.IsFormatted;
            result.CustomTokenName = match.CustomTokenName;
            result.CustomTokenValue = match.CustomTokenValue;
            result.IndexText = match.IndexText;
            result.BindingText = match.BindingText;
            result.RegExpText = match.RegExpText;
            result.FunctionText = match.FunctionText;
            result.TokenFunctions = match.TokenFunctions;
            result.FormatText = match.FormatText;
            result.HasNumericIndexError = match.HasNumericIndexError;
            result.StartIndex = match.StartIndex;
            result.EndIndex = match.EndIndex;
            result.IndexStartIndex = match.IndexStartIndex;
            result.IndexEndIndex = match.IndexEndIndex;
            result.BindingStartIndex = match.BindingStartIndex;
            result.BindingEndIndex = match.BindingEndIndex;
            result.RegExpStartIndex = match.RegExpStartIndex;
            result.RegExpEndIndex = match.RegExpEndIndex;
            result.FunctionStartIndex = match.FunctionStartIndex;
            result.FunctionEndIndex = match.FunctionEndIndex;
            result.FormatStartIndex = match.FormatStartIndex;
            result.FormatEndIndex = match.FormatEndIndex;
            result.TokenName = match.TokenName;
            result.DelimitedFullTokenName = match.DelimitedFullTokenName;
            result.DisplayText = match.DisplayText;
            // Converted by numeric value, so both enums must number their errors alike. A core
            // value with no member here still casts, and gives an unnamed TokenParserError.
            result.ParseError = (TokenParserError)(int)match.ParseError;
            return result;
        }
    }
}
