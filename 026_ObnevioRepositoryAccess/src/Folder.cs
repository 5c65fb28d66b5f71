using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides operations to manipulate folders. A folder can contain documents and other folders.
    /// The are represented by a <see cref="FolderInfo"/> object.
    /// A <see cref="FolderInfo">FolderInfo</see> may be persisted in the repository by calling <see cref="FolderInfo.Create(IFolderInfo, string, EntryNameOption)">
    /// Create</see> on the <see cref="FolderInfo"/> object.
    /// For additional information on the repository see <see cref="Repository">Repository</see>.
    /// </summary>
    public static class Folder
    {
        /// <summary>
        /// Creates a new folder with the <see cref="FolderInfo.Name">Name</see> specified.
        /// </summary>
        /// <param name="parentFolder">The folder to create the new folder in.</param>
        /// <param name="name">The name of the folder to create. Cannot be null or empty.</param>
        /// <param name="options"> Specify options to control name processing.</param>
        /// <param name="session"></param>
        /// <returns>The id of the new folder created.</returns>
        public static int Create(FolderInfo parentFolder, string name, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The parent's path and lock token are read below, so a null parent is rejected before
            // any name processing is done.
            if (parentFolder is null)
                throw new ArgumentNullException("parentFolder");

            // The name is preprocessed before it is validated, so the validity check applies to
            // the processed form and not to the caller's raw string.
            name = Entry.PreprocessEntryName(name);

            // if the entry name is invalid
            if (!Entry.IsValidEntryName(name))
                throw new ArgumentException("Folder name is invalid.", "name");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The volume name is null here, and the parent's lock token is passed along so the
            // server can accept the create under a locked parent.
            return Entry.MakeDocFolder(
                EntryPath.Make(parentFolder.Path, name),
                null,
                EntryType.Folder,
                parentFolder.LockToken,
                options,
                session);
        }

        /// <summary>
        /// Creates a new folder with the path specified.
        /// </summary>
        /// <param name="folderPath">The path of the folder to create.</param>
        /// <param name="volumeName">Name of the volume where the folder is to be created.</param>
        /// <param name="options"> Specify options to control name processing.</param>
        /// <param name="session"></param>
        /// <returns>The id of the new folder created.</returns>
        public static int Create(string folderPath, string volumeName, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (folderPath is null)
                throw new ArgumentNullException("folderPath");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // No lock token is sent, because a bare path carries none, and the path is passed to
            // the server without the preprocessing used by the other overload.
            return Entry.MakeDocFolder(folderPath, volumeName, EntryType.Folder, null, options, session);
        }

        /// <summary>
        /// Creates a new record series with the specified parameters.
        /// </summary>
        /// <param name="parent">The parent folder of the new record series.</param>
        /// <param name="name">The name of the record series. This cannot be null.</param>
        /// <param name="code">The Code of the record series. This cannot be null and cannot be
        /// empty. The code must be unique among sibling record folders.</param>
        /// <param name="options"> Specify options to control name processing.</param>
        /// <param name="session"></param>
        /// <returns>The id (entry ID) of the newly created record series.</returns>
        public static int CreateRecordSeries(FolderInfo parent, string name, string code, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (parent is null)
                throw new ArgumentNullException("parent");

            // if the entry name is empty
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("RecordSeries name cannot be null or empty.", "name");

            // Only null is rejected here; an empty code is not checked on the client, even though
            // the documentation says it cannot be empty.
            if (code is null)
                throw new ArgumentNullException("code");

            // A record series may be created only directly under the root path "\\" or under
            // another record series.
            if (parent.EntryType != EntryType.RecordSeries && parent.Path != "\\")
                throw new ArgumentException("A record series cannot be child of normal folder.");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RecordSeriesInfo entryinfo = new RecordSeriesInfo(session);
            entryinfo.Name = name;
            entryinfo.Code = code;

            // The Id returned below is read from entryinfo, which MakeRecordSeries is relied on to
            // fill in once the series is created.
            Entry.MakeRecordSeries(
                EntryPath.Make(parent.Path, name),
                entryinfo,
                options,
                session);

            return entryinfo.Id;
        }

        /// <summary>
        /// Creates a new record series with the specified parameters.
        /// </summary>
        /// <param name="recordSeriesPath">The entry path of the new record series, including the 
        /// record series name.</param>
        /// <param name="code">The Code of the record series. This cannot be null and cannot be
        /// empty. The code must be unique among sibling record folders.</param>
        /// <param name="volumeName">The name of the volume where the record series should be created.</param>
        /// <param name="options"> Specify options to control name processing.</param>
        /// <param name="session"></param>
        /// <returns>The id (entry ID) of the newly created record series.</returns>
        public static int CreateRecordSeries(string recordSeriesPath, string code, string volumeName, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (recordSeriesPath is null)
                throw new ArgumentNullException("recordSeriesPath");

            if (code is null)
                throw new ArgumentNullException("code");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Only the last path segment is used as the series name, while the full path string
            // goes to MakeRecordSeries unchanged.
            EntryPath path = new EntryPath(recordSeriesPath);

            RecordSeriesInfo entryinfo = new RecordSeriesInfo(session);
            entryinfo.Name = path.EntryName;
            entryinfo.VolumeName = volumeName;
            entryinfo.Code = code;

            Entry.MakeRecordSeries(
                recordSeriesPath,
                entryinfo,
                options,
                session);

            return entryinfo.Id;
        }

        /// <summary>
        /// Returns a <see cref="FolderInfo"/> object with information about the repository root folder.
        /// </summary>
        /// <returns>
        /// A <see cref="FolderInfo"/> object with information about the
        /// repository root folder.
        /// </returns>
        public static FolderInfo GetRootFolder(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetFolderInfo("\\", session);
        }

        /// <summary>
        /// Returns a <see cref="FolderInfo"/> object given a folder entry ID.
        /// </summary>
        /// <param name="entryId">The repository ID of the folder to get.</param>
        /// <param name="session">The established connection to the repository.</param>
        /// <returns>
        /// A <see cref="FolderInfo"/> object with information about the specified folder.
        /// </returns>
        public static FolderInfo GetFolderInfo(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Entry IDs start at 1, so zero and negative values are rejected before any request is
            // made.
            if (entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            try
            {
                FolderInfo entryinfo = new FolderInfo(entryId, session);
                entryinfo.Refresh(false);
                return entryinfo;
            }
            catch (ObjectNotFoundException ex)
            {
                // The lookup is retried as a record series only for error 0x2329 with this exact
                // message text, so a change in the server's wording would let the exception
                // escape.
                if (ex.ErrorCode == 0x2329 && ex.Message.Contains("the actual type is RecordSeries"))
                    return GetRecordSeriesInfo(entryId, session);
                else
                    throw;
            }
        }

        /// <summary>
        /// Returns a FolderInfo object given the path of the folder.
        /// </summary>
        /// <param name="path">The repository path of the folder to get.</param>
        /// <param name="session">The established connection to the repository.</param>
        /// <returns>
        /// A <see cref="FolderInfo"/> object with information about the specified folder.
        /// </returns>
        public static FolderInfo GetFolderInfo(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (path is null)
                throw new ArgumentNullException("path");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            try
            {
                FolderInfo entryinfo = new FolderInfo(path, session);
                entryinfo.Refresh(false);
                return entryinfo;
            }
            catch (ObjectNotFoundException ex)
            {
                // This has the same fallback as the ID overload, matching on the error code and on
                // message text that must stay identical.
                if (ex.ErrorCode == 0x2329 && ex.Message.Contains("the actual type is RecordSeries"))
                    return GetRecordSeriesInfo(path, session);
                else
                    throw;
            }
        }

        /// <summary>
        /// Returns a FolderInfo object given the parent folder and the name of the new folder.
        /// </summary>
        /// <param name="parentFolder">The parent folder of the new folder to create.</param>
        /// <param name="childName">The name of the new folder.</param>
        /// <param name="session">The established connection to the repository.</param>
        /// <returns>
        /// A <see cref="FolderInfo"/> object with information about the specified folder.
        /// </returns>
        public static FolderInfo GetFolderInfo(FolderInfo parentFolder, string childName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (parentFolder is null)
                throw new ArgumentNullException("parentFolder");

            if (childName is null)
                throw new ArgumentNullException("childName");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The child is found by path, so it also gets the record series fallback of the path
            // overload.
            return GetFolderInfo(EntryPath.Make(parentFolder.Path, childName), session);
        }

        /// <summary>
        /// Returns a <see cref="RecordSeriesInfo"/> object given the entry ID of the record series.
        /// </summary>
        /// <param name="entryId">The ID of record series to get.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="RecordSeriesInfo"/> object with information about the specified record series.
        /// </returns>
        public static RecordSeriesInfo GetRecordSeriesInfo(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RecordSeriesInfo rsinfo = new RecordSeriesInfo(entryId, session);
            rsinfo.Refresh(false);
            return rsinfo;
        }

        /// <summary>
        /// Returns a <see cref="RecordSeriesInfo"/> object given the path of the record series.
        /// </summary>
        /// <param name="path">The repository path of the recordseries to get.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="RecordSeriesInfo"/> object with information about the specified record series.
        /// </returns>
        public static RecordSeriesInfo GetRecordSeriesInfo(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (path is null)
                throw new ArgumentNullException("path");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RecordSeriesInfo rsinfo = new RecordSeriesInfo(path, session);
            rsinfo.Refresh(false);
            return rsinfo;
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the specified folder.
        /// </summary>
        /// <param name="entryId">The id of the folder object.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object with information about the specified folder.
        /// </returns>
        public static FolderStatistics GetStatistics(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // With no depth given, statistics cover the whole subtree.
            return GetStatistics(entryId, EntryDepth.Infinite, session);
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the specified folder.
        /// </summary>
        /// <param name="entryId">The id of the folder object.</param>
        /// <param name="depth">The maximum number of levels in the repository to search, assuming 0 contains the folder object.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object with information about the specified folder.
        /// </returns>
        public static FolderStatistics GetStatistics(int entryId, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");

            // Depth zero would cover only the folder itself, so it is rejected and at least one
            // level below is required.
            if (depth == EntryDepth.Zero)
                throw new ArgumentException("Invalid entry depth", "depth");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return new FolderStatistics(Entry.GetUri(entryId), depth, session);
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the specified folder.
        /// </summary>
        /// <param name="path">The repository path of the folder.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object with information about the specified folder.
        /// </returns>
        public static FolderStatistics GetStatistics(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetStatistics(path, EntryDepth.Infinite, session);
        }

        /// <summary>
        /// Returns a <see cref="FolderStatistics"/> object, which contains information about the items in the specified folder.
        /// </summary>
        /// <param name="path">The repository path of the folder.</param>
        /// <param name="depth">The maximum number of levels in the repository to search, assuming 0 contains the folder object.</param>
        /// <param name="session"></param>
        /// <returns>
        /// A <see cref="FolderStatistics"/> object with information about the specified folder.
        /// </returns>
        public static FolderStatistics GetStatistics(string path, EntryDepth depth, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (path is null)
                throw new ArgumentNullException("path");

            // Depth zero is rejected here as in the entry ID overload.
            if (depth == EntryDepth.Zero)
                throw new ArgumentException("Invalid entry depth", "depth");

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return new FolderStatistics(Entry.GetUri(path), depth, session);
        }

        /// <summary>
        /// The caller's url is changed in place, since the op query is added to it.
        /// </summary>
        internal static string GetNameSuggestionFromServer(HttpUrl url, bool isSubToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            url.InsertQuery("op", "namesuggestion");

            using (HttpRequest req = SessionHelper.CreateRequest(session, url))
            {
                // The header is sent with "F" only when substitution is not wanted; when
                // isSubToken is true no header is added and the server default applies.
                if (!isSubToken)
                    req.Headers.Add("X-LF-Substitute-Tokens", "F");

                using (HttpResponse resp = SessionHelper.SendRequest(session, req))
                {
                    if (resp.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(resp);

                    XmlReader nameReader = XmlUtil.GetStdReader(resp.GetResponseStream());
                    // A response with no name element is treated as malformed, and the reader is
                    // closed before the exception is thrown.
                    if (!nameReader.ReadToFollowing("name", EntryInfo.XmlNamespace))
                    {
                        nameReader.Close();
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    string name = nameReader.ReadElementContentAsString();
                    nameReader.Close();

                    // Backslashes in the returned name are replaced with forward slashes, so the
                    // result cannot read as a nested path.
                    return name.Replace('\\', '/');
                }
            }
        }
    }

}
