using Obnevio.HttpClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obnevio.RepositoryAccess.Upload
{
    /// <summary>
    /// Holds static methods for manipulating <see cref="RepositoryAccess.Upload.UploadFileInfo"/> objects.
    /// </summary>
    public static class UploadFile
    {
        #region GetInfo

        /// <summary>
        /// Gets a single file that was uploaded to the server.
        /// </summary>
        /// <param name="filename">The filename, which is returned from UploadFileInfoWriteStream.</param>
        /// <param name="session">The Session object to query the server.</param>
        /// <returns>An uploaded file with filename of <paramref name="filename"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> or <paramref name="filename"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not yet logged on.</exception>
        /// <exception cref="ResourceNotFoundException">The file was not found.</exception>
        public static RepositoryAccess.Upload.UploadFileInfo GetInfo(string filename, ISession session)
        {
            // Only the filename is set here; size, MIME type and timestamp come from the server in
            // the Refresh call below, so an unknown name fails there with
            // ResourceNotFoundException rather than returning a half-filled object.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));

            if (session == null)
                throw new ArgumentNullException(nameof(session));

            // The MIME type is passed as empty because Refresh overwrites it with the server's
            // value.
            var info = new RepositoryAccess.Upload.UploadFileInfo(filename, "", session);
            // Passing false clears any pending deletion on the new object; since the object was
            // just built, there is none to keep.
            info.Refresh(false);
            return info;
        }

        #endregion GetInfo

        #region Delete

        /// <summary>
        /// Deletes an uploaded file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="session">The Session object to query the server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> or <paramref name="filename"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="ResourceNotFoundException">The file was not found.</exception>
        public static void Delete(string filename, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));

            if (session == null)
                throw new ArgumentNullException(nameof(session));

            // The path is built straight from the filename, so no info object or refresh round
            // trip is needed before the DELETE.
            DeleteFromServer(GetUri(filename), session);
        }

        #endregion Delete

        #region GetFromServer

        /// <summary>
        /// Calls the web server to refresh an UploadFileInfo object.
        /// </summary>
        /// <param name="info">The object being refreshed.</param>
        /// <param name="uri">The relative URI of the server.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <exception cref="InvalidResponseSyntaxException">The incoming data had invalid syntax.</exception>
        /// <exception cref="ResourceNotFoundException">The file wasn't found.</exception>
        internal static void GetFromServer(RepositoryAccess.Upload.UploadFileInfo info, HttpUrl uri, ISession session)
        {
            // Fills an existing info object in place instead of returning a new one, so Refresh
            // can copy the fields it wants and keep its own state.
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as success; any other status, including other 2xx codes, is
                    // turned into the server's decoded error.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // The reader skips forward to the first uploadfile element in the repository
                    // namespace; a response without one is treated as malformed rather than
                    // yielding an empty object.
                    if (!reader.ReadToFollowing("uploadfile", "http://obnevio.com/namespaces/cr/"))
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    // FromXml reads attributes from the element the reader is positioned on, so
                    // the ReadToFollowing call above must come first.
                    info.FromXml(reader);
                    reader.Close();
                }
            }
        }

        #endregion GetFromServer

        #region DeleteFromServer

        /// <summary>
        /// Deletes a file on the server.
        /// </summary>
        /// <param name="uri">The URI of the file.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <exception cref="ResourceNotFoundException">The resource wasn't found.</exception>
        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A DELETE answered with anything but 200 throws, so a caller that returns
                    // normally knows the server accepted the removal.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        #endregion DeleteFromServer

        #region EnumAll

        /// <summary>
        /// Gets all files that have been uploaded to the server.
        /// </summary>
        /// <param name="session">The Session object used to query the server.</param>
        /// <returns>A <see cref="RepositoryAccess.Upload.UploadFileInfoReader"/> object to enumerate the existing upload files.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        public static RepositoryAccess.Upload.UploadFileInfoReader EnumAll(ISession session)
        {
            // The reader sends its request during construction, so this call already talks to the
            // server and can throw connection or protocol errors.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            return new RepositoryAccess.Upload.UploadFileInfoReader(GetUri(), session);
        }

        #endregion EnumAll

        #region GetUri

        /// <summary>
        /// Gets the URI of an upload file.
        /// </summary>
        /// <returns>The URI for the file.</returns>
        internal static HttpUrl GetUri()
        {
            // Collection URL for all upload files; it is used both for listing and as the POST
            // target of the write streams.
            return new HttpUrl("/+LF/uploadfile");
        }

        /// <summary>
        /// Gets the URI of an upload file.
        /// </summary>
        /// <param name="fileName">The filename of the file.</param>
        /// <returns>The URI for the file.</returns>
        internal static HttpUrl GetUri(string fileName)
        {
            // The filename is added as a path component of the collection URL, giving one resource
            // per uploaded file.
            var result = new HttpUrl("/+LF/uploadfile");
            result.AddPathComponent(fileName);
            return result;
        }

        /// <summary>
        /// Gets the Url for create document.
        /// </summary>
        /// <returns>The URI for create document.</returns>
        internal static HttpUrl GetCreateDocumentUrl()
        {
            return new HttpUrl("/+LF/createDoc");
        }

        #endregion GetUri

        #region CreateDocument

        /// <summary>
        /// Create a document on the server from data defined in a JSON file.  Returns the entry ID.
        /// </summary>
        /// <param name="contentData">The JSON file name and path.</param>
        /// <param name="session">The Session object used to query the server.</param>
        /// <param name="createdContent">The <see cref="CreateDocumentContent"/> object that returns the created document entry's content and print information.</param>
        /// <returns>The entry ID of the document created.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="contentData"/> is null.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        public static int CreateDocument(CreateDocumentContent contentData, ISession session, out CreateDocumentContent createdContent)
        {
            // Sends the content object as JSON and reads back the new entry ID from a header plus
            // the created content from a multi-status body.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (contentData == null)
                throw new ArgumentNullException(nameof(contentData));

            using (HttpRequest request = SessionHelper.CreateRequest(session, GetCreateDocumentUrl()))
            {
                request.Method = "POST";
                // The content type says XML although the body written below is JSON; the server is
                // relied on to accept this combination.
                request.ContentType = "application/xml; charset=\"utf-8\"";

                using (StreamWriter sw = new StreamWriter(request.GetRequestStream(ContentStreamOptions.None)))
                using (JsonWriter jw = new JsonTextWriter(sw))
                {
                    // By default newtonsoft json has a max recursion depth of 64 which means it will fail if you try to serialize any tag structure.
                    // There is no specified upper bound on how big the recursion depth can be, so I chose a value that is reasonable and can hopefully 
                    // cover any tag structure.
                    JsonSerializerSettings settings = new JsonSerializerSettings() { MaxDepth = 19999 };
                    // Serialization depth is set through the settings because deep tag structures
                    // would exceed the library's default limit.
                    JsonSerializer jsonSerializer = JsonSerializer.Create(settings);
                    // VersionConverter writes any Version members as strings instead of objects.
                    jsonSerializer.Converters.Add(new Newtonsoft.Json.Converters.VersionConverter());
                    jsonSerializer.Serialize(jw, contentData);
                    // Flushing the JSON writer pushes the buffered body into the request stream
                    // before the request is sent inside this same using block.
                    jw.Flush();

                    // Get the response...
                    using (HttpResponse response = SessionHelper.SendRequest(session, request))
                    {
                        // 200 Ok - This means that the content has successfully been created with no errors or warnings.
                        // 207 Multi-Status - This means that the content has been created, but some errors or warnings may have occured.
                        if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != (System.Net.HttpStatusCode)207)
                            throw ProtocolUtil.DecodeError(response);

                        // The response header returns the ID of the created entry and is required.  If it does not exist,
                        // we will need to throw an exception.
                        var resultEntryId = response.GetResponseHeader("X-LF-ID");
                        // Zero is never returned; the header either parses to an ID or the method
                        // throws.
                        var createdEntryId = 0;
                        // The header is parsed with the invariant culture so the entry ID reads
                        // the same on every client locale; a non-numeric value throws
                        // FormatException.
                        if (!string.IsNullOrEmpty(resultEntryId))
                            createdEntryId = int.Parse(resultEntryId, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        else
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                        // The response header is a multi-part-form.   We need to extract the CreateDocumentContent portion
                        // and return it to the client.
                        ProtocolUtil.DecodeMultiStatusCreateDocFromUploadFileResponse(response, out createdContent);
                        // createdContent is filled by the decode call above, so the out parameter
                        // is always assigned when an ID is returned.
                        return createdEntryId;
                    }
                }
            }
        }

        #endregion CreateDocument
    }

    /// <summary>
    /// Provides the <see cref="PageData"/> information for <see cref="CreateDocumentContent"/>.
    /// </summary>
    public class PageData
    {
        /// <summary>
        /// Both file names default to empty, which HasTextFile and HasImageFile treat as not
        /// present.
        /// </summary>
        public PageData(string textFileName = "", string imageFileName = "")
        {
            TextFileName = textFileName;
            ImageFileName = imageFileName;
        }

        /// <summary>
        /// Gets or sets the file name of the text file.
        /// </summary>
        public string TextFileName { get; set; }

        /// <summary>
        /// Gets or sets the file name of the image file.
        /// </summary>
        public string ImageFileName { get; set; }

        /// <summary>
        /// Gets whether the PageData contains a valid text file name.
        /// </summary>
        public bool HasTextFile => !string.IsNullOrEmpty(TextFileName);

        /// <summary>
        /// Gets whether the PageData contains a valid image file name.
        /// </summary>
        public bool HasImageFile => !string.IsNullOrEmpty(ImageFileName);

        /// <summary>
        /// Gets the page id.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long PageId { get; internal set; }
    }

    /// <summary>
    /// Provides the tag information for <see cref="CreateDocumentContent"/>.
    /// </summary>
    public class TagData
    {
        /// <summary>
        /// A parameterless constructor allows object-initializer use and JSON deserialization.
        /// </summary>
        public TagData()
        { }

        public TagData(string tagName)
        {
            TagName = tagName;
        }

        /// <summary>
        /// Chains to the single-argument constructor so TagName is set before the note.
        /// </summary>
        public TagData(string tagName, string note)
            : this(tagName)
        {
            Note = note;
        }

        /// <summary>
        /// Gets or sets the name of the tag.
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// Gets or sets a note that has been attached to the tag.
        /// </summary>
        public string Note { get; set; }
    }

    /// <summary>
    /// Provides the entry link information for <see cref="CreateDocumentContent"/>.
    /// </summary>
    public class EntryLinkData
    {
        /// <summary>
        /// Defaults mark the new document as the link source; EntryLinkId stays zero until the
        /// server assigns one.
        /// </summary>
        public EntryLinkData()
        {
            LinkId = 0;
            IsSource = true;
            EntryLinkId = 0;
        }

        /// <summary>
        /// The otherSourceId argument is stored as OtherEntryId, whether the other entry is source
        /// or target depending on isSource.
        /// </summary>
        public EntryLinkData(int linkId, int otherSourceId, bool isSource = true)
        {
            LinkId = linkId;
            OtherEntryId = otherSourceId;
            IsSource = isSource;
            EntryLinkId = 0;
        }

        /// <summary>
        /// Gets or sets the link ID of the entry link.
        /// </summary>
        public int LinkId { get; set; }

        /// <summary>
        /// Gets the ID of the newly generated entry link that will result from entry link creation.
        /// </summary>
        public int EntryLinkId { get; internal set; }

        /// <summary>
        /// Gets or sets whether the document entry we are creating is the source or target.
        /// </summary>
        public bool IsSource { get; set; }

        /// <summary>
        /// Gets or sets the entry ID for the other source or target.
        /// </summary>
        public int OtherEntryId { get; set; }

        /// <summary>
        /// Gets or sets a note that has been attahced to the entry link.
        /// </summary>
        public string Note { get; set; }
    }

    /// <summary>
    /// Provides the webservice method inputs for CreateDocument.
    /// </summary>
    public class CreateDocumentContent
    {
        #region CreateDocumentContent

        /// <summary>
        /// Gets or sets the document's parent entry path.
        /// In Sec-Api, document entry parent path is "docPath".
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        private string docPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDocumentContent"/> class.
        /// </summary>
        public CreateDocumentContent()
        {
        }

        #endregion CreateDocumentContent

        #region Path

        /// <summary>
        /// Gets or sets the document's parent entry path.
        /// In Sec-Api, document entry parent path is "docPath".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string Path
        {
            // Reads the stored '/'-separated form back in '\'-separated form; for example a stored
            // "/A/B" comes back as "\A\B".
            get
            {
                // Normalize the path to have '/' as a separator.
                string[] tokens = docPath.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                // A backslash stored inside a name segment stands for a literal '/' in that name,
                // so each segment gets its slashes restored here.
                for (int i = 0; i < tokens.Length; ++i)
                {
                    // replace '\' with '/'
                    tokens[i] = tokens[i].Replace("\\", "/");
                }

                // An empty stored path, such as "/", yields "\", the root.
                return "\\" + string.Join("\\", tokens);
            }
            // Stores the path in the '/'-separated form that is serialized as docPath; for example
            // "\A\B" becomes "/A/B".
            set
            {
                // Normalize the path to have '\' as a separator.
                docPath = EntryPath.Normalize(value);

                // This section of code is to remove any double separators after normalize.
                // As in the case of Entry.Path it's possible to want to specify "\" from the root.
                // Normalize will convert this to "/".   We will convert it back to "\".
                string[] tokens = docPath.Split(new char[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
                // The stored path always starts with a single '/', whatever the input had.
                docPath = "/";
                // Any '/' left inside a segment is part of a name, so it is swapped to '\' to keep
                // it from being read as a separator on the wire.
                for (int i = 0; i < tokens.Length; ++i)
                {
                    // replace '/' with '\\'
                    tokens[i] = tokens[i].Replace("/", "\\");
                }

                // Empty segments were dropped by the split, so repeated separators collapse into
                // one.
                docPath += string.Join("/", tokens);
            }
        }

        #endregion Path

        #region TocId

        /// <summary>
        /// Gets the toc id.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int TocId { get; internal set; }

        #endregion TocId

        #region UUID

        /// <summary>
        /// Gets the doc UUID.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Guid UUID { get; internal set; }

        #endregion UUID

        #region TemplateName

        /// <summary>
        /// Gets or sets the template name.
        /// </summary>
        public string TemplateName { get; set; }

        #endregion TemplateName

        #region FieldValueCollection

        /// <summary>
        /// Gets or sets the field values for a document entry based on the fields provided in the upload file's
        /// content object.
        /// </summary>
        public FieldValueCollection FieldValueCollection { get; set; }

        #endregion FieldValueCollection

        #region VolumeName

        /// <summary>
        /// Gets or sets the volume name.
        /// </summary>
        public string VolumeName { get; set; }

        #endregion VolumeName

        #region Autorename

        /// <summary>
        /// Gets or sets whether to automatically rename an entry if an entry with that name already exists in the parent folder.
        /// </summary>
        public bool Autorename { get; set; }

        #endregion Autorename

        #region SubstituteTokens

        /// <summary>
        /// Gets or sets whether substitute tokens is set.
        /// </summary>
        public bool SubstituteTokens { get; set; }

        #endregion SubstituteTokens

        #region Extension

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        public string Extension { get; set; }

        #endregion Extension

        #region PageDatas

        /// <summary>
        /// Gets or sets the pages. Best to only fill out <see cref="RepositoryAccess.Upload.PageData"/> if there is both a text
        /// file and image file attached to the page.  If only an image file or text file are attached
        /// to the PageData, the missing field will be overwritten with the value provided through the other field
        /// (assuming parameter parseAndOCRImages is set to true and OCR is enabled for the Repository.).
        /// 
        /// When there are no image pages, provide a list of PageData objects with an EdocFile name for text providence.
        /// When there are image pages, the EdocFile name could be left empty if the image files will have their
        /// text extracted through OCR.   However, if OCR is disabled for the Repository, then instead of empty
        /// edoc file names, the list can either be empty or not set, but it won't have any PageData objects.
        /// </summary>
        public PageData[] Pages { get; set; }

        #endregion PageDatas

        #region ElectronicDocument

        /// <summary>
        /// Gets or sets the edoc file name.
        /// </summary>
        public string EdocFileName { get; set; }

        #endregion ElectronicDocument

        #region TagInfos

        /// <summary>
        /// Gets or sets a list of TagData objects.  Tags that don't already exist will be automatically created.
        /// Tags that do exist will be paired to the document entry being created.
        /// </summary>
        /// <remarks>
        /// This field is a list rather than an array because a user might want to manipulate the 
        /// tag list by removing or adding new tags after it has been configured.
        /// </remarks>
        public IEnumerable<TagData> TagInfos { get; set; }

        #endregion TagInfos

        #region EntryLinkInfos

        /// <summary>
        /// Gets or sets a list of EntryLinkData objects that contain information for entry links that will be set on
        /// the document entry being created.
        /// </summary>
        /// <remarks>
        /// This field is a list rather than an array because a user might want to manipulate the 
        /// entry links list by removing or adding new entry links after it has been configured.
        /// </remarks>
        public IEnumerable<EntryLinkData> EntryLinkInfos { get; set; }

        #endregion EntryLinkInfos
    }

    /// <summary>
    /// UploadFileInfo represents a file uploaded to the Obnevio repository.
    /// </summary>
    [Serializable]
    public sealed class UploadFileInfo : ObnevioObject
    {
        #region MimeType

        /// <summary>
        /// The MIME type for the uploaded file.
        /// </summary>
        public string MimeType { get; private set; }

        #endregion MimeType

        #region FileSize

        /// <summary>
        /// The size in bytes of the file that has been uploaded.
        /// </summary>
        public long FileSize { get; private set; }

        #endregion FileSize

        #region CreatedTimestamp

        /// <summary>
        /// Gets when the file was uploaded.
        /// </summary>
        public DateTime CreatedTimestamp
        {
            // CreatedTimestamp converts the stored UTC value to the session's locale time on every
            // read.
            get
            {
                // MinValue means no created attribute was read, so it is returned unconverted
                // rather than shifted by a time-zone offset.
                if (createdTimestamp_ == DateTime.MinValue)
                    return createdTimestamp_;

                return Session.GetSessionLocale().ToLocalTime(createdTimestamp_);
            }
        }

        /// <summary>
        /// Stored in UTC as parsed by FromXml; only the getter converts it.
        /// </summary>
        private DateTime createdTimestamp_;

        #endregion CreatedTimestamp

        #region FileName

        /// <summary>
        /// The filename of the uploaded file.
        /// </summary>
        public string FileName { get; internal set; }

        #endregion FileName

        #region IsEmpty

        /// <summary>
        /// Gets whether the object was just created.
        /// </summary>
        public bool IsEmpty { get { return string.IsNullOrEmpty(FileName); } }

        #endregion IsEmpty

        #region IsNew

        /// <summary>
        /// Gets whether the uploaded file to be written is new.
        /// </summary>
        public override bool IsNew
        { get { return string.IsNullOrEmpty(FileName); } }

        #endregion IsNew

        #region IsModified

        /// <summary>
        /// Gets whether the uploaded file has a file name on the server.
        /// </summary>
        public override bool IsModified
        {
            // IsNew and IsModified are exact opposites here: any object with a server filename
            // counts as modified, so Refresh and Save work on it.
            get { return !string.IsNullOrEmpty(FileName); }
        }

        #endregion IsModified

        #region constructor

        /// <summary>
        /// Constructor for an empty file (IsNew == true).
        /// </summary>
        /// <param name="mimetype">The MIME type of the file.</param>
        /// <param name="session">The session to use.</param>
        public UploadFileInfo(string mimetype, ISession session)
            : this("", mimetype, session)
        {
        }

        /// <summary>
        /// Constructor that creates an empty object.
        /// </summary>
        /// <param name="session">The session to use.</param>
        internal UploadFileInfo(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Constructor for an existing upload file, which may or may not exist on the server.
        /// </summary>
        /// <param name="fileName">The file name of the uploaded file.</param>
        /// <param name="mimetype">The MIME type of the file.</param>
        /// <param name="session">The session to use.</param>
        internal UploadFileInfo(string fileName, string mimetype, ISession session)
            : base(session)
        {
            // An empty filename makes the object new until a write stream stores the server's name
            // into it.
            FileName = fileName;
            MimeType = mimetype;
        }

        #endregion constructor

        #region Refresh

        /// <summary>
        /// Updates the file based on server information.
        /// </summary>
        /// <param name="keepChanges">Whether to keep a pending deletion.</param>
        /// <exception cref="NoConnectionException">Not connected to server.</exception>
        /// <exception cref="ResourceNotFoundException">The file was not found.</exception>
        /// <exception cref="MalformedDataException">The server returned invalid information.</exception>
        public override void Refresh(bool keepChanges)
        {
            // Refresh only copies size, MIME type and timestamp; the filename is kept as is.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            // A new object has no server name to look up, so Refresh does nothing for it.
            if (IsModified)
            {
                // Results go into a scratch object so a failed lookup leaves this object's fields
                // unchanged.
                var info = new RepositoryAccess.Upload.UploadFileInfo(FileName, "", (ISession)Session);
                UploadFile.GetFromServer(info, GetUri(), Session);

                // keepChanges decides only whether a pending deletion survives the refresh.
                if (!keepChanges) WillDelete = false;

                FileSize = info.FileSize;
                MimeType = info.MimeType;
                createdTimestamp_ = info.createdTimestamp_;
            }
        }

        #endregion Refresh

        #region Save

        /// <summary>
        /// Saves the upload file to the server.
        /// </summary>
        /// <exception cref="InvalidOperationException">The upload file wasn't identified.</exception>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        /// <exception cref="ResourceNotFoundException">The file was not found.</exception>
        public override void Save()
        {
            // Save only acts when a deletion is pending; uploads happen through the write streams
            // instead.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsConnected)
                throw new NoConnectionException();

            if (WillDelete)
            {
                // The fields are cleared only after the server delete succeeds, so a failure keeps
                // the object identified.
                UploadFile.DeleteFromServer(GetUri(), Session);
                // An empty filename returns the object to the new state, so IsNew is true again
                // after a deletion.
                FileName = "";
                FileSize = 0;
                MimeType = "";
                WillDelete = false;
            }
        }

        /// <summary>
        /// Marks the file for deletion.
        /// </summary>
        /// <exception cref="InvalidOperationException">The file is new.</exception>
        public void Delete()
        {
            // Delete only marks the object; the server call happens on Save.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            WillDelete = true;
        }

        #endregion Save

        #region GetUploadFileWriter

        /// <summary>
        /// Gets a stream for writing a binary file to the repository.
        /// </summary>
        /// <param name="size">The size of the file.</param>
        /// <returns>A write stream for the file.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="size"/> is less than 0.</exception>
        /// <exception cref="NoConnectionException"> Not logged on yet.</exception>
        public Stream GetUploadFileWriter(long size)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A size of zero is allowed, so an empty file can be uploaded.
            if (size < 0)
                throw new ArgumentOutOfRangeException(nameof(size));

            // The stream POSTs to the collection URL and writes the server-assigned name back into
            // this object when it finishes.
            return new UploadFileWriteStream(UploadFile.GetUri(), this, MimeType, size, Session);
        }

        /// <summary>
        /// Gets a text writer for writing a file to the repository.
        /// </summary>
        /// <returns>A text writer for the file. </returns>
        /// <exception cref="NoConnectionException">Not logged on yet.</exception>
        public TextWriter GetUploadFileTextWriter()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The text writer takes no size up front, unlike the binary stream.
            return new UploadFileTextWriteStream(UploadFile.GetUri(), this, MimeType, Session);
        }

        #endregion GetUploadFileWriter

        #region FromXml

        /// <summary>
        /// Fills in uploaded file data based on an XML stream.
        /// </summary>
        /// <param name="reader">The XmlReader to get XML data from.</param>
        internal void FromXml(XmlReader reader)
        {
            // The reader must already be on an uploadfile element; attributes are read from that
            // element.
            MethodTracer.GetMethodTracer().TraceMethod();
            reader.ToString();
            reader.NameTable.Add("http://obnevio.com/namespaces/cr/");
            // A missing size attribute makes the conversion throw, so the size attribute must be
            // present.
            FileSize = XmlConvert.ToInt64(reader.GetAttribute("size"));
            FileName = reader.GetAttribute("name");
            MimeType = reader.GetAttribute("mimetype");
            // The timestamp is optional; when absent it stays at MinValue, which the getter
            // reports unconverted.
            if (reader.GetAttribute("created") != null)
                createdTimestamp_ = DateTime.Parse(reader.GetAttribute("created"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        #endregion FromXml

        #region GetUri

        /// <summary>
        /// Returns the URI for the object.
        /// </summary>
        /// <returns>URI for the object.</returns>
        /// <exception cref="InvalidOperationException">The upload file wasn't identified.</exception>
        private HttpUrl GetUri()
        {
            // Throws for a new object, so Save and Refresh can't address a file before it has a
            // server name.
            if (!string.IsNullOrEmpty(FileName))
                return UploadFile.GetUri(FileName);
            else
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        #endregion GetUri
    }

    #region UploadFileWriteStream

    /// <summary>
    /// A stream for writing a binary upload file.
    /// </summary>
    internal class UploadFileWriteStream : ObnevioWriteStream
    {
        /// <summary>
        /// The upload file that the stream will write to.
        /// </summary>
        private UploadFileInfo uploadfile;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="url">The URI that the file will be written to.</param>
        /// <param name="upfile">The UploadFileInfo object that has been written.</param>
        /// <param name="contentType">The MIME type of the uploaded file.</param>
        /// <param name="size">The size of the uploaded file.</param>
        /// <param name="session">The session to use.</param>
        internal UploadFileWriteStream(HttpUrl url, UploadFileInfo upfile, string contentType, long size, ISession session) :
            base(url, contentType, size, null, session, "POST")
        {
            // Keeps the info object so FinishWrite can record the name the server gave the file.
            uploadfile = upfile;
            MethodTracer.GetMethodTracer().TraceMethod();
        }

        /// <summary>
        /// Closes the stream and records the uploaded file info returned by the server.
        /// </summary>
        /// <exception cref="ResourceNotFoundException">The upload file wasn't found.</exception>
        /// <exception cref="InvalidResponseSyntaxException">The response sent by the server has invalid syntax.</exception>
        protected override void FinishWrite()
        {
            // Flushing first ensures every written byte is in the request before the response is
            // read.
            MethodTracer.GetMethodTracer().TraceMethod();
            this.Flush();
            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
                // Both 200 and 201 are taken as a successful upload.
                if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created)
                    throw ProtocolUtil.DecodeError(response);

                // The server may rename the file; without the header the object keeps its previous
                // name, which is empty for a new upload.
                if (response.Headers.ContainsKey("X-LF-Realname"))
                    uploadfile.FileName = response.Headers["X-LF-Realname"];
            }
        }
    }

    /// <summary>
    /// A stream for writing an upload file.
    /// </summary>
    internal class UploadFileTextWriteStream : ObnevioTextWriteStream
    {
        /// <summary>
        /// The upload file that the stream will write to.
        /// </summary>
        private UploadFileInfo uploadfile;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="url">The URI that the file will be written to.</param>
        /// <param name="upfile">The UploadFileInfo object that has been written.</param>
        /// <param name="contentType">The MIME type of the uploaded file.</param>
        /// <param name="session">The session to use.</param>
        internal UploadFileTextWriteStream(HttpUrl url, UploadFileInfo upfile, string contentType, ISession session) :
            base(url, contentType, null, session, "POST")
        {
            // Keeps the info object so Dispose can record the name the server gave the file.
            uploadfile = upfile;
            MethodTracer.GetMethodTracer().TraceMethod();
        }

        /// <summary>
        /// Closes the stream and records the uploaded file info returned by the server.
        /// </summary>
        /// <exception cref="ResourceNotFoundException">The upload file wasn't found.</exception>
        protected override void Dispose(bool disposing)
        {
            // Sending happens on dispose, so the upload only completes when the writer is closed
            // or disposed.
            MethodTracer.GetMethodTracer().TraceMethod();
            // The flag makes a second Dispose skip the send.
            if (!this.disposed)
            {
                this.Flush();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created)
                    {
                        // The stream is closed before throwing so a failed upload doesn't leave it
                        // open.
                        this.stream.Close();
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.Headers.ContainsKey("X-LF-Realname"))
                        uploadfile.FileName = response.Headers["X-LF-Realname"];
                }
                this.stream.Close();
                // The request is cleared after closing so no later code can reuse it.
                if (request != null) { request.Close(); request = null; }
            }
            // Set even when disposing throws, but only after the body above finishes; if the send
            // throws, this line is not reached and a later Dispose retries.
            this.disposed = true;
        }
    }

    #endregion UploadFileWriteStream
}
