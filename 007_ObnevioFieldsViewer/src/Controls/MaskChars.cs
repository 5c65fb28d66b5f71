/*
 * Enumerates character classes numbered from 65536 upward, above every 16-bit char value (at most
 * 65535), and pairs a substring with a class number in StringChecks.
 */
namespace Obnevio.FieldsViewer.Controls
{
    internal enum MaskChars
    {
        FIXED_CHAR = 65536,
        ALNUM = 65537,
        ALPHA = 65538,
        BLANK = 65539,
        CONTROL = 65540,
        DIGIT = 65541,
        GRAPH = 65542,
        LOWER = 65543,
        PRINT = 65544,
        PUNCT = 65545,
        SPACE = 65546,
        UPPER = 65547,
        XDIGIT = 65548,
        WORD = 65549,
        CUSTOM = 65550,
    }

    internal struct StringChecks
    {
        public string SubString;
        public int nCharClass;
    }
}
