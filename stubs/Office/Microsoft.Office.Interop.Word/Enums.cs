// Stand-in for the Office object model (Microsoft.Office.Interop.Word): the enumerations the add-ins use.
namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatTemplate = 1,
        wdFormatText = 2,
        wdFormatRTF = 6,
        wdFormatXMLDocument = 12,
        wdFormatXMLDocumentMacroEnabled = 13,
        wdFormatXMLTemplate = 14,
        wdFormatXMLTemplateMacroEnabled = 15,
        wdFormatDocumentDefault = 16,
        wdFormatPDF = 17
    }

    public enum WdAlertLevel
    {
        wdAlertsAll = -1,
        wdAlertsMessageBox = -2,
        wdAlertsNone = 0
    }

    public enum WdCompareTarget
    {
        wdCompareTargetSelected = 0,
        wdCompareTargetCurrent = 1,
        wdCompareTargetNew = 2
    }

    public enum WdCompatibilityMode
    {
        wdWord2003 = 11,
        wdWord2007 = 12,
        wdWord2010 = 14,
        wdWord2013 = 15
    }

    /// <summary>
    /// Only the document-property field type is named here; Word's enumeration names every field
    /// type.
    /// </summary>
    public enum WdFieldType
    {
        wdFieldDocProperty = 85
    }

    public enum WdGoToDirection
    {
        wdGoToFirst = 1,
        wdGoToAbsolute = 1,
        wdGoToLast = -1,
        wdGoToNext = 2,
        wdGoToPrevious = 3
    }

    public enum WdGoToItem
    {
        wdGoToBookmark = -1,
        wdGoToPage = 1
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1,
        wdHeaderFooterFirstPage = 2,
        wdHeaderFooterEvenPages = 3
    }

    public enum WdStatistic
    {
        wdStatisticWords = 0,
        wdStatisticLines = 1,
        wdStatisticPages = 2,
        wdStatisticCharacters = 3
    }
}
