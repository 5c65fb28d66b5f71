using System;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// Values combine bitwise, so each new member needs its own bit.
    /// </summary>
    [Flags]
    public enum EmailImportFlags
    {
        /// <summary>
        /// Default for a normal import: confirmation prompts allowed and no folder dialog.
        /// </summary>
        None = 0,

        /// <summary>
        /// The importer should not pop up confirmation of parse failure, RAW format, unknown attachment, etc.
        /// </summary>
        SuspressUI = 1,

        /// <summary>
        /// Instruct importer to pop up a folder-tracking-like dialog to select default folder.
        /// </summary>
        UseDefaultFolder = 2,

        // names the callers use: no flag, and an import that asks nothing (metadata and name
        // conflicts answered for all items)
        Default = None,

        ImportSilent = SuspressUI,
    }
}
