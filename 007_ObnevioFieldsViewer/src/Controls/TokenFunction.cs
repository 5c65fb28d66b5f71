/*
 * Each member names resource keys for its display name and description in SRDisplayName and
 * SRDescription attributes, and some members add markers for multi-to-single, single-to-multi or
 * multi-value kinds, or for typed arguments. Browsable(false) hides a member from designer
 * property lists, and several hidden members reuse the keys of a visible one.
 */
using System.ComponentModel;
using Obnevio.FieldsViewer.Models;


namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Pre-defined functions that can help perform metadata tasks. These
    /// functions can be added to a token.
    /// </summary>
    public enum TokenFunction
    {
        /// <summary>
        /// Shares both resource keys with the hidden StrLength below, so the two resolve to the
        /// same name and description.
        /// </summary>
        [SRDisplayName("TokenFunction_StrLength")]
        [SRDescription("TokenFunction_StrLengthDescription")]
        StringLength,

        /// <summary>
        /// Hidden by Browsable(false), and still holds its own implicit value of 1, one after
        /// StringLength.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_StrLength")]
        [SRDescription("TokenFunction_StrLengthDescription")]
        StrLength,

        /// <summary>
        /// Hidden, yet it carries the same Length keys and multi-to-single marker as Count, which
        /// is the visible member showing them.
        /// </summary>
        [Browsable(false)]
        [SRDisplayName("TokenFunction_Length")]
        [SRDescription("TokenFunction_LengthDescription")]
        [MultiToSingleTokenFunction]
        Length,

        /// <summary>
        /// Uses the Length resource keys rather than keys matching its own name.
        /// </summary>
        [SRDisplayName("TokenFunction_Length")]
        [SRDescription("TokenFunction_LengthDescription")]
        [MultiToSingleTokenFunction]
        Count,
        

        [SRDisplayName("TokenFunction_Trim")]
        [SRDescription("TokenFunction_TrimDescription")]
        Trim,

        [SRDisplayName("TokenFunction_ToUpper")]
        [SRDescription("TokenFunction_ToUpperDescription")]
        ToUpper,

        [SRDisplayName("TokenFunction_ToLower")]
        [SRDescription("TokenFunction_ToLowerDescription")]
        ToLower,
        
        [SRDisplayName("TokenFunction_ToTitle")]
        [SRDescription("TokenFunction_ToTitleDescription")]
        ToTitleCase,
        
        /// <summary>
        /// The only member marked single-to-multi; its argument attribute declares a string
        /// argument, and the two trailing numbers are passed to that attribute.
        /// </summary>
        [SRDisplayName("TokenFunction_Split")]
        [SRDescription("TokenFunction_SplitDescription")]
        [SingleToMultiTokenFunction]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_SplitArgumentDescription", 1, 1)]
        Split,
        
        /// <summary>
        /// Hidden, and it has no resource keys.
        /// </summary>
        [Browsable(false)]
        Custom,

        /// <summary>
        /// First of six members marked as multi-value operations: SortAscending, SortDescending,
        /// RemoveDuplicates, RemoveAt, Remove and RemoveEmptyItems.
        /// </summary>
        [SRDescription("TokenFunction_SortAscDescription")]
        [SRDisplayName("TokenFunction_SortAsc")]
        [MultiValueTokenOperation]
        SortAscending,

        [SRDescription("TokenFunction_SortDescDescription")]
        [SRDisplayName("TokenFunction_SortDesc")]
        [MultiValueTokenOperation]
        SortDescending,

        [SRDescription("TokenFunction_EncodeXMLDescription")]
        [SRDisplayName("TokenFunction_EncodeXML")]
        EncodeXML,

        [SRDescription("TokenFunction_EncodeURIDescription")]
        [SRDisplayName("TokenFunction_EncodeURI")]
        EncodeURI,

        /// <summary>
        /// Min, Max, Sum and Avg carry the same multi-to-single marker as Count.
        /// </summary>
        [SRDescription("TokenFunction_MinDescription")]
        [SRDisplayName("TokenFunction_Min")]
        [MultiToSingleTokenFunction]
        Min,

        [SRDescription("TokenFunction_MaxDescription")]
        [SRDisplayName("TokenFunction_Max")]
        [MultiToSingleTokenFunction]
        Max,

        [SRDescription("TokenFunction_SumDescription")]
        [SRDisplayName("TokenFunction_Sum")]
        [MultiToSingleTokenFunction]
        Sum,

        [SRDescription("TokenFunction_AvgDescription")]
        [SRDisplayName("TokenFunction_Avg")]
        [MultiToSingleTokenFunction]
        Avg,

        /// <summary>
        /// MSum and MAvg reuse the keys and marker of Sum and Avg, so apart from Browsable(false)
        /// only their names and numeric values differ.
        /// </summary>
        [Browsable(false)]
        [SRDescription("TokenFunction_SumDescription")]
        [SRDisplayName("TokenFunction_Sum")]
        [MultiToSingleTokenFunction]
        MSum,

        [Browsable(false)]
        [SRDescription("TokenFunction_AvgDescription")]
        [SRDisplayName("TokenFunction_Avg")]
        [MultiToSingleTokenFunction]
        MAvg,

        [SRDescription("TokenFunction_RemoveDupesDescription")]
        [SRDisplayName("TokenFunction_RemoveDupes")]
        [MultiValueTokenOperation]
        RemoveDuplicates,

        /// <summary>
        /// Its argument is declared as int, while Remove declares a string.
        /// </summary>
        [SRDescription("TokenFunction_RemoveAtDescription")]
        [SRDisplayName("TokenFunction_RemoveAt")]
        [HasTokenFunctionArguments(typeof(int), "TokenFunction_RemoveAtArgumentDescription", 1, 1)]
        [MultiValueTokenOperation]
        RemoveAt,

        [SRDescription("TokenFunction_RemoveDescription")]
        [SRDisplayName("TokenFunction_Remove")]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_RemoveArgumentDescription", 1, 1)]
        [MultiValueTokenOperation]
        Remove,

        [SRDescription("TokenFunction_RemoveEmptyItemsDescription")]
        [SRDisplayName("TokenFunction_RemoveEmptyItems")]
        [MultiValueTokenOperation]
        RemoveEmptyItems,

        /// <summary>
        /// Hidden, but still declares a string argument; unlike Remove it has no multi-value
        /// marker.
        /// </summary>
        [Browsable(false)]
        [SRDescription("TokenFunction_RemoveTextDescription")]
        [HasTokenFunctionArguments(typeof(string), "TokenFunction_RemoveTextArgumentDescription", 1, 1)]
        [SRDisplayName("TokenFunction_RemoveText")]
        RemoveText,

        /// <summary>
        /// Like Custom, it is hidden and has no resource keys.
        /// </summary>
        [Browsable(false)]
        LFQLEncodeCheck,

        [SRDescription("TokenFunction_EscapeSearchPhraseDescription")]
        [SRDisplayName("TokenFunction_EscapeSearchPhrase")]
        EscapeSearchPhrase,

        [SRDescription("TokenFunction_EscapeSearchNameDescription")]
        [SRDisplayName("TokenFunction_EscapeSearchName")]
        EscapeSearchName,

        /// <summary>
        /// Members take implicit values in declaration order, so a new member added after this one
        /// leaves every earlier value unchanged, while one inserted higher up shifts the value of
        /// each member below it.
        /// </summary>
        [SRDescription("TokenFunction_EncodeURLDescription")]
        [SRDisplayName("TokenFunction_EncodeURL")]
        EncodeURL
    }
}
