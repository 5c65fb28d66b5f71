/*
 * Two plain enums, PatternMatchingTokenType and SearchType, numbered from zero.
 */
namespace Obnevio.QuickFields.ComponentModel
{
    public enum PatternMatchingTokenType
    {
        OneMatch = 0,
        AllMatches = 1,
        AllMatchMV = 2,
    }

    public enum SearchType
    {
        Text = 0,
        Token = 1,
    }
}
