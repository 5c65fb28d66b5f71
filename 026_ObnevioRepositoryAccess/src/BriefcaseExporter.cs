using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;
using System.Globalization;
namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides the ability to export part of a Volume into a Briefcase also known as an eBriefcase (portable read-only Volume).
    /// Briefcases can be encrypted to protect the content within the briefcase. Briefcases
    /// can be exported asynchronously and the server will compress
    /// the briefcase as it is created. Only user accounts with the
    /// Export Briefcase right can export briefcases.
    /// </summary>
    public sealed class BriefcaseExporter : IDisposable, IBriefcaseExporter
    {
        private const String NamespaceUri = "http://repository.example/namespaces/cr/";

        private String comment = "";
        
        private String briefcaseName = "";
        
        private List<SearchSource> searches = new List<SearchSource>();
        
        private List<EntrySource> entries = new List<EntrySource>();
        
        private List<String> passwords = new List<String>();
        
        private List<int> volumes = new List<int>();

        private List<String> serverSigningThumbprints = new List<String>();
        
        private int compressionLevel = 9;

        /// <summary>
        /// Specifies whether the exported briefcase should exclude annotations.
        /// </summary>
        public bool ExcludeAnnotations { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude documents.
        /// </summary>
        public bool ExcludeDocuments { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude electronic files.
        /// </summary>
        public bool ExcludeElectronicDocuments { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude image files.
        /// </summary>
        public bool ExcludeImages { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude text files.
        /// </summary>
        public bool ExcludeText { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude user names.
        /// </summary>
        public bool ExcludeUserNames { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should exclude shortcuts.
        /// </summary>
        public bool ExcludeShortcuts { get; set; }

        private bool excludeThumbnails = true;
        /// <summary>
        /// Specifies whether the exported briefcase should exclude thumbnails.
        /// By default thumbnails are not included in a briefcase.
        /// </summary>
        public bool ExcludeThumbnails
        {
            get { return excludeThumbnails; }
            set { excludeThumbnails = value; }
        }
        /// <summary>
        /// Specifies whether records management data is excluded from the briefcase.
        /// </summary>
        public bool ExcludeRecordsManagementData { get; set; }
        
        /// <summary>
        /// Specifies whether audit data should be included in the briefcase.
        /// </summary>
        public bool IncludeAuditData { get; set; }
        /// <summary>
        /// Specifies whether a working copy of the document should be created for each entry.
        /// If a document entry does not have a working copy, setting this to true will place
        /// the latest version of an entry in its working copy when exporting.
        /// This setting is true by default.
        /// </summary>
        public bool IncludeWorkingCopy { get; set; } = true;

        /// <summary>
        /// Specifies whether document signatures should be included in the briefcase.
        /// </summary>
        public bool IncludeDocumentSignatures { get; set; }
        /// <summary>
        /// Specifies whether version history should be included in the briefcase.
        /// </summary>
        public bool IncludeVersionHistory { get; set; }
        /// <summary>
        /// Specifies whether a signature should be performed on the client after the content and
        /// metadata has been exported to the briefcase. The server will not sign the briefcase.
        /// </summary>
        public bool PrepareForClientSignature { get; set; }
        /// <summary>
        /// Specifies whether the exported briefcase should preserve its folder structure.
        /// </summary>
        public bool PreserveFolderStructure { get; set; }
        /// <summary>
        /// Specifies whether documents in the briefcase should be redacted.
        /// </summary>
        public bool RedactDocuments { get; set; }
        /// <summary>
        /// Specifies the RA destination location for which the file plans should be exported.
        /// Specifying a value of zero will export the file plan for the last destination location specified.
        /// </summary>
        public int RecordDestinationLocation { get; set; }
        /// <summary>
        /// Specifies the identifier of the RA transfer.
        /// </summary>
        public int RecordTransferId { get; set; }
        /// <summary>
        /// Specifies whether to export entries for accession.
        /// </summary>
        public bool RecordsForAccession { get; set; }
        /// <summary>
        /// Specifies any additional comments that should be included in the server
        /// signature on the briefcase (if applicable).
        /// </summary>
        public String ServerSignatureComments { get; set; }
        /// <summary>
        /// Specifies an image that should be stamped in the server signature on the briefcase (if applicable).
        /// </summary>
        public byte[] ServerSignatureImage { get; set; }
        /// <summary>
        /// Specifies the mime type of the image that should be stamped in the server signature on the briefcase (if applicable).
        /// </summary>
        public String ServerSignatureImageMimeType { get; set; }
        /// <summary>
        /// Specifies the profile name of the time stamp authority used to sign and timestamp the briefcase.
        /// </summary>
        public String ServerTimeStampAuthorityProfile { get; set; }
        
        /// <summary>
        /// Specifies the briefcase version to export.
        /// </summary>
        public BriefcaseFormat Version { get; set; }

        /// <summary>
        /// Specifies the level of file compression that should be used to create the briefcase;
        /// valid compression levels are integers from zero (0) to nine (9), inclusively.
        /// </summary>
        public int CompressionLevel
        {
            get { return compressionLevel; }
            set
            {
                compressionLevel = value;
            }
        }
        
        /// <summary>
        /// Specifies a description for the exported briefcase.
        /// </summary>
        public String Description
        {
            get { return comment; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                comment = value;
            }
        }
        
        /// <summary>
        /// Specifies the name of the briefcase.
        /// </summary>
        public String BriefcaseName
        {
            get { return briefcaseName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                briefcaseName = value;
            }
        }

        private int reasonId = 0;
        /// <summary>
        /// Gets or sets the audit reason identifier for the export operation.
        /// </summary>
        /// <include file='Include.xml' path='ObnevioDocuComments/BriefcaseExport/AuditReasonId/*'/>
        public int AuditReasonId
        {
            get { return reasonId; }
            set
            {
                if (reasonId < 0)
                    throw new ArgumentOutOfRangeException("value");
                reasonId = value;
            }
        }

        IBriefcaseExporter Interface
        {
            get { return this; }
        }

        private ISession mySession;

        /// <summary>
        /// Gets the Obnevio session specifying the repository that will be
        /// exported to a briefcase.
        /// </summary>
        public Session Session
        {
            // Casts the interface session to the concrete Session type. This throws if the
            // constructor was given a different ISession implementation.
            get { return (Session)Interface.Session; }
        }

        ISession IBriefcaseExporter.Session
        {
            get { return this.mySession; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BriefcaseExporter"/> class on the specified session,
        /// for exporting repository (volume) items within that session to a briefcase.
        /// </summary>
        /// <param name="session">The Obnevio session to use when connecting to the repository.</param>
        public BriefcaseExporter(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
                throw new ArgumentNullException("session");
            this.mySession = session;
            // Records management data is excluded unless the caller turns it back on.
            this.ExcludeRecordsManagementData = true;
            this.Version = BriefcaseFormat.Default;
        }

        /// <summary>
        /// Clears the sources to export from a previous export or from the most recently added sources.
        /// </summary>
        public void ClearSources()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            entries.Clear();
            // Only the sources are cleared. Passwords, signing thumbprints and all option
            // properties carry over to the next export.
            searches.Clear();
            volumes.Clear();
        }
        
        /// <summary>
        /// Adds the given entry to the list of sources to export. This will also export all entries
        /// underneath it if the specified entry is a folder.
        /// </summary>
        /// <param name="entry">Add an entry to export from a previous export, or the most recently added entries.</param>
        public void AddEntry(EntryInfo entry)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            AddEntry(entry, BriefcaseSourceOptions.None);
        }
        /// <summary>
        /// Adds the given entry to the list of sources to export with the specified briefcase source options.
        /// </summary>
        /// <param name="entry">Entry to add to export from a previous export, or the most recently added entries.</param>
        /// <param name="options">The briefcase source options used for exporting this entry.</param>
        public void AddEntry(EntryInfo entry, BriefcaseSourceOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entry == null)
                throw new ArgumentNullException("entry");
            // An entry that has not yet been saved has no server ID, so it is skipped without an
            // error.
            if (entry.IsNew)
                return;
            AddEntry(entry.Id, options);
        }

        /// <summary>
        /// Adds the given entry to the list of sources to export. This will also export all entries
        /// underneath it if the specified entry is a folder.
        /// </summary>
        /// <param name="entryId">Add an entry to export from a previous export, or the most recently added entries. </param>
        public void AddEntry(int entryId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            AddEntry(entryId, BriefcaseSourceOptions.None);
        }
        /// <summary>
        /// Adds the given entry to the list of sources to export with the specified briefcase source options.
        /// </summary>
        /// <param name="entryId">Entry to add to export from a previous export, or the most recently added entries.</param>
        /// <param name="options">The briefcase source options used for exporting this entry.</param>
        public void AddEntry(int entryId, BriefcaseSourceOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
                throw new ArgumentOutOfRangeException("entryId");
            EntrySource entry = new EntrySource();
            entry.EntryId = entryId;
            // Every option value other than None turns recursion on.
            entry.Recurse = options != BriefcaseSourceOptions.None;
            entries.Add(entry);
        }

        /// <summary>
        /// Adds the specified search's results to the list of repository items to export.
        /// </summary>
        /// <param name="search">Add search results to export from a previous export, or the most recently added entries.</param>
        public void AddSearch(Search search)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            AddSearch(search, BriefcaseSourceOptions.None);
        }
        /// <summary>
        /// Adds the specified search's results to the list of repository items to export with the specified briefcase source options.
        /// </summary>
        /// <param name="search">Search results to add to export from a previous export, or the most recently added entries.</param>
        /// <param name="options">The briefcase source options used for exporting this search.</param>
        public void AddSearch(Search search, BriefcaseSourceOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (search == null)
                throw new ArgumentNullException("search");
            SearchSource s = new SearchSource();
            s.SearchUuid = search.SearchUuid;
            s.Recurse = options != BriefcaseSourceOptions.None;
            searches.Add(s);
        }

        /// <summary>
        /// Adds the specified volume's root folder to the list of sources to export.
        /// </summary>
        /// <param name="volume">A Volume to add to the export from a previous export, or the most recently added volume.</param>
        public void AddVolume(VolumeInfo volume)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volume == null)
                throw new ArgumentNullException("volume");
            // A volume that has not yet been saved is skipped in the same way.
            if (volume.IsNew)
                return;
            volumes.Add(volume.Id);
        }
        /// <summary>
        /// Adds the specified volume's root folder to the list of sources to export.
        /// </summary>
        /// <param name="volumeId">A Volume identifier to export from a previous export, or the most recently added volume.</param>
        public void AddVolume(int volumeId)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (volumeId < 1)
                throw new ArgumentOutOfRangeException("volumeId");
            volumes.Add(volumeId);
        }

        /// <summary>
        /// Adds a volume password for the operation. It is possible to add multiple passwords.
        /// The server will test the passwords against the volumes/entries until one works or
        /// all of them fail.
        /// </summary>
        /// <param name="newPasswd">The password to use during the export</param>
        public void AddPassword(String newPasswd)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (newPasswd == null)
                throw new ArgumentNullException("newPasswd");
            // An exact duplicate password is ignored, and the comparison is case-sensitive.
            if (passwords.Contains(newPasswd))
                return;
            passwords.Add(newPasswd);
        }

        /// <summary>
        /// Specifies a trusted server signing certificate for the exported briefcase.
        /// A Obnevio server using this certificate will be able to sign the briefcase;
        /// otherwise, an exception will be thrown when using the briefcase exported with the signing certificate.
        /// </summary>
        /// <param name="thumbprint">Thumprint of the certificate authorized to sign the briefcase.
        /// Currently only SHA1 thumbprints (40-character hex string) are supported.</param>
        public void AddServerSigningCertificate(String thumbprint)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (String.IsNullOrEmpty(thumbprint))
                throw new ArgumentNullException("thumbprint");
            // Thumbprints are not checked for duplicates or format. Each call adds one more
            // thumbprint element to the request.
            serverSigningThumbprints.Add(thumbprint);
        }

        /// <summary>
        /// Exports the specified volume items to a briefcase and saves them into the specified file.
        /// This method does not return until the briefcase has finished downloading.
        /// </summary>
        /// <param name="outputPath">A path and file to receive the briefcase.</param>
        public void Export(string outputPath)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (exporter != null)
                throw new InvalidOperationException("BeginExport has already been called and the export is running.");
            if (longOperation != null)
                throw new InvalidOperationException("Export or BeginExport have already been called.");
            // A 256 KB write buffer (1 << 18) with sequential-scan hints suits one long forward
            // write. FileShare.Read lets other readers open the file while it is still being
            // written.
            using (FileStream fstream = new FileStream(outputPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 1 << 18, FileOptions.SequentialScan))
            {
                // The event is reset before each request, so the progress and cancel calls wait
                // for the new operation rather than a signal left over from an earlier one.
                gotResponseEvent.Reset();
                using (Stream sourceStream = GetStreamFromServer())
                {
                    CopyStream(sourceStream, fstream);
                }
            }
        }

        /// <summary>
        /// Exports the specified volume items to a briefcase and returns a stream where the briefcase content can be read from.
        /// This method does not return until the briefcase has finished downloading.
        /// </summary>
        /// <returns>A stream containing the exported briefcase.</returns>
        public Stream Export()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (exporter != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            if (longOperation != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            // This overload hands the stream to the caller, who must dispose it to release the
            // HTTP request and response.
            gotResponseEvent.Reset();
            return GetStreamFromServer();
        }

        /// <include file='Include.xml' path='ObnevioDocuComments/BriefcaseExport/BeginExportANameTypeOut/*'/>
        public IAsyncResult BeginExport(string outputPath, AsyncCallback callback, object state)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (exporter != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            if (longOperation != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            bool succeeded = false;
            
            //
            // Open this stream now so that (1) we don't get an exception that is unrelated to the (potential) transfer
            // exception and (2) the exporter doesn't create huge numbers of threads waiting on the same file.
            //
            FileStream fstream = new FileStream(outputPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 1 << 18, FileOptions.SequentialScan);

            try
            {
                gotResponseEvent.Reset();
                // Assigning exporter marks an async export as running. Export and BeginExport
                // refuse to start while it is set, and EndExport clears it.
                exporter = new AsyncExporter(ExportWriter);
                var result = Task.Run(()=>
                    {
                        // Runs on a thread-pool thread. ExportWriter closes fstream on every path,
                        // so the file handle is always released once the task ends.
                        exporter(fstream);
                    });
                succeeded = true;
                return result;
            }
            finally
            {
                // The stream is closed here only if the task was never started. Once the task has
                // started, ExportWriter owns the stream and closes it.
                if (!succeeded)
                    fstream.Close();
            }
        }
        /// <include file='Include.xml' path='ObnevioDocuComments/BriefcaseExport/BeginExportStreamTypeOut/*'/>
        public IAsyncResult BeginExport(Stream outputStream)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (exporter != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            if (longOperation != null)
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BRIEFCASING_IN_PROGRESS);
            bool succeeded = false;
            try
            {
                gotResponseEvent.Reset();
                exporter = new AsyncExporter(ExportWriter);
                // The caller's stream is closed by ExportWriter when the task finishes, whether
                // the export succeeds or fails.
                var result = Task.Run(() => { exporter(outputStream); });
                succeeded = true;
                return result;
            }
            finally
            {
                // If the task could not be started, the caller's stream is still closed, matching
                // what happens on the normal path.
                if (!succeeded)
                    outputStream.Close();
            }
        }

        /// <include file='Include.xml' path='ObnevioDocuComments/BriefcaseExport/EndExportANameTypeOut/*'/>
        public void EndExport(IAsyncResult asyncResult)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Returns quietly when no async export is active, including when EndExport is called a
            // second time.
            if (exporter == null)
                return;
            ((Task)asyncResult).Wait();
            // Clearing exporter allows another export, but a finished longOperation still makes
            // the start methods throw until Close resets it.
            exporter = null;
            // Any transfer failure is rethrown wrapped in a repository exception, with the
            // original kept as the inner exception.
            if (exportException != null)
                throw new ObnevioRepositoryException(9129, exportException);
        }

        /// <summary>
        /// Cancels a briefcase export that has started.  If the export is in progress, the server will end the operation
        /// and the export will fail.
        /// </summary>
        /// <returns>Returns true if the export was canceled or has already been canceled. Returns false if the export had already completed.</returns>
        public bool CancelExport()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Blocks until GetStreamFromServer has received the server reply and created
            // longOperation or the request has failed. Before that there is no operation to
            // cancel, and if no export is ever started, this call never returns.
            gotResponseEvent.WaitOne(); // ensure the operation has started
            if (longOperation == null)
                return false;
            // An operation that has already completed or been cancelled is left alone and reported
            // as false.
            if (!longOperation.IsCompleted && !longOperation.IsCanceled)
            {
                longOperation.Cancel();
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method gets the percent complete of the export operation.
        /// </summary>
        /// <returns>A value between 0 and 100 denoting the percent complete. -1 will be returned if the operation has 
        /// not started or has already finished.</returns>
        public int GetPercentComplete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same wait as in CancelExport. Reading the progress before the operation exists would
            // always report -1 even though an export is under way.
            gotResponseEvent.WaitOne(); // ensure the operation has started before we check IsCanceled, asking for percent complete, or refreshing
            if (longOperation == null || longOperation.IsCanceled)
                return -1;
            longOperation.Refresh();
            return longOperation.PercentComplete;
        }
        
        /// <summary>
        /// Closes the server operation associated with an EIC transfer. If a transfer is in progress, it will be cancelled.
        /// </summary>
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            try
            {
                // Closing the server operation also clears longOperation, which allows a new
                // export to be started afterwards. Failures while closing are ignored so that the
                // event below is still released.
                if (longOperation != null && longOperation.IsOpen)
                {
                    longOperation.Close();
                    longOperation = null;
                }
            }
            catch
            {
            }
            // The event is disposed and nulled, so the instance cannot run another export after
            // Close or Dispose.
            if (gotResponseEvent != null)
            {
                gotResponseEvent.Close();
                gotResponseEvent = null;
            }
        }

        /// <summary>
        /// Returns the long operation that can be used for more advance operation control.
        /// </summary>
        /// <returns>The long operation. Will return null until an export has begun.</returns>
        public LongOperation GetLongOperation()
        {
            return longOperation;
        }

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Close();
        }

        /// <summary>
        /// A read-only, forward-only stream over the export response. It owns the request, the
        /// response and the response stream, and it may replace all three while reading if the
        /// server connection drops.
        /// </summary>
        private sealed class BriefcaseExporterStream : Stream
        {
            private ISession session;
            private String operationId;
            private HttpRequest request;
            private HttpResponse response;
            private Stream responseStream;
            private long position;
            private bool eof;

            public BriefcaseExporterStream(ISession session, String operationId, HttpRequest request, HttpResponse response)
            {
                this.session = session;
                this.operationId = operationId;
                this.request = request;
                this.response = response;
                // The response stream is taken at construction time, so the first Read call goes
                // straight to the server data.
                this.responseStream = response.GetResponseStream();
            }

            public override bool CanRead { get { return true; } }

            public override bool CanSeek { get { return false; } }

            public override bool CanWrite { get { return false; } }

            public override void Flush() { }

            public override long Length
            {
                get
                {
                    // The total size is only known after the server has signalled the end, so
                    // asking for Length earlier throws.
                    if (eof)
                        return position;
                    throw new NotSupportedException();
                }
            }

            public override long Position {
                get
                {
                    return position;
                }
                set
                {
                    // Assigning the current position is accepted as a no-op, so callers that reset
                    // Position to where it already is still work on this forward-only stream.
                    if (value != position)
                        throw new NotSupportedException();
                }
            }

            
            public override int Read(byte[] buffer, int offset, int count)
            {
                // Dispose nulls responseStream, so a null value here means the stream has already
                // been disposed.
                if (responseStream == null)
                    throw new ObjectDisposedException(GetType().FullName);
                if (buffer == null)
                    throw new ArgumentNullException();
                if (count < 0)
                    throw new ArgumentOutOfRangeException("count");
                if (offset < 0 || offset + count > buffer.Length)
                    throw new ArgumentOutOfRangeException("offset");
                if (count == 0 || eof)
                    return 0;
                int read = responseStream.Read(buffer, offset, count);
                // An empty read does not by itself mean the end. The connection is replaced with a
                // follow-up XLFBEXPORT request that carries the same operation ID, so the download
                // resumes where it stopped. End of stream is only recorded when that request says
                // nothing is left or its first read also returns zero bytes.
                if (read == 0)
                {
                    // seems we've hit a brick wall. try to pick up where we left off. if we fail, then maybe we really are at the end.
                    responseStream.Close();
                    response.Close();
                    request.Close();
                    request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/briefcase"));
                    request.Host = session.Repository.GetIdnName();
                    request.Method = "XLFBEXPORT";
                    request.Headers.Add("X-LF-OperationID", operationId);
                    request.AllowReadStreamBuffering = false;
                    request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
                    response = request.SendRequest();
                    // An OK or NoContent reply with a zero content length marks the end of the
                    // briefcase. Any other status except OK is turned into an exception, so a
                    // resumed download never delivers an error body as briefcase bytes.
                    if ((response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent)
                        && response.ContentLength == 0)
                        eof = true;
                    else if (response.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                    if (!eof)
                    {
                        responseStream = response.GetResponseStream();
                        // The retry reads into the same buffer region as the failed read, so the
                        // caller still receives a single chunk for this call.
                        read = responseStream.Read(buffer, offset, count);
                        if (read == 0)
                            eof = true;
                    }
                }
                // Position counts only bytes actually handed to the caller. Once eof is set it is
                // the total briefcase size, which is what Length returns.
                position += read;
                return read;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                // Only seeks that resolve to the current position are accepted, such as Seek(0,
                // Current) or Seek(position, Begin). They return the position unchanged; every
                // real seek throws.
                if ((offset == 0 && origin == SeekOrigin.Current) || (offset == position && origin == SeekOrigin.Begin))
                    return position;
                throw new NotSupportedException();
            }

            /// <summary>
            /// Truncating to the current length is allowed only after the end has been reached,
            /// when it changes nothing.
            /// </summary>
            public override void SetLength(long value)
            {
                // allow forward progress
                if (!eof || value != position)
                    throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (responseStream != null)
                    {
                        responseStream.Close();
                        responseStream = null;
                    }
                    if (response != null)
                    {
                        response.Close();
                        response = null;
                    }
                    if (request != null)
                    {
                        request.Close();
                        request = null;
                    }
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Writes the XML request that describes the export. The exclude flags are inverted into
        /// include flags, and boolean values are sent as "T" or "F".
        /// </summary>
        private void WriteExportRequestBody(HttpRequest request)
        {
            XmlWriter requestWriter = XmlWriter.Create(request.GetRequestStream(ContentStreamOptions.None));
            requestWriter.WriteStartElement("LF", "exportbriefcase", NamespaceUri);
            // Default is sent as 8.0. A Version value not listed here writes no exportversion
            // element.
            switch (Version)
            {
                case BriefcaseFormat.Version_7_0:
                    requestWriter.WriteElementString("exportversion", NamespaceUri, "7.0");
                    break;
                case BriefcaseFormat.Version_7_2:
                    requestWriter.WriteElementString("exportversion", NamespaceUri, "7.2");
                    break;
                case BriefcaseFormat.Default:
                case BriefcaseFormat.Version_8_0:
                    requestWriter.WriteElementString("exportversion", NamespaceUri, "8.0");
                    break;
            }
            requestWriter.WriteElementString("briefcasename", NamespaceUri, BriefcaseName);

            requestWriter.WriteElementString("includeimages", NamespaceUri, ExcludeImages ? "F" : "T");
            requestWriter.WriteElementString("includetext", NamespaceUri, ExcludeText ? "F" : "T");
            requestWriter.WriteElementString("includeelecfiles", NamespaceUri, ExcludeElectronicDocuments ? "F" : "T");
            requestWriter.WriteElementString("includeannotations", NamespaceUri, ExcludeAnnotations ? "F" : "T");
            requestWriter.WriteElementString("includedocuments", NamespaceUri, ExcludeDocuments ? "F" : "T");
            requestWriter.WriteElementString("redactfiles", NamespaceUri, RedactDocuments ? "T" : "F");
            // PreserveFolderStructure is sent under the element name includeheirarchy.
            requestWriter.WriteElementString("includeheirarchy", NamespaceUri, PreserveFolderStructure ? "T" : "F");
            requestWriter.WriteElementString("includeusernames", NamespaceUri, ExcludeUserNames ? "F" : "T");
            requestWriter.WriteElementString("includelinks", NamespaceUri, ExcludeShortcuts ? "F" : "T");
            requestWriter.WriteElementString("includermdata", NamespaceUri, ExcludeRecordsManagementData ? "F" : "T");

            // The compression level is sent as given, with no range check, and formatted with the
            // invariant culture so the digits do not depend on the local culture.
            requestWriter.WriteElementString("compressionlevel", NamespaceUri, CompressionLevel.ToString(CultureInfo.InvariantCulture));
            requestWriter.WriteElementString("includeauditdata", NamespaceUri, IncludeAuditData ? "T" : "F");

            // for recordsexport only
            if (RecordTransferId > 0)
                requestWriter.WriteElementString("transferid", NamespaceUri, XmlConvert.ToString(RecordTransferId));
            if (RecordsForAccession)
                requestWriter.WriteElementString("foraccession", NamespaceUri, "T");
            if (RecordDestinationLocation > 0)
                requestWriter.WriteElementString("locationid", NamespaceUri, RecordDestinationLocation.ToString(CultureInfo.InvariantCulture));
            requestWriter.WriteElementString("includedocsignatures", NamespaceUri, IncludeDocumentSignatures ? "T" : "F");
            requestWriter.WriteElementString("includesignature", NamespaceUri, PrepareForClientSignature ? "T" : "F");

            // The image MIME type is sent only together with a non-empty image. A null MIME type
            // is sent as an empty string.
            if (ServerSignatureImage != null && ServerSignatureImage.Length > 0)
            {
                requestWriter.WriteElementString("LF", "signatureimage", NamespaceUri, Convert.ToBase64String(ServerSignatureImage));
                requestWriter.WriteElementString("LF", "signatureimagemime", NamespaceUri, ServerSignatureImageMimeType ?? "");
            }
            if (!string.IsNullOrEmpty(ServerSignatureComments))
            {
                requestWriter.WriteElementString("LF", "comment", NamespaceUri, ServerSignatureComments);
            }
            // The audit reason and the description are always sent, with 0 and an empty string as
            // their defaults.
            requestWriter.WriteElementString("id", NamespaceUri, AuditReasonId.ToString(CultureInfo.InvariantCulture));
            requestWriter.WriteElementString("commenttext", NamespaceUri, Description);

            requestWriter.WriteElementString("aetype", NamespaceUri, "32");
            requestWriter.WriteElementString("includevhist", NamespaceUri, IncludeVersionHistory ? "T" : "F");
            requestWriter.WriteElementString("includeworkingcopy", NamespaceUri, IncludeWorkingCopy ? "T" : "F");


            // Every stored password is sent. AddPassword drops exact duplicates, so each distinct
            // password appears once.
            foreach (String pass in passwords)
            {
                requestWriter.WriteElementString("LF", "passwd", NamespaceUri, pass);
            }

            foreach (String thumbprint in serverSigningThumbprints)
            {
                requestWriter.WriteElementString("LF", "thumbprint", NamespaceUri, thumbprint);
            }

            if (!String.IsNullOrEmpty(ServerTimeStampAuthorityProfile))
            {
                requestWriter.WriteStartElement("LF", "tsaprofile", NamespaceUri);
                requestWriter.WriteElementString("LF", "name", NamespaceUri, ServerTimeStampAuthorityProfile);
                requestWriter.WriteEndElement();
            } 
            // ExcludeThumbnails defaults to true, so includethumbnails is "F" unless the caller
            // changes it.
            requestWriter.WriteElementString("includethumbnails", NamespaceUri, ExcludeThumbnails ? "F" : "T");

            // briefcase sources
            requestWriter.WriteStartElement("LF", "entries", NamespaceUri);
            for (int i = 0; i < entries.Count; i++)
            {
                requestWriter.WriteStartElement("LF", "entry", NamespaceUri);
                requestWriter.WriteElementString("entryuri", NamespaceUri, "/+LF/entry/" + entries[i].EntryId.ToString(CultureInfo.InvariantCulture));
                // Entries without recursion send "1", while searches and volumes below send "0".
                // Any option other than None sends "infinity".
                requestWriter.WriteElementString("recursion", NamespaceUri, entries[i].Recurse ? "infinity" : "1");
                requestWriter.WriteEndElement();
            }
            for (int i = 0; i < searches.Count; i++)
            {
                requestWriter.WriteStartElement("LF", "searchresult", NamespaceUri);
                requestWriter.WriteElementString("searchopid", NamespaceUri, searches[i].SearchUuid);
                requestWriter.WriteElementString("recursion", NamespaceUri, searches[i].Recurse ? "infinity" : "0");
                requestWriter.WriteEndElement();
            }
            for (int i = 0; i < volumes.Count; i++)
            {
                requestWriter.WriteStartElement("LF", "volume", NamespaceUri);
                requestWriter.WriteElementString("volumeid", NamespaceUri, volumes[i].ToString(CultureInfo.InvariantCulture));
                // Volumes are always sent with recursion "0"; AddVolume accepts no recursion
                // option.
                requestWriter.WriteElementString("recursion", NamespaceUri, "0");
                requestWriter.WriteEndElement();
            }

            // The first call closes the entries element and the second closes exportbriefcase.
            // Closing the writer then flushes the body into the request stream.
            requestWriter.WriteEndElement();
            requestWriter.WriteEndElement();
            requestWriter.Close();
        }

        Stream GetStreamFromServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            HttpRequest request = null;
            bool succeeded = false;
            try
            {
                request = SessionHelper.CreateRequest(this.Session, new HttpUrl("/+LF/briefcase"));
                request.Host = this.Session.Repository.GetIdnName();
                request.Method = "XLFBEXPORT";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                request.AllowReadStreamBuffering = false;
                request.ReadWriteTimeout = TimeSpan.FromSeconds(900);
                WriteExportRequestBody(request);
                HttpResponse response = request.SendRequest();
                if (response.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);
                // The operation ID is required both to resume the download after a dropped
                // connection and to build the LongOperation used for cancelling and progress, so a
                // reply without it is rejected.
                if (!response.Headers.ContainsKey("X-LF-OperationID"))
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                String opId = response.GetResponseHeader("X-LF-OperationID");
                if (string.IsNullOrEmpty(opId))
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                // The operation ID from the header must parse as a Guid. If it does not, the
                // constructor throws and the finally block below closes the request.
                this.longOperation = new LongOperation(new Guid(opId), this.Session);
                // Signals waiters in CancelExport and GetPercentComplete. It is set only after
                // longOperation has been assigned, so a waiter never sees a null operation for a
                // running export.
                gotResponseEvent.Set();
                // From here the stream owns the request and response, so the finally block must
                // not close the request on the success path.
                Stream s = new BriefcaseExporterStream(this.Session, opId, request, response);
                succeeded = true;
                return s;
            }
            finally
            {
                // Waiters are also released when the request fails; they then see no operation.
                gotResponseEvent.Set();
                // Closes the request only when no stream has taken ownership of it, which covers a
                // bad status, a missing header and a malformed operation ID.
                if (!succeeded && request != null)
                    request.Close();
            }
        }

        private void ExportWriter(Stream destStream)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Errors from the worker thread are kept here instead of being thrown, and EndExport
            // raises them wrapped. The field is cleared first so a previous failure is not
            // reported again.
            exportException = null;
            try
            {
                using (Stream sourceStream = GetStreamFromServer())
                {
                    CopyStream(sourceStream, destStream);
                }
                destStream.Flush();
            }
            catch (Exception e)
            {
                exportException = e;
            }
            finally
            {
                // The destination is closed even on failure, so a partly written file is released
                // before EndExport reports the error.
                destStream.Close();
            }
        }

        private static void CopyStream(Stream sourceStream, Stream destStream)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int receivedBytes;
            // Copies in 64 KB chunks until Read returns 0. For the export stream, that happens
            // only after the resume logic has confirmed the end.
            byte[] buffer = new byte[64 * 1024];

            while ((receivedBytes = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                destStream.Write(buffer, 0, receivedBytes);
            }
        }

        private struct SearchSource
        {
            public string SearchUuid { get; set; }

            public bool Recurse { get; set; }
        }

        private struct EntrySource
        {
            public int EntryId { get; set; }

            public bool Recurse { get; set; }
        }

        private LongOperation longOperation = null;

        private AsyncExporter exporter = null;
        
        private delegate void AsyncExporter(Stream destStream);
       
       private Exception exportException;
       
       private ManualResetEvent gotResponseEvent = new ManualResetEvent(false);
    }
}
