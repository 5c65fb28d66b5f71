namespace Obnevio.RepositoryAccess
{
    using Obnevio.RepositoryAccess.Properties;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using System.Xml;
    using Obnevio.HttpClient;

    
    /// <summary>
    /// A class for importing a Briefcase into Obnevio.
    /// </summary>
    [Serializable]
    public sealed class BriefcaseImporter : IDisposable, IBriefcaseImporter
    {
        /// <summary>
        /// Indicates the format of the Briefcase being imported.
        /// </summary>
        enum BriefcaseFormatType { NewStyle, Legacy };

        /// <summary>
        /// The various states that this class can be in while importing a Briefcase.
        /// </summary>
        enum BriefcaseState { Init, DetermineType, DetermineFindEnd, FindEndData, FindEndDataEnc, 
            FindEnd, RetrievingSize, DoneRetrievingSize, RetrievingHeader, CheckingPassword, 
            DoneCheckingPassword, BeginImport, Importing, Downloading };

        delegate void ImporterDelegate(Stream briefcaseStream);

        delegate void OperationHandlerDelegate(BriefcaseOperations operations, BriefCommands commands);

        ISession mySession;
        private string briefcaseName = "Untitled";
        private const int IMPORT_BUFFER_SIZE = 32768;
        /// <summary>
        /// This is the byte count of the trailer read in the FindEnd state: Int32 (4) + one byte
        /// (1) + Int64 (8) = 13.
        /// </summary>
        private const int TRAILER_TRAILER_SIZE = 13;
        private BriefCommands inputCommands = null;
        private BriefcaseFormatType briefcaseFormat;
        private BriefcaseState bcState = BriefcaseState.Init;
        private string password = null;
        private List<BriefcaseTemplateInfo> briefcaseTemplates = new List<BriefcaseTemplateInfo>();
        private List<BriefcaseFieldInfo> briefcaseFields = new List<BriefcaseFieldInfo>();
        private CryptoKeyManager keyMgr = new CryptoKeyManager();
        private int progress = 0;
        private long briefcaseSize = 0;
        private long dataPos = 0;
        private LongOperation longOperation;
        // whether there's a request that needs to be closed
        private bool isRequestOpen = false;
        private bool isCanceled = false;
        [NonSerialized]
        private HttpRequest request = null;
        [NonSerialized]
        private Stream importStream = null;
        private long bytesWritten = 0;
        private ImporterDelegate dimporter;
        private int errorCode = 0;
        private Exception importException = null;

        IBriefcaseImporter Interface
        {
            get { return this;}
        }

        /// <summary>
        /// A public name that the administrator may associate with the briefcase. This may 
        /// be null or blank if there is no information associated with it. On the server,
        /// when the briefcase is imported, this name will be associated with the Obnevio
        /// longrun/longoperation.
        /// </summary>
        public string BriefcaseName
        {
            get { return briefcaseName; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Resources.EIC_INVALID_NAME, "value");
                briefcaseName = value;
            }
        }

        /// <summary>
        /// An optional argument that contains a string of the password to
        /// be associated with the briefcase (if any). If this is null and 
        /// the briefcase has not yet been opened before, this will be prompted
        /// for when the Obnevio.Repository.Briefcase object reads the briefcase.
        ///
        /// If the briefcase requires a password and the password is invalid
        /// the app will be prompted to enter in a new password
        /// </summary>
        public string Password
        {
            set { password = value; }
        }

        /// <summary>
        /// The Current Session that the file has been opened for
        /// </summary>
        public Session Session
        {
            get 
            {
                return (Session)Interface.Session;
            }
        }

        ISession IBriefcaseImporter.Session
        {
            get { return mySession; }
        }

        /// <summary>
        /// The folder into which the briefcase will be imported. This may either be
        /// an existing folder, or a non-existent folder if the administrator wishes to
        /// create one.
        /// </summary>
        public FolderInfo DestinationFolder { get; set; }

        /// <summary>
        /// Determines what to do in the case where a target {Folder} already exists.
        /// </summary>
        public FolderConflictStrategy OnFolderConflict { get; set; }

        /// <summary>
        /// Determines what to do if the server runs across a {Document} that already exists
        /// </summary>
        public DocumentConflictStrategy OnDocumentConflict { get; set; }

        /// <summary>
        /// The destination volume for the briefcase to be imported into
        /// </summary>
        public VolumeInfo DestinationVolume { get; set; }

        /// <summary>
        /// The next request that needs to be responded to
        /// </summary>
        public BriefcaseRequest CurrentRequest { get; private set; }

        /// <summary>
        /// An opaque object that returns information about the status of the current
        /// briefcase operation.
        /// </summary>
        public LongOperation LongOperation
        {
            get { return longOperation; }
        }

        /// <summary>
        /// Set to true if the process of matching all templates has been finished. 
        /// </summary>
        public bool IsTemplateMatchingDone { get; private set; }

        /// <summary>
        /// Set to true if the import has been canceled. 
        /// </summary>
        public bool Canceled
        {
            get { return isCanceled; }
        }

        /// <summary>
        /// Set to true if the briefcase that will be sent in the Import method comes into the browser
        /// as a stream instead of a file
        /// </summary>
        public bool Stream { get; set; }

        /// <summary>
        /// When DownloadFromS3 is true, the name of the bucket to download from
        /// </summary>
        public string BucketName { get; set; }

        /// <summary>
        /// When DownloadFromS3 is true, the key name of the file to download from
        /// </summary>
        public string KeyName { get; set; }
        
        /// <summary>
        /// Determines whether the file is downloaded from S3 instead of the front end.
        /// </summary>
        public bool DownloadFromS3 { get; set; }

        /// <summary>
        /// Creates a new BriefcaseImporter that can be used to import a Briefcase.
        /// </summary>
        /// <param name="session">The Session stating the current folder and a path to the server</param>
        public BriefcaseImporter(ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            mySession = session;
            OnFolderConflict = FolderConflictStrategy.Merge;
            OnDocumentConflict = DocumentConflictStrategy.MakeUnique;
        }

        /// <summary>
        /// Creates a new BriefcaseImporter that can be used to import a Briefcase.
        /// </summary>
        /// <param name="destFolder">The target folder where the briefcase will be imported.</param>
        /// <param name="destVolume">The target volume to import the briefcase into.</param>
        /// <param name="session">The Session stating the current folder and a path to the server</param>
        public BriefcaseImporter(FolderInfo destFolder, VolumeInfo destVolume, ISession session)
        {
            if (destFolder == null)
                throw new ArgumentNullException("destFolder");
            if (destVolume == null)
                throw new ArgumentNullException("destVolume");
            if (session == null)
                throw new ArgumentNullException("session");
            DestinationFolder = destFolder;
            DestinationVolume = destVolume;
            mySession = session;
            OnFolderConflict = FolderConflictStrategy.Merge;
            OnDocumentConflict = DocumentConflictStrategy.MakeUnique;
        }

        /// <summary>
        /// Starts a background process to process the input Briefcase stream into the Obnevio repository. 
        /// </summary>
        /// <param name="briefcaseStream">
        /// A stream that contains the Briefcase to be imported. If the 
        /// BriefcaseName is set, and an external callback is supplied 
        /// for streaming Briefcases, the Briefcase will be streamed to the Obnevio 
        /// client for processing instead of loading the Briefcase onto the Obnevio server.
        /// </param>
        /// <param name="callback">
        /// An <see href="http://msdn.microsoft.com/en-us/library/c4ehch5a.aspx">AsyncCallback</see> 
        /// to be called when an asynchronous operation is completed
        /// </param>
        /// <param name="state">
        /// A user-provided object that distinguishes this particular asychronous request from other requests
        /// </param>
        /// <returns>An IAsyncResult that references an asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">
        /// The BriefcaseImporter is not ready, either because the BriefcasName has not been set, or 
        /// because the incoming Briefcase stream is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">briefcaseStream is null, and streaming has not been enabled</exception>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        public IAsyncResult BeginImport(Stream briefcaseStream, AsyncCallback callback, object state)
        {			
            MethodTracer.GetMethodTracer().TraceMethod();
            if (briefcaseStream == null && !DownloadFromS3)
                throw new ArgumentNullException("briefcaseStream");

            if (DestinationFolder == null)
                throw new InvalidOperationException(Resources.EIC_BRIEFCASE_NO_INIT);

            dimporter = new ImporterDelegate(this.ProcessMethod);
            ImporterDelegate importer = dimporter;
            // The task returned here is the IAsyncResult. It carries the state argument, and the
            // callback is invoked once the task completes.
            Task task = Task.Factory.StartNew(s => {
                importer.Invoke(briefcaseStream);
            }, state);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }

        /// <summary>
        /// Ends a pending asynchronous read request.
        /// </summary>
        /// <param name="asyncResult">An IAsyncResult that references an asynchronous operation.</param>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="asyncResult" /> is null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="asyncResult" /> did not originate from a BeginRead delegate
        /// </exception>
        /// <exception cref="ObnevioException">
        /// An error occurred opening the file.
        /// </exception>
        public void EndImport(IAsyncResult asyncResult)
        {			
            MethodTracer.GetMethodTracer().TraceMethod();
            ((Task)asyncResult).Wait();
            dimporter = null;
            if (importException != null)
                throw new ObnevioRepositoryException((int) StatusCode.EIC_BRIEFCASE_IMPORT_FAILED, importException);
        }

        /// <summary>
        /// Imports a Briefcase stream into the Obnevio repository. This call will block. 
        /// To use asynchronous import, use BeginImport.
        /// </summary>
        /// <param name="briefcaseStream">
        /// A stream that contains the Briefcase to be imported. If the 
        /// BriefcaseName is set, and an external callback is supplied 
        /// for streaming Briefcases, the Briefcase will be streamed to the Obnevio 
        /// client for processing instead of loading the Briefcase onto the Obnevio server.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// The BriefcaseImporter is not ready, either because the BriefcasName has not been set, or 
        /// because the incoming Briefcase stream is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">briefcaseStream is null, and streaming has not been enabled</exception>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        public void Import(Stream briefcaseStream)
        {			
            MethodTracer.GetMethodTracer().TraceMethod();
            if (briefcaseStream == null && !DownloadFromS3)
                throw new ArgumentNullException("briefcaseStream");
            ProcessMethod(briefcaseStream);
        }

        /// <summary>
        /// Imports a Briefcase file into the Obnevio repository. This call will block. 
        /// To use asynchronous import, use BeginImport.
        /// </summary>
        /// <param name="briefcasePath">
        /// The path to the briefcase file to be imported.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// The BriefcaseImporter is not ready because the BriefcasName has not been set.
        /// </exception>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        public void Import(string briefcasePath)
        {			
            MethodTracer.GetMethodTracer().TraceMethod();
            BriefcaseName = Path.GetFileName(briefcasePath);
            using (FileStream fs = File.Open(briefcasePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Import(fs);
            }
        }

        /// <summary>
        /// Imports a Briefcase file into the Obnevio repository. This call will block. To use asynchronous import, 
        /// use BeginImport. In order to use this method, DownloadFromS3 must be true, as well as setting DestinationVolume,
        /// DestinationFolder, KeyName, and BucketName.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The BriefcaseImporter is not ready because the BriefcasName has not been set.
        /// </exception>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        public void ImportFromS3()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (string.IsNullOrEmpty(KeyName))
            {
                throw new ArgumentException(nameof(KeyName));
            }
            if (string.IsNullOrEmpty(BucketName))
            {
                throw new ArgumentException(nameof(BucketName));
            }

            List<string> bucketCombined = new List<string>();
            bucketCombined.Add(BucketName);
            // Splitting on '/' and joining again with "/" just prefixes the bucket. For example,
            // bucket "b" and key "x/y.lfb" give "b/x/y.lfb".
            bucketCombined.AddRange(KeyName.Split('/'));
            BriefcaseName = string.Join("/", bucketCombined);
            this.DownloadFromS3 = true;
            // A null stream is allowed only because DownloadFromS3 was just set to true, and the
            // server fetches the file itself.
            Import((Stream)null);
        }

        /// <summary>
        /// Download the briefcase file.
        /// </summary>
        /// <returns>A briefcase request</returns>
        public BriefcaseRequest DownloadBriefcaseFromS3()
        {
            BriefcaseRequest nextRequest;
            using (HttpRequest request = SessionHelper.CreateRequest((Session)Interface.Session, new HttpUrl("/+LF/internal/briefcaseimport")))
            {
                request.ReadWriteTimeout = TimeSpan.FromMinutes(30);
                request.Method = "POST";
                if (!string.IsNullOrEmpty(BucketName))
                {
                    request.Headers.Add("X-LF-BucketName", BucketName);
                }
                else
                {
                    throw new ArgumentException();
                }
                if (!string.IsNullOrEmpty(KeyName))
                {
                    request.Headers.Add("X-LF-KeyName", KeyName);
                }
                else
                {
                    throw new ArgumentException();
                }
                if (!String.IsNullOrEmpty(briefcaseName))
                    request.Headers.Add("X-LF-BriefcaseName", Uri.EscapeDataString(briefcaseName));
                if (DestinationVolume != null)
                {
                    if (String.IsNullOrEmpty(DestinationVolume.Name))
                        throw new ArgumentNullException("DestinationVolume.Name", "Use Volume.GetInfo() to get information from an existing Volume, or call VolumeInfo.Refresh().");
                    request.Headers.Add("X-LF-Volume", Uri.EscapeDataString(DestinationVolume.Name));
                }
                if (!String.IsNullOrEmpty(password))
                {
                    string uwPassword;
                    // Servers below version 900 expect the password as plain text. Newer ones
                    // expect Base64 of its UTF-16 bytes, for example "ab" becomes "YQBiAA==".
                    if ((int)SessionHelper.GetLFVersion((Session)Interface.Session) < 900)
                    {
                        uwPassword = password;
                    }
                    else
                    {
                        uwPassword = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(password));
                    }
                    request.Headers.Add("X-LF-Password", uwPassword);
                }
                using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "DownloadBriefcaseFromS3"))
                {
                    string getOperationID = null;
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        //This is a HACK; Older productions used WStatusCode.AccessDenied as "Invalid Password"
                        //while Newer versions use WStatusCode.Avf_error_verify_password_failed.  To keep old WP's
                        //running, we need to check for both, but we still throw WStatusCode.AccessDenied as a client error
                        //when attempting to import a briefcase to a non-authorized folder.
                        uint vuBCErrCode = ProtocolUtil.DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode"));
                        // Either code means a wrong password. A Password request is returned so
                        // the caller can supply another one instead of failing.
                        if ((StatusCode)vuBCErrCode == StatusCode.Avf_error_verify_password_failed || (StatusCode)vuBCErrCode == StatusCode.EIC_BRIEFCASE_INVALID_PASSWORD)
                            return new BriefcaseRequest(BriefcaseRequestType.Password);
                        //Exception occurred...
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (!response.Headers.ContainsKey("X-LF-OperationID"))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    getOperationID = response.Headers["X-LF-OperationID"];
                    longOperation = new LongOperation(new Guid(getOperationID), (Session)Interface.Session);
                }
            }
            // The password check passed once the download is accepted, so the state moves past
            // CheckingPassword. Otherwise ProcessMethod would treat a later Password request as a
            // failure.
            if (bcState == BriefcaseState.CheckingPassword)
                bcState = BriefcaseState.DoneCheckingPassword;

            GetFromServer();
            if (briefcaseFields.Count == 0 && briefcaseTemplates.Count == 0)
                return FinishedMatchingTemplates();
            nextRequest = new BriefcaseRequest(BriefcaseRequestType.MatchTemplates);
            nextRequest.MatchTemplates = briefcaseTemplates.AsReadOnly();
            nextRequest.MatchFields = briefcaseFields.AsReadOnly();
            SetProgress(nextRequest);
            CurrentRequest = nextRequest;
            return nextRequest;
        }

        /// <summary>
        /// This method is used to start a briefcase upload. It must be called before WriteData or 
        /// CancelImport is called.
        /// 
        /// This method returns a briefcase request. A briefcase request will ask for the entire 
        /// Briefcase to be transferred in bytes, or for the server app to seek and retrieve certain 
        /// parts of the briefcase that it needs in order to operate (for e.g. the end of the briefcase
        /// to find out length while streaming). Until the finish operation is called. 
        /// 
        /// If it is necessary to Seek, the server will call FinishedSeek, and the client side can
        /// continue chugging along on this. If it is necessary to call WriteData, the server
        /// will stop until the data from WriteData has been provided.
        /// </summary>
        /// <returns>A Briefcase request object</returns>
        public BriefcaseRequest Import()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (DestinationFolder == null)
                throw new InvalidOperationException(Resources.EIC_BRIEFCASE_NO_INIT);

            // cancel anything that's already in progress:
            if (longOperation != null && !longOperation.IsCanceled)
            {
                longOperation.Cancel();
                longOperation = null;
            }

            // start up a new import:
            isCanceled = false;
            progress = 0;

            BriefcaseRequest nextRequest;
            if (this.DownloadFromS3)
            {
                bcState = BriefcaseState.Downloading;
                nextRequest = new BriefcaseRequest(BriefcaseRequestType.Download);
            } 
            else if (this.Stream)
            {
                // we do stream handling...
                bcState = BriefcaseState.DetermineType;
                nextRequest = new BriefcaseRequest(BriefcaseRequestType.WriteData);
                nextRequest.RequestType = BriefcaseRequestType.WriteData;
                // 28 bytes are enough for both the 5-byte legacy tag check and
                // EncryptedBriefcaseHeader.FromBytes. dataPos is advanced by the same 28 when the
                // data is forwarded unchanged.
                nextRequest.DataRequested = 28;
            }
            else
            {
                // let's request a file seek to find the end of the Briefcase first
                bcState = BriefcaseState.DetermineFindEnd;
                nextRequest = new BriefcaseRequest(BriefcaseRequestType.Seek);
                nextRequest.SeekOrigin = SeekOrigin.Begin;
                nextRequest.SeekOffset = 0;
                // wait until we have the end...
            }
            nextRequest.Progress = progress;

            IsTemplateMatchingDone = false;

            // initialize the keymanager
            keyMgr.Clear();

			CurrentRequest = nextRequest;
			return nextRequest;
        }

        /// <summary>
        /// This method is used to cancel an upload that is inpropgress.
        /// </summary>
        public void CancelImport()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                return;

            // cancel the underlying import:
            isCanceled = true;

            // Legacy imports are stopped through the worker's command channel. Other imports close
            // the open upload and cancel the server operation.
            if (briefcaseFormat == BriefcaseFormatType.Legacy)
            {
                if (inputCommands != null)
                {
                    inputCommands.Cancel();
                    inputCommands.Close();
                    inputCommands = null;
                }
            }
            else
            {
                if (isRequestOpen)
                {
                    if (importStream != null)
                        importStream.Close();
                    if (request != null)
                        request.Close();
                    if (longOperation != null)
                        longOperation.Cancel();
                    isRequestOpen = false;
                }
            }
        }

        /// <summary>
        /// Gets the percent-complete for the briefcase import. This should only be used
        /// ONLY if you do NOT intend to respond to BriefcaseRequests. Note that if you 
        /// are using GetPercentComplete and then later BriefcaseRequests, you will need
        /// to continue making calls to GetPercentComplete in order to get the percent complete.
        /// </summary>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        /// <returns>The percent completion value (0-100).</returns>
        public int GetPercentComplete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (longOperation == null || !longOperation.IsOpen)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);
            longOperation.Refresh();
            if (longOperation.ErrorCode != 0)
                errorCode = longOperation.ErrorCode;
            return longOperation.PercentComplete;
        }

        /// <summary>
        /// Provide a byte array that will be used to capture streaming from the Repsoitory
        /// and return a BriefcaseRequest. Use this method (plus WriteData) if you wish to 
        /// capture the binary contents of a Briefcase that is being imported.
        /// </summary>
        /// <param name="data">The byte array containing data for the briefcase import</param>
        /// <param name="dataLen">The number of bytes available in the byte array</param>
        /// <returns>A BriefcaseRequest that is used until Import is finished.</returns>
        public BriefcaseRequest WriteData(byte[] data, int dataLen)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            BriefcaseRequest nextRequest = new BriefcaseRequest(BriefcaseRequestType.WriteData);
            switch (bcState)
            {
                case BriefcaseState.DetermineFindEnd:
                    // we have 28 byes
                    if (dataLen < 5)
                        throw new MalformedDataException();
                    // it's a legacy Briefcase
                    if (String.Equals(System.Text.Encoding.UTF8.GetString(data, 0, 5), "LFWIN", StringComparison.OrdinalIgnoreCase))
                    {
                        bcState = BriefcaseState.RetrievingSize;
                        nextRequest.RequestType = BriefcaseRequestType.Seek;
                        nextRequest.SeekOrigin = SeekOrigin.End;
                        nextRequest.SeekOffset = 0;
                        nextRequest.Progress = progress;
                    }
                    else
                    {
                        EncryptedBriefcaseHeader header = EncryptedBriefcaseHeader.FromBytes(data, dataLen);
                        // see if it's a V6+ encrypted Briefcase
                        if (header.MagicNumber == 1111903326)
                        {
                            // uh oh, we have some XML data to search
                            if (header.XmlLength == 0)
                                throw new BriefcaseException("Invalid briefcase file.");
                            bcState = BriefcaseState.FindEndDataEnc;
                            nextRequest.RequestType = BriefcaseRequestType.WriteData;
                            nextRequest.DataRequested = header.XmlLength;
                            nextRequest.Progress = progress;
                        }
                        else
                        {
                            bcState = BriefcaseState.FindEndData;
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.Begin;
                            nextRequest.SeekOffset = 0;
                            nextRequest.Progress = progress;
                        }
                    }
                    break;
                case BriefcaseState.FindEndData:
                    // we have some data, let's figure out where the end is.
                    using (BriefcaseReader reader = new BriefcaseReader())
                    {
                        reader.Open(data, dataLen);
                        if (reader.IsReadyForSigning)
                        {
                            bcState = BriefcaseState.FindEnd;
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.End;
                            nextRequest.SeekOffset = -TRAILER_TRAILER_SIZE;
                            nextRequest.Progress = progress;
                        }
                        else
                        {
                            bcState = BriefcaseState.RetrievingSize;						
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.End;
                            nextRequest.SeekOffset = 0;
                            nextRequest.Progress = progress;							
                            // we need the length of the file in order to determine progress...
                        }
                    }
                    break;
                case BriefcaseState.FindEndDataEnc:
                    {
                        // make sure this is really a encrypted briefcase...
                        bool isE6Encrypted = false;
                        MemoryStream stream = new MemoryStream();
                        stream.Write(data, 0, dataLen);
                        stream.Seek(0, SeekOrigin.Begin);
                        using (XmlReader reader = XmlUtil.GetStdReader(stream))
                        {
                            while (reader.Read())
                            {
                                if (reader.LocalName == "LFSignedBriefcase")
                                {
                                    isE6Encrypted = true;
                                    break;
                                }
                            }
                        }
                        if (isE6Encrypted)
                        {
                            bcState = BriefcaseState.FindEnd;
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.End;
                            nextRequest.SeekOffset = -TRAILER_TRAILER_SIZE;
                            nextRequest.Progress = progress;
                        }
                        else
                        {
                            bcState = BriefcaseState.RetrievingSize;
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.End;
                            nextRequest.SeekOffset = 0;
                            nextRequest.Progress = progress;
                            // we need the length of the file in order to determine progress...
                        }
                        break;
                    }
                case BriefcaseState.FindEnd:
                    // 13 bytes were seeked to the end of the data stream
                    MemoryStream dataEnd = new MemoryStream();
                    dataEnd.Write(data, 0, dataLen);
                    using (BinaryReader reader = new BinaryReader(dataEnd))
                    {
                        // seek back to the end of the data
                        reader.BaseStream.Seek(-TRAILER_TRAILER_SIZE, SeekOrigin.End);
                        // The 13-byte trailer is laid out as a 4-byte length, one skipped byte and
                        // an 8-byte signature length, which adds up to TRAILER_TRAILER_SIZE.
                        int length = reader.ReadInt32();
                        reader.ReadByte();
                        long sigLength = reader.ReadInt64();
                        // A zero signature length means there is no signature block, so the code
                        // walks back over the trailer and the length it names, then asks for the
                        // file size.
                        if (sigLength == 0)
                        {
                            // we still need some size info...
                            bcState = BriefcaseState.RetrievingSize;		
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.Current;
                            // This offset is relative to the position after the 13 trailer bytes
                            // were read, so it has to include TRAILER_TRAILER_SIZE as well as the
                            // length.
                            nextRequest.SeekOffset = -(length + TRAILER_TRAILER_SIZE);
                            nextRequest.Progress = progress;
                        } 
                        else
                        {
                            // seek back to the attachments
                            nextRequest.RequestType = BriefcaseRequestType.Seek;
                            nextRequest.SeekOrigin = SeekOrigin.Current;
                            // The state stays FindEnd here, so the next WriteData is parsed as
                            // another trailer once the caller has seeked back over the signature.
                            nextRequest.SeekOffset = -sigLength;					
                            // wait until we have the end...
                        }
                    }
                    break;
                case BriefcaseState.DetermineType:
                    // we have 28 bytes:
                    if (dataLen < 5)
                        throw new MalformedDataException();
                    // it's a legacy Briefcase
                    if (String.Equals(System.Text.Encoding.UTF8.GetString(data, 0, 5), "LFWIN", StringComparison.OrdinalIgnoreCase))
                    {
                        // Legacy briefcases cannot be streamed, because the legacy path depends on
                        // seeking, which a stream cannot do.
                        if (Stream)
                            throw new BriefcaseException(Resources.EIC_STREAM_LF6_BCASE);
                        // Legacy briefcases are parsed on the client by BriefCommands. The Seek
                        // back to the start leads FinishedSeek to start that worker while the
                        // state is still DetermineType.
                        briefcaseFormat = BriefcaseFormatType.Legacy;
                        nextRequest.RequestType = BriefcaseRequestType.Seek;
                        nextRequest.SeekOffset = 0;
                        nextRequest.SeekOrigin = SeekOrigin.Begin;
                        nextRequest.Progress = progress;
                    }
                    else
                    {
                        EncryptedBriefcaseHeader header = EncryptedBriefcaseHeader.FromBytes(data, dataLen);
                        // see if it's a V6+ encrypted Briefcase
                        if (header.MagicNumber == 1111903326)
                        {
                            // Encrypted briefcases also need seeking (the password check rewinds
                            // to the start), so they cannot be streamed.
                            if (Stream)
                                throw new BriefcaseException(Resources.EIC_STREAM_ENCRYPT_BCASE);
                            bcState = BriefcaseState.RetrievingHeader;
                            nextRequest.RequestType = BriefcaseRequestType.WriteData;
                            nextRequest.DataRequested = header.XmlLength;
                            nextRequest.Progress = progress;
                        }
                        else
                        {
                            bcState = BriefcaseState.BeginImport;
                            briefcaseFormat = BriefcaseFormatType.NewStyle;
                            // These 28 header bytes are sent as the first part of the upload body,
                            // so they are counted toward the read position before progress is
                            // computed.
                            dataPos += 28;
                            // This creates the streaming HTTP request, moves to the Importing
                            // state and fills in nextRequest. The switch then falls through to
                            // SetProgress, which counts the requested 32768 bytes a second time.
                            BeginImportData(data, dataLen, nextRequest);
                        }
                    }
                    break;
                case BriefcaseState.RetrievingHeader:
                    // we have the code section now.
                    keyMgr.Load(data, dataLen);
                    nextRequest = FinishedPassword();
                    break;
                case BriefcaseState.DoneCheckingPassword:
                    // we have data...
                    bcState = BriefcaseState.BeginImport;
                    // The upload's Content-Length is briefcaseSize, so the first chunk is clipped
                    // to it. A size below the requested 32768 bytes would otherwise overrun the
                    // declared length.
                    if (dataLen > briefcaseSize)
                    {
                        dataLen = (int)briefcaseSize;
                    }
                    BeginImportData(data, dataLen, nextRequest);						
                    break;

                case BriefcaseState.Importing:
                    if (briefcaseFormat == BriefcaseFormatType.Legacy)
                    {
                        if (inputCommands == null)
                            throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

                        inputCommands.Write(data, dataLen, nextRequest);
                        bytesWritten += dataLen;
                    }
                    else
                    {
                        // A zero-length read means the caller has reached end of input, which ends
                        // the upload phase.
                        if (dataLen > 0)
                        {
                            if (Stream)
                            {
                                ContinueImportData(data, dataLen);
                            }
                            else
                            {
                                // make sure we write the right amount of data:
                                if (bytesWritten + dataLen > briefcaseSize)
                                    dataLen = (int)(briefcaseSize - bytesWritten);
                                if (dataLen > 0)
                                {
                                    importStream.Write(data, 0, dataLen);
                                    bytesWritten += dataLen;
                                }						
                            }
                            nextRequest.RequestType = BriefcaseRequestType.WriteData;
                            nextRequest.DataRequested = IMPORT_BUFFER_SIZE;
                        }
                        else
                        {
                            // finish this phase...
                            if (Stream)
                            {
                                // An empty chunk is sent to tell the server the stream has ended.
                                ContinueImportData(new Byte[0], 0);
                            }
                            else if (isRequestOpen)
                            {
                                string operationID = null;
                                importStream.Flush();
                                // The response is requested only after the whole body has been
                                // written. It carries the operation ID that every later query and
                                // execute call depends on.
                                using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "WriteData"))
                                {
                                    if (response.StatusCode != HttpStatusCode.OK)
                                        throw ProtocolUtil.DecodeError(response);
                                    if (!response.Headers.ContainsKey("X-LF-OperationID"))
                                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                                    operationID = response.Headers["X-LF-OperationID"];
                                    longOperation = new LongOperation(new Guid(operationID), (Session)Interface.Session);
                                }
                                isRequestOpen = false;
                                request.Close();
                            }
                            // GetFromServer reuses the request field for its own query, so this
                            // Close releases that query request, not the upload request.
                            GetFromServer();
                            request.Close();
                            // If the briefcase has neither fields nor templates there is nothing
                            // to match, so execution starts immediately.
                            if (briefcaseFields.Count == 0 && briefcaseTemplates.Count == 0)
                                return FinishedMatchingTemplates();
                            nextRequest.RequestType = BriefcaseRequestType.MatchTemplates;
                            nextRequest.MatchTemplates = briefcaseTemplates.AsReadOnly();
                            nextRequest.MatchFields = briefcaseFields.AsReadOnly();
                        }
                    }
                    break;
            }

            SetProgress(nextRequest);

            CurrentRequest = nextRequest;
            return nextRequest;			
        }
		
        /// <summary>
        /// After matching of Templates is finalized, this method will wait until the import operation has
        /// been completed. The return state can be:
        /// <ul><li>{BriefcaseRequestType.Wait} if the operation is not yet finished</li>
        /// <li>{BriefcaseRequestType.Finished} if the operation has been completed.</li></ul>
        /// Use WriteData if you wish to capture the data. 
        /// </summary>
        /// <returns>A Briefcase request object</returns>
        public BriefcaseRequest FinishedMatchingTemplates()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            IsTemplateMatchingDone = true;

            BriefcaseRequest request = new BriefcaseRequest(BriefcaseRequestType.MatchTemplates);

            if (briefcaseFormat == BriefcaseFormatType.Legacy)
            {
                if (inputCommands == null)
                    throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

                // process matching strategies:
                inputCommands.SetMatchTemplates(request);

                SetProgress(request);
            }
            else
            {
                // process matching strategies:
                using (HttpRequest httpRequest = SessionHelper.CreateRequest((Session)Interface.Session, new HttpUrl("/+LF/briefcase")))
                {
                    httpRequest.Method = "XLFBEXECUTE";
                    httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
                    // The execute call is tied to the operation created during upload or download,
                    // so longOperation must not be null by this point.
                    httpRequest.Headers.Add("X-LF-OperationID", longOperation.Uuid);
                    httpRequest.ReadWriteTimeout = TimeSpan.FromSeconds(900);

                    XmlWriter xmlRequest = XmlWriter.Create(httpRequest.GetRequestStream());
                    xmlRequest.WriteStartElement("LF", "briefcaseexecute", "http://obnevio.com/namespaces/cr/");
                    xmlRequest.WriteAttributeString("xmlns", "D", null, "DAV:");
                    {
                        // The destination is sent as an entry ID path, so DestinationFolder must
                        // have a valid Id, not just a name.
                        string relativePath = "/+LF/entry/" + DestinationFolder.Id.ToString(CultureInfo.InvariantCulture);
                        xmlRequest.WriteElementString("importpath", "http://obnevio.com/namespaces/cr/", relativePath);
                    }
                    if (DestinationVolume != null)
                    {
                        xmlRequest.WriteElementString("importvolume", "http://obnevio.com/namespaces/cr/", DestinationVolume.Name);
                    }

                    switch (OnFolderConflict)
                    {
                        case FolderConflictStrategy.Merge:
                            xmlRequest.WriteElementString("onfoldconflict", "http://obnevio.com/namespaces/cr/", "M");
                            break;
                        case FolderConflictStrategy.MakeUnique:
                            xmlRequest.WriteElementString("onfoldconflict", "http://obnevio.com/namespaces/cr/", "U");
                            break;
                        case FolderConflictStrategy.Fail:
                            xmlRequest.WriteElementString("onfoldconflict", "http://obnevio.com/namespaces/cr/", "F");
                            break;
                    }

                    switch (OnDocumentConflict)
                    {
                        case DocumentConflictStrategy.Fail:
                            xmlRequest.WriteElementString("ondocconflict", "http://obnevio.com/namespaces/cr/", "F");
                            break;
                        case DocumentConflictStrategy.Overwrite:
                            xmlRequest.WriteElementString("ondocconflict", "http://obnevio.com/namespaces/cr/", "O");
                            break;
                        case DocumentConflictStrategy.Skip:
                            xmlRequest.WriteElementString("ondocconflict", "http://obnevio.com/namespaces/cr/", "S");
                            break;
                        case DocumentConflictStrategy.MakeUnique:
                            xmlRequest.WriteElementString("ondocconflict", "http://obnevio.com/namespaces/cr/", "U");
                            break;
                    }

                    xmlRequest.WriteStartElement("propmap", "http://obnevio.com/namespaces/cr/");
                    for (int i = 0; i < briefcaseFields.Count; ++i)
                    {
                        xmlRequest.WriteStartElement("mapping", "http://obnevio.com/namespaces/cr/");
                        int briefcaseId = briefcaseFields[i].BriefcaseId;
                        xmlRequest.WriteAttributeString("briefcaseid", briefcaseId.ToString(CultureInfo.InvariantCulture));
                        switch (briefcaseFields[i].MatchStrategy)
                        {
                            case BriefcaseFieldMatchStrategy.FollowTemplate:
                                xmlRequest.WriteAttributeString("action", "followpropset");
                                break;
                            case BriefcaseFieldMatchStrategy.Match:
                                // A Match strategy with no target field cannot be encoded, so the
                                // whole execute is refused before anything is sent.
                                if (briefcaseFields[i].MatchField == null)
                                    throw new BriefcaseException(Resources.EIC_BRIEFCASE_BAD_TEMPLATE_MATCH);
                                xmlRequest.WriteAttributeString("action", "match");
                                int f = briefcaseFields[i].MatchField.Id;
                                xmlRequest.WriteAttributeString("realid", f.ToString(CultureInfo.InvariantCulture));
                                break;
                            case BriefcaseFieldMatchStrategy.Create:
                                xmlRequest.WriteAttributeString("action", "createprop");
                                xmlRequest.WriteAttributeString("realname", briefcaseFields[i].Name);
                                break;
                            case BriefcaseFieldMatchStrategy.IgnoreField:
                                xmlRequest.WriteAttributeString("action", "ignoreprop");
                                break;
                            default:
                                throw new BriefcaseException(Resources.EIC_BRIEFCASE_BAD_TEMPLATE_MATCH);
                        }
                        xmlRequest.WriteEndElement();
                    }
                    xmlRequest.WriteEndElement();

                    xmlRequest.WriteStartElement("propsetmap", "http://obnevio.com/namespaces/cr/");
                    for (int i = 0; i < briefcaseTemplates.Count; ++i)
                    {
                        xmlRequest.WriteStartElement("mapping", "http://obnevio.com/namespaces/cr/");
                        int briefCaseId = briefcaseTemplates[i].BriefcaseId;
                        xmlRequest.WriteAttributeString("briefcaseid", briefCaseId.ToString(CultureInfo.InvariantCulture));
                        switch (briefcaseTemplates[i].MatchStrategy)
                        {
                            case BriefcaseTemplateMatchStrategy.Match:
                                if (briefcaseTemplates[i].MatchTemplate == null)
                                    throw new BriefcaseException(Resources.EIC_BRIEFCASE_BAD_TEMPLATE_MATCH);
                                xmlRequest.WriteAttributeString("action", "match");
                                xmlRequest.WriteAttributeString("realid", briefcaseTemplates[i].MatchTemplate.Id.ToString(CultureInfo.InvariantCulture));
                                break;
                            case BriefcaseTemplateMatchStrategy.Create:
                                xmlRequest.WriteAttributeString("action", "createprop");
                                xmlRequest.WriteAttributeString("realname", briefcaseTemplates[i].Name);
                                break;
                            case BriefcaseTemplateMatchStrategy.IgnoreEntry:
                                xmlRequest.WriteAttributeString("action", "ignoredoc");
                                break;
                            case BriefcaseTemplateMatchStrategy.IgnoreAllFieldData:
                                xmlRequest.WriteAttributeString("action", "ignoreallfielddata");
                                break;
                            default:
                                throw new BriefcaseException(Resources.EIC_BRIEFCASE_BAD_TEMPLATE_MATCH);
                        }
                        xmlRequest.WriteEndElement();
                    }
                    xmlRequest.WriteEndElement();

                    xmlRequest.WriteEndElement();
                    xmlRequest.Close();

                    using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, httpRequest, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "FinishedMatchingTemplates"))
                    {
                        if (response.StatusCode != HttpStatusCode.OK)
                            throw ProtocolUtil.DecodeError(response);
                    }
                }
                // hack: check to see if the error counter is non-zero...
                longOperation.Refresh();
                if (longOperation.ErrorCode != 0)
                    errorCode = longOperation.ErrorCode;
                // get the percent complete...
                int percent = longOperation.PercentComplete;
                // A value below 0 or above 100 is treated as an error. Anything from 0 to 99 keeps
                // the caller polling.
                if (percent >= 0 && percent < 100)
                {
                    // we're not done yet, request the client to "wait" when ready
                    request.RequestType = BriefcaseRequestType.Wait;
                    request.Progress = percent;
                    SetProgress(request);
                }
                else if (percent == 100)
                {
                    // we're done!
                    request.RequestType = BriefcaseRequestType.Finished;
                    request.Progress = 100;
                }
                else
                    throw new BriefcaseException(Resources.EIC_BRIEFCASE_BAD_TEMPLATE_MATCH);
            }
            CurrentRequest = request;
            return request;
        }

        /// <summary>
        /// When the client receives a Seek instruction from the server to Seek, it should do
        /// its seek, discard the existing data, and call into this API call. The server will
        /// then send back a new BriefcaseRequest continuing on with the Import operation until
        /// another Request is received.
        /// </summary>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        /// <returns>A BriefcaseRequest object</returns>
        public BriefcaseRequest FinishedSeek()
        {
            OperationHandlerDelegate operations;
            BriefcaseOperations briefcaseOps;

            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            // Is there data requested?
            int code = 0;
            BriefcaseRequest nextRequest = new BriefcaseRequest(BriefcaseRequestType.Finished);
            switch (bcState)
            {
                case BriefcaseState.DetermineFindEnd:
                    nextRequest.RequestType = BriefcaseRequestType.WriteData;
                    nextRequest.DataRequested = 28;
                    nextRequest.Progress = progress;
                    break;
                case BriefcaseState.FindEndData:
                    nextRequest.RequestType = BriefcaseRequestType.WriteData;
                    nextRequest.DataRequested = IMPORT_BUFFER_SIZE;
                    nextRequest.Progress = progress;
                    break;
                case BriefcaseState.FindEnd:
                    nextRequest.RequestType = BriefcaseRequestType.WriteData;
                    nextRequest.DataRequested = TRAILER_TRAILER_SIZE;
                    break;
                case BriefcaseState.RetrievingSize:
                    nextRequest.RequestType = BriefcaseRequestType.TellPosition;
                    nextRequest.Progress = progress;
                    break;
                case BriefcaseState.DoneRetrievingSize:
                    bcState = BriefcaseState.DetermineType;
                    nextRequest.RequestType = BriefcaseRequestType.WriteData;
                    nextRequest.DataRequested = 28;
                    nextRequest.Progress = progress;
                    break;
                // After a good password the caller seeks back to 0, and the upload starts from the
                // first full-size block.
                case BriefcaseState.DoneCheckingPassword:
                    nextRequest.RequestType = BriefcaseRequestType.WriteData;
                    nextRequest.DataRequested = IMPORT_BUFFER_SIZE;
                    nextRequest.Progress = progress;
                    break;
                // Only the legacy path reaches FinishedSeek in the DetermineType state. It starts
                // the BriefCommands worker in the background and relays its next command to the
                // caller.
                case BriefcaseState.DetermineType:
                    // start Importing:
                    bcState = BriefcaseState.Importing;
                    inputCommands = new BriefCommands();
                    inputCommands.SetVolume(DestinationVolume);
                    inputCommands.SetFolder(DestinationFolder);

                    // It's Async
                    operations = new OperationHandlerDelegate(this.ProcessOperation);
                    briefcaseOps = new BriefcaseOperations();
                    Task.Run(() => {
                        operations.Invoke(briefcaseOps, inputCommands);
                    });

                    inputCommands.GetNextCommand(nextRequest);
                    SetProgress(nextRequest);
                    break;
                default:
                    // Any other state belongs to the legacy worker, which performed the seek
                    // itself and must be told that the caller has repositioned.
                    if (inputCommands == null)
                        throw new BriefcaseException(Resources.EIC_BRIEFCASE_NO_INIT);

                    // In this case the Briefcase import thread will have already done a seek. We need to discard our temporary
                    // data and restart the thread after setting the position. Note that the SetPosition API will never actually block.
                    if ((code = inputCommands.ReturnFromSeek(nextRequest)) != 0)
                        throw new ObnevioRepositoryException(code);
                    SetProgress(nextRequest);
                    break;
            }
            CurrentRequest = nextRequest;
            return nextRequest;
        }

        /// <summary>
        /// When the client receives a TellPosition instruction from the server to Seek, it should do
        /// its seek, get the position and call into this API call. The server will
        /// then send back a new BriefcaseRequest continuing on with the Import operation until
        /// another Request is received.
        /// </summary>
        /// <param name="position">The position of the file being read.</param>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        /// <exception cref="ObnevioRepositoryException">There is an error importing the briefcase</exception>
        /// <returns>A BriefcaseResult object</returns>
        public BriefcaseRequest TellPosition(long position)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            BriefcaseRequest nextRequest = new BriefcaseRequest(BriefcaseRequestType.TellPosition);
            // RetrievingSize uses the position after a seek to the end as the file length. Any
            // other state passes the position to the legacy worker.
            if (bcState == BriefcaseState.RetrievingSize)
            {
                briefcaseSize = position;
                bcState = BriefcaseState.DoneRetrievingSize;
                nextRequest.RequestType = BriefcaseRequestType.Seek;
                nextRequest.SeekOffset = 0;
                nextRequest.SeekOrigin = SeekOrigin.Begin;
            }
            else
            {
                if (inputCommands == null)
                    throw new BriefcaseException(Resources.EIC_BRIEFCASE_NO_INIT);

                inputCommands.SetPosition(position, nextRequest);
                SetProgress(nextRequest);
            }

            CurrentRequest = nextRequest;
            return nextRequest;
        }

        /// <summary>
        /// This tells the Repository to wait for completion, after Templates are done being matched.
        /// Any data that was captured by WriteData can then be used. If there is additional data that 
        /// needs to be written (because the phase does not match, for instance), a WriteData request
        /// can be returned.
        /// </summary>
        /// <exception cref="BriefcaseException">There is an error importing the briefcase</exception>
        public BriefcaseRequest FinishedWait()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            BriefcaseRequest request = new BriefcaseRequest(BriefcaseRequestType.Wait);

            // hack: check to see if the error counter is non-zero...
            longOperation.Refresh();
            if (longOperation.ErrorCode != 0)
                errorCode = longOperation.ErrorCode;

            // get the percent complete...
            int percent = longOperation.PercentComplete;
            if (percent >= 0 && percent < 100)
            {
                // we're not done yet, request the client to "wait" when ready
                request.Progress = percent;
                request.RequestType = BriefcaseRequestType.Wait;
                SetProgress(request);
            }
            else if (percent == 100)
            {
                // we're done!
                request.RequestType = BriefcaseRequestType.Finished;
                request.Progress = 100;
            }
            else
                throw new BriefcaseException(Resources.EIC_GENERAL);

            // A canceled server operation that has not reached 100% is reported as Canceled rather
            // than Wait, so the polling loop ends.
            if (longOperation.IsCanceled && request.RequestType != BriefcaseRequestType.Finished)
                request.RequestType = BriefcaseRequestType.Canceled;

            CurrentRequest = request;
            return request;
        }

        /// <summary>
        /// Begins checking to see if the client has a valid password to open the Briefcase. If it is 
        /// a valid password, then it is assumed that we are ready to import. However, it could be 
        /// invalid (or the client may not have a password). The return value could be 
        /// <ul><li>{BriefcaseRequestType.Password} if the client needs to capture a password</li>
        /// <li>{BriefcaseRequestType.Seek} if the server needs to start Importing the Briefcase</li>
        /// <li>{BriefcaseRequestType.Finished} if the server gets to this state first.</li></ul>
        /// Use WriteData if you wish to capture the data. 
        /// </summary>
        /// <exception>BriefcaseException is thrown when cancel is called before returning a BriefcaseRequest</exception>
        /// <returns>A BriefcaseResult object</returns>
        public BriefcaseRequest FinishedPassword()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isCanceled)
                throw new BriefcaseException(Resources.EIC_BRIEFCASING_NOT_RUNNING);

            // For the S3 import the server verifies the password during the download request, so
            // no local key check is done.
            if (DownloadFromS3)
            {
                bcState = BriefcaseState.CheckingPassword;
                return DownloadBriefcaseFromS3();
            }

            BriefcaseRequest message = new BriefcaseRequest(BriefcaseRequestType.Password);

            // A header that carries no key under this name cannot be checked for a password, so it
            // is treated as not encrypted with a file key.
            if (!keyMgr.ContainsKey("Obnevio Encrypted Briefcase"))
                throw new ObnevioRepositoryException((int)StatusCode.EIC_BRIEFCASE_NO_FILE_ENCRYPTION);

            CryptoKey k = keyMgr["Obnevio Encrypted Briefcase"];

            // An empty password is tried first so that briefcases without a password pass without
            // prompting. A non-empty stored password is tried only when the empty one fails.
            if (k.Decrypt(String.Empty) ||
                (!String.IsNullOrEmpty(password) && k.Decrypt(password)))
            {
                bcState = BriefcaseState.DoneCheckingPassword;
                message.RequestType = BriefcaseRequestType.Seek;
                message.SeekOffset = 0;
                message.SeekOrigin = SeekOrigin.Begin;
                message.Progress = progress;
            }
            else
            {
                // invalid password, or no password at all...
                bcState = BriefcaseState.CheckingPassword;
                message.RequestType = BriefcaseRequestType.Password;
                message.Progress = progress;
            }
            return message;
        }
        
        /// <summary>
        /// A call to close this Briefcase import. This releases a lot of the internal structures
        /// associated with the Briefcase import operation. A BriefcaseImporter should be closed
        /// after all attempts to import Briefcases have been completed.
        /// </summary>
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if( importStream != null)
                importStream.Close();
            if( request != null)
                request.Close();
            if (longOperation != null && longOperation.IsOpen)
            {
                longOperation.Close();
                longOperation = null;
            }
            if (inputCommands != null)
            {
                inputCommands.Close();
                inputCommands.Dispose();
                inputCommands = null;
            }
        }

        /// <summary>
        /// A call to return the last exception encountered during import, or null if 
        /// there weren't any fatal exceptions. If this call returns non-null, this indicates that
        /// the Briefcase import was unsuccessful.
        /// </summary>
        /// <returns>The last exception that was encountered</returns>
        public Exception GetLastException()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An error code recorded from the server operation comes first, then the legacy
            // worker's error, then any stored exception.
            if (errorCode != 0)
                return new ObnevioRepositoryException(errorCode, importException);
            if (inputCommands != null)
            {
                errorCode = inputCommands.GetLastError();
                if (errorCode != 0)
                    return new ObnevioRepositoryException(errorCode, importException);
            }
            if (importException != null)
                return importException;
            return null;
        }

        /// <summary>
        /// A call to return all of the exceptions encountered during import. If this call returns
        /// null, this indicates that the Briefcase imported successfully. In this case,
        /// <see cref="Import"/> will return a result with the protocol State code of Finished.
        /// </summary>
        /// <returns>The list of all exceptions that were encountered</returns>
        public ICollection<ObnevioRepositoryException> GetAllExceptions()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (inputCommands == null)
                return new List<ObnevioRepositoryException>();
            return inputCommands.GetExceptions();
        }

        // IDisposable
        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Close();
        }

        /// <summary>
        /// Processes an operation.
        /// </summary>
        /// <param name="operations">The operation to process</param>
        /// <param name="commands">The commands</param>
        void ProcessOperation(BriefcaseOperations operations, BriefCommands commands)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            try
            {
                operations.ImportBriefcase(commands, commands, commands);
                commands.Finish(null);
            }
            catch (Exception ex)
            {
                commands.Finish(ex);
            }
        }

        /// <summary>
        /// Processes a method used to delegate a file stream that's being uploaded.
        /// </summary>
        /// <param name="briefcaseStream">The astream being uploaded</param>
        void ProcessMethod(Stream briefcaseStream)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            try
            {
                // call into briefcase request until you can't...
                BriefcaseRequest br = Import();
                while (br != null)
                {
                    switch (br.RequestType)
                    {
                        // Finished and any unknown request type both end the loop.
                        default:
                        case BriefcaseRequestType.Finished:
                            br = null;
                            break;
                        case BriefcaseRequestType.MatchTemplates:
                            IList<BriefcaseTemplateInfo> mTemplates = br.MatchTemplates;
                            for (int i = 0; i < mTemplates.Count; i++)
                            {
                                BriefcaseTemplateInfo temp = mTemplates[i];
                                // this is an IList so we need to reassign it here...
                                temp.MatchStrategy = temp.MatchTemplate != null ? BriefcaseTemplateMatchStrategy.Match : BriefcaseTemplateMatchStrategy.Create;
                            }
                            IList<BriefcaseFieldInfo> mFields = br.MatchFields;
                            for (int i = 0; i < mFields.Count; i++)
                            {
                                BriefcaseFieldInfo temp = mFields[i];
                                // this is an IList so we need to reassign it here...
                                temp.MatchStrategy = temp.MatchField != null ? BriefcaseFieldMatchStrategy.Match : BriefcaseFieldMatchStrategy.Create;                                
                            }
                            br = FinishedMatchingTemplates();
                            break;
                        case BriefcaseRequestType.Seek:
                            briefcaseStream.Seek(br.SeekOffset, br.SeekOrigin);
                            br = FinishedSeek();
                            break;
                        case BriefcaseRequestType.TellPosition:
                            br = TellPosition(briefcaseStream.Position);
                            break;
                        case BriefcaseRequestType.Wait:
                            // wait at least 1 second...
                            System.Threading.Thread.Sleep(1000);
                            br = FinishedWait();
                            break;
                        case BriefcaseRequestType.Password:
                            br = FinishedPassword();
                            // check to see if we still need to wait for the password...
                            if (br.RequestType == BriefcaseRequestType.Password &&
                                this.bcState == BriefcaseState.CheckingPassword)
                                throw new ObnevioRepositoryException((int)StatusCode.EIC_BRIEFCASE_INVALID_PASSWORD);
                            break;
                        case BriefcaseRequestType.WriteData:
                            {
                                byte[] Buffer = new byte[br.DataRequested];
                                // BytesRead can be less than requested at end of file. Zero tells
                                // WriteData that the input is exhausted.
                                int BytesRead = StreamUtil.SafeRead(briefcaseStream, Buffer, 0, Buffer.Length);
                                br = WriteData(Buffer, BytesRead);
                                break;
                            }
                        case BriefcaseRequestType.Download:
                            br = DownloadBriefcaseFromS3();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are stored rather than thrown because this may run on a background task.
                // EndImport and GetLastException report them.
                importException = e;
            }
        }

        /// <summary>
        /// When processing a briefcase on the repo-side, there are three phases to Briefcase processing, which account 
        /// for how to calculate percentage.
        /// Phase 1: Reading through the front-end data. 10% of processing.
        /// Phase 2: Resolving Templates and Fields (User processing). 80% of processing.
        /// Phase 3: Actually Importing entries. 10% of processing.
        /// 
        /// However, if the user is using a non-legacy briefcase, (which could occur if a script is written...)
        /// Then we only deal with Phase 3. (Because phase 1 and 2 wouldn't apply).
        ///
        /// If importing a Briefcase from S3, then phases 1 and 2 don't apply. We just download the file and start the process
        /// over.
        /// </summary>
        /// <param name="nextRequst"></param>
        void SetProgress(BriefcaseRequest nextRequst)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            switch (nextRequst.RequestType)
            {
                case BriefcaseRequestType.WriteData:
                    // This moves the position forward by the amount requested, not the amount that
                    // will actually be read, so a short read at the end of the file still counts
                    // in full.
                    dataPos += nextRequst.DataRequested;
                    break;
                case BriefcaseRequestType.Seek:
                    switch (nextRequst.SeekOrigin)
                    {
                        case SeekOrigin.Begin:
                            dataPos = nextRequst.SeekOffset;
                            break;
                        case SeekOrigin.Current:
                            dataPos += nextRequst.SeekOffset;
                            break;
                        case SeekOrigin.End:
                            // An End seek is measured from briefcaseSize, which is still 0 until
                            // TellPosition records it, so End seeks made while probing the format
                            // land at a negative or zero position.
                            dataPos = briefcaseSize + nextRequst.SeekOffset;
                            break;
                    }
                    break;
                case BriefcaseRequestType.Wait:
                    double doubprog = nextRequst.Progress;
                    // Any incoming percentage is scaled by zero, so a Wait request always sets
                    // progress to exactly 100 here; the file-position calculation below then
                    // overwrites it for the request that is returned.
                    progress = (int)(doubprog * 0.0) + (10 * 10);
                    break;
                default:
                    // Any other request type reports the last computed value without touching
                    // dataPos.
                    nextRequst.Progress = progress;
                    return;
            }
            float amtDone = dataPos;
            float totalAmt = briefcaseSize;
            float percent;
            // dataPos can run past briefcaseSize, or the size can still be 0; both cases count as
            // 100% so the division never yields a value over 1 and never divides by zero.
            if (amtDone < totalAmt && totalAmt > 0)
                percent = amtDone / totalAmt;
            else
                percent = 1.0f;

            if (briefcaseFormat == BriefcaseFormatType.Legacy)
            {
                if (IsTemplateMatchingDone)
                    progress = (int)(percent * .9f * 100) + 10;
                else
                    progress = (int)(percent * .1f * 100);
            }
            else
            {
                // A non-legacy import maps the file position straight onto 0 to 100.
                progress = (int)(percent * 1.0f * 100);
            }

            nextRequst.Progress = progress;
        }

        void GetFromServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Stream a request to the server:
            request = SessionHelper.CreateRequest((Session)Interface.Session, new HttpUrl("/+LF/briefcase"));
            request.Method = "XLFBIMPQUERY";
            request.ContentType = "application/xml; charset=\"utf-8\"";
            request.Headers.Add("X-LF-OperationID", longOperation.Uuid);
            if (briefcaseTemplates != null)
                briefcaseTemplates.Clear();
            if (briefcaseFields != null)
                briefcaseFields.Clear();
            request.ReadWriteTimeout = TimeSpan.FromMinutes(60);

            using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "GetFromServer"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // The response is closed before the error is decoded from it.
                    response.Close();
                    throw ProtocolUtil.DecodeError(response);
                }

                briefcaseFields.Clear();
                briefcaseTemplates.Clear();

                SortedList<int, BriefcaseFieldInfo> fieldsByID = new SortedList<int, BriefcaseFieldInfo>();

                using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                {
                    const string ns = "http://obnevio.com/namespaces/cr/";
                    string namespaceURI = reader.NameTable.Add(ns);
                    // Parse all the properties:
                    if (reader.ReadToFollowing("properties", ns) && !reader.IsEmptyElement)
                    {
                        reader.Read();
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "prop")
                            {
                                BriefcaseFieldInfo info = new BriefcaseFieldInfo(string.Empty, (Session)Interface.Session);
                                info.FromXml(reader);
                                // Fields are indexed by briefcase ID so each template's property
                                // list can refer back to the same BriefcaseFieldInfo objects. A
                                // duplicate ID replaces the earlier entry in the index, but both
                                // copies stay in the list.
                                fieldsByID[info.BriefcaseId] = info;
                                briefcaseFields.Add(info);
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "properties")
                            {
                                break;
                            }
                            reader.Read();
                        }
                    }
                    // Parse all the psets:
                    if (reader.ReadToFollowing("psets", ns) && reader.ReadToDescendant("pset", ns))
                    {
                        do
                        {
                            BriefcaseTemplateInfo info = new BriefcaseTemplateInfo(reader.GetAttribute("name"), (Session)Interface.Session);
                            int gsId = 0;
                            List<TemplateInfo> matchingTemplates = new List<TemplateInfo>();
                            var matchStrategy = BriefcaseTemplateMatchStrategy.Create;
                            TemplateInfo defaultTemplate = null;
                            // A missing briefcaseid attribute parses as 0 rather than throwing.
                            info.BriefcaseId = int.Parse(reader.GetAttribute("briefcaseid") ?? "0", NumberStyles.Integer, CultureInfo.InvariantCulture);
                            reader.MoveToElement();
                            reader.Read();

                            List<BriefcaseFieldInfo> matchFields = new List<BriefcaseFieldInfo>();
                            while (!reader.EOF)
                            {
                                if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "properties")
                                {
                                    if (!reader.IsEmptyElement)
                                    {
                                        reader.Read();
                                        while (!reader.EOF)
                                        {
                                            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "prop")
                                            {
                                                int getPropID = int.Parse(reader.GetAttribute("briefcaseid") ?? "0", NumberStyles.Integer, CultureInfo.InvariantCulture);
                                                // Property references to IDs that are not in the
                                                // top-level properties list are silently dropped.
                                                if (fieldsByID.Keys.Contains(getPropID))
                                                    matchFields.Add(fieldsByID[getPropID]);
                                            }
                                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "properties")
                                            {
                                                break;
                                            }
                                            reader.Read();
                                        }
                                    }
                                }
                                else if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "defaultmapping")
                                {
                                    gsId = BriefcaseFieldInfo.GetPsetMapping(reader, ref matchStrategy);
                                    // A mapping ID of 0 or below means there is no default
                                    // template, which turns a Match strategy into Create.
                                    if (gsId > 0)
                                    {
                                        defaultTemplate = Template.GetInfo(gsId, (Session)Interface.Session);
                                    }
                                    else if (matchStrategy == BriefcaseTemplateMatchStrategy.Match)
                                        matchStrategy = BriefcaseTemplateMatchStrategy.Create;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "matchingpsets")
                                {
                                    // we need to ensure that there is a SIBLING element only
                                    if (reader.ReadToDescendant("pset", ns))
                                    {
                                        do
                                        {
                                            int pset = int.Parse(reader.GetAttribute("id") ?? "0", NumberStyles.Integer, CultureInfo.InvariantCulture);
                                            if (pset > 0)
                                            {
                                                TemplateInfo info1 = Template.GetInfo(pset, (Session)Interface.Session);
                                                matchingTemplates.Add(info1);
                                            }
                                        } while (reader.ReadToNextSibling("pset", ns));
                                    }
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement && object.ReferenceEquals(namespaceURI, reader.NamespaceURI) && reader.LocalName == "pset")
                                    break;
                                reader.Read();
                            }
                            info.SetMatchFields(matchFields);
                            info.SetMatchTemplates(matchingTemplates, false);
                            if (defaultTemplate != null)
                                info.MatchTemplate = defaultTemplate;
                            info.MatchStrategy = matchStrategy;
                            briefcaseTemplates.Add(info);
                        } while (reader.ReadToNextSibling("pset", ns));
                    }

                }
            }
        }

        void BeginImportData(byte[] data, int length, BriefcaseRequest nextRequest)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // start up a new request (expecting no response)
            request = SessionHelper.CreateRequest((Session)Interface.Session, new HttpUrl("/+LF/briefcase"));

            request.Method = "XLFBIMPORT";
            // Buffering is turned off so large briefcases stream straight to the server. This
            // means ContentLength has to be set before GetRequestStream.
            request.AllowWriteStreamBuffering = false;
            request.ContentType = "application/octet-stream";

            // add in any additional headers:
            if (!String.IsNullOrEmpty(BriefcaseName))
                request.Headers.Add("X-LF-BriefcaseName", BriefcaseName);

            // In stream mode each chunk is a separate request with its own length. In file mode
            // one request carries the whole file, so briefcaseSize must already be known.
            if (Stream)
            {
                request.Headers.Add("X-LF-LongOperation", "T");
                request.Headers.Add("Content-Length", length.ToString(CultureInfo.InvariantCulture));
                request.ContentLength = length;
            }
            else
            {
                request.Headers.Add("Content-Length", briefcaseSize.ToString(CultureInfo.InvariantCulture));
                request.ContentLength = briefcaseSize;
            }

            if (DestinationVolume != null)
                request.Headers.Add("X-LF-Volume", Uri.EscapeDataString(DestinationVolume.Name));

            // add the password:
            if (!String.IsNullOrEmpty(password))
            {
                string uwPassword;
                // Servers below version 900 expect the password as plain text. Newer ones expect
                // Base64 of its UTF-16 bytes, for example "ab" becomes "YQBiAA==".
                if ((int)SessionHelper.GetLFVersion((Session)Interface.Session) < 900)
                {
                    uwPassword = password;
                }
                else
                {
                    uwPassword = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(password));
                }
                request.Headers.Add("X-LF-Password", uwPassword);
            }

            // get the content stream...
            request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
            importStream = request.GetRequestStream();
            isRequestOpen = true;

            // copy the rest of the contents into the Briefcase request:
            importStream.Write(data, 0, length);

            // In stream mode the first chunk's response supplies the operation ID that later
            // chunks send in X-LF-OperationID.
            if (Stream)
            {
                string operationID = null;
                importStream.Flush();
                using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "BeginImportData"))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    if (!response.Headers.ContainsKey("X-LF-OperationID"))
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    operationID = response.Headers["X-LF-OperationID"];
                    longOperation = new LongOperation(new Guid(operationID), (Session)Interface.Session);
                }
                isRequestOpen = false;
                request.Close();
            }

            bytesWritten += length;

            nextRequest.RequestType = BriefcaseRequestType.WriteData;
            nextRequest.DataRequested = IMPORT_BUFFER_SIZE;
            SetProgress(nextRequest);
            bcState = BriefcaseState.Importing;
        }

        void ContinueImportData(byte[] data, int length)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!Stream)
                throw new BriefcaseException(Resources.EIC_BRIEFCASE_NEED_STREAMING);

            // start up a new request (expecting a possible response)
            request = SessionHelper.CreateRequest((Session)Interface.Session, new HttpUrl("/+LF/briefcase"));

            request.Method = "XLFBIMPORT";
            request.AllowWriteStreamBuffering = false;
            request.ContentType = "application/octet-stream";

            // add in any additional headers:
            if (!String.IsNullOrEmpty(BriefcaseName))
                request.Headers.Add("X-LF-BriefcaseName", BriefcaseName);

            // Later chunks are linked to the operation opened by the first chunk in
            // BeginImportData.
            request.Headers.Add("X-LF-OperationID", longOperation.Uuid);

            request.Headers.Add("Content-Length", length.ToString(CultureInfo.InvariantCulture));
            request.ContentLength = length;

            // get the content stream...
            request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
            importStream = request.GetRequestStream();
            isRequestOpen = true;

            // copy the contents into the Briefcase request:
            importStream.Write(data, 0, length);

            importStream.Flush();
            using (HttpResponse response = SessionHelper.SendRequest((Session)Interface.Session, request, "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Briefcase\\BriefcaseImporter.cs", "ContinueImportData"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);
            }
            request.Close();

            bytesWritten += length;
        }
    }
}
