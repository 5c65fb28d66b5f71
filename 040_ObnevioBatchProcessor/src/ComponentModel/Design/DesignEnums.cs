using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Where action items are shown.
    /// </summary>
    [Flags]
    public enum ActionItemPositions
    {
        /// <summary>
        /// Action items are shown in the context menu, the More Options list, both or neither.
        /// </summary>
        None = 0,
        ItemContextMenu = 1,
        ItemMoreOptions = 2,
        All = ItemContextMenu | ItemMoreOptions,
    }

    /// <summary>
    /// Whether a process can be used.
    /// </summary>
    [Flags]
    public enum ProcessAvailableState
    {
        /// <summary>
        /// Zero means no problem; the other flags can combine, for example 3 is not installed and
        /// also unlicensed.
        /// </summary>
        Available = 0,
        NotInstalled = 1,
        NoLicense = 2,
    }

    /// <summary>
    /// The categories of processes.
    /// </summary>
    [Flags]
    public enum ProcessCategoryTypes
    {
        /// <summary>
        /// Categories can be combined; All is 7.
        /// </summary>
        PreProcesses = 1,
        Processes = 2,
        Identifications = 4,
        All = PreProcesses | Processes | Identifications,

        // Names other versions of the callers give the same categories: the single (not paged)
        // pre-process list, the paged process list and the identification list.
        PreProcess = PreProcesses,
        Preprocess = PreProcesses,
        PostProcess = PreProcesses,
        SingleProcess = PreProcesses,
        HostProcess = PreProcesses,
        Primary = PreProcesses,
        Session = PreProcesses,
        Image = PreProcesses,
        RepositoryConnector = PreProcesses,
        Serialization = PreProcesses,
        Process = Processes,
        Paged = Processes,
        PagedProcess = Processes,
        PagedDocument = Processes,
        DocumentAndPage = Processes,
        ProxyProcess = Processes,
        Container = Processes,
        Identification = Identifications,
        IdentificationProcess = Identifications,
        Document = Identifications,
        Item = Identifications,
        ModifyTokens = Identifications,
    }
}
