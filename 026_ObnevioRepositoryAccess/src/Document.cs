using Obnevio.HttpClient;
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Class that contains document related static operations.
    /// </summary>
    public static class Document
    {
        /// <summary>
        /// Creates a document with the specified name in the parent folder.
        /// </summary>
        /// <param name="parentFolder">The parent Folder.</param>
        /// <param name="name">The name of the document.</param>
        /// <param name="options">Options for automatically generating an entry name, instead of using the actual name.</param>
        /// <param name="session">The session on which the entry is to be created.</param>
        /// <returns>The entry id of the created document.</returns>
        /// <remarks>Uses the parent folder's volume name.</remarks>
        public static int Create(FolderInfo parentFolder, string name, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The new document takes the parent folder's volume; the overload below lets the
            // caller pick one.
            return Entry.MakeDocFolder(EntryPath.Make(parentFolder.Path, name),
                parentFolder.VolumeName, EntryType.Document, null, options, session);
        }

        /// <summary>
        /// Creates a document with the specified name in the parent folder, on the specified volume.
        /// </summary>
        /// <param name="parentFolder">The parent Folder.</param>
        /// <param name="name">The name of the document.</param>
        /// <param name="volumeName">The volume name.</param>
        /// <param name="options">Options for automatically generating an entry name, instead of using the actual name.</param>
        /// <param name="session">The session on which the entry is to be created.</param>
        /// <returns>The entry id of the created document.</returns>
        public static int Create(FolderInfo parentFolder, string name, string volumeName, EntryNameOption options,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return Entry.MakeDocFolder(EntryPath.Make(parentFolder.Path, name), volumeName, EntryType.Document, null,
                options, session);
        }

        /// <summary>
        /// Creates a document at the specified path, on the specified volume.
        /// </summary>
        /// <param name="documentPath">The path to the document including it's name.</param>
        /// <param name="volumeName">The volume name.</param>
        /// <param name="options">Options for automatically generating an entry name, instead of using the actual name.</param>
        /// <param name="session">The session on which the entry is to be created.</param>
        /// <returns>The entry id of the created document.</returns>
        public static int Create(string documentPath, string volumeName, EntryNameOption options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return Entry.MakeDocFolder(documentPath, volumeName, EntryType.Document, null,
                options, session);
        }

        /// <summary>
        /// Creates a persistent lock on a document.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="comment">A comment on the lock.</param>
        /// <param name="session">The session on which the document resides.</param>
        /// <param name="extent">The lock extent.</param>
        /// <returns>A <see cref="PersistentLock"/> that describes the persistent (or intent) lock.</returns>
        public static PersistentLock CreatePersistentLock(DocumentInfo doc, string comment, ISession session,
            LockExtent extent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return doc.LockPersistently(comment, extent);
        }

        /// <summary>
        /// Gets an entry that represents an Obnevio document at the specified path.
        /// </summary>
        /// <param name="path">The path of the document</param>
        /// <param name="session">The session on which the document resides.</param>
        /// <returns>A <see cref="DocumentInfo"/> that represents the document.</returns>
        public static DocumentInfo GetDocumentInfo(string path, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            DocumentInfo doc = new DocumentInfo(path, session);
            // Refresh loads the document from the server now, so a missing path fails here rather
            // than on first use.
            doc.Refresh(false/*=isBackgroundTask*/);
            return doc;
        }

        /// <summary>
        /// Gets an entry that represents an Obnevio document with the specified entry id.
        /// </summary>
        /// <param name="entryId">The entry id of the document</param>
        /// <param name="session">The session on which the document resides.</param>
        /// <returns>A <see cref="DocumentInfo"/> that represents the document.</returns>
        public static DocumentInfo GetDocumentInfo(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DocumentInfo doc = new DocumentInfo(entryId, session);
            doc.Refresh(false/*=isBackgroundTask*/);
            return doc;
        }

        /// <summary>
        /// Gets an entry that represents an Obnevio document in the specied folder with the specified name
        /// </summary>
        /// <param name="parentFolder">The parent Folder.</param>
        /// <param name="docName">The name of the document.</param>
        /// <param name="session">The session on which the document resides.</param>
        /// <returns>A <see cref="DocumentInfo"/> that represents the document.</returns>
        public static DocumentInfo GetDocumentInfo(FolderInfo parentFolder, string docName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (parentFolder == null)
            {
                throw new ArgumentNullException("parentFolder");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DocumentInfo doc = new DocumentInfo(EntryPath.Make(parentFolder.Path, docName), session);
            doc.Refresh(false/*=isBackgroundTask*/);
            return doc;
        }

        /// <summary>
        /// Gets the persistent or intent lock (if any) on an entry of any type.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>The <see cref="PersistentLock"/> (if any) on the entry.</returns>
        /// <remarks>Unlike check-outs it is possible to have more than one persistent lock
        /// on an entry, however only one of the locks is "active" at any given time. When only
        /// one persistent lock exists on an entry it is also the active lock. See remarks for
        /// <see cref="PersistentLock"/>. To discover the set of all persistent locks use
        /// <see cref="GetPersistentLocks"/></remarks>
        /// <example>The following code snippet gets the effective persistent lock on a document.
        /// <para>
        /// <code source="Example.cs" region="GetEffectivePersistentLock" language="cs" />
        /// <code source="Example.cs" region="GetEffectivePersistentLock" language="vbnet" />
        /// <code source="Example.cs" region="GetEffectivePersistentLock" language="cpp"/>
        /// </para></example>
        public static PersistentLock GetPersistentLock(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            PersistentLock plock = new PersistentLock(entryId, session);
            plock.Refresh(false/*=isBackgroundTask*/);
            return plock;
        }

        /// <summary>
        /// Gets a list of persistent locks on an entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>The list of <see cref="PersistentLock"/>'s on the entry, of zero length if there is no
        /// persistent lock.</returns>
        /// <remarks>Unlike check-outs it is possible to have more than one persistent lock
        /// on an entry, however only one of the locks is "active" at any given time. See remarks for
        /// <see cref="PersistentLock"/>.</remarks>
        /// <example>The following code snippet gets the set of persistent locks on a document.
        /// <para>
        /// <code source="Example.cs" region="GetAllPersistentLocks" language="cs" />
        /// <code source="Example.cs" region="GetAllPersistentLocks" language="vbnet" />
        /// <code source="Example.cs" region="GetAllPersistentLocks" language="cpp"/>
        /// </para></example>
        public static IList<PersistentLock> GetPersistentLocks(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = new HttpUrl("/+LF/plock");
            url.AddPathComponent(entryId);
            url.InsertQuery("return", "all");

            return GetPLocksFromServer(url, session);
        }

        /// <summary>
        /// Tries to get the version group that the document is a part of, if it is.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>The version group or null if the document is not version-controlled.</returns>
        public static VersionGroup TryGetVersionGroup(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Unlike the lookups above, the document is not refreshed first; the version group
            // query goes straight to the server.
            DocumentInfo docInfo = new DocumentInfo(entryId, session);
            return docInfo.TryGetVersionGroup();
        }

        internal static void MakeDocUsingUploadFile(DocumentInfo documentInfo, Upload.CreateDocumentContent docContent, out Upload.CreateDocumentContent createdContent)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The server-assigned id is stored before Refresh, since Refresh loads by that id.
            documentInfo.Id = Upload.UploadFile.CreateDocument(docContent, documentInfo.Session, out createdContent);
            documentInfo.Refresh(false);
        }

        /// <summary>
        /// Indexes the document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        public static void Index(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DocumentInfo doc = new DocumentInfo(entryId, session);
            doc.Index();
        }

        /// <summary>
        /// Gets a readable stream of the electronic document and sets its content type to the out parameter contentType.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="contentType">Returns the content type of the stream.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>A readable stream of the electronic document.</returns>
        public static ObnevioReadStream ReadEdoc(int entryId, out string contentType, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // This overload does not check entryId; ReadEdoc receives it as given.
            DocumentInfo doc = new DocumentInfo(entryId, session);
            return doc.ReadEdoc(out contentType);
        }

        /// <summary>
        /// Gets a partial readable stream of the electronic document and sets its content type to the out parameter contentType.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="byteRange">The specified bytes in the range.</param>
        /// <param name="contentType">Returns the content type of the stream.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>A readable stream of the electronic document within the byte range.</returns>
        public static ObnevioReadStream ReadEdocRange(int entryId, StreamRange byteRange, out string contentType,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            DocumentInfo doc = new DocumentInfo(entryId, session);
            return doc.ReadEdoc(byteRange, out contentType);
        }

        /// <summary>
        /// Gets the page information for the requested page.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>An instance of <see cref="PageInfo" />.</returns>
        /// <exception cref="ObnevioRepositoryException">The page pageNum does not exist.</exception>
        public static PageInfo GetPageInfo(int entryId, int pageNum, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            // The upper bound excludes Int32.MaxValue, keeping pageNum + 1 within int range
            // wherever the page number is used to bound a range.
            if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new ArgumentOutOfRangeException("pageNum");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Create a page set that only contains pageNum
            PageSet ps = new PageSet();
            ps.AddPage(pageNum);

            // Version 0 here reads the current pages.
            PageInfoReader reader = new PageInfoReader(entryId, 0, ps, session);

            PageInfo page = null;
            // A reader that returns no item means the page does not exist, which is reported as
            // repository error 9021 once the reader is closed.
            if (reader.Read())
            {
                page = reader.Item;
            }
            // The reader is closed before the missing-page check so it is released on both paths.
            reader.Close();
            if (page == null)
            {
                throw new ObnevioRepositoryException(9021);
            }
            return page;
        }

        internal static PageInfo GetPageInfo(int entryId, long pageId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageId < 1)
            {
                throw new ArgumentOutOfRangeException("pageId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            PageInfo pageInfo = new PageInfo(entryId, pageId, session);
            pageInfo.Refresh(false);
            return pageInfo;
        }

        /// <summary>
        /// Gets a <see cref="PageInfoReader" /> to read all pages in an entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>An instance of <see cref="PageInfoReader" />.</returns>
        public static PageInfoReader GetPageInfos(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // A null page set and version 0 read every page of the current document.
            return new PageInfoReader(entryId, 0/*=version*/, (PageSet)null, session);
        }

        /// <summary>
        /// Gets a <see cref="PageInfoReader" /> to read all pages in the specified range
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageRange">The set of pages in the range to read.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>An instance of <see cref="PageInfoReader" />.</returns>
        public static PageInfoReader GetPageInfos(int entryId, PageRange pageRange, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageRange == null)
            {
                throw new ArgumentNullException("pageRange");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            PageSet ps = new PageSet();
            ps.AddRange(pageRange);
            return new PageInfoReader(entryId, 0, ps, session);
        }

        /// <summary>
        /// Gets a <see cref="PageInfoReader" /> to read all pages in the specified pageSet.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageSet">The set of pages to read.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>An instance of <see cref="PageInfoReader" />.</returns>
        public static PageInfoReader GetPageInfos(int entryId, PageSet pageSet, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageSet == null)
            {
                throw new ArgumentNullException("pageSet");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return new PageInfoReader(entryId, 0, pageSet, session);
        }

        /// <summary>
        /// Read the Locations page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="WordLocationsReader" />.</returns>
        public static WordLocationsReader ReadLocationsPagePart(int entryId, int pageNum, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // LocationDataFormat.None is passed so the request carries the value
            // WordLocationsReader is built to parse, instead of ReadPagePart's Binary default.
            return new WordLocationsReader(ReadPagePart(entryId, pageNum, PagePart.Locations, session, LocationDataFormat.None));
        }

        /// <summary>
        /// Read the Text page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="StreamReader" />.</returns>
        public static StreamReader ReadTextPagePart(int entryId, int pageNum, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new ArgumentOutOfRangeException("pageNum");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(PagePart.Text));
            // Text page parts are UTF-16 little-endian, matching the content type in
            // PagePartToContentType, so they are decoded as Encoding.Unicode.
            return new System.IO.StreamReader(new ObnevioReadStream(url, session, ResponseStreamMode.BufferEntireResponse), System.Text.Encoding.Unicode);
        }

        /// <summary>
        /// Read words and their locations from the Text page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="WordsReader" />, an enumerator over word locations.</returns>
        public static WordsReader ReadTextPagePartAsWords(int entryId, int pageNum, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return new WordsReader(ReadTextPagePart(entryId, pageNum, session));
        }

        /// <summary>
        /// Read the Thumbnail page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="Thumbnail" />.</returns>
        public static Thumbnail ReadThumbnailPagePart(int entryId, int pageNum, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return new Thumbnail(entryId, pageNum, ReadPagePart(entryId, pageNum, PagePart.Thumbnail, session));
        }

        /// <summary>
        /// Reads a page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="pagePart">The page part.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <param name="locformat">The locations format.</param>
        /// <returns><see cref="ObnevioReadStream" /> of the contents of the page part.</returns>
        public static ObnevioReadStream ReadPagePart(int entryId, int pageNum, PagePart pagePart, ISession session, LocationDataFormat locformat = LocationDataFormat.Binary)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new ArgumentOutOfRangeException("pageNum");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(pagePart));
            if (pagePart == PagePart.Locations)
            {
                // The location format only matters for Locations, so other parts leave it out of
                // the query.
                url.InsertQuery("locformat", (int)locformat);
            }
            return new ObnevioReadStream(url, session, ResponseStreamMode.BufferEntireResponse);
        }

        /// <summary>
        /// Reads a page part of a document by page id.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageId">The page id.</param>
        /// <param name="pagePart">The page part.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="ObnevioReadStream" /> of the contents of the page part.</returns>
        public static ObnevioReadStream ReadPagePartById(int entryId, long pageId, PagePart pagePart,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("pgid", pageId);
            url.InsertQuery("ppart", PagePartToString(pagePart));
            return new ObnevioReadStream(url, session, ResponseStreamMode.BufferEntireResponse);
        }

        /// <summary>
        /// Reads part of a page part of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageNum">The page number.</param>
        /// <param name="pagePart">The page part.</param>
        /// <param name="byteRange">The range of bytes.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="ObnevioReadStream" /> of the contents of the page part within the range.</returns>
        public static ObnevioReadStream ReadPagePartRange(int entryId, int pageNum, PagePart pagePart,
            StreamRange byteRange, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new ArgumentOutOfRangeException("pageNum");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(pagePart));
            return new ObnevioReadStream(url, byteRange, session, ResponseStreamMode.BufferEntireResponse);
        }

        /// <summary>
        /// Reads a page part of a document by page id.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="pageId">The page id.</param>
        /// <param name="pagePart">The page part.</param>
        /// <param name="byteRange">The range of bytes.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns><see cref="ObnevioReadStream" /> of the contents of the page part within the range.</returns>
        public static ObnevioReadStream ReadPagePartRangeById(int entryId, long pageId, PagePart pagePart,
            StreamRange byteRange, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (entryId < 1)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("pgid", pageId);
            url.InsertQuery("ppart", PagePartToString(pagePart));
            return new ObnevioReadStream(url, byteRange, session, ResponseStreamMode.BufferEntireResponse);
        }

        /// <summary>
        /// Gets a list of watermarks and their tag definitions that have been applied to a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>The watermarks that have been applied to the document.</returns>
        public static TagWatermarkCollection GetTagWatermarks(int entryId, ISession session)
        {
            // Neither argument is checked here; both are passed on to DocumentInfo as given.
            MethodTracer.GetMethodTracer().TraceMethod();
            DocumentInfo doc = new DocumentInfo(entryId, session);
            return doc.GetTagWatermarks();
        }

        /// <summary>
        /// Gets the <see cref="AlternateEdoc" /> with the specific name associated with an entry. 
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="altEdocName">The name of the alternate electronic document.</param>
        /// <param name="session">The session on which the entry resides.</param>
        /// <returns>An instance of <see cref="AlternateEdoc" />.</returns>
        /// <example>The following code snippet gets an entry's thumbnail as a <see cref="System.Drawing.Bitmap" />.
        /// <para>
        /// <code source="Example.cs" region="GetEntryThumbnail" language="cs" />
        /// <code source="Example.cs" region="GetEntryThumbnail" language="vbnet" />
        /// <code source="Example.cs" region="GetEntryThumbnail" language="cpp"/>
        /// </para></example>
        public static AlternateEdoc GetAlternateEdoc(int entryId, string altEdocName, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Version 0 requests the current alternate file, which selects the XREPORT path when
            // it is fetched.
            AlternateEdoc altEdoc = new AlternateEdoc(entryId, altEdocName, 0, session);
            altEdoc.Refresh(false/*=isBackgroundTask*/);
            return altEdoc;
        }

        /// <summary>
        /// Generates a report describing the integrity of a document.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="session">The session on which the document resides.</param>
        /// <returns>The checksum report.</returns>
        public static DocumentChecksumReport VerifyChecksums(int entryId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            return new DocumentChecksumReport(new DocumentInfo(entryId, session));
        }

        internal static void GetFromServer(HttpUrl url, PageInfo pg, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                //
                // Send XREPORT
                //
                request.Method = "XREPORT";
                // The header lists the report and list protocol versions the client accepts,
                // newest first.
                request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // XREPORT responses are unwrapped by ReportReader before being parsed as XML.
                    XmlReader reader = XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                    pg.FromXml(reader);
                }
            }
        }

        internal static VersionHistory GetVersionHistory(HttpUrl url, int entryId,
            VersionStatisticsFlag versionStatisticsFlag, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<DocumentVersion> history = new List<DocumentVersion>(8);

            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.PROPFIND;
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // Depth 0 limits the PROPFIND to the resource itself rather than its children.
                request.Headers.Add(ProtocolUtil.DEPTH, "0");

                // Send request body
                XmlWriter body = XmlWriter.Create(request.GetRequestStream());
                body.WriteStartElement("D", "propfind", "DAV:");
                body.WriteAttributeString("xmlns", "LF", null, ProtocolUtil.LAF_NAMESPACE_URL);
                body.WriteStartElement("prop", "DAV:");
                // The statistics flag is sent as the unsigned numeric value of the enum, so the
                // server decides which per-version statistics to include.
                body.WriteElementString("version-set", "DAV:", ((uint)versionStatisticsFlag).ToString());
                body.WriteEndElement();
                body.WriteEndElement();
                body.Close();

                // Get response
                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetVersionHistory)))
                {
                    if (((int)response.StatusCode) != 207)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // Sanity check
                    if (!reader.ReadToFollowing(ProtocolUtil.RESPONSE, "DAV:"))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    if (!reader.ReadToFollowing(ProtocolUtil.PROP, "DAV:"))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    // Read version-set
                    if (reader.ReadToFollowing("version-set", "DAV:") &&
                        !reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement &&
                                reader.LocalName == "version-set" &&
                                reader.NamespaceURI == "DAV:")
                            {
                                break;
                            }
                            else if (reader.LocalName == ProtocolUtil.DOCVERSION &&
                                     reader.NamespaceURI == ProtocolUtil.LAF_NAMESPACE_URL)
                            {
                                // Read each docversion
                                DocumentVersion version = new DocumentVersion(entryId, 0, session);
                                version.VersionStatisticsFlag = versionStatisticsFlag;
                                version.FromXml(reader);
                                history.Add(version);
                            }
                        }
                    }
                }
            }
            return new VersionHistory(history);
        }

        internal static int SendVersionControl(HttpUrl url, string method, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int versionNumber = 0;
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = method;

                if (!String.IsNullOrEmpty(lockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(SendVersionControl)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // With no Location header the method returns 0, so callers must treat 0 as "no
                    // version number reported".
                    if (response.Headers.ContainsKey(ProtocolUtil.LOCATION))
                    {
                        versionNumber = ReadVersionFromHref(response.Headers[ProtocolUtil.LOCATION]);
                    }
                }
            }
            return versionNumber;
        }

        internal static int SendCheckInRequest(HttpUrl url, bool keepCheckout, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int versionNumber = 0;
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.CHECKIN;
                if (keepCheckout)
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";

                    // Send request body
                    XmlWriter body = XmlWriter.Create(request.GetRequestStream());
                    body.WriteStartElement("D", "checkin", "DAV:");
                    body.WriteElementString("D", "keep-checked-out", "DAV:", "1");
                    body.WriteEndElement();
                    body.Close();
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(SendCheckInRequest)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // As with SendVersionControl, a missing Location header yields 0 rather than
                    // an error.
                    if (response.Headers.ContainsKey(ProtocolUtil.LOCATION))
                    {
                        versionNumber = ReadVersionFromHref(response.Headers[ProtocolUtil.LOCATION]);
                    }
                }
            }
            return versionNumber;
        }

        internal static TagWatermarkCollection GetTagWatermarksFromServer(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<TagWatermark> wms = new List<TagWatermark>(8);

            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetTagWatermarksFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // A response without a tags element is malformed, but tags with no tag
                    // children gives an empty collection.
                    if (!reader.ReadToFollowing("tags", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }

                    while (reader.ReadToFollowing("tag", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        wms.Add(TagWatermark.FromXml(reader));
                    }
                }
            }
            return new TagWatermarkCollection(wms);
        }

        internal static void GetAlternateEdocFromServer(HttpUrl url, AlternateEdoc alterEdoc, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                //
                // Send XREPORT
                //

                if (alterEdoc.Version > 0)
                {
                    request.Method = ProtocolUtil.PROPFIND;
                }
                else
                {
                    request.Method = "XREPORT";
                    request.Headers.Add("X-LF-Protocol", "report=3,2,1;lst=6,5,4,3,2,1");
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetAlternateEdocFromServer)))
                {
                    if (((int)response.StatusCode) != 200 && ((int)response.StatusCode) != 207)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = null;
                    // The reader must match the request method chosen above: only the XREPORT
                    // response is wrapped in ReportReader.
                    reader = alterEdoc.Version > 0 ? XmlUtil.GetStdReader(response.GetResponseStream()) : XmlUtil.GetStdReader(new ReportReader(response.GetResponseStream()));
                    if (!reader.ReadToFollowing("altedoc", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    alterEdoc.FromXml(reader);
                    reader.Close();
                }
            }
        }

        internal static void CreateAlternateEdocToServer(AlternateEdoc doc,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, doc.GetUri()))
            {
                request.Method = ProtocolUtil.POST;

                if (!String.IsNullOrEmpty(doc.LockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(doc.LockToken));
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(CreateAlternateEdocToServer)))
                {
                    // Creating an alternate electronic file succeeds only with 201 Created; any
                    // other status is decoded as an error.
                    if (((int)response.StatusCode) != 201)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void DeleteAltEdocFromServer(HttpUrl url, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.PUT;
                // Deletion is sent as a PUT marked by this header rather than as an HTTP DELETE.
                request.Headers.Add("X-LF-DeleteAltElec", "T");
                if (!String.IsNullOrEmpty(lockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(DeleteAltEdocFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void DeleteEdocFromServer(HttpUrl url, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.PUT;
                // The same PUT-with-header form as DeleteAltEdocFromServer, using the header for
                // the main electronic file.
                request.Headers.Add("X-LF-DeleteElec", "T");
                if (!String.IsNullOrEmpty(lockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(DeleteEdocFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

         internal static VersionGroup GetVersionGroupFromServer(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int vGroupId = 0;

            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.GET;
                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetVersionGroupFromServer)))
                {
                    // Both 200 and 201 are accepted as success for this request.
                    if (((int)response.StatusCode) != 201 && ((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("vgroupid", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    // XmlConvert.ToInt32 throws on a non-integer group id, so a malformed value
                    // surfaces as an exception rather than as null.
                    vGroupId = XmlConvert.ToInt32(reader.ReadString());
                    reader.Close();
                }
            }
            // A group id of 0 in the response means the document is not version-controlled, so
            // callers get null instead of a group.
            if (vGroupId == 0)
                return null;
            return new VersionGroup(vGroupId, session);
        }
        
        internal static string RangeToString(StreamRange range)
        {
            // An empty string means no range is sent: this happens when both ends are negative or
            // the start is past a positive end. For example Start=10, End=5 gives "".
            if ((range.Start < 0 && range.End < 0) || (range.End > 0 && range.Start > range.End))
            {
                return String.Empty;
            }
            else
            {
                StringBuilder sb = new StringBuilder("bytes=");
                // A non-positive start is written as 0, so Start=-1, End=99 gives "bytes=0-99".
                if (range.Start <= 0)
                {
                    sb.Append("0");
                }
                else
                {
                    sb.Append(range.Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                sb.Append("-");
                // A non-positive end leaves the range open, so Start=100, End=0 gives
                // "bytes=100-", meaning from byte 100 to the end. Start=0, End=0 passes the check
                // above and also gives "bytes=0-".
                if (range.End > 0)
                {
                    sb.Append(range.End.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                return sb.ToString();
            }
        }

        internal static IList<PersistentLock> GetPLocksFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Servers at or below LF_1030 have no list endpoint, so the single-lock request is
            // used and its result is wrapped in a read-only list of zero or one items.
            if (SessionHelper.GetLFVersion(session) <= LFVersion.LF_1030)
            {
                // In versions up to and including 10.3 only one plock is supported
                // so we need a special workaround to return them all. 
                PersistentLock theLock = GetPLockFromServer(uri, session);
                List<PersistentLock> plocks = new List<PersistentLock>();
                // A lock object with a null LFOwner means no persistent lock exists; leaving out
                // the owner check would return a phantom lock to callers.
                if (theLock != null && theLock.LFOwner != null)
                {
                    // In LF10.3 and below there will be a non-null plock object with 
                    // null owner if there is no persistent locks.
                    plocks.Add(theLock);
                }
                return plocks.AsReadOnly();
            }

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = ProtocolUtil.GET;
                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetPLocksFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    // A 200 response with an empty body is treated as malformed rather than as "no
                    // locks"; an empty list is signalled by an empty plocks element.
                    if (response.ContentLength == 0)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("plocks", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    List<PersistentLock> plocks = new List<PersistentLock>();

                    // The loop advances one node per pass with reader.Read() at the bottom, so a
                    // plock element is examined where the reader stands before the next Read.
                    while (!(reader.EOF))
                    {
                        // Stopping at the closing plocks element keeps trailing content in the
                        // response from being read as locks.
                        if (reader.NodeType == XmlNodeType.EndElement &&
                            reader.LocalName == "plocks" &&
                            reader.NamespaceURI == ProtocolUtil.LAF_NAMESPACE_URL)
                        {
                            break;
                        }
                        else
                        {
                            if (reader.NodeType == XmlNodeType.Element &&
                                reader.LocalName == "plock" &&
                                reader.NamespaceURI == ProtocolUtil.LAF_NAMESPACE_URL)
                            {
                                // Read each plock
                                PersistentLock plock = new PersistentLock(session);
                                plock.FromXml(reader);
                                plocks.Add(plock);
                            }
                        }
                        // This Read is unconditional, so after plock.FromXml the next pass starts
                        // from wherever FromXml left the reader.
                        reader.Read();
                    }
                    return plocks.AsReadOnly();
                }
            }
        }

        internal static PersistentLock GetPLockFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = ProtocolUtil.GET;
                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(GetPLockFromServer)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                    if (response.ContentLength == 0)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("plock", ProtocolUtil.LAF_NAMESPACE_URL))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    PersistentLock plock = new PersistentLock(session);
                    plock.FromXml(reader);
                    return plock;
                }
            }
        }

        internal static void SendIndexRequest(HttpUrl url, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.POST;

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(SendIndexRequest)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static long InsertPage(HttpUrl url, int pageNumber, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // InsertQuery changes the caller's url object, so the same HttpUrl should not be
            // reused for another page request.
            url.InsertQuery("op", "insertpg");
            url.InsertQuery("pg", pageNumber);
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.POST;

                if (!String.IsNullOrEmpty(lockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(InsertPage)))
                {
                    if (((int)response.StatusCode) != 201)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // The id of the new page is returned in the X-LF-PageID header.
                    // XmlConvert.ToInt64 throws if the header is missing or not a number.
                    return XmlConvert.ToInt64(response.GetResponseHeader("X-LF-PageID"));
                }
            }
        }

        internal static void DeletePageFromServer(HttpUrl url, PageSet set, string lockToken,
            PageDeletionOptions options, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The whole page set goes in one pg query value, so several pages are deleted in a
            // single request.
            url.InsertQuery("pg", set.ToString());
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = ProtocolUtil.XDELPAGE;

                if (!String.IsNullOrEmpty(lockToken))
                {
                    request.Headers.Add(ProtocolUtil.IF, ProtocolUtil.GetUntaggedIfToken(lockToken));
                }

                // ForcePurge is a flag bit, so it is tested with a mask and can be combined with
                // other options.
                if ((options & PageDeletionOptions.ForcePurge) != 0)
                {
                    request.Headers.Add("X-LF-Force-Purge", "T");
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(DeletePageFromServer)))
                {
                    // Success here is 204 No Content, unlike the 200 or 201 expected by the other
                    // page operations.
                    if (((int)response.StatusCode) != 204)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void SendCopyMovePageRequest(HttpUrl srcUrl, HttpUrl destUrl, HttpUrl srcEntryUrl, HttpUrl destEntryUrl, string method, string sourceLock, string destLock, bool copyAnnotations, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, srcUrl))
            {
                request.Method = method;
                request.Headers.Add(ProtocolUtil.DESTINATION, destUrl.ToUrlString().OriginalString);

                string ifString = "";

                if (!String.IsNullOrEmpty(sourceLock))
                {
                    // Both lock tokens go into one tagged If header, each prefixed by the URL of
                    // the entry it belongs to, so the server can match each token to its own
                    // entry. The trailing space separates it from a following destination clause.
                    ifString = ifString + "<" + srcEntryUrl.ToString() + "> " + ProtocolUtil.GetUntaggedIfToken(sourceLock) + " ";
                }

                if (!String.IsNullOrEmpty(destLock))
                {
                    ifString = ifString + "<" + destEntryUrl.ToString() + "> " + ProtocolUtil.GetUntaggedIfToken(destLock);
                }

                // The If header is added only when at least one lock token was given; an empty
                // header value is never sent.
                if (!String.IsNullOrEmpty(ifString))
                {
                    request.Headers.Add("If", ifString);
                }

                // Annotations are copied unless the header says otherwise, and the header only
                // applies to page copies, so it is never added for moves.
                if (method == ProtocolUtil.XCOPYPAGE && !copyAnnotations)
                {
                    request.Headers.Add("X-LF-CopyAnn", "F");
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request, @"Obnevio.RepositoryAccess\Document.cs", nameof(SendCopyMovePageRequest)))
                {
                    if (((int)response.StatusCode) != 200)
                    {
                        // Decode error
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static string PagePartToString(PagePart part)
        {
            switch (part)
            {
                case PagePart.Image:
                    return "img";
                case PagePart.Text:
                    return "txt";
                case PagePart.Locations:
                    return "loc";
                case PagePart.Thumbnail:
                    return "lft";
                default:
                    // An unknown page part fails before any URL is sent.
                    throw new ArgumentException("Page Part is invalid.", "part");
            }
        }

        internal static string PagePartToContentType(PagePart part)
        {
            switch (part)
            {
                case PagePart.Image:
                    return "application/octet-stream";
                case PagePart.Text:
                    return "text/plain; charset=\"utf-16le\"";
                case PagePart.Locations:
                    return "application/vnd.obnevio.loc";
                case PagePart.Thumbnail:
                    return "application/vnd.obnevio.lft";
                default:
                    throw new ArgumentException("Page Part is invalid.", "part");
            }
        }


        /// <summary>
        /// The reference parameter is not used when building the writer.
        /// </summary>
        internal static TextWriter WriteTextPagePart(HttpUrl url, int pageNum, string lockToken, object reference,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(PagePart.Text));
            return new ObnevioTextWriteStream(url, PagePartToContentType(PagePart.Text), lockToken, session);
        }

        internal static ObnevioLocationWriteStream WriteLocationsPagePart(
            HttpUrl url, int pageNum, string lockToken,
            LocationDataFormat locFormat, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(PagePart.Locations));
            url.InsertQuery("locformat", (int)locFormat);
            return new ObnevioLocationWriteStream(url, PagePartToContentType(PagePart.Locations), lockToken,
                locFormat, session);
        }

        internal static Stream WritePagePart(
            HttpUrl url, int pageNum, PagePart pagePart, long size, string lockToken,
            ISession session, LocationDataFormat locFormat = LocationDataFormat.Binary)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Text is written through WriteTextPagePart, which returns a TextWriter, so this
            // byte-stream path rejects it.
            if (pagePart == PagePart.Text)
            {
                throw new InvalidOperationException("Text pages don't support this operation.");
            }

            // JSON word locations can only be written to servers at LF_104 or later; older servers
            // get a clear UnsupportedFeatureException instead of a failed upload.
            if (pagePart == PagePart.Locations && locFormat == LocationDataFormat.JSON && SessionHelper.GetLFVersion(session) < LFVersion.LF_104)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_104);
            }

            url.InsertQuery("pg", pageNum);
            url.InsertQuery("ppart", PagePartToString(pagePart));
            // The locformat query is added only for Locations, matching ReadPagePart, so other
            // page parts keep the same URL shape.
            if (pagePart == PagePart.Locations)
            {
                url.InsertQuery("locformat", (int)locFormat);
            }
            return new ObnevioWriteStream(url, PagePartToContentType(pagePart), size, lockToken, session);
        }

        internal static int ReadVersionFromHref(string href)
        {
            // The version number is the last path segment of the Location href. For example
            // ".../version/7" gives 7. Int32.Parse throws if that segment is not an integer, and a
            // trailing slash leaves an empty last segment, which also throws.
            string[] parts = href.Split(new[] { '/' });
            return Int32.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
        }

        internal static HttpUrl GetEntryUri(int entryId)
        {
            return new HttpUrl(String.Format(CultureInfo.InvariantCulture, "/+LF/entry/{0}",
                entryId));
        }
    }
}
