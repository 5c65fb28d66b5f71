/*
 * Represents one repository document on the client side. It caches the document's
 * electronic-document details, page count, version-control state, record status and lock state,
 * and turns each operation into HTTP requests sent through the session. Most operations first
 * check that the object is not new and that the session is connected. They then build a URL with
 * GetUri or Entry.GetUri, hand it to a static helper such as Document or DocumentSignature, and
 * update the cached fields only after that call returns. Locks come in two kinds: ordinary locks
 * handled by the base class, and persistent locks held in persistLock and loaded lazily whenever
 * lockType says Persistent. The cached page count is adjusted locally after each page edit rather
 * than re-read from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

using MileVia.Security.Principal;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Upload;

namespace Obnevio.RepositoryAccess
{
    /// <remarks>
    /// Although this object is marked as being <see cref="System.Serializable">Serializable</see>,
    /// I cannot guarantee that this class will fully support serialization since there are many
    /// cases where the object cannot be serialized, yet no exception is raised. As such, I simply
    /// tried to make everything serializable, but cannot attest to the success of this functionality.
    /// <include file="HTMLFilter.xml" path='document_info/class[@name="DocumentInfo"]/*'/>
    /// </remarks>
    [Serializable]
    public class DocumentInfo
        : EntryInfo, IDocumentInfo, IEntryInfo, IDocumentContents
    {
        /// <summary>
        /// Cached persistent lock, null until first needed. The lock getters, Refresh and
        /// LockInternal create it when lockType is Persistent. Unlock, UnlockAllPlocks and Refresh
        /// set it back to null. It travels through serialization under the key PersistentLock.
        /// </summary>
        internal PersistentLock         persistLock;     // in-memory copy of lock

        /// <summary>
        /// Returns this object typed as IDocumentInfo. Public members such as AppendPage,
        /// InsertPage and LockPersistently use it to reach the explicit interface members that hold
        /// the real logic, then cast the result back to the concrete type.
        /// </summary>
        private IDocumentInfo Interface
        {
            get
            {
                return this;
            }
        }

        /// <include file='general.xml' path='comments/constructor[@name="DocumentInfo::ISession"]/*' />
        public DocumentInfo(ISession session)
            : base(session)
        {
            // Only the entry type is set here; path and id keep whatever the base constructor
            // gives them.
            EntryType = EntryType.Document;
        }

        /// <include file='general.xml' path='comments/constructor[@name="DocumentInfo::Int32Redux::ISession"]/*' />
        public DocumentInfo(int docId, ISession session)
            : this(null, docId, session)
        {

        }

        /// <summary>
        /// Path-only form: passes id 0 to the shared three-argument constructor.
        /// </summary>
        internal DocumentInfo(string path, ISession session)
            : this(path, 0, session)
        {

        }

        /// <summary>
        /// Shared constructor behind the id-only and path-only forms. From the id-only form path is
        /// null; from the path-only form docId is 0.
        /// </summary>
        internal DocumentInfo(string path, int docId, ISession session)
            : base(session)
        {
            Path    = path;
            Id      = docId;
            EntryType = EntryType.Document;
        }

       /// <include file='general.xml' path='comments/constructor[@name="DocumentInfo::SerializationInfoStreamingContext"]/*' />
        [System.Security.SecurityCritical]
        protected DocumentInfo(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Reads back the lock written by GetObjectData. The key string here must match the one
            // used there, or deserialization fails to find the value.
            persistLock = (PersistentLock) info.GetValue("PersistentLock", typeof(PersistentLock));
        }

        /// <summary>
        /// Writes the base entry state first, then the cached persistent lock, which may be null.
        /// The deserializing constructor reads it back under the same key.
        /// </summary>
        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PersistentLock", persistLock);
        }


        /// <include file="auditing.xml" path="comments/group[@name='Locks']/member[@name='EntryInfo::LockToken']/node()" />
        public override string LockToken
        {
            get
            {
                // For a persistently locked document the token comes from the persistent lock,
                // loaded on first use with Refresh(false). In every other lock state the base
                // class token is used.
                if (IsPersistentlyLocked == true)
                {
                    if (persistLock == null)
                    {
                        persistLock = new PersistentLock(Id, Session);
                        persistLock.Refresh(false);
                    }

                    // The token is given out only when the lock's owner equals the session user's
                    // identity. A persistent lock held by another user yields null, and callers
                    // such as DeletePages and WriteEdoc pass that null on as their lock token.
                    // LockInternal also relies on this: a non-empty token means the session owns
                    // the persistent lock.
                    if (persistLock.LFOwner == Session.LFUserIdentity)
                    {
                        return persistLock.LockToken;
                    }

                    return null;    // only works if locked by user
                }
                else
                {
                    return base.LockToken;
                }
            }
        }

        /// <include file="auditing.xml" path="comments/group[@name='Locks']/member[@name='EntryInfo::LockedExtent']/node()" />
        public override LockExtent LockedExtent
        {
            get
            {
                // Same lazy load as LockToken, but here the extent is returned no matter who owns
                // the persistent lock.
                if (IsPersistentlyLocked == true)
                {
                    if (persistLock == null)
                    {
                        persistLock = new PersistentLock(Id, Session);
                        persistLock.Refresh(false);
                    }

                    return persistLock.Extent;
                }
                else
                {
                    return base.LockedExtent;
                }
            }
        }

        /// <include file='general.xml' path='comments/property[@name="ElecDocumentSize"]/*' />
        /// <seealso cref="ElectronicDocument"/>
        public Int64 ElecDocumentSize
        { 
            get
            {
                // WriteEdoc sets this cached size to the announced upload size before any data is
                // written. DeleteEdoc resets it to 0.
                return elecSize;
            }
        }

        /// <include file='general.xml' path='comments/property[@name="Extension"]/*' />
        public string Extension
        {
            get
            {
                return elecExtension;
            }
            set
            {
                // Null is rejected but an empty string is accepted. The Extension bit is OR-ed
                // into setProps only when the value actually differs, so assigning the same
                // extension marks nothing as changed.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (elecExtension != value)
                {
                    elecExtension = value;
                    setProps |= EntryProperties.Extension;
                }
            }
        }

        /// <include file='general.xml' path='comments/property[@name="ElecDocumentLastModifiedUtc"]/*' />
        public DateTime ElecDocumentLastModifiedUtc
        {
            get
            {
                return elecLastModified;
            }
            set
            {
                // The value is stored through ToUniversalTime. A DateTime of Kind Utc is kept as
                // is, while Local or Unspecified values are shifted by the machine's offset. The
                // EdocLastModified bit is added to setProps only when the comparison finds a
                // difference.
                if (elecLastModified != value)
                {
                    elecLastModified = value.ToUniversalTime();
                    setProps |= EntryProperties.EdocLastModified;
                }
            }
        }

        /// <include file='general.xml' path='comments/property[@name="ElecDocumentLastModified"]/*' />
        public DateTime ElecDocumentLastModified
        {
            get
            {
                // DateTime.MinValue stands for "no date" and is passed through unconverted in both
                // directions, so it is never shifted by the session locale's offset.
                if (ElecDocumentLastModifiedUtc == DateTime.MinValue)
                {
                    return ElecDocumentLastModifiedUtc;
                }
                // Other values are converted with the session's locale rather than the local
                // machine's time zone.
                return Session.GetSessionLocale().ToLocalTime(ElecDocumentLastModifiedUtc);
            }
            set
            {
                // Local input is turned back into UTC through the session locale and stored
                // through the UTC property, so the change-flag logic stays in one place.
                ElecDocumentLastModifiedUtc = value == DateTime.MinValue ? DateTime.MinValue : Session.GetSessionLocale().ToUniversalTime(value);
            }
        }

        /// <include file='general.xml' path='comments/property[@name="IsElectronicDocument"]/*' />
        public bool IsElectronicDocument
        {
            get
            {
                // A document counts as electronic if a MIME type is cached or the size is
                // positive. For example, WriteEdoc("text/plain", 0) still makes this true because
                // the MIME type is non-empty. elecMime.Length would throw on null; the MimeType
                // setter, WriteEdoc and DeleteEdoc only ever store non-null strings.
                return elecMime.Length > 0 || elecSize > 0;
            }
        }

        /// <include file='general.xml' path='comments/property[@name="IsRecord"]/*' />
        public bool IsRecord
        {
            get
            {
                // A nonzero record folder id marks a record. SetRecord stores the document's own
                // Id here and UnsetRecord resets it to 0, so IsRecord changes without a refresh.
                return recordFolderId_ != 0;
            }
        }

        /// <include file='general.xml' path='comments/property[@name="MimeType"]/*' />
        public string MimeType
        {
            get
            {
                return elecMime;
            }
            set
            {
                // Same rules as Extension: null throws, and the Mimetype bit is set in setProps
                // only on a real change.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else if (value != elecMime)
                {
                    elecMime = value;
                    setProps |= EntryProperties.Mimetype;
                }
            }
        }

        /// <include file='general.xml' path='comments/property[@name="PageCount"]/*' />
        /// <seealso cref="GetPageInfo"/>
        /// <seealso cref="GetPageInfos()"/>
        /// <seealso cref="GetPageInfos(PageRange)"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="PageSet"/>
        public int PageCount
        {
            get
            {
                return pageCount_;
            }
        }
        
        /// <include file='general.xml' path='comments/property[@name="AllPages"]/*' />
        public PageSet AllPages
        {
            get
            {
                // Builds the set 1..pageCount_ from the cached count; for example, a 5-page
                // document gives one range 1–5. With no pages it returns an empty set. The page
                // methods check requests against this with IsSubsetOf, so their validation is only
                // as current as pageCount_.
                if (pageCount_ != 0)
                {
                    return new PageSet(new PageRange(1, pageCount_));
                }
                else
                {
                    return new PageSet();
                }
            }
        }

        /// <summary>
        /// Loads the persistent lock on first access when lockType is Persistent. Otherwise it
        /// returns whatever is cached, which is null after Unlock or after a Refresh that found no
        /// persistent lock.
        /// </summary>
        IPersistentLock IDocumentInfo.PersistentLock
        {
            get
            {
                if (IsPersistentlyLocked == true && persistLock == null)
                {
                    persistLock = new PersistentLock(Id, Session);
                    persistLock.Refresh(false);
                }

                return persistLock;
            }
        }

        /// <include file='general.xml' path='comments/property[@name="PersistentLock"]/*' />
        public PersistentLock PersistentLock
        {
            get
            {
                // Goes through the interface member so the lazy load runs, then casts back. The
                // cast holds because the backing field is declared as PersistentLock.
                return (PersistentLock)Interface.PersistentLock;
            }
        }

        /// <include file="auditing.xml" path="comments/group[@name='Locks']/member[@name='EntryInfo::IsPersistentlyLocked']/node()" />
        public bool IsPersistentlyLocked
        {
            get
            {
                // Reads the cached lock-type column. LockInternal sets it to Persistent; Unlock
                // and UnlockAllPlocks reset it to None when it was Persistent.
                return lockType == LockTypeColumn.Persistent;
            }
        }

        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::IsCheckedOut"]/*'/>
        public bool IsCheckedOut
        {
            get
            {
                return isCheckedOut;
            }
        }


        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::CurrentVersion"]/*'/>
        public int CurrentVersion
        {
            get
            {
                // Version number cached from the server; 0 means unversioned.
                // PutUnderVersionControl sets 1, CheckIn stores the number the server returns, and
                // Revert stores the requested version.
                return currentVer;
            }
        }

        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::CheckedOutBy"]/*'/>
        public System.Security.Principal.SecurityIdentifier CheckedOutBy
        {
            get
            {
                // The stored identifier is converted to a SecurityIdentifier only when a checkout
                // holder is recorded; otherwise the result is null.
                if (checkedOutBy != null)
                {
                    return checkedOutBy.ToSid();
                }

                return null;
            }
        }

        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::LFCheckedOutBy"]/*'/>
        public LFSecurityIdentifier LFCheckedOutBy
        {
            get
            {
                return checkedOutBy;
            }
        }


        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::IsUnderVersionControl"]/*'/>
        public bool IsUnderVersionControl
        {
            get
            {
                // Depends on currentVer staying 0 until PutUnderVersionControl, CheckIn or Revert
                // sets it.
                return CurrentVersion != 0;
            }
        }

        #region methods

        /// <include file="auditing.xml" path="comments/group[@name='FolderCreator']/member[@name='DocumentInfo::Create3']/node()" />
        public override void Create(IFolderInfo parent, string name, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The checks run in a fixed order, which decides the exception a caller sees. The
            // object must be new, the session connected, and the parent non-null and itself not
            // new.
            if (IsNew == false)
            {
                throw new System.InvalidOperationException("Only new objects support this operation");
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }
            else if (parent.IsNew)
            {
                throw new System.ArgumentException("Document cannot be created under invalid folder.", "parent");
            }
            // The name is preprocessed before validation, so the check sees the exact string that
            // will be stored. The document takes the parent's volume, and its path is the parent
            // path joined with the name.
            name = Entry.PreprocessEntryName(name);
            if (Entry.IsValidEntryName(name) == false)
            {
                throw new System.ArgumentException("Document name is invalid.", "name");
            }
            Name = name;
            VolumeName = parent.VolumeName;
            Path = EntryPath.Make(parent.Path, name);
            // The server-side creation reads the Name, VolumeName and Path assigned just above, so
            // those assignments must come first.
            Entry.MakeDocFolderWithLock(this, options);
        }
        /// <include file="auditing.xml" path="comments/group[@name='FolderCreator']/member[@name='DocumentInfo::Create4']/node()" />
        public void Create(FolderInfo parent, string name, string volumeName, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same checks as the IFolderInfo overload. The only difference is that the volume
            // comes from the caller instead of the parent.
            if (IsNew == false)
            {
                throw new System.InvalidOperationException("Only new objects support this operation");
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }
            else if (parent.IsNew)
            {
                throw new System.ArgumentException("Document cannot be created under invalid folder.", "parent");
            }
            name = Entry.PreprocessEntryName(name);
            if (Entry.IsValidEntryName(name) == false)
            {
                throw new System.ArgumentException("The entry name is invalid", "name");
            }
            Name = name;
            VolumeName = volumeName;
            Path = EntryPath.Make(parent.Path, name);
            Entry.MakeDocFolderWithLock(this, options);
        }
        /// <include file="Document/Document.xml" path="comments/exclude[@platform='nslf']/member[@name='DocumentInfo::Create'][1]/node()"/>
        public void Create(CreateDocumentContent documentContent, out CreateDocumentContent createdContent)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew == false)
            {
                throw new System.InvalidOperationException("Only new objects support this operation");
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (documentContent == null)
            {
                throw new System.ArgumentNullException("documentContent");
            }

            // Creation from an upload description. Volume and path are copied from
            // documentContent, and Document.MakeDocUsingUploadFile does the server work and fills
            // createdContent.
            VolumeName = documentContent.VolumeName;
            Path = documentContent.Path;
            Document.MakeDocUsingUploadFile(this, documentContent, out createdContent);
        }

        /// <include file="auditing.xml" path="comments/group[@name='FolderCreator']/member[@name='DocumentInfo::Create1']/node()" />
        public void Create(string path, string volumeName, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew == false)
            {
                throw new System.InvalidOperationException("Only new objects support this operation");
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (path == null)
            {
                throw new System.ArgumentNullException("path");
            }

            // The path is normalized first so that Split and the stored Path agree. The final
            // component of the normalized path becomes Name.
            Path = EntryPath.Normalize(path);
            string parentPath;
            EntryPath.Split(Path, out parentPath, out string name);
            Name = name;
            VolumeName = volumeName;

            Entry.MakeDocFolderWithLock(this, options);
        }


        /// <include file='general.xml' path='comments/method[@name="DocumentInfo::Refresh"]/*' />
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The base refresh runs first. IsPersistentlyLocked is tested only afterwards, so the
            // decision uses whatever lock state the base refresh leaves behind.
            base.Refresh(keepChanges);
            
            // The persistent lock is rebuilt and reloaded from the server, or dropped. Either way
            // no cached lock survives a refresh, and keepChanges never applies to it.
            if (IsPersistentlyLocked == true)
            {
                persistLock = new PersistentLock(Id, Session);
                persistLock.Refresh(false);
            }
            else
            {
                persistLock = null;
            }
        }

        /// <summary>
        /// Matches a name that already ends in an extension: any character, a dot, then 1 to 4
        /// ASCII letters or digits at the end. For example, "scan.pdf" matches, while "scan" and
        /// "archive.backup" (six characters after the dot) do not. The leading unescaped dot needs
        /// one character before the literal dot, so ".pdf" alone does not match.
        /// </summary>
        private static readonly Regex reDocWithExt = new Regex(@".\.[A-Za-z0-9]{1,4}$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::AppendPage'][@exclude='NoETag']/node()" />
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32, Boolean)"/>
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, Int32)"/>
        public PageInfo AppendPage()
        {
            // Forwards to the explicit IDocumentInfo.AppendPage, which holds the checks and the
            // server call. The cast back holds because that member always creates a PageInfo.
            return (PageInfo)Interface.AppendPage();
        }

        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::CopyPagesTo1"]/*' />
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="PageSet"/>        
        public void CopyPagesTo(PageRange pageRange, DocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Defaults copyAnnotations to true and wraps the range in a one-range PageSet.
            CopyPagesTo(new PageSet(pageRange), destination, destPageNum, true);
        }
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::CopyPagesTo2"]/*' />
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="PageSet"/>
        public void CopyPagesTo(PageRange pageRange, DocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            // A null range is rejected here because the PageSet constructor would otherwise
            // receive it.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (pageRange == null)
            {
                throw new System.ArgumentNullException("pageRange");
            }
            CopyPagesTo(new PageSet(pageRange), destination, destPageNum, copyAnnotations);
        }
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::CopyPagesTo3"]/*' />
        /// <seealso cref="GetPageInfos(PageSet)"/>
        public void CopyPagesTo(PageSet pageSet, DocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CopyPagesTo(pageSet, destination, destPageNum, true);
        }
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::CopyPagesTo4"]/*' />
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="PageSet"/>
        public void CopyPagesTo(PageSet pageSet, DocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Validation order: identity and connection, null arguments, then ranges. destPageNum
            // must be 1..Int32.MaxValue-1 and at most one past the destination's last page; for
            // example, with a 3-page destination, 4 appends and 5 throws. Every source page must
            // lie within 1..PageCount of this document.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet == null)
            {
                throw new System.ArgumentNullException("pageSet");
            }
            else if (destination == null)
            {
                throw new System.ArgumentNullException("destination");
            }
            else if (destination.IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (destPageNum < 1 || destPageNum > Int32.MaxValue - 1)
            {
                throw new System.ArgumentOutOfRangeException("destPageNum");
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new System.ArgumentOutOfRangeException("pageSet");
            }
            else if (destPageNum > destination.PageCount + 1)
            {
                throw new System.ArgumentOutOfRangeException("destPageNum");
            }
            else if (pageSet.RangeCount < 1)
            {
                // An empty set sends nothing. Because this test comes last, an empty set paired
                // with a bad destPageNum still throws.
                return;
            }

            // The source URL carries the page set in its pg query, in the set's string form. The
            // destination URL is built from the destination's path and carries the insertion page
            // number.
            HttpUrl fromUrl = GetUri();
            fromUrl.InsertQuery("pg", pageSet.ToString());
            HttpUrl toUrl = Entry.GetUri(destination.Path);
            toUrl.InsertQuery("pg", destPageNum);

            // The id-based URLs of both documents are sent along with the page URLs. Only the
            // destination's lock token is passed; the source token slot is null for a copy.
            Document.SendCopyMovePageRequest(fromUrl, toUrl,
                GetUri(), Entry.GetUri(destination.Id), 
                "XCOPYPAGE", null, destination.LockToken,
                copyAnnotations, Session);

            // Only the destination's cached count grows, by the total number of pages copied. For
            // example, copying ranges 1–2 and 5 adds 3. This document's count is unchanged.
            destination.pageCount_ += pageSet.GetTotalPageCount();
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeletePage1']/node()"/>
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        public void DeletePage(int pageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // pageNum is range-checked here before the one-page set is built. DeletePages then
            // checks the set against AllPages, so a page beyond PageCount throws there.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new System.ArgumentOutOfRangeException("pageNum");
            }

            PageSet pages = new PageSet();
            pages.AddPage(pageNum);
            DeletePages(pages);
        }

        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::DeletePage2"]/*' />
        public void DeletePages(PageSet pageSet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null set throws, and a set reaching past PageCount throws
            // ArgumentOutOfRangeException. An empty set returns without a request.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet == null)
            {
                throw new System.ArgumentNullException("pageSet");
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new System.ArgumentOutOfRangeException("pageSet");
            }
            else if (pageSet.RangeCount == 0)
            {
                return;
            }

            // The delete is sent with this document's lock token and no options. The cached count
            // drops by the pages removed only after the call returns; for example, deleting 2–4
            // from a 10-page document leaves 7.
            Document.DeletePageFromServer(GetUri(), pageSet, LockToken, PageDeletionOptions.None, Session);
            pageCount_ -= pageSet.GetTotalPageCount();
        }

        /// <include file='Document/Document.xml' path='comments/exclude[@platform="nslf"]/method[@name="DocumentInfo::DeletePage3"]/*' />
        public void DeletePages(PageRange pageRange)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A null range is rejected before it reaches the PageSet constructor.
            if (pageRange == null)
            {
                throw new System.ArgumentNullException("pageRange");
            }
            DeletePages(new PageSet(pageRange));
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeletePage1']/node()" />
        public void DeletePage(int pageNum, PageDeletionOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Same checks and one-page set as DeletePage(int), but the options are passed through
            // to the set-based overload.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageNum < 1 || pageNum > Int32.MaxValue - 1)
            {
                throw new System.ArgumentOutOfRangeException("pageNum");
            }

            PageSet pages = new PageSet();
            pages.AddPage(pageNum);
            DeletePages(pages, options);
        }
        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeletePage2']/node()" />
        public void DeletePages(PageSet pageSet, PageDeletionOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet == null)
            {
                throw new System.ArgumentNullException("pageSet");
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new System.ArgumentOutOfRangeException("pageSet");
            }
            else if (pageSet.RangeCount == 0)
            {
                return;
            }

            // As in DeletePages(PageSet), except the caller's deletion options are sent to the
            // server.
            Document.DeletePageFromServer(GetUri(), pageSet, LockToken, options, Session);
            pageCount_ -= pageSet.GetTotalPageCount();
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeletePage3']/node()" />
        public void DeletePages(PageRange pageRange, PageDeletionOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null range is rejected before wrapping, then the options overload does the work.
            if (pageRange == null)
            {
                throw new System.ArgumentNullException("pageRange");
            }
            DeletePages(new PageSet(pageRange), options);
        }

        /// <summary>
        ///     Puts this document under version control and sets it as a record
        /// </summary>
        /// <seealso cref="UnsetRecord()"/>
        /// <seealso cref="GetRecordProperties()"/>
        public void SetRecord()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The version check runs before the identity and connection checks. Servers reporting
            // LF_103 or earlier get an UnsupportedFeatureException naming LF_104.
            if (Session.GetLFVersion() <= LFVersion.LF_103)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_104);
            }
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            // A document that is already a record makes this throw a plain Exception, not an
            // InvalidOperationException.
            if (IsRecord == true)
            {
                throw new Exception("The document is already a record.");
            }

            // The request goes to the id-based URL with setrecord=setrecord. UnsetRecord uses the
            // same URL with the value unsetrecord.
            HttpUrl uri = Entry.GetUri(Id);
            uri.InsertQuery("setrecord", "setrecord");

            using (HttpClient.HttpRequest req = Session.CreateRequest(uri))
            {
                req.Method = "POST";
                // An If header with the untagged lock token is added only when LockToken is
                // non-empty.
                if (string.IsNullOrEmpty(LockToken) == false)
                {
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }

                using (HttpClient.HttpResponse res = Session.SendRequest(req))
                {
                    // Only 204 No Content counts as success; any other status is decoded into an
                    // exception. The using blocks dispose the response and request either way.
                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent)    // HTTP 204
                        throw ProtocolUtil.DecodeError(res);
                }
            }

            // Storing the document's own Id as the record folder id is enough to make IsRecord
            // true without a refresh.
            recordFolderId_ = Id;
        }

        /// <summary>
        ///     Removes the record status of this document but keeps it under version control
        /// </summary>
        /// <seealso cref="SetRecord()"/>
        /// <seealso cref="GetRecordProperties()"/>
        public void UnsetRecord()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (Session.GetLFVersion() <= LFVersion.LF_103)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_104);
            }
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            // The mirror of SetRecord: it requires the document to already be a record, and
            // otherwise throws a plain Exception.
            if (IsRecord == false)
            {
                throw new Exception("This operation need to be set on a record.");
            }

            HttpUrl uri = Entry.GetUri(Id);
            uri.InsertQuery("setrecord", "unsetrecord");

            using (HttpClient.HttpRequest req = Session.CreateRequest(uri))
            {
                req.Method = "POST";
                if (string.IsNullOrEmpty(LockToken) == false)
                {
                    req.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(LockToken));
                }

                using (HttpClient.HttpResponse res = Session.SendRequest(req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.NoContent)    // HTTP 204
                        throw ProtocolUtil.DecodeError(res);
                }
            }

            // Resetting to 0 makes IsRecord false locally once the server has answered 204.
            recordFolderId_ = 0;
        }

        public Records.RecordProperties GetRecordProperties()
        {
            return (Records.RecordProperties)Interface.GetRecordProperties();
        }

        Records.IRecordProperties IDocumentInfo.GetRecordProperties()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Requires identity and record status, but checks no connection itself. The properties
            // are loaded at once with Refresh(false).
            if (IsNew == true)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsRecord == false)
            {
                throw new InvalidOperationException("Operation only valid for records.");
            }

            Records.RecordProperties rp = new Records.RecordProperties(Id, Session);
            rp.Refresh(false);

            return rp;
        }

        /// <remarks>
        ///     In some version of the system, this is known as renditions.
        /// </remarks>
        /// <seealso cref="EdocMetadata"/>
        public VersionGroup TryGetVersionGroup()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // The request is the document URL with vgroupid set to 0. What comes back when there
            // is no group is decided by Document.GetVersionGroupFromServer.
            HttpUrl uri = GetUri();
            uri.InsertQuery("vgroupid", 0);

            return Document.GetVersionGroupFromServer(uri, Session);
        }


        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::InsertPage'][@exclude='NoETag']/node()" />
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32, Boolean)"/>
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, Int32)"/>
        public PageInfo InsertPage(int newPageNumber)
        {
            // Forwards to the explicit IDocumentInfo.InsertPage, where the range checks live; the
            // result is always a PageInfo.
            return (PageInfo)Interface.InsertPage(newPageNumber);
        }


        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::Lock1"][1]/*' />
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::Lock1"][2]/*' />
        /// <include file="auditing.xml" path="comments/group[@name='Locks']/member[@name='DocumentInfo::Lock1']/node()" />
        public override void Lock(LockType type, TimeSpan? duration = default, string comment = null, LockExtent extent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Ordinary locks are refused while a persistent lock is recorded. The exception
            // carries code 9167, the same code LockInternal uses when persistent lock extents
            // overlap.
            if (IsNew)    // sanity check
            {
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (IsPersistentlyLocked)
            {
                throw new LockedObjectException(9167);
            }

            base.Lock(type, duration, comment, extent);
        }


        public void ExpandLockExtent(LockExtent lextent)
        {
            // Widens the current lock's extent without releasing it. For a persistent lock, the
            // new bits are OR-ed into the cached lock and saved to the server.
            if (IsPersistentlyLocked == true)
            {
                if (persistLock == null)
                {
                    persistLock = new PersistentLock(Id, Session);
                    persistLock.Refresh(false);
                }

                persistLock.Extent |= lextent;
                persistLock.Save();
            }
            else
            {
                // With no ordinary lock, any extent other than None is rejected. An extent equal
                // to the current one skips the server call. Otherwise the union is sent; for
                // example, holding extent A and adding B requests A|B.
                if (IsLocked == false && lextent != LockExtent.None)
                {
                    throw new ArgumentException("Can not change lock extent while the entry is not locked.");
                }
                else if (lextent != LockedExtent)
                {
                    LockExtent newLockExtent = (LockedExtent | lextent);

                    // A false result from EntryLock.Refresh is reported as an ArgumentException.
                    if (EntryLock.Refresh(newLockExtent) == false)
                    {
                        throw new ArgumentException("Fail to update lock extent.");
                    }
                }
            }
        }


        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::Unlock"]/*' />
        public override void Unlock()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The base unlock runs first. Only after it returns is the persistent state cleared
            // locally, so IsPersistentlyLocked, LockToken and PersistentLock stop reporting the
            // old lock without a refresh.
            base.Unlock();

            if (lockType == LockTypeColumn.Persistent)
            {
                lockType = LockTypeColumn.None;
            }
            persistLock = null;
        }


        /// <exclude platform="nslf"/>
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::UnlockAllPlocks"]/*' />
        public void UnlockAllPlocks()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Get all plocks
            var plockUri = GetPlockUri();
            // Fetches every persistent lock on the document from the plock URL.
            var pLocks = Document.GetPLocksFromServer(plockUri, Session);

            // Unlock Each one of them
            foreach (PersistentLock lockObject in pLocks)
            {
                // Each lock is released by its own token. If one release throws, the remaining
                // locks and the local cleanup below are skipped.
                Entry.Unlock(Id, lockObject.LockToken, Session);
            }

            // The ordinary lock is removed as well, so no lock of either kind stays cached.
            RemoveLock();

            // Clean the in-memory object so it does not mislead user.
            if (lockType == LockTypeColumn.Persistent)
            {
                // Reset only from Persistent, so any other lockType value is left as it is.
                lockType = LockTypeColumn.None;
            }
            persistLock = null;
        }

        /// <exclude platform="nslf"/>
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::LockPersistently1"]/*' />
        public PersistentLock LockPersistently(string comment, LockExtent lockExtent = LockExtent.All)
        {
            return (PersistentLock)Interface.LockPersistently(comment, lockExtent);
        }

        IPersistentLock IDocumentInfo.LockPersistently(string comment, LockExtent lockExtent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Passes a null ETag. LockPersistentlyWithCheck differs only in passing the entry's
            // current ETag to PersistentLock.Lock.
            return LockInternal(comment, null, lockExtent);
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::LockPersistently2']/node()" />
        public PersistentLock LockPersistentlyWithCheck(string comment, LockExtent lockExtent = LockExtent.All)
        {
            return (PersistentLock)Interface.LockPersistentlyWithCheck(comment, lockExtent);
        }

        IPersistentLock IDocumentInfo.LockPersistentlyWithCheck(string comment, LockExtent lockExtent = LockExtent.All)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same path as LockPersistently, but with this entry's ETag handed to the lock
            // request.
            return LockInternal(comment, ETag, lockExtent);
        }

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::MovePagesTo1']/node()" />
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32, Boolean)"/>
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, Int32)"/>
        public void MovePagesTo(PageRange pageRange, DocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // A null range is rejected before wrapping, and the set-based overload does the rest.
            if (pageRange == null)
            {
                throw new System.ArgumentNullException("pageRange");
            }
            MovePagesTo(new PageSet(pageRange), destination, destPageNum);
        }
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::MovePagesTo2']/node()" />
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, PageDeletionOptions)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, Int32, Boolean)"/>
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, Int32)"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="PageSet"/>
        public void MovePagesTo(PageSet pageSet, DocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Same checks in the same order as CopyPagesTo. destPageNum may be at most one past
            // the destination's last page, and an empty set returns without a request.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet == null)
            {
                throw new System.ArgumentNullException("pageSet");
            }
            else if (destination == null)
            {
                throw new System.ArgumentNullException("destination");
            }
            else if (destination.IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (destPageNum < 1 || destPageNum > Int32.MaxValue - 1)
            {
                throw new System.ArgumentOutOfRangeException("destPageNum");
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new System.ArgumentOutOfRangeException("pageSet");
            }
            else if (destPageNum > destination.PageCount + 1)
            {
                throw new System.ArgumentOutOfRangeException("destPageNum");
            }
            else if (pageSet.RangeCount == 0)
            {
                return;
            }

            // URLs are built exactly as in CopyPagesTo: the page set on the source, the insertion
            // point on the destination.
            HttpUrl fromUrl = GetUri();
            fromUrl.InsertQuery("pg", pageSet.ToString());
            HttpUrl toUrl = Entry.GetUri(destination.Path);
            toUrl.InsertQuery("pg", destPageNum);

            // The copy helper is used with XMOVEPAGE. Both lock tokens are sent because both
            // documents change, and the flag in the position where CopyPagesTo passes
            // copyAnnotations is fixed at true.
            Document.SendCopyMovePageRequest(fromUrl, toUrl,
                GetUri(), Entry.GetUri(destination.Id), 
                "XMOVEPAGE", LockToken, destination.LockToken, true, Session);
            // Both cached counts move by the same total; for example, moving 3 pages from a
            // 10-page document to a 2-page one leaves 7 and 5. If destination is this same object,
            // the two updates cancel out.
            pageCount_ -= pageSet.GetTotalPageCount();
            destination.pageCount_ += pageSet.GetTotalPageCount();
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::ReadEdoc'][@exclude='nslf']/node()" />
        /// <seealso cref="SetAlternateEdoc"/>
        /// <seealso cref="RemoveAlternateEdoc"/>
        /// <seealso cref="GetAlternateEdoc"/>
        public ObnevioReadStream ReadEdoc(StreamRange byteRange, out string contentType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // The range form buffers the whole response before returning, while the no-range
            // ReadEdoc streams it. The content type is taken from the stream after it is created.
            ObnevioReadStream s = new ObnevioReadStream(GetUri(), byteRange, Session, ResponseStreamMode.BufferEntireResponse);
            contentType = s.ContentType;

            return s;
        }

        /// <exclude platform="nslf"/>
        /// <seealso cref="GetAlternateEdocReader()"/>
        [Obsolete("please use GetAlternateEdocs()", false)]
        public AlternateEdocReader GetAlternateEdocReader()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Builds the same reader as GetAlternateEdocs, with 0 as the second argument.
            return new AlternateEdocReader(Id, 0, Session);
        }

        public AlternateEdoc CreateAlternateEdoc(string altEdocName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (string.IsNullOrEmpty(altEdocName) == true)
            {
                throw new ArgumentException("Alternate edoc name cannot be null or empty.", "altEdocName");
            }

            // The object is built locally, with 0 as its third argument, then created on the
            // server. It is returned only if the server call does not throw.
            AlternateEdoc edoc = new AlternateEdoc(Id, altEdocName, 0, Session);
            
            Document.CreateAlternateEdocToServer(edoc, Session);

            return edoc;
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::WriteEdoc1'][@exclude='nslf']/node()" />
        public Stream WriteEdoc(string contentType, Int64 size)
        {
            // Defaults generateText to false.
            return WriteEdoc(contentType, size, false);
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::WriteEdoc2']/node()" />
        public Stream WriteEdoc(string contentType, Int64 size, bool generateText)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (contentType == null)
            {
                throw new System.ArgumentNullException("contentType");
            }
            else if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            // Size and MIME type are cached before the stream opens or any data is written.
            // IsElectronicDocument and ElecDocumentSize reflect the new content as soon as this
            // returns.
            elecSize = size;
            elecMime = contentType;

            Dictionary<string, object> headers = new Dictionary<string, object>();
            // Text generation is requested by adding the X-LF-GenerateText header with value T.
            // Without it the dictionary stays empty.
            if (generateText == true)
            {
                headers.Add("X-LF-GenerateText", "T");
            }

            // Returns an open PUT stream to the document URL carrying the declared size and the
            // lock token. The caller writes the content and disposes the stream, as the stream
            // overload below does.
            return new ObnevioWriteStream(GetUri(), contentType, 
                size, LockToken,
                headers, Session, "PUT");
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::WriteEdoc3'][@exclude='nslf']/node()" />
        public void WriteEdoc(string contentType, Int64 size, Stream stream)
        {
            WriteEdoc(contentType, size, stream, false);
        }
        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::WriteEdoc4'][@exclude='nslf']/node()" />
        public void WriteEdoc(string contentType, Int64 size, Stream stream, bool generateText)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Copies the source from its current position to its end. Disposing destStream at the
            // end of the using block ends the upload.
            using (Stream destStream = WriteEdoc(contentType, size, generateText))
            {
                stream.CopyTo(destStream);
            }
        }

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::Index'][@exclude='nslf']/node()" />
        public void Index()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Indexing uses a fixed server path with the document id as a query, not the
            // document's own URL.
            HttpUrl uri = new HttpUrl("/+LF/index/doc");
            uri.InsertQuery("id", Id);
            
            Document.SendIndexRequest(uri, Session);
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetTagWatermarks']/node()" />
        public TagWatermarkCollection GetTagWatermarks()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // The tag=watermarks query on the document URL selects the watermark data.
            HttpUrl url = GetUri();
            url.InsertQuery("tag", "watermarks");

            return Document.GetTagWatermarksFromServer(url, Session);
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeleteEdoc'][@exclude='nslf']/node()" />
        public void DeleteEdoc()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // The server is contacted only when the cached size is nonzero. With a size of 0, the
            // call only clears local state.
            if (elecSize != 0)
            {
                Document.DeleteEdocFromServer(GetUri(), LockToken, Session);
            }
            // The extension and MIME type are cleared whether or not a request was sent, so
            // IsElectronicDocument is false afterwards.
            elecExtension = "";
            elecMime = "";
            // reset size to indicate we know there is no edoc:
            elecSize = 0;
        }

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::DeleteAlternateEdoc'][@exclude='nslf']/*" />
        /// <seealso cref="GetAlternateEdoc"/>
        /// <seealso cref="GetAlternateEdocReader()"/>
        /// <seealso cref="SetAlternateEdoc"/>
        public void DeleteAlternateEdoc(string altEdocName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (string.IsNullOrEmpty(altEdocName) == true)
            {
                throw new ArgumentException("Alternate edoc name cannot be null or empty.", "altEdocName");
            }

            // The alternate edoc is named in the altedoc query of the document URL and deleted
            // under this document's lock token.
            HttpUrl uri = GetUri();
            uri.InsertQuery("altedoc", altEdocName);

            Document.DeleteAltEdocFromServer(uri, LockToken, Session);
        }


        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetVersionHistory']/node()" />
        public VersionHistory GetVersionHistory(VersionStatisticsFlag versionStatisticsFlag = VersionStatisticsFlag.None)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            HttpUrl uri = new HttpUrl("/+LF/history");
            // The history URL puts the id in its path, so a non-positive Id is rejected even on an
            // object that passed the IsNew check.
            if (Id > 0)
            {
                uri.AddPathComponent(Id);
            }
            else
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }

            return Document.GetVersionHistory(uri, Id, versionStatisticsFlag, Session);
        }


        /// <include file='Version/Version.xml' path='comments/method[@name="DocumentInfo::GetVersionDifferences1"]/*' />
        /// <include file='Version/Version.xml' path='comments/exception[@object="DocumentInfo" and @method="GetVersionDifferences1"]/*' />
        public DocumentDifferenceReport GetVersionDifferences(int version1, int version2)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Only identity and connection are checked. The version numbers go unvalidated into
            // the report constructor.
            return new DocumentDifferenceReport(Id, version1, version2, Session);
        }

        /// <include file='Version/Version.xml' path='comments/method[@name="DocumentInfo::GetVersionDifferences2"]/*' />
        /// <include file='Version/Version.xml' path='comments/exception[@object="DocumentInfo" and @method="GetVersionDifferences2"]/*' />
        public PageDifferenceReport GetVersionDifferences(int pageNumber, int version1, int version2)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Selects the page to compare by its page number within the document.
            return new PageDifferenceReport(Id, pageNumber, version1, version2, Session);
        }

        /// <include file='Version/Version.xml' path='comments/method[@name="DocumentInfo::GetVersionDifferences3"]/*' />
        /// <include file='Version/Version.xml' path='comments/exception[@object="DocumentInfo" and @method="GetVersionDifferences3"]/*' />
        public PageDifferenceReport GetVersionDifferences(long pageId1, long pageId2, int version1, int version2)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Selects the two pages by page id instead of by page number.
            return new PageDifferenceReport(Id, pageId1, pageId2, version1, version2, Session);
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::VerifyChecksums'][@exclude='nslf']/node()" />
        public DocumentChecksumReport VerifyChecksums()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // No identity or connection check here; the report is built from this object.
            return new DocumentChecksumReport(this);
        }


        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::CheckOut"]/*'/>
        public void CheckOut()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Checkout needs version control and is refused when the cached state already shows a
            // checkout.
            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (IsUnderVersionControl == false)
            {
                throw new InvalidOperationException("The document must be put under version control first.");
            }
            else if (IsCheckedOut)
            {
                throw new InvalidOperationException("The document is already checked out.");
            }

            // After CHECKOUT succeeds, the local flags are set and the session user, translated to
            // LFSecurityIdentifier, is recorded as the holder.
            Document.SendVersionControl(GetUri(), "CHECKOUT", LockToken, Session);
            isCheckedOut = true;
            checkedOutBy = (LFSecurityIdentifier)Session.LFUserIdentity.Translate(typeof(LFSecurityIdentifier));
        }


        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::CheckIn1"]/*'/>
        public void CheckIn()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Defaults to CheckInOptions.None, which also clears the checkout afterwards.
            CheckIn(CheckInOptions.None);
        }
                
                
        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::CheckIn2"]/*'/>
        public void CheckIn(CheckInOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (IsCheckedOut == false)
            {
                throw new InvalidOperationException("The document must be checked out first.");
            }

            // KeepCheckedOut is tested as a single bit, so it can be combined with other option
            // flags.
            bool keepCheckedOut = (options & CheckInOptions.KeepCheckedOut) != 0;
            // The server returns the new version number, which replaces the cached current
            // version.
            currentVer = Document.SendCheckInRequest(GetUri(), keepCheckedOut, Session);

            // The checkout holder and flag are cleared only when the document is not kept checked
            // out.
            if (keepCheckedOut == false)
            {
                checkedOutBy = null;
                isCheckedOut = false;
            }
        }


        /// <include file='auditing.xml' path='comments/group[@name="VersionControl"]/member[@name="DocumentInfo::UndoCheckOut"]/*'/>
        public void UndoCheckOut()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (IsCheckedOut == false)
            {
                throw new InvalidOperationException("The document must be checked out first.");
            }

            // Sends UNCHECKOUT and clears the checkout fields; currentVer keeps its value.
            Document.SendVersionControl(GetUri(), "UNCHECKOUT", LockToken, Session);
            checkedOutBy = null;
            isCheckedOut = false;
        }

        /// <include file="auditing.xml" path="comments/group[@name='VersionControl']/member[@name='DocumentInfo::Revert1']/node()" />
        /// <seealso cref="RevertOptions"/>
        /// <seealso cref="VersionInfo.Revert()"/>
        public void Revert(int version)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Reverts with no options, which works on any server version.
            Revert(version, RevertOptions.None);
        }

        /// <include file="auditing.xml" path="comments/group[@name='VersionControl']/member[@name='DocumentInfo::Revert2']/node()" />
        /// <include file="auditing.xml" path="comments/exception[@object='DocumentInfo' and @method='Revert2']/node()" />
        /// <seealso cref="RevertOptions"/>
        /// <seealso cref="VersionInfo.Revert()"/>
        public void Revert(int version, RevertOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // version must be at least 1. Options other than None need a server at LF_90 or later.
            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (version < 1)
            {
                throw new System.ArgumentOutOfRangeException("version");
            }
            else if (Session.GetLFVersion() < LFVersion.LF_90 && options != RevertOptions.None)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_90);
            }

            // Targets the version-specific URL. The options are added as an integer flags query
            // only when they are not None.
            HttpUrl uri = Entry.GetUri(Id, version);
            if (options != RevertOptions.None)
            {
                uri.InsertQuery("flags", (int)options);
            }

            // An UPDATE request does the revert. Afterwards the document is recorded as checked
            // out by the session user; for example, Revert(3) leaves CurrentVersion 3 and
            // IsCheckedOut true.
            Document.SendVersionControl(uri, "UPDATE", LockToken, Session);

            isCheckedOut = true;
            checkedOutBy = Session.LFUserIdentity;
            currentVer = version;
        }

        /// <include file="auditing.xml" path="comments/group[@name='VersionControl']/member[@name='DocumentInfo::PutUnderVersionControl']/node()" />
        public void PutUnderVersionControl()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (IsUnderVersionControl == false)
            {
                // Sent only for an unversioned document, so a second call is a no-op. The cached
                // version starts at 1.
                Document.SendVersionControl(GetUri(), "VERSION-CONTROL", LockToken, Session);
                currentVer = 1;
            }
        }

        private PersistentLock LockInternal(string comment, string etag, LockExtent lextent)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null comment is rejected before any lock state is touched.
            if (comment == null)
            {
                throw new System.ArgumentNullException("comment");
            }

            // If an ordinary lock is held, its extent is folded into the requested one and it is
            // released. For example, holding extent A and requesting B creates a persistent lock
            // on A|B.
            if (EntryLock != null)
            {
                lextent |= LockedExtent;
                Unlock();
            }
            else //update the values in document info to make sure this refresh works correctly
            {
                // With no ordinary lock, the entry is refreshed without keeping changes. That also
                // reloads persistLock, so the checks below see current server state.
                Refresh(false);
                // A non-empty token for a persistent lock means this session's user owns it (see
                // LockToken). The requested extent is merged into that lock and saved, and the
                // same lock is returned.
                if (IsPersistentlyLocked && string.IsNullOrEmpty(LockToken) == false)
                {
                    persistLock.Extent |= lextent;
                    persistLock.Save();
                    return persistLock;
                }

                // A persistent lock held by someone else conflicts only when its extent overlaps
                // the requested one. Without overlap, execution continues and a new persistent
                // lock is created.
                if (IsPersistentlyLocked && (lextent & persistLock.Extent) != 0)
                {
                    throw new LockedObjectException(9167);
                }
            }

            // The new lock is built from this entry and sent with the optional ETag.
            persistLock = new PersistentLock(this, comment, lextent, Session);
            persistLock.Lock(etag);

            // lockType is set only after Lock returns. If the lock request fails, the cached lock
            // type is unchanged, although any ordinary lock released above stays released.
            lockType = LockTypeColumn.Persistent;

            return persistLock;
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetAlternateEdoc'][@exclude='nslf']/node()" />
        /// <seealso cref="AlternateEdoc"/>
        /// <seealso cref="CreateAlternateEdoc(string)"/>
        /// <seealso cref="DeleteAlternateEdoc"/>
        /// <seealso cref="GetAlternateEdocReader()"/>
        public AlternateEdoc GetAlternateEdoc(string altEdocName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (string.IsNullOrEmpty(altEdocName) == true)
            {
                throw new ArgumentException("Alternate edoc name cannot be null or empty.", "altEdocName");
            }

            // The name is checked for null or empty here; the lookup itself is done by
            // Document.GetAlternateEdoc.
            return Document.GetAlternateEdoc(Id, altEdocName, Session);
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetAlternateEdocs'][@exclude='nslf']/node()" />
        public AlternateEdocReader GetAlternateEdocs()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Builds a reader over this document's alternate edocs, with 0 as the second argument.
            return new AlternateEdocReader(Id, 0, Session);
        }

        /// <exclude platform="nslf"/>
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::GetAnnotations"]/*' />
        public ICollection<AnnotationBase> GetAnnotations()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Annotations are fetched by document id through Annotation.GetForDocument.
            return Annotation.GetForDocument(Id, Session);
        }

        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::GetLocalName"][@exclude="nslf"]/*' />
        public string GetLocalName()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            string localName;
            // The extension is appended only when one is cached and the name does not already end
            // in one according to reDocWithExt. For example, Name "report" with Extension "pdf"
            // gives "report.pdf", while "report.pdf" is returned as is. A name ending in a longer
            // suffix such as ".backup" still gets the extension appended.
            if (string.IsNullOrEmpty(Extension) || reDocWithExt.IsMatch(Name) == true)
            {
                localName = Name;
            }
            else
            {
                localName = Name + "." + Extension;
            }

            return localName;
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetManifest1'][@exclude='nslf']/node()" />
        public byte[] GetManifest()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Same request as the overload below, with null in place of the target signature list.
            return DocumentSignature.GetManifest(GetUri(), null, Session);
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetManifest2'][@exclude='nslf']/node()" />
        public byte[] GetManifest(IEnumerable<DocumentSignatureInfo> targetSigs)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return DocumentSignature.GetManifest(GetUri(), targetSigs, Session);
        }

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetPageInfo']/node()" />
        /// <seealso cref="AppendPage"/>
        /// <seealso cref="DeletePages(PageSet)"/>
        /// <seealso cref="DeletePages(PageSet, Obnevio.RepositoryAccess.PageDeletionOptions)"/>
        /// <seealso cref="PageCount"/>
        /// <seealso cref="GetPageInfos()"/>
        /// <seealso cref="GetPageInfos(PageRange)"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="GetThumbnails(PageSet)"/>
        /// <seealso cref="PageInfo"/>
        /// <seealso cref="CopyPagesTo(PageSet, DocumentInfo, int)"/>
        /// <seealso cref="InsertPage(int)"/>
        /// <seealso cref="MovePagesTo(PageSet, DocumentInfo, int)"/>
        public PageInfo GetPageInfo(int pageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Reads one page through the set-based reader. GetPageInfos checks the number against
            // AllPages first, so a page outside 1..PageCount throws ArgumentOutOfRangeException
            // before any read.
            PageInfoReader reader = GetPageInfos(new PageSet(new int[] { pageNum }));
            PageInfo pageInfo = null;

            if (reader.Read() == true)
            {
                pageInfo = (PageInfo)reader.Item;
            }
            // The reader is closed after at most one item has been read.
            reader.Close();

            // A read that yields nothing becomes a repository exception carrying code 9021.
            if (pageInfo == null)
            {
                throw new ObnevioRepositoryException(9021);
            }
            // The page object is linked back to this document and given the document's current
            // lock token.
            pageInfo.parentDoc = this;
            pageInfo.LockToken = LockToken;

            return pageInfo;
        }

        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetPageInfos1']/node()" />
        /// <seealso cref="GetPageInfo"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="GetPageInfos(PageRange)"/>
        /// <seealso cref="PageInfoReader"/>
        /// <seealso cref="PageInfo"/>        
        public PageInfoReader GetPageInfos()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Reads every page in 1..PageCount; with no pages this is an empty set.
            return GetPageInfos(AllPages);
        }
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetPageInfos2']/node()" />
        /// <seealso cref="GetPageInfo"/>
        /// <seealso cref="GetPageInfos()"/>
        /// <seealso cref="GetPageInfos(PageSet)"/>
        /// <seealso cref="GetThumbnails(PageSet)"/>
        /// <seealso cref="PageInfoReader"/>
        /// <seealso cref="PageInfo"/>        
        public PageInfoReader GetPageInfos(PageRange pageRange)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetPageInfos(new PageSet(pageRange));
        }
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetPageInfos3']/node()" />
        /// <seealso cref="GetPageInfo"/>
        /// <seealso cref="GetPageInfos()"/>
        /// <seealso cref="GetPageInfos(PageRange)"/>
        /// <seealso cref="GetThumbnails(PageSet)"/>
        /// <seealso cref="PageInfoReader"/>
        /// <seealso cref="PageSet"/>
        /// <seealso cref="PageInfo"/>        
        public PageInfoReader GetPageInfos(PageSet pageSet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null set is treated as all pages, not rejected.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet == null)
            {
                return new PageInfoReader(this, 0, AllPages, Session);
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new ArgumentOutOfRangeException("pageSet");
            }
            else if (pageSet.RangeCount == 0)
            {
                // An empty set gives a reader over an empty set, with no id check.
                return new PageInfoReader(this, 0, new PageSet(), Session);
            }
            else if (Id > 0)
            {
                // The Id > 0 check covers objects that are not new but still have no positive id.
                return new PageInfoReader(this, 0, pageSet, Session);
            }
            else
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetSignatures']/node()" />
        public DocumentSignatureInfoCollection GetSignatures()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return DocumentSignature.GetSignatures(Id, Session);
        }




        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetStats'][@exclude='nslf']/node()" />
        public DocumentStatistics GetStatistics()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            return new DocumentStatistics(GetUri(), Session);
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetThumbnails1'][@exclude='nslf']/node()" />
        public ThumbnailReader GetThumbnails(PageRange pageRange)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetThumbnails(new PageSet(pageRange));
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GetThumbnails2'][@exclude='nslf']/node()" />
        public ThumbnailReader GetThumbnails(PageSet pageSet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (pageSet.IsSubsetOf(AllPages) == false)
            {
                throw new System.ArgumentOutOfRangeException("pageSet");
            }

            // Thumbnails come from a fixed path with the document id as a path component, not from
            // the document URL.
            HttpUrl uri = new HttpUrl("/+LF/thumbnails");
            uri.AddPathComponent(Id);
            return new ThumbnailReader(uri, pageSet, Session);
        }


        /// <include file='general.xml' path='comments/method[@name="DocumentInfo::GetTokenSubsstitutionContext"]/*' />
        public ITokenSubstitutionContext GetTokenSubstitutionContext()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return TokenSubstituter.GetDefaultContext(this);
        }


        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/class[@name='DocumentInfo']/*" />
        /// <include file="general.xml" path="comments/class[@name='IObnevioObject']/*" />
        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/class[@name='IDocumentContents']/*" />
        public IDocumentContents GetLatestVersion()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The latest content of a document is the document itself, so this object is returned.
            return this;
        }

        /// <exclude platform="nslf"/>
        /// <include file='Document/Document.xml' path='comments/method[@name="DocumentInfo::ReadEdoc2"][@exclude="nslf"]/node()' />
        /// <seealso cref="SetAlternateEdoc"/>
        /// <seealso cref="RemoveAlternateEdoc"/>
        public ObnevioReadStream ReadEdoc(out string contentType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // Unlike the range overload, the response is streamed rather than buffered.
            ObnevioReadStream s = new ObnevioReadStream(GetUri(), Session, ResponseStreamMode.StreamResponse);
            contentType = s.ContentType;

            return s;
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::Sign'][@exclude='nslf']/node()" />
        public void Sign(DocumentSignatureInfo signature)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (signature == null)
            {
                throw new System.ArgumentNullException("signature");
            }

            // The signature is bound to this document at version 0 before saving, overwriting any
            // EntryId and Version the caller set.
            signature.EntryId = Id;
            signature.Version = 0;
            DocumentSignature.SaveToServer(GetUri(), signature, Session);
        }

        /// <exclude platform="nslf"/>
        /// <include file="Document/Document.xml" path="comments/method[@name='DocumentInfo::GenerateText'][@exclude='nslf']/node()" />
        public void GenerateText()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // success records whether the request finished normally; the finally block uses it.
            bool success = false;
            HttpClient.HttpRequest req = null;

            try
            {
                HttpUrl uri = GetUri();
                // The operation is named by the op=generatetext query on the document URL and sent
                // as a POST.
                uri.InsertVariableQuery("op=generatetext");

                req = Session.CreateRequest(uri);
                req.Method = "POST";

                using (HttpClient.HttpResponse res = Session.SendRequest(req))
                {
                    // Both 201 Created and 200 OK count as success. Any other status is decoded
                    // into an exception.
                    if (res.StatusCode != System.Net.HttpStatusCode.Created &&             // 201 CREATED
                        res.StatusCode != System.Net.HttpStatusCode.OK)                    // 200 OK
                    {
                        throw ProtocolUtil.DecodeError(res);
                    }
                }

                success = true;
            }
            finally
            {
                // The request is closed here only when something threw after it was created, for
                // example when SendRequest failed or the status was rejected.
                if (success == false && req != null)
                    req.Close();
            }
        }

        /// <summary>
        /// Like the other one-line explicit members below, this forwards to the public method of
        /// the same name, so the checks live in one place.
        /// </summary>
        AlternateEdoc IDocumentContents.GetAlternateEdoc(string altEdocName)
        {
            return GetAlternateEdoc(altEdocName);
        }

        AlternateEdocReader IDocumentContents.GetAlternateEdocs()
        {
            return GetAlternateEdocs();
        }

        ICollection<IAnnotationBase> IDocumentInfo.GetAnnotations()
        {
            // Copies the annotations into a new list typed as IAnnotationBase, because
            // ICollection<AnnotationBase> cannot be returned as ICollection<IAnnotationBase>.
            return GetAnnotations().Select<AnnotationBase, IAnnotationBase>(annotation => annotation).ToList();
        }

        object IEntryInfo.GetFieldValue(string fieldName)
        {
            return GetFieldValue(fieldName);
        }

        FieldValueCollection IEntryInfo.GetFieldValues()
        {
            return GetFieldValues();
        }

        string IDocumentContents.GetLocalName()
        {
            return GetLocalName();
        }

        byte[] IDocumentContents.GetManifest()
        {
            return GetManifest();
        }

        byte[] IDocumentContents.GetManifest(IEnumerable<DocumentSignatureInfo> targetSigs)
        {
            return GetManifest(targetSigs);
        }

        IPageInfo IDocumentInfo.GetPageInfo(int pageNum)
        {
            return GetPageInfo(pageNum);
        }

        IPageInfoReader IDocumentInfo.GetPageInfos()
        {
            return GetPageInfos();
        }

        IPageInfoReader IDocumentInfo.GetPageInfos(PageRange pageRange)
        {
            return GetPageInfos(pageRange);
        }

        IPageInfoReader IDocumentInfo.GetPageInfos(PageSet pageSet)
        {
            return GetPageInfos(pageSet);
        }

        DocumentSignatureInfoCollection IDocumentContents.GetSignatures()
        {
            return GetSignatures();
        }

        IDocumentStatistics IDocumentContents.GetStatistics()
        {
            return GetStatistics();
        }

        ThumbnailReader IDocumentContents.GetThumbnails(PageSet pages)
        {
            return GetThumbnails(pages);
        }

        ThumbnailReader IDocumentContents.GetThumbnails(PageRange pageRange)
        {
            return GetThumbnails(pageRange);
        }

        ITokenSubstitutionContext IDocumentContents.GetTokenSubstitutionContext()
        {
            return GetTokenSubstitutionContext();
        }

        Stream IDocumentContents.ReadEdoc(out string mimeType)
        {
            return ReadEdoc(out mimeType);
        }

        void IDocumentContents.Sign(DocumentSignatureInfo signature)
        {
            Sign(signature);
        }

        IDocumentContents IDocumentContents.GetLatestVersion()
        {
            return GetLatestVersion();
        }

        void IDocumentInfo.Create(IFolderInfo parent, string name, string volumeName, EntryNameOption options)
        {
            // The as cast turns a parent that is not a FolderInfo into null. Once the identity and
            // connection checks pass, the public overload rejects that with ArgumentNullException.
            Create(parent as FolderInfo, name, volumeName, options);
        }

        IPageInfo IDocumentInfo.AppendPage()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }

            // The new page goes after the current last page; for example, a 4-page document
            // inserts at 5. The server returns the new page id.
            int newPageNumber = PageCount + 1;
            long pageId = Document.InsertPage(GetUri(), newPageNumber, LockToken, Session);
            // The cached count is bumped only after the server insert has returned.
            pageCount_++;

            // The returned page is built locally from the id, number and current lock token, not
            // fetched from the server.
            return new PageInfo(Id, pageId, Session) { PageNumber = newPageNumber, LockToken = LockToken };
        }

        void IDocumentInfo.CopyPagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum)
        {
            // The as cast passes a destination of another IDocumentInfo type as null, which the
            // checked overload rejects with ArgumentNullException.
            CopyPagesTo(pageRange, destination as DocumentInfo, destPageNum);
        }

        void IDocumentInfo.CopyPagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            CopyPagesTo(pageRange, destination as DocumentInfo, destPageNum, copyAnnotations);
        }

        void IDocumentInfo.CopyPagesTo(PageSet pageSet, IDocumentInfo destination, int destPageNum)
        {
            CopyPagesTo(pageSet, destination as DocumentInfo, destPageNum);
        }

        void IDocumentInfo.CopyPagesTo(PageSet pageSet, IDocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            CopyPagesTo(pageSet, destination as DocumentInfo, destPageNum, copyAnnotations);
        }

        System.Security.Principal.SecurityIdentifier IDocumentInfo.CheckedOutBy
        {
            get
            {
                return CheckedOutBy;
            }
        }

        LFSecurityIdentifier IDocumentInfo.LFCheckedOutBy
        {
            get
            {
                return LFCheckedOutBy;
            }
        }

        IPageContents IDocumentInfo.InsertPage(int newPageNumber)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // newPageNumber may be 1..PageCount+1: 1 inserts at the front and PageCount+1 appends.
            // For example, with 4 pages, 5 is allowed and 6 throws.
            if (IsNew == true)    // sanity check
            {
                throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            else if (IsConnected == false)
            {
                throw new NoConnectionException();
            }
            else if (newPageNumber < 1 || newPageNumber > Int32.MaxValue - 1)
            {
                throw new System.ArgumentOutOfRangeException("newPageNumber");
            }
            else if (newPageNumber > PageCount + 1)
            {
                throw new System.ArgumentOutOfRangeException("newPageNumber");
            }

            // The server returns the new page's id, and only then does the cached count grow by
            // one.
            long pageId = Document.InsertPage(GetUri(), newPageNumber, LockToken, Session);
            pageCount_++;

            // The page keeps the requested number and the document's current lock token.
            return new PageInfo(Id, pageId, Session) { PageNumber = newPageNumber, LockToken = LockToken };
        }

        void IDocumentInfo.MovePagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum)
        {
            // As with the copy forwarders, a destination that is not a DocumentInfo arrives as
            // null and is rejected by the checked overload.
            MovePagesTo(pageRange, destination as DocumentInfo, destPageNum);
        }

        void IDocumentInfo.MovePagesTo(PageSet pageSet, IDocumentInfo destination, int destPageNum)
        {
            MovePagesTo(pageSet, destination as DocumentInfo, destPageNum);
        }

        IPageContents IDocumentContents.GetPageInfo(int pageNum)
        {
            return GetPageInfo(pageNum);
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos()
        {
            // The reader from the IDocumentInfo member is handed out as the enumerable, so the
            // same checks apply.
            return Interface.GetPageInfos();
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos(PageRange pageRange)
        {
            return Interface.GetPageInfos(pageRange);
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos(PageSet pageSet)
        {
            return Interface.GetPageInfos(pageSet);
        }

        #endregion
    }
}
