using System;

namespace Obnevio.BatchProcessor.ComponentModel.SELDEVEX
{
    /// <summary>
    /// The kinds of repository entries that the capture engine retrieves and that a
    /// post-processing group applies to. The other names are those the filter and group editors
    /// use: the group editor's Document and EntryFolders together are all documents (documents and
    /// electronic documents), its Shortcut and ElectronicDocument the shortcuts to each.
    /// </summary>
    [Flags]
    public enum EntryTypes
    {
        None = 0,
        Documents = 1,
        Document = Documents,
        DocumentShortcuts = 2,
        Shortcut = DocumentShortcuts,
        EDocuments = 4,
        EDoc = EDocuments,
        EntryFolders = EDocuments,
        EDocumentShortcuts = 8,
        EDocShortcut = EDocumentShortcuts,
        ElectronicDocument = EDocumentShortcuts,
        All = Documents | DocumentShortcuts | EDocuments | EDocumentShortcuts,
    }
}
