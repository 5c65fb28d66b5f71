/*
 * Enumerates eight annotation kinds, with consecutive values from 0 through 7.
 */
namespace Obnevio.QuickFields.Processes
{
    public enum AnnotationTypeEnum
    {
        Highlight = 0,
        Redaction = 1,
        Underline = 2,
        Strikeout = 3,
        StickyNote = 4,
        TextBox = 5,
        Stamp = 6,
        CustomTextStamp = 7,
    }
}
