/*
 * Defines the enumerations used when tokens are parsed, resolved and applied: the error flags a
 * parser can report, resolver options, and the functions a token can apply. The attributes on each
 * function supply its localized display name and description, and mark how it treats single and
 * multiple values.
 */
using System;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio
{
    /// <summary>
    /// Because of Flags, several errors can be reported at once by OR-ing the bits; for example, an
    /// unclosed index plus an unclosed regex gives 0x2 | 0x4 = 0x6.
    /// </summary>
    [Flags]
    public enum TokenParserError
    {
        /// <summary>
        /// Zero means no bit is set, so a result equal to NoError carries no error.
        /// </summary>
        NoError = 0x0,
        UnclosedPredicate = 0x1,
        UnclosedIndex = 0x2,
        UnclosedRegex = 0x4,
        UnclosedFormat = 0x8,
        UnclosedToken = 0x10,
        UnclosedBinding = 0x20,
        UnclosedFunction = 0x40,
        UnknownFunction = 0x80
    }

    public enum TokenResolverOptions
    {
        Default = 0x0,
        FromBool = 0x1,
    }

    /// <summary>
    /// Every member has an explicit number, so adding or reordering members leaves the values of
    /// existing ones unchanged.
    /// </summary>
    public enum TokenFunction
    {
        [SRDisplayName("TokenFunction_StrLength")]
        [SRDescription("TokenFunction_StrLengthDescription")]
        StringLength = 0,
        /// <summary>
        /// StrLength reuses StringLength's display name and description but is hidden from
        /// browsing, so only StringLength is shown.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_StrLength")]
        [SRDescription("TokenFunction_StrLengthDescription")]
        StrLength = 1,
        /// <summary>
        /// Length is hidden and shares its strings with Count, which is the browsable member for
        /// the same text.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_Length")]
        [SRDescription("TokenFunction_LengthDescription")]
        [MultiToSingleTokenFunction()]
        Length = 2,
        [SRDisplayName("TokenFunction_Length")]
        [SRDescription("TokenFunction_LengthDescription")]
        [MultiToSingleTokenFunction()]
        Count = 3,
        [SRDisplayName("TokenFunction_Trim")]
        [SRDescription("TokenFunction_TrimDescription")]
        Trim = 4,
        [SRDisplayName("TokenFunction_ToUpper")]
        [SRDescription("TokenFunction_ToUpperDescription")]
        ToUpper = 5,
        [SRDisplayName("TokenFunction_ToLower")]
        [SRDescription("TokenFunction_ToLowerDescription")]
        ToLower = 6,
        [SRDisplayName("TokenFunction_ToTitle")]
        [SRDescription("TokenFunction_ToTitleDescription")]
        ToTitleCase = 7,
        /// <summary>
        /// Split is the only member marked as going from one value to many, and its argument
        /// attribute names type string with its own description key.
        /// </summary>
        [SRDisplayName("TokenFunction_Split")]
        [SRDescription("TokenFunction_SplitDescription")]
        [SingleToMultiTokenFunction()]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_SplitArgumentDescription", 1, 1)]
        Split = 8,
        /// <summary>
        /// Custom has no display name or description and is hidden from browsing.
        /// </summary>
        [Browsable(false)]
        Custom = 9,
        [SRDisplayName("TokenFunction_SortAsc")]
        [SRDescription("TokenFunction_SortAscDescription")]
        [MultiValueTokenOperation()]
        SortAscending = 10,
        [SRDisplayName("TokenFunction_SortDesc")]
        [SRDescription("TokenFunction_SortDescDescription")]
        [MultiValueTokenOperation()]
        SortDescending = 11,
        [SRDisplayName("TokenFunction_EncodeXML")]
        [SRDescription("TokenFunction_EncodeXMLDescription")]
        EncodeXML = 12,
        [SRDisplayName("TokenFunction_EncodeURI")]
        [SRDescription("TokenFunction_EncodeURIDescription")]
        EncodeURI = 13,
        [SRDisplayName("TokenFunction_Min")]
        [SRDescription("TokenFunction_MinDescription")]
        [MultiToSingleTokenFunction()]
        Min = 14, 
        [SRDisplayName("TokenFunction_Max")]
        [SRDescription("TokenFunction_MaxDescription")]
        [MultiToSingleTokenFunction()]
        Max = 15,
        [SRDisplayName("TokenFunction_Sum")]
        [SRDescription("TokenFunction_SumDescription")]
        [MultiToSingleTokenFunction()]
        Sum = 16,
        [SRDisplayName("TokenFunction_Avg")]
        [SRDescription("TokenFunction_AvgDescription")]
        [MultiToSingleTokenFunction()]
        Avg = 17,
        /// <summary>
        /// MSum and MAvg repeat the strings and attributes of Sum and Avg but are hidden, so
        /// browsable lists show only Sum and Avg.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_Sum")]
        [SRDescription("TokenFunction_SumDescription")]
        [MultiToSingleTokenFunction()]
        MSum = 18,
        [Browsable(false)]
        [SRDisplayName("TokenFunction_Avg")]
        [SRDescription("TokenFunction_AvgDescription")]
        [MultiToSingleTokenFunction()]
        MAvg = 19,
        [SRDisplayName("TokenFunction_RemoveDupes")]
        [SRDescription("TokenFunction_RemoveDupesDescription")]
        [MultiValueTokenOperation()]
        RemoveDuplicates = 20,
        /// <summary>
        /// RemoveAt declares an int argument, while Remove and RemoveText declare string arguments.
        /// </summary>
        [SRDisplayName("TokenFunction_RemoveAt")]
        [SRDescription("TokenFunction_RemoveAtDescription")]
        [HasTokenFunctionArguments(typeof(int), "TokenFunction_RemoveAtArgumentDescription", 1, 1)]
        [MultiValueTokenOperation()]
        RemoveAt = 21,
        [SRDisplayName("TokenFunction_Remove")]
        [SRDescription("TokenFunction_RemoveDescription")]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_RemoveArgumentDescription", 1, 1)]
        [MultiValueTokenOperation()]
        Remove = 22,
        [SRDisplayName("TokenFunction_RemoveEmptyItems")]
        [SRDescription("TokenFunction_RemoveEmptyItemsDescription")]
        [MultiValueTokenOperation()]
        RemoveEmptyItems = 23,
        /// <summary>
        /// RemoveText is hidden and, unlike Remove, is not marked as a multi-value operation.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_RemoveText")]
        [SRDescription("TokenFunction_RemoveTextDescription")]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_RemoveTextArgumentDescription", 1, 1)]
        RemoveText = 24,
        /// <summary>
        /// Hidden and without display strings, like Custom.
        /// </summary>
        [Browsable(false)]
        LFQLEncodeCheck = 25,
        [SRDisplayName("TokenFunction_EscapeSearchPhrase")]
        [SRDescription("TokenFunction_EscapeSearchPhraseDescription")]
        EscapeSearchPhrase = 26,
        [SRDisplayName("TokenFunction_EscapeSearchName")]
        [SRDescription("TokenFunction_EscapeSearchNameDescription")]
        EscapeSearchName = 27,
        [SRDisplayName("TokenFunction_EncodeURL")]
        [SRDescription("TokenFunction_EncodeURLDescription")]
        EncodeURL = 28,		
    }
}
