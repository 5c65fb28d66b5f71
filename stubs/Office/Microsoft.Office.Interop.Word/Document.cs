// Stand-in for the Office object model (Microsoft.Office.Interop.Word): documents, windows, ranges and fields.
// Only what the add-ins use.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// These GUIDs are not the interface IDs in Word's own type library, so these interfaces cannot
    /// be obtained from a running Word through COM.
    /// </summary>
    [ComImport, Guid("78C91BA5-18CF-4547-9902-548170F36FB1")]
    public interface _Document
    {
        string Name { get; }
        string FullName { get; }
        string Path { get; }
        bool Saved { get; set; }
        bool ReadOnly { get; }
        bool IsInAutosave { get; }
        int SaveFormat { get; }
        Application Application { get; }
        Window ActiveWindow { get; }
        Range Content { get; }
        Fields Fields { get; }
        Hyperlinks Hyperlinks { get; }
        Sections Sections { get; }
        Microsoft.Office.Core.SignatureSet Signatures { get; }
        object BuiltInDocumentProperties { get; }
        object CustomDocumentProperties { get; }
        void Activate();
        void Save();
        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password,
            [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts,
            [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks);
        void SaveAs2([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password,
            [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts,
            [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks,
            [Optional] ref object CompatibilityMode);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        int ComputeStatistics(WdStatistic Statistic, [Optional] ref object IncludeFootnotesAndEndnotes);
        Range GoTo([Optional] ref object What, [Optional] ref object Which, [Optional] ref object Count, [Optional] ref object Name);
        void Compare(string Name, [Optional] ref object AuthorName, [Optional] ref object CompareTarget, [Optional] ref object DetectFormatChanges,
            [Optional] ref object IgnoreAllComparisonWarnings, [Optional] ref object AddToRecentFiles, [Optional] ref object RemovePersonalInformation,
            [Optional] ref object RemoveDateAndTime);
    }

    [ComImport, Guid("5FAC19C8-347A-4F61-88CF-504272C12FB0")]
    public interface Document : _Document
    {
    }

    /// <summary>The open documents, 1-based.</summary>
    [ComImport, Guid("1CF4B199-BA0E-4FAB-B3B3-38CF8B4EE168")]
    public interface Documents : IEnumerable
    {
        int Count { get; }
        /// <summary>
        /// Word's Documents also has an Item member taking an index or a name; this stub has none,
        /// so reach a document by enumerating.
        /// </summary>
        Document Open([In] ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog, [Optional] ref object XMLTransform);
        Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType, [Optional] ref object Visible);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("1F1CC35B-5772-4212-AA04-1D87F6070416")]
    public interface Window
    {
        string Caption { get; set; }
        Document Document { get; }
        Selection Selection { get; }
        void SetFocus();
        void Activate();
    }

    [ComImport, Guid("8C2405B6-4D1A-475E-B103-73955026B793")]
    public interface Selection
    {
        Range Range { get; }
    }

    [ComImport, Guid("196DAA12-3138-4FFE-A5D2-552331272A03")]
    public interface Range
    {
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        Fields Fields { get; }
        Range GoTo([Optional] ref object What, [Optional] ref object Which, [Optional] ref object Count, [Optional] ref object Name);
    }

    [ComImport, Guid("51389D37-2992-48B7-B9DD-25C9178576B6")]
    public interface Field
    {
        WdFieldType Type { get; }
        Range Code { get; set; }
        Range Result { get; set; }
        bool Update();
    }

    [ComImport, Guid("F5BE9E31-C71A-4FD7-AD0F-63408BEEEE42")]
    public interface Fields : IEnumerable
    {
        int Count { get; }
        Field Add(Range Range, [Optional] ref object Type, [Optional] ref object Text, [Optional] ref object PreserveFormatting);
    }

    [ComImport, Guid("1AA79418-488F-4823-B514-B6835FCF53CD")]
    public interface Sections : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("6A942846-68CB-4A75-90A5-F4A342D8B827")]
    public interface Section
    {
        Range Range { get; }
        HeadersFooters Headers { get; }
        HeadersFooters Footers { get; }
    }

    [ComImport, Guid("FAE14B96-3571-4205-8B26-DF50BF07EA02")]
    public interface HeadersFooters
    {
        HeaderFooter this[WdHeaderFooterIndex Index] { get; }
    }

    [ComImport, Guid("0B066AA4-7072-4844-8035-45E2DB08ECB3")]
    public interface HeaderFooter
    {
        Range Range { get; }
    }

    /// <summary>The hyperlinks of a document.</summary>
    [ComImport, Guid("6A0B4E3D-93A1-4C1B-9E0D-6B1E3D8C2F11")]
    public interface Hyperlinks
    {
        int Count { get; }
        Hyperlink Add(object Anchor, [Optional] ref object Address, [Optional] ref object SubAddress, [Optional] ref object ScreenTip,
            [Optional] ref object TextToDisplay, [Optional] ref object Target);
    }

    [ComImport, Guid("3C8A5F0E-2B7D-4E61-A4C9-8F2D1B6E7A30")]
    public interface Hyperlink
    {
        string Address { get; }
        string TextToDisplay { get; }
    }
}
