/*
 * Levels at which OCR settings apply; UpperBound (3) equals the count of real levels.
 */
namespace Obnevio.DocumentServices
{
    internal enum OcrEngineSettingLevel
    {
        Default,
        Document,
        Page,
        UpperBound
    }
}
