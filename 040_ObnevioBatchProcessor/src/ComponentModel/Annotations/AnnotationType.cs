namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    /// <summary>
    /// Annotation kinds as numbered in annotation files: the numbers are those of
    /// <see cref="Interop.BPINTERFACES10Lib.BPAnnotationTypeEx"/>, which <see cref="Annotation"/> writes
    /// as the Type attribute. Link and Hyperlink have no engine number of their own.
    /// </summary>
    public enum AnnotationType
    {
        Highlight = 0,
        Redaction = 2,
        Strikeout = 4,
        Underline = 6,
        StickyNote = 8,
        Attachment = 9,
        Textbox = 10,
        MoveTo = 11,
        Line = 12,
        Rectangle = 13,
        Polyline = 14,
        Callout = 15,
        Stamp = 16,
        FreehandLine = 17,
        Link = 19,
        Hyperlink = 20
    }
}
