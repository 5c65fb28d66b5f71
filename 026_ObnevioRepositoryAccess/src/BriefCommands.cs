/*
 * Links a parser that pulls briefcase data on its own worker thread with a caller that pushes the
 * data in, one request at a time. Read, Seek, TellPosition and MatchTemplates each post a
 * BriefcaseRequest and block. The caller takes the request from GetNextCommand, does the work, and
 * answers through Write, ReturnFromSeek, SetPosition or SetMatchTemplates, which release the
 * worker and then wait for its next request. Finish, Cancel or a Close from a non-worker thread
 * ends the exchange, and GetNextCommand then reports Finished or Canceled. The other members
 * create folders, documents, pages, parts, shortcuts and field values under the folder and volume
 * set beforehand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Imports a legacy ("LFWIN") briefcase. <see cref="BriefcaseOperations"/> parses the
    /// briefcase on a worker thread and reads it through this object; each time the parser needs
    /// data, a seek, the position or the template matching, this object hands a
    /// <see cref="BriefcaseRequest"/> to the <see cref="BriefcaseImporter"/>'s caller and waits
    /// until the caller answers. The entries, pages and field values the parser finds are made in
    /// the destination folder and volume.
    /// </summary>
    internal sealed class BriefCommands : IBriefcaseStream, ITemplateMatcher, IBriefcaseOperation, IDisposable
    {
        /// <summary>
        /// Guards every field the two threads share, and is the monitor both sides wait on and
        /// pulse.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Errors collected for the caller: the parse's own failure recorded by Finish, and one
        /// entry per page whose annotations were left out.
        /// </summary>
        private readonly List<ObnevioRepositoryException> exceptions = new List<ObnevioRepositoryException>();
        /// <summary>
        /// One match entry per briefcase template, in the order the parser reported them. The list
        /// is handed to the caller, and AddTemplates and AssignFields read it back.
        /// </summary>
        private readonly List<BriefcaseTemplateInfo> templates = new List<BriefcaseTemplateInfo>();
        private readonly Dictionary<int, BrTemplate> briefcaseTemplates = new Dictionary<int, BrTemplate>();
        /// <summary>
        /// The request the worker is waiting on; null while none is outstanding.
        /// </summary>
        private BriefcaseRequest posted;
        private bool answered;
        private bool canceled;
        private bool finished;
        /// <summary>
        /// The buffer last handed over by Write; the bytes from dataOffset up to dataLength are
        /// still unread by the parser.
        /// </summary>
        private byte[] data = new byte[0];
        private int dataLength;
        private int dataOffset;
        /// <summary>
        /// The caller's stream position, advanced by each Write and replaced by SetPosition, so it
        /// points just past the end of the buffer.
        /// </summary>
        private long position;
        /// <summary>
        /// 0, or the code of the error Finish recorded (-1 when that error carried none);
        /// ReturnFromSeek and GetLastError return it.
        /// </summary>
        private int lastError;
        private VolumeInfo volume;
        private FolderInfo folder;
        private DocumentInfo document;
        /// <summary>
        /// The part being written; a MemoryStream when openIsText, because text is only sent once
        /// CloseStream converts it.
        /// </summary>
        private Stream openStream;
        private int openPage;
        private bool openIsText;
        private int skippedAnnotations;
        /// <summary>
        /// The thread that last posted a request; Close compares against it to tell the parser's
        /// close from the caller's.
        /// </summary>
        private Thread worker;

        public void SetVolume(VolumeInfo volume)
        {
            this.volume = volume;
        }

        public void SetFolder(FolderInfo folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The session comes from the folder, so SetFolder must be called before any entry or
        /// template member.
        /// </summary>
        private ISession Session
        {
            get { return folder.Session; }
        }

        #region handshake with the importer

        /// <summary>Worker side: hands a request to the importer and waits for the answer.</summary>
        private void Post(BriefcaseRequest request)
        {
            lock (sync)
            {
                worker = Thread.CurrentThread;
                if (canceled)
                    throw new OperationCanceledException();
                posted = request;
                answered = false;
                // Wakes the caller blocked in GetNextCommand.
                Monitor.PulseAll(sync);
                while (!answered && !canceled)
                    Monitor.Wait(sync);
                if (canceled)
                    throw new OperationCanceledException();
            }
        }

        /// <summary>Importer side: lets the worker go on and waits for its next request.</summary>
        private void Answer(BriefcaseRequest nextRequest)
        {
            lock (sync)
            {
                posted = null;
                answered = true;
                Monitor.PulseAll(sync);
            }
            // Blocks the caller again right after the worker is released, so each answer method
            // returns only once the next request, or the end, is already in nextRequest.
            GetNextCommand(nextRequest);
        }

        /// <summary>Waits for the worker's next request (or its end) and copies it into <paramref name="nextRequest"/>.</summary>
        public void GetNextCommand(BriefcaseRequest nextRequest)
        {
            lock (sync)
            {
                while (posted == null && !finished && !canceled)
                    Monitor.Wait(sync);
                // No posted request means the worker finished or the exchange was canceled. Cancel
                // wins when both are true, and progress is reported as complete either way.
                if (posted == null)
                {
                    nextRequest.RequestType = canceled ? BriefcaseRequestType.Canceled : BriefcaseRequestType.Finished;
                    nextRequest.Progress = 100;
                    return;
                }
                nextRequest.RequestType = posted.RequestType;
                nextRequest.DataRequested = posted.DataRequested;
                nextRequest.SeekOffset = posted.SeekOffset;
                nextRequest.SeekOrigin = posted.SeekOrigin;
                nextRequest.MatchTemplates = posted.MatchTemplates;
                nextRequest.MatchFields = posted.MatchFields;
            }
        }

        /// <summary>Importer side: the caller read the data the worker asked for.</summary>
        public void Write(byte[] buffer, int length, BriefcaseRequest nextRequest)
        {
            lock (sync)
            {
                data = buffer;
                // A negative length counts as 0, which Read takes as the end of the data.
                dataLength = Math.Max(0, length);
                dataOffset = 0;
                // position moves by what the caller handed over, not by what the parser has read
                // so far.
                position += dataLength;
            }
            Answer(nextRequest);
        }

        /// <summary>Importer side: the caller did the seek the worker asked for.</summary>
        public int ReturnFromSeek(BriefcaseRequest nextRequest)
        {
            Answer(nextRequest);
            // Seek always reports 0 to the parser; the caller gets lastError here instead.
            return lastError;
        }

        /// <summary>Importer side: the caller tells the position the worker asked for.</summary>
        public void SetPosition(long position, BriefcaseRequest nextRequest)
        {
            lock (sync)
                this.position = position;
            Answer(nextRequest);
        }

        /// <summary>Importer side: the caller chose how templates and fields are matched.</summary>
        public void SetMatchTemplates(BriefcaseRequest nextRequest)
        {
            Answer(nextRequest);
        }

        /// <summary>Called by the worker when the parse ends.</summary>
        internal void Finish(Exception error)
        {
            lock (sync)
            {
                // A cancellation is not recorded as an error. Any other failure is recorded,
                // wrapped in an ObnevioRepositoryException unless it already is one.
                if (error != null && !(error is OperationCanceledException))
                {
                    ObnevioRepositoryException repositoryError = error as ObnevioRepositoryException ?? new ObnevioRepositoryException(error.Message, error);
                    exceptions.Add(repositoryError);
                    lastError = repositoryError.ErrorCode != 0 ? repositoryError.ErrorCode : -1;
                }
                finished = true;
                // Clearing posted and pulsing lets a caller waiting in GetNextCommand return with
                // Finished.
                posted = null;
                Monitor.PulseAll(sync);
            }
        }

        public void Cancel()
        {
            lock (sync)
            {
                canceled = true;
                Monitor.PulseAll(sync);
            }
        }

        public int GetLastError()
        {
            return lastError;
        }

        public ICollection<ObnevioRepositoryException> GetExceptions()
        {
            // Returns a copy, so the caller can enumerate it while the worker still adds to the
            // list.
            lock (sync)
                return exceptions.ToList();
        }

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region IBriefcaseStream (worker side)

        public int Read(byte[] buffer, int index, int count)
        {
            int copied = 0;
            // Serves the buffer first and asks the caller only for what is still missing. Example:
            // with count 10 and 4 unread bytes, it copies 4 and posts a WriteData request for 6.
            // If the caller then writes 6 bytes, the loop copies them and returns 10.
            while (copied < count)
            {
                lock (sync)
                {
                    int available = dataLength - dataOffset;
                    if (available > 0)
                    {
                        int n = Math.Min(available, count - copied);
                        Array.Copy(data, dataOffset, buffer, index + copied, n);
                        dataOffset += n;
                        copied += n;
                        // continue exits the lock block, so the lock is not held across Post.
                        continue;
                    }
                }
                BriefcaseRequest request = new BriefcaseRequest(BriefcaseRequestType.WriteData) { DataRequested = count - copied };
                Post(request);
                lock (sync)
                {
                    // An answer with no data marks the end of the stream, so Read returns fewer
                    // bytes than asked, possibly 0.
                    if (dataLength == 0)
                        break;
                }
            }
            return copied;
        }

        public long TellPosition()
        {
            Post(new BriefcaseRequest(BriefcaseRequestType.TellPosition));
            lock (sync)
                return position - (dataLength - dataOffset);
        }

        public int Seek(long offset, SeekOrigin origin)
        {
            lock (sync)
            {
                if (origin == SeekOrigin.Current)
                {
                    // The caller's stream is ahead by the unread bytes, so a relative seek is
                    // corrected for them. Example: offset 5 with 30 unread bytes becomes -25.
                    offset -= dataLength - dataOffset;
                }
                // Buffered data is dropped, because after the seek the next Read must come from
                // the new position.
                dataLength = dataOffset = 0;
            }
            Post(new BriefcaseRequest(BriefcaseRequestType.Seek) { SeekOffset = offset, SeekOrigin = origin });
            return 0;
        }

        /// <summary>
        /// The parser closes its stream when it is done; the importer closes this object to stop a
        /// parse that is still running.
        /// </summary>
        public void Close()
        {
            // On the parser's thread, Close only ends the part and document being written. From
            // any other thread, it cancels a parse that has not finished and releases the waits on
            // both sides.
            if (Thread.CurrentThread == worker)
            {
                CloseStream();
                CloseDocument();
                return;
            }
            lock (sync)
            {
                if (!finished)
                    canceled = true;
                Monitor.PulseAll(sync);
            }
        }

        #endregion

        #region templates

        public void LoadTemplateStructures()
        {
            templates.Clear();
            briefcaseTemplates.Clear();
        }

        public int GetBriefcaseTemplateCount()
        {
            return briefcaseTemplates.Count;
        }

        /// <summary>Records a template of the briefcase and its fields, proposing a repository template of the same name.</summary>
        public void InstantiateBriefcaseTemplate(BrTemplate template)
        {
            // Keyed by Id; the templates list holds the match entry the caller sees.
            briefcaseTemplates[template.Id] = template;
            BriefcaseTemplateInfo info = new BriefcaseTemplateInfo(template.Name, Session);
            info.BriefcaseId = template.Id;
            try
            {
                // A repository template with the same name, if one exists, is proposed as the
                // match. ObjectNotFoundException means there is none, so the template is marked to
                // be created.
                info.MatchTemplate = Template.GetInfo(template.Name, Session);
                info.MatchStrategy = BriefcaseTemplateMatchStrategy.Match;
            }
            catch (ObjectNotFoundException)
            {
                info.MatchStrategy = BriefcaseTemplateMatchStrategy.Create;
            }
            if (template.Fields != null)
            {
                foreach (BrField field in template.Fields)
                    info.BriefcaseFields.Add(new BriefcaseFieldInfo(field.Name, Session));
            }
            templates.Add(info);
        }

        /// <summary>Lets the caller match the briefcase templates and fields.</summary>
        public void MatchTemplates()
        {
            // Blocks until the caller answers with SetMatchTemplates. The caller picks strategies
            // on these entries, and AddTemplates and AssignFields then act on them.
            Post(new BriefcaseRequest(BriefcaseRequestType.MatchTemplates)
            {
                MatchTemplates = templates.Cast<BriefcaseTemplateInfo>().ToList(),
                MatchFields = templates.SelectMany(t => t.BriefcaseFields).ToList(),
            });
        }

        /// <summary>Creates the templates the caller chose to create.</summary>
        public void AddTemplates()
        {
            // Each created template becomes the entry's MatchTemplate, which AssignFields needs
            // before it can set any values.
            foreach (BriefcaseTemplateInfo info in templates.Where(t => t.MatchStrategy == BriefcaseTemplateMatchStrategy.Create))
            {
                TemplateInfo created = new TemplateInfo(Session);
                created.Name = info.Name;
                created.Save();
                info.MatchTemplate = created;
            }
        }

        /// <summary>
        /// Sets an entry's template and field values as the matching says. Returns true when the
        /// template's entries are to be left out (the caller then deletes the entry).
        /// </summary>
        public bool AssignFields(int entryId, BrTemplate template, IList<object> fields, bool ignoreDoc)
        {
            BriefcaseTemplateInfo info = templates.FirstOrDefault(t => t.BriefcaseId == template.Id);
            // An unknown template, or IgnoreAllFieldData, keeps the entry but gives it no field
            // values.
            if (info == null || info.MatchStrategy == BriefcaseTemplateMatchStrategy.IgnoreAllFieldData)
                return false;
            if (info.MatchStrategy == BriefcaseTemplateMatchStrategy.IgnoreEntry)
                return true;
            // When ignoreDoc is set or there is no template to match, the entry also stays without
            // values.
            if (ignoreDoc || info.MatchTemplate == null)
                return false;
            FieldValueCollection values = new FieldValueCollection();
            // Values pair with briefcase fields by index and stop at the shorter list. Example:
            // the values "A", "" and null give only field 0 = "A", because null and empty strings
            // are skipped.
            for (int i = 0; i < fields.Count && i < info.BriefcaseFields.Count; i++)
            {
                BriefcaseFieldInfo field = info.BriefcaseFields[i];
                if (field.MatchStrategy == BriefcaseFieldMatchStrategy.IgnoreField)
                    continue;
                // A matched field writes to the repository field it was matched to; otherwise the
                // briefcase field's own name is used.
                string name = field.MatchStrategy == BriefcaseFieldMatchStrategy.Match && field.MatchField != null ? field.MatchField.Name : field.Name;
                if (fields[i] != null && !(fields[i] is string && ((string)fields[i]).Length == 0))
                    values.Add(name, fields[i]);
            }
            EntryInfo entry = Entry.GetEntryInfo(entryId, Session);
            entry.SetTemplate(info.MatchTemplate.Name, values);
            entry.Save();
            return false;
        }

        #endregion

        #region entries

        public int CreateEntry(ref string name, byte type)
        {
            // Only the FOLDER type makes a folder. Any other type makes a document, placed in the
            // set volume when there is one.
            int id = type == BriefcaseOperations.FOLDER
                ? Folder.Create(folder, name, EntryNameOption.AutoRename, Session)
                : Document.Create(folder, name, volume == null ? null : volume.Name, EntryNameOption.AutoRename, Session);
            // AutoRename can change the name on a clash, so the name actually given is read back
            // to the caller.
            name = Entry.GetEntryInfo(id, Session).Name;
            return id;
        }

        public int CreateShortcut(int targetId)
        {
            EntryInfo target = Entry.GetEntryInfo(targetId, Session);
            return Shortcut.Create(folder, target.Name, target, EntryNameOption.AutoRename, Session);
        }

        public void DeleteEntry(int entryId)
        {
            // Ids of 0 or less are ignored.
            if (entryId > 0)
                Entry.Delete(entryId, Session);
        }

        public void MoveEntry(int toMove, int destFolder, string newName)
        {
            EntryInfo entry = Entry.GetEntryInfo(toMove, Session);
            entry.MoveTo(Folder.GetFolderInfo(destFolder, Session), newName, EntryNameOption.AutoRename);
        }

        #endregion

        #region documents and pages

        public void OpenDocument(int entryId)
        {
            CloseDocument();
            document = Document.GetDocumentInfo(entryId, Session);
            // The exclusive lock is held while the document is open. Its LockToken authorizes each
            // part written, and CloseDocument releases it.
            document.Lock(LockType.Exclusive);
        }

        public void CloseDocument()
        {
            CloseStream();
            if (document != null)
            {
                document.Unlock();
                document.Dispose();
                document = null;
            }
        }

        public void AddPage(int pageNum)
        {
            // Appends pages until the document has pageNum of them; for a page that already
            // exists, nothing is added.
            while (document.PageCount < pageNum)
                document.AppendPage();
        }

        /// <summary>Page flags of legacy briefcases (which parts a page has) follow from the parts written, so nothing is sent for them.</summary>
        public void SetPageFlags(int pageNum, int pageFlags)
        {
        }

        public bool IsTextEmpty(int pageNum)
        {
            IPageInfo page = document.GetPageInfo(pageNum);
            return page.TextDataSize == 0;
        }

        public void OpenElectFile(int id, string extension, string mimeType, long size)
        {
            CloseStream();
            // Opens the document only when it is not the one already open.
            if (document == null || document.Id != id)
                OpenDocument(id);
            document.Extension = extension;
            openStream = document.WriteEdoc(string.IsNullOrEmpty(mimeType) ? "application/octet-stream" : mimeType, size);
        }

        public void OpenImageStream(int pageNum, int size)
        {
            CloseStream();
            AddPage(pageNum);
            // Image data goes straight into the page part, of the size declared.
            openStream = Document.WritePagePart(Entry.GetUri(document.Id), pageNum, PagePart.Image, size, document.LockToken, Session);
        }

        public void OpenTextStream(int pageNum, int size)
        {
            CloseStream();
            AddPage(pageNum);
            // Text is collected in memory because it must be converted as a whole before it is
            // sent.
            openStream = new MemoryStream();
            openPage = pageNum;
            openIsText = true;
        }

        public void WriteStreamData(byte[] streamData)
        {
            if (openStream != null && streamData != null)
                openStream.Write(streamData, 0, streamData.Length);
        }

        /// <summary>Ends the part being written: the image or edoc is sent; text (ANSI in legacy briefcases) is sent as UTF-16.</summary>
        public void CloseStream()
        {
            if (openStream == null)
                return;
            Stream stream = openStream;
            // Cleared first, so a later CloseStream does nothing more with this stream.
            openStream = null;
            if (openIsText)
            {
                openIsText = false;
                // Decoded with the system's default code page, and trailing NUL characters are
                // removed.
                string text = System.Text.Encoding.Default.GetString(((MemoryStream)stream).ToArray()).TrimEnd('\0');
                using (TextWriter writer = Document.WriteTextPagePart(Entry.GetUri(document.Id), openPage, document.LockToken, null, Session))
                    writer.Write(text);
            }
            stream.Dispose();
        }

        /// <summary>Writes the word locations of a page.</summary>
        public void AddLocations(IList<LfRectangle> rects, int pageNum)
        {
            // A page without locations writes no locations part.
            if (rects == null || rects.Count == 0)
                return;
            using (MemoryStream buffer = new MemoryStream())
            {
                // Serialized into memory first because the part's length must be known before the
                // part is written.
                using (WordLocationsWriter writer = new WordLocationsWriter(buffer))
                    writer.Write(rects.ToArray(), 0, rects.Count);
                byte[] bytes = buffer.ToArray();
                using (Stream stream = Document.WritePagePart(Entry.GetUri(document.Id), pageNum, PagePart.Locations, bytes.Length, document.LockToken, Session))
                    stream.Write(bytes, 0, bytes.Length);
            }
        }

        public void OpenAnnotationStream(int pageNum)
        {
            openPage = pageNum;
            // Resets the count for the page whose annotations follow.
            skippedAnnotations = 0;
        }

        /// <summary>
        /// Legacy annotation records are not converted; each page that had some is reported in
        /// <see cref="GetExceptions"/>, so the caller knows what was left out.
        /// </summary>
        public void CloseAnnotationStream()
        {
            if (skippedAnnotations > 0)
            {
                lock (sync)
                    exceptions.Add(new ObnevioRepositoryException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "{0} annotation(s) of page {1} of document {2} were not imported.", skippedAnnotations, openPage, document == null ? 0 : document.Id)));
            }
            skippedAnnotations = 0;
        }

        public void AddAnnotation(AnnotationHeader header, byte[] annotData)
        {
            // The record is only counted; its data is not kept.
            skippedAnnotations++;
        }

        #endregion
    }
}
