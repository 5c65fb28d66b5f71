/*
 * Pair of integer bounds, Start and End, marking one redacted span.
 */
namespace Obnevio.DocumentServices
{
    internal struct RedactedRange
    {
        public int Start;

        public int End;
    }
}
