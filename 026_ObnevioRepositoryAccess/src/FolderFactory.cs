using Obnevio.RepositoryAccess.DialogEngine;
using Obnevio.RepositoryAccess.Data;
using System.Xml.XPath;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	///   Factory class for the Obnevio repository's static interface to folder operations.
	/// </summary>
	public class FolderFactory : IFolderFactory
    {
        /// <summary>
        ///   Creates a folder with the specified options.
        /// </summary>
        /// <param name="parentFolder">
        ///   The parent folder in which to create the folder.
        /// </param>
        /// <param name="name">
        ///   The name of the folder to be created.
        /// </param>
        /// <param name="options">
        ///   The options specifying how to handle the new folder name if it already exists.
        /// </param>
        /// <returns>
        ///   The ID of the folder that was created.
        /// </returns>
        public int Create(IFolderInfo parentFolder, string name, EntryNameOption options, ISession session)
        {
            // The parent folder must be the concrete FolderInfo; any other implementation of
            // IFolderInfo throws InvalidCastException here.
            return Folder.Create((FolderInfo)parentFolder, name, options, session);
        }

        /// <summary>
        ///   Creates a folder using the specified options.
        /// </summary>
        /// <param name="folderPath">
        ///   The path of the folder to create. The path must be well-formed as
        ///   indicated in the General Notes section.
        /// </param>
        /// <param name="volumeName">
        ///   The volume holding the folder. This may be either the volume path
        ///   (such as '\\' or 'disk1') or a relative volume path.
        /// </param>
        /// <param name="options">
        ///   The options specifying how to handle the new folder name if it
        ///   already exists.
        /// </param>
        /// <returns>
        ///   The ID of the folder that was created.
        /// </returns>
        public int Create(string folderPath, string volumeName, EntryNameOption options, ISession session)
        {
            // The volume can be a volume path or a relative volume path.
            return Folder.Create(folderPath, volumeName, options, session);
        }

		/// <summary>
		///   Creates a record series using the specified options.
		/// </summary>
		/// <param name="parent">
		///	   The parent folder in which to create the record series.
		/// </param>
		/// <param name="name">
		///   The name of the record series to create.
		/// </param>
		/// <param name="code">
		///   The record series code of the record series to create.
		/// </param>
		/// <param name="options">
		///   The options specifying how to handle the new record series if it
		///   already exists.
		/// </param>
		/// <returns>
		///   The ID of the record series that was created.
		/// </returns>
		public int CreateRecordSeries(IFolderInfo parent, string name, string code, EntryNameOption options, ISession session)
        {
            // The cast needs the concrete FolderInfo type, so mocks of IFolderInfo cannot be
            // passed through.
            return Folder.CreateRecordSeries((FolderInfo)parent, name, code, options, session);
        }

        /// <summary>
        ///   Creates a record series. using the specified options.
        /// </summary>
        /// <param name="recordSeriesPath">
        ///   The path of the record series to create.
        /// </param>
        /// <param name="code">
        ///   The record series code of the record series to create.
        /// </param>
        /// <param name="volumeName">
        ///   The volume holding the record series. This may be either the volume
        ///   path (such as '\\' or 'disk1') or a relative volume path.
        /// </param>
        /// <param name="options">
        ///   The options specifying how to handle the new record series if it
        ///   already exists.
        /// </param>
        /// <returns>
        ///   The ID of the record series that was created.
        /// </returns>
        public int CreateRecordSeries(string recordSeriesPath, string code, string volumeName, EntryNameOption options, ISession session)
        {
            // The record series code is passed separately from the path.
            return Folder.CreateRecordSeries(recordSeriesPath, code, volumeName, options, session);
        }

        /// <summary>
        ///   Gets the root folder of the Repository.
        /// </summary>
        /// <returns>
        ///   A FolderInfo object in the specified Repository representing the
        ///   root folder
        /// </returns>
        public IFolderInfo GetRootFolder(ISession session)
        {
            // Each call returns a new info object for the root folder.
            return Folder.GetRootFolder(session);
        }

        /// <summary>
        ///   Gets a FolderInfo object by the entry ID of a folder.
        /// </summary>
        /// <param name="entryId">
        ///   The entry ID of the folder to get.
        /// </param>
        /// <returns>
        ///   A FolderInfo object for the specified folder in this LF Repository.
        /// </returns>
        public IFolderInfo GetFolderInfo(int entryId, ISession session)
        {
            // An ID that names a non-folder entry is handled by the static API.
            return Folder.GetFolderInfo(entryId, session);
        }

        /// <summary>
        ///   Gets a FolderInfo object by the path of a folder.
        /// </summary>
        /// <param name="path">
        ///   The path of the folder.
        /// </param>
        /// <returns>
        ///   A FolderInfo object for the specified folder in this LF Repository.
        /// </returns>
        public IFolderInfo GetFolderInfo(string path, ISession session)
        {
            // The path is resolved from the repository root.
            return Folder.GetFolderInfo(path, session);
        }

        /// <summary>
        ///   Gets a FolderInfo object by the name and containing folder of an entry.
        /// </summary>
        /// <param name="parentFolder">
        ///   The folder in which the entry resides.
        /// </param>
        /// <param name="childName">
        ///   The name of the entry.
        /// </param>
        /// <returns>
        ///   A FolderInfo object for the specified folder in this LF Repository.
        /// </returns>
        public IFolderInfo GetFolderInfo(IFolderInfo parentFolder, string childName, ISession session)
        {
            // The concrete FolderInfo type is needed for the parent folder.
            return Folder.GetFolderInfo((FolderInfo)parentFolder, childName, session);
        }

        /// <summary>
        ///   Gets a RecordSeriesInfo by the entry ID of a record series.
        /// </summary>
        /// <param name="entryId">
        ///   The entry ID of the record series to get.
        /// </param>
        /// <returns>
        ///   A RecordSeriesInfo object for the specified record series in this
        ///   LF Repository.
        /// </returns>
        public IRecordSeriesInfo GetRecordSeriesInfo(int entryId, ISession session)
        {
            // This looks up a record series, which is a kind of folder, by its entry ID.
            return Folder.GetRecordSeriesInfo(entryId, session);
        }

        /// <summary>
        ///   Gets a RecordSeriesInfo object by the path of the record series.
        /// </summary>
        /// <param name="path">
        ///   The path of the record series.
        /// </param>
        /// <returns>
        ///   A RecordSeriesInfo object for the specified record series in this
        ///   LF Repository.
        /// </returns>
        public IRecordSeriesInfo GetRecordSeriesInfo(string path, ISession session)
        {
            // The record series is looked up by path.
            return Folder.GetRecordSeriesInfo(path, session);
        }

        /// <summary>
        ///   Retrieves metadata about the files and subfolders held by a
        ///   particular folder.
        /// </summary>
        /// <param name="entryId">
        ///   The entry ID of the folder whose statistics to return.
        /// </param>
        /// <returns>
        ///   A FolderStatistics object containing the statistics.
        /// </returns>
        public IFolderStatistics GetStatistics(int entryId, ISession session)
        {
            // No depth is given here, so the static API's default depth applies.
            return Folder.GetStatistics(entryId, session);
        }

        /// <summary>
        ///   Retrieves metadata about the files and subfolders held by a
        ///   particular folder.
        /// </summary>
        /// <param name="entryId">
        ///   The entry ID of the folder whose statistics to return.
        /// </param>
        /// <param name="depth">
        ///   EntryDepth.Children if statistics should be restricted to only the folders
        ///   direct children, EntryDepth.Descendants for statistics of all descendants.
        /// </param>
        /// <returns>
        ///   A FolderStatistics object containing the statistics.
        /// </returns>
        public IFolderStatistics GetStatistics(int entryId, EntryDepth depth, ISession session)
        {
            // Children counts only direct children, while Descendants counts the whole subtree and
            // can be much slower on a deep tree.
            return Folder.GetStatistics(entryId, depth, session);
        }

        /// <summary>
        ///   Retrieves metadata about the files and subfolders held by a
        ///   particular folder.
        /// </summary>
        /// <param name="path">
        ///   The path, rooted at the Repository root, of the folder whose
        ///   statistics to return.
        /// </param>
        /// <returns>
        ///   A FolderStatistics object containing the statistics.
        /// </returns>
        public IFolderStatistics GetStatistics(string path, ISession session)
        {
            // This is the path form of the overload above, using the default depth.
            return Folder.GetStatistics(path, session);
        }

        /// <summary>
        ///   Retrieves metadata about the files and subfolders held by a
        ///   particular folder.
        /// </summary>
        /// <param name="path">
        ///   The path, rooted at the Repository root, of the folder whose
        ///   statistics to return.
        /// </param>
        /// <param name="depth">
        ///   EntryDepth.Children if statistics should be restricted to only the folders
        ///   direct children, EntryDepth.Descendants for statistics of all descendants.
        /// </param>
        /// <returns>
        ///   A FolderStatistics object containing the statistics.
        /// </returns>
        public IFolderStatistics GetStatistics(string path, EntryDepth depth, ISession session)
        {
            // This is the path form with an explicit depth.
            return Folder.GetStatistics(path, depth, session);
        }
    }
}
