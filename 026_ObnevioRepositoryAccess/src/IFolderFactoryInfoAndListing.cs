using Obnevio.RepositoryAccess.Records;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// IFolderFactory provide methods for working with folders that do not require a folder info to be instantiated in memory. 
    /// </summary>
    public interface IFolderFactory
    {
        /// <summary>
        /// Returns the new folder's ID. The path overload also takes a volumeName.
        /// </summary>
        int Create(IFolderInfo parentFolder, string name, EntryNameOption options, ISession session);

        int Create(string folderPath, string volumeName, EntryNameOption options, ISession session);

        /// <summary>
        /// Record series take an extra code argument compared with plain folders.
        /// </summary>
        int CreateRecordSeries(IFolderInfo parent, string name, string code, EntryNameOption options, ISession session);

        int CreateRecordSeries(string recordSeriesPath, string code, string volumeName, EntryNameOption options, ISession session);

        /// <summary>
        /// Mirrors IEntryFactory.GetEntryInfo but returns IFolderInfo.
        /// </summary>
        IFolderInfo GetFolderInfo(IFolderInfo parentFolder, string childName, ISession session);

        IFolderInfo GetFolderInfo(int entryId, ISession session);

        IFolderInfo GetFolderInfo(string path, ISession session);

        /// <summary>
        /// The ID or path overloads return IRecordSeriesInfo.
        /// </summary>
        IRecordSeriesInfo GetRecordSeriesInfo(int entryId, ISession session);

        IRecordSeriesInfo GetRecordSeriesInfo(string path, ISession session);

        /// <summary>
        /// Needs only the session.
        /// </summary>
        IFolderInfo GetRootFolder(ISession session); 

        /// <summary>
        /// Overloads without depth omit EntryDepth. This factory returns IFolderStatistics, while
        /// IFolderInfo.GetStatistics returns the concrete FolderStatistics.
        /// </summary>
        IFolderStatistics GetStatistics(int entryId, EntryDepth depth, ISession session);

        IFolderStatistics GetStatistics(int entryId, ISession session);

        IFolderStatistics GetStatistics(string path, EntryDepth depth, ISession session);

        IFolderStatistics GetStatistics(string path, ISession session);
    }

    /// <summary>
    /// IFolderInfo provides information and methods for a folder in the repository.
    /// </summary>
    public interface IFolderInfo : IEntryInfo
    {
        bool AutoVersionChildren { get; set; }

        string FilterExpression { get; set; }

        bool InheritFilter { get; set; }

        /// <summary>
        /// Read-only. SetRecordFolder and UnsetRecordFolder are the members that change
        /// record-folder state.
        /// </summary>
        bool IsRecordFolder { get; }

        bool IsUnderRecordSeries { get; }

        /// <summary>
        /// eventDates has the same shape as the eventDates of CalculateDispositionEligibilityDate.
        /// </summary>
        System.DateTime CalculateCutoffEligibility(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, System.DateTime>> eventDates);

        /// <summary>
        /// Takes a date and returns an int.
        /// </summary>
        int CalculateProjectedLocation(System.DateTime date);

        void ConfirmTransferForRecords(int transferId);

        /// <summary>
        /// These Create overloads add a volumeName or path form to the inherited IEntryInfo.Create.
        /// </summary>
        void Create(IFolderInfo parent, string name, string volumeName, EntryNameOption options);

        /// <summary>
        /// This method creates a folder in the Repository.  Nested creation is not supported.
        /// </summary>
        /// <param name="path">The path to the folder to be made</param>
        /// <exception cref="System.ArgumentException"> path can not be null or empty</exception>
        /// <exception cref="System.ArgumentException">Path must be absolute</exception>
        /// <exception cref="LSAPIException.Error_EntryExists">If a folder already exists with the specified name</exception>
        void Create(string path, EntryNameOption options);

        void Create(string path, string volumeName, EntryNameOption options);

        string GetNameSuggestionForChild(string name);

        IRecordFolderProperties GetRFProperties();

        FolderStatistics GetStatistics();

        FolderStatistics GetStatistics(EntryDepth depth);

        IFolderListing OpenFolderListing(EntryListingSettings settings);

        /// <summary>
        /// Same as the overload above, with a preload count added.
        /// </summary>
        IFolderListing OpenFolderListing(EntryListingSettings settings, int preload);

        /// <summary>
        /// This method initializes this folder as a record folder (with the default disposition schedule). The folder contents are not changed.
        /// </summary>
        /// <exception cref="LSAPIException.Error_DispositionScheduleMissing">The site's default disposition schedule is missing.</exception>
        void SetRecordFolder();

        void UnsetRecordFolder();
    }

    #region FolderListing
    /// <summary>
    /// This class represents lsapi entry listings in any form.  This class is abstract. Only session.OpenFolderListing() and session.OpenSearchListing() will return instances of this class.
    /// </summary>
    public interface IFolderListing : IEntryListingBase
    {
        IFolderInfo Folder { get; }
    }
    #endregion
}
