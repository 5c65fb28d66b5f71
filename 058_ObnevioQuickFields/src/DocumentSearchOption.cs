using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Where QFDocumentFinder looks for the search text in the session's documents; tested bit by bit.
    /// </summary>
    [Flags]
    public enum DocumentSearchOption
    {
        None = 0,
        SearchText = 0x1,
        SearchFields = 0x2,
        SearchTokens = 0x4,
        SearchPath = 0x8
    }
}
