using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The state bits of a Quick Fields document (QFDocument.HasState/SetState): load state, change,
    /// identification, origin and display marks.
    /// </summary>
    [Flags]
    public enum QFDocumentState
    {
        None = 0,
        Loaded = 0x1,
        Loading = 0x2,
        Unloaded = 0x4,
        Modified = 0x8,
        Deleted = 0x10,
        Invalid = 0x20,
        Unidentified = 0x40,
        Electronic = 0x80,
        Copy = 0x100,
        Current = 0x200,
        Selected = 0x400,
        ParentLess = 0x800,
        Unconnected = 0x1000,
        FixedName = 0x2000,
        Bookmarked = 0x4000,
        BookmarkedPages = 0x8000,
        Recovered = 0x10000,
        Scanned = 0x20000
    }
}
