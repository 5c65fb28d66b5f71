using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// How metadata is referenced.
    /// </summary>
    public enum MetadataReferenceType
    {
        /// <summary>
        /// Metadata is referenced by id, by name, or in full.
        /// </summary>
        ById,
        ByName,
        Full,
    }

    /// <summary>
    /// The kinds of processes.
    /// </summary>
    public enum ProcessTypes
    {
        /// <summary>
        /// Bit values, so several process kinds can be combined.
        /// </summary>
        Enhancement = 1,
        Process = 2,
        DataProcess = 4,
        /// <summary>
        /// A process of no particular kind, offered wherever processes are (when supported).
        /// </summary>
        Generic = 8,

        // Names other versions of the callers give the same kinds: an image-enhancing
        // pre-process, a process, a data (source) process and a desktop program run on the pages.
        Preprocess = Enhancement,
        Serialization = Process,
        WithBatchProcessor = Process,
        User = DataProcess,
        Identification = DataProcess,
        Desktop = Generic,
    }

    /// <summary>
    /// The area a process works on.
    /// </summary>
    public enum RegionType
    {
        /// <summary>
        /// The process works on the entire page.
        /// </summary>
        [SRDisplayName("EntirePageDisplayName")]
        EntirePage,

        /// <summary>
        /// The process works on a region only.
        /// </summary>
        [SRDisplayName("RegionDisplayName")]
        Region,

        // Names the OMR processes of Obnevio.QuickFields.Processes give the whole page and a part of it; not offered as choices
        // of their own.
        [System.ComponentModel.Browsable(false)]
        WholePage = EntirePage,
        [System.ComponentModel.Browsable(false)]
        EntireImage = EntirePage,
        [System.ComponentModel.Browsable(false)]
        Rectangle = Region,
        [System.ComponentModel.Browsable(false)]
        DefinedArea = Region,
        [System.ComponentModel.Browsable(false)]
        PartOfPage = Region,
        [System.ComponentModel.Browsable(false)]
        PercentZone = Region,
    }

    /// <summary>
    /// The selection after a document has been created.
    /// </summary>
    public enum SelectionAfterCreation
    {
        /// <summary>
        /// Selects the newly created document.
        /// </summary>
        [SRDisplayName("SelectionAfterCreation_NewDocument")]
        NewDocument,

        /// <summary>
        /// Leaves the selection where it was.
        /// </summary>
        [SRDisplayName("SelectionAfterCreation_NoChange")]
        Stay,
    }

    /// <summary>
    /// The selection after a document has been moved to a folder.
    /// </summary>
    public enum SelectionAfterFolderMove
    {
        /// <summary>
        /// Selects the target folder after the move.
        /// </summary>
        [SRDisplayName("SelectionAfterFolderMove_TargetFolder")]
        MoveToNew,

        /// <summary>
        /// Selects the moved document.
        /// </summary>
        [SRDisplayName("SelectionAfterFolderMove_MovedDocument")]
        MovedDocument,
    }

    /// <summary>
    /// The selection after a document has been split.
    /// </summary>
    public enum SelectionAfterSplit
    {
        /// <summary>
        /// Selects the new document after the split.
        /// </summary>
        [SRDisplayName("SelectionAfterSplit_NewDocument")]
        NewDocument,

        /// <summary>
        /// Leaves the selection where it was after the split.
        /// </summary>
        [SRDisplayName("SelectionAfterSplit_NoChange")]
        Stay,
    }

    /// <summary>
    /// How fields are sorted.
    /// </summary>
    [Flags]
    public enum SortFieldMethods
    {
        None = 0,
        /// <summary>
        /// The template-before-independent and template-after-independent orders exclude each
        /// other.
        /// </summary>
        TemplateBeforeIndependent = 1,
        TemplateAfterIndependent = 2,
        SortableProperty = 4,
        /// <summary>
        /// A high bit, so it can be combined with any ordering.
        /// </summary>
        HiddenLast = 0x1000,
        /// <summary>
        /// By field name, whatever the sortable property says.
        /// </summary>
        Alphabetically = 8,
        /// <summary>
        /// Template fields, then the independent ones (no field is left out by the sort).
        /// </summary>
        AllFields = TemplateBeforeIndependent,
        /// <summary>
        /// The order the fields are displayed in: by the sortable property.
        /// </summary>
        DisplayOrder = SortableProperty,
        /// <summary>
        /// The default sort uses only the sortable property.
        /// </summary>
        Default = SortableProperty,
    }
}
