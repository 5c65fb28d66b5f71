/*
 * Declares three OCR optimization choices, with Balanced as the zero default.
 */
namespace Obnevio.OfficePlugin.Connector.OCR
{
    internal enum OcrOptimizationMode
    {
        Balanced,
        Speed,
        Accuracy
    }
}
