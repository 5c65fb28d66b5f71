/*
 * Represents one stored version of a repository document and reads or changes it through HTTP
 * requests built with SessionHelper. A version is found by entry ID plus either a version number
 * or a label. GetFromServer asks for the version's properties, and FromXml parses the returned
 * element into this object's fields. Refresh loads a fresh instance and copies its state back.
 * Label, delete and comment-save requests send small XML bodies, and local state changes only
 * after the server answers OK. Comment edits are tracked in a bit set that Save checks and then
 * clears.
 */
using MileVia.Restricted.Util;
using Obnevio.HttpClient;
using MileVia.Restricted.Logging;
using Obnevio.RepositoryAccess.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using MileVia.Security.Authentication;
using MileVia.Security.Principal;
using System.Net;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Both the session and the modification bits are [NonSerialized]. A deserialized copy
    /// therefore has no session, reports IsConnected false and reports IsModified false until it is
    /// given new state.
    /// </summary>
    [Serializable]
    public sealed class DocumentVersion : IDocumentVersion, IDocumentContents
    {
        /// <summary>
        /// Casts this to IDocumentVersion so the explicitly implemented Session member can be
        /// reached from inside the class, as the public Session property does.
        /// </summary>
        private IDocumentVersion Interface { get { return this; } }

        /// <summary>
        /// Builds a version addressed by number. Labels stay empty, so GetFromServer uses the
        /// version URI directly.
        /// </summary>
        public DocumentVersion(int entryId, int version, ISession session)
        {
            this.EntryId = entryId;
            this.Version = version;
            mySession = session;
        }

        /// <summary>
        /// Builds a version addressed by label. Version stays 0, which makes GetFromServer and
        /// Refresh look the version up by this label. GetUri still throws until a refresh has
        /// filled in the real number.
        /// </summary>
        public DocumentVersion(int entryId, string label, ISession session)
        {
            this.EntryId = entryId;
            this.labels.Add(label);
            mySession = session;
        }

        /// <summary>
        /// Casts the stored ISession to the concrete Session type. A session of any other
        /// implementing type makes this getter throw InvalidCastException.
        /// </summary>
        public Session Session { get { return (Session)Interface.Session; } }
        ISession IDocumentVersion.Session { get { return mySession; } }

        public int EntryId { get; private set; }
        public int Version { get; private set; }
        

        /// <summary>
        /// Callers only see read-only wrappers of these lists (Labels, SignerSubjects), so the
        /// labels change only through the label methods, FromXml and Refresh. Refresh replaces the
        /// list objects outright.
        /// </summary>
        private List<string> labels = new List<string>(8);
        private List<string> subjects = new List<string>(8);
        /// <summary>
        /// A bit set of DocumentVersionProperties values that have been edited locally since the
        /// last Save or load.
        /// </summary>
        [NonSerialized]
        private DocumentVersionProperties setProps = 0;

        public bool IsModified { get { return setProps != 0; } }
        public long ElecDocumentSize { get; private set; }
        public string Extension { get; private set; }
        public string MimeType { get; private set; }
        public DateTime ElecDocumentLastModifiedUtc { get; private set; }
        public ICollection<string> Labels { get { return labels.AsReadOnly(); } }
        public ICollection<string> SignerSubjects { get { return subjects.AsReadOnly(); } }

        private string comment;
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Marks the comment as modified only when the value really changes. Setting "a"
                // over "a" leaves IsModified false, so Save sends nothing.
                if (value != comment)
                {
                    comment = value;
                    NoteModification(DocumentVersionProperties.Comment);
                }
            }
        }

        public DateTime CreateDate
        {
            get
            {
                // MinValue means no creation date was loaded, and it is returned unconverted. Any
                // other value is converted through the session locale, so this getter needs a
                // session.
                if (CreateDateUtc == DateTime.MinValue)
                    return DateTime.MinValue;
                return mySession.GetSessionLocale().ToLocalTime(CreateDateUtc);
            }
        }
        public DateTime CreateDateUtc { get; private set; }
        public LFSecurityIdentifier CreatorSid { get; private set; }
        public string Creator { get; private set; }
        public bool IsConnected { get { return mySession != null && mySession.IsAuthenticated; } }
        public bool IsExpunged { get; private set; }

        public string TemplateName { get; private set; }


        public DocumentDifferenceReport ChangeReport { get; private set; }

        /// <summary>
        /// Cache for GetLatestVersion; filled on first use and never cleared by this class.
        /// </summary>
        private DocumentInfo latestRev = null;

        /// <summary>
        /// Selects which page counts FromXml keeps and which counts Refresh fetches through
        /// GetStatistics.
        /// </summary>
        public VersionStatisticsFlag VersionStatisticsFlag { get; set;}

        /// <summary>
        /// Each of the four page counts stays null until it is loaded with its flag set in
        /// VersionStatisticsFlag. Its getter throws while the count is null.
        /// </summary>
        private int? imagePages = null;
        public int ImagePages
        {
            get
            {
                if (!imagePages.HasValue)
                    throw new Exception("ImagePages flag has to be set when getting version history.");
                else
                    return imagePages.Value;
            }
        }

        private int? textPages = null;
        public int TextPages
        {
            get
            {
                if (!textPages.HasValue)
                    throw new Exception("TextPages flag has to be set when getting version history.");
                else
                    return textPages.Value;
            }
        }

        private int? locationPages = null;
        public int LocationPages
        {
            get
            {
                if (!locationPages.HasValue)
                    throw new Exception("LocationPages flag has to be set when getting version history.");
                else
                    return locationPages.Value;
            }
        }

        private int? thumbnailPages = null;
        public int ThumbnailPages
        {
            get
            {
                if (!thumbnailPages.HasValue)
                    throw new Exception("Thumbnail Pages flag has to be set when getting version history.");
                else
                    return thumbnailPages.Value;
            }
        }

      

        /// <summary>
        /// Sends a WebDAV LABEL request. LeaveExisting sends "add", and any other strategy sends
        /// "set". The local list is updated only after the server returns 200.
        /// </summary>
        /// <summary>Adds a label with the default conflict strategy.</summary>
        public void AddLabel(string label)
        {
            // Passes the enum's zero value, which then takes the same add-or-set choice as an
            // explicit strategy.
            AddLabel(label, default(LabelConflictStrategy));
        }

        public void AddLabel(string label, LabelConflictStrategy onConflict)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (label == null)
                throw new ArgumentNullException("label");

            // GetUri needs a positive Version, so an instance built from a label must be refreshed
            // before its labels can be changed.
            using (var req = SessionHelper.CreateRequest(mySession, GetUri()))
            {
                req.Method = "LABEL";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                req.Headers.Add("Depth", "0");

                // The body is written straight into the request stream. Close must run before
                // SendRequest so the XML is flushed and complete.
                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                // For label "Final" with LeaveExisting, the body is a D:label element holding
                // D:add with a D:label-name of Final. Any other strategy writes D:set in place of
                // D:add.
                xw.WriteStartElement("D", "label", "DAV:");

                if (onConflict == LabelConflictStrategy.LeaveExisting)
                    xw.WriteStartElement("add", "DAV:");
                else
                    xw.WriteStartElement("set", "DAV:");

                xw.WriteElementString("label-name", "DAV:", label);
                
                xw.WriteEndElement();   // <DAV:add> or <DAV:set>
                xw.WriteEndElement();   // </DAV:label>
                xw.Close();

                using (var res = SessionHelper.SendRequest(mySession, req))
                {
                    // Any status other than 200 is turned into an exception by
                    // ProtocolUtil.DecodeError, so the local list below is left untouched.
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(res);
                }
            }

            // With LeaveExisting the label is always appended, even if present. Labels ["A"] plus
            // AddLabel("A", LeaveExisting) gives ["A","A"] locally. Other strategies append only a
            // missing label.
            if (onConflict == LabelConflictStrategy.LeaveExisting || labels.Contains(label) == false)
                labels.Add(label);
        }


        public void RemoveLabel(string label)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (label == null)
                throw new ArgumentNullException("label");

            using (var req = SessionHelper.CreateRequest(mySession, GetUri()))
            {
                req.Method = "LABEL";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                req.Headers.Add("Depth", "0");

                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                xw.WriteStartElement("D", "label", "DAV:");

                // Same request shape as AddLabel, but the inner element is D:remove naming the one
                // label to drop.
                xw.WriteStartElement("remove", "DAV:");

                xw.WriteElementString("label-name", "DAV:", label);
                
                xw.WriteEndElement();   // <DAV:remove>
                xw.WriteEndElement();   // </DAV:label>
                xw.Close();

                using (var res = SessionHelper.SendRequest(mySession, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(res);
                }
            }

            // List.Remove drops only the first matching entry and does nothing if the label is
            // absent locally.
            labels.Remove(label);
        }


        public void ClearLabels()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (var req = SessionHelper.CreateRequest(mySession, GetUri()))
            {
                req.Method = "LABEL";
                req.ContentType = "application/xml; charset=\"utf-8\"";
                req.Headers.Add("Depth", "0");

                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                xw.WriteStartElement("D", "label", "DAV:");

                // An empty D:remove with no label-name; after a 200 the whole local list is
                // cleared.
                xw.WriteStartElement("remove", "DAV:");
                
                xw.WriteEndElement();   // <DAV:remove>
                xw.WriteEndElement();   // </DAV:label>
                xw.Close();

                using (var res = SessionHelper.SendRequest(mySession, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(res);
                }
            }

            labels.Clear();
        }


        public void Delete(string note)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null note is rejected before any request. The note travels as the body of the
            // delete request.
            if (note == null)
                throw new ArgumentNullException("note");

            // IsExpunged is set only if DeleteFromServer returns without throwing, that is, after
            // a 200.
            DeleteFromServer(note);
            IsExpunged = true;
        }


        public void Refresh()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Looks up by label only when no version number is known yet. With Version 0 and no
            // labels, GetFromServer throws InvalidOperationException.
            bool byLabel = this.Version == 0 && labels.Count > 0;
            // The data loads into a separate instance, so if GetFromServer or its parsing throws,
            // this object keeps all its previous values.
            DocumentVersion newData = byLabel ? new DocumentVersion(this.EntryId, labels[0], this.Session) : new DocumentVersion(this.EntryId, this.Version, this.Session);
            newData.VersionStatisticsFlag = this.VersionStatisticsFlag;
            newData.GetFromServer();
            // The fresh instance was seeded with labels[0], and FromXml appends the server's
            // labels after it. If the seed is "Final" and the server returns Final and Approved,
            // the list is ["Final","Final","Approved"], and removing index 0 leaves the server's
            // two.
            if (byLabel)
                newData.labels.RemoveAt(0);

            // The lists are taken over by reference from the temporary instance, which is not used
            // afterwards.
            labels = newData.labels;
            Version = newData.Version;
            // Writing the field bypasses the Comment setter, so the modification bits are left as
            // they were before the refresh.
            comment = newData.Comment;
            Extension = newData.Extension;
            MimeType = newData.MimeType;
            subjects = newData.subjects;
            ElecDocumentSize = newData.ElecDocumentSize;
            ElecDocumentLastModifiedUtc = newData.ElecDocumentLastModifiedUtc;
            CreateDateUtc = newData.CreateDateUtc;
            CreatorSid = newData.CreatorSid;
            IsExpunged = newData.IsExpunged;
            TemplateName = newData.TemplateName;
            Creator = newData.Creator;
            ChangeReport = newData.ChangeReport;

            // Statistics come from a separate request on the refreshed instance, whose Version is
            // now set. Counts whose flag is not selected keep their earlier values on this object.
            if (this.VersionStatisticsFlag != 0)
            {
                var statistics = newData.GetStatistics();
                if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.ImagePages))
                    imagePages = statistics.ImagePageCount;
                if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.TextPages))
                    textPages = statistics.TextPageCount;
                if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.LocationPages))
                    locationPages = statistics.LocationsPageCount;
                if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.ThumbnailPages))
                    thumbnailPages = statistics.ThumbnailCount;
            }
        }


        /// <summary>
        /// Sends the changes only when a bit is set. If SaveToServer throws, the reset below is
        /// skipped, so the bits remain and a later Save retries.
        /// </summary>
        public void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsModified)
                SaveToServer();
            setProps = 0;
        }


        public void CopyPagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Shorthand that copies annotations as well (copyAnnotations true).
            CopyPagesTo(new PageSet(pageRange), destination, destPageNum, true);
        }

        public void CopyPagesTo(PageRange pageRange, IDocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (pageRange == null)
                throw new ArgumentNullException("pageRange");

            CopyPagesTo(new PageSet(pageRange), destination, destPageNum, copyAnnotations);
        }


        public void CopyPagesTo(PageSet pageSet, IDocumentInfo destination, int destPageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            CopyPagesTo(pageSet, destination, destPageNum, true);
        }

        public void CopyPagesTo(PageSet pageSet, IDocumentInfo destination, int destPageNum, bool copyAnnotations)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Checks run in a fixed order. A missing connection is reported before bad arguments,
            // and a destination still marked IsNew is rejected before the page number is checked.
            if (IsConnected == false)
                throw new NoConnectionException();
            if (pageSet == null)
                throw new ArgumentNullException("pageSet");
            if (destination == null)
                throw new ArgumentNullException("destination");
            if (destination.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            // destPageNum must lie in 1..PageCount+1. For a 5-page destination, 1 through 6 are
            // accepted, and 6 inserts after the last page.
            if (destPageNum < 1 || destPageNum > int.MaxValue - 1)
                throw new ArgumentOutOfRangeException("destPageNum");
            if (destPageNum > destination.PageCount + 1)
                throw new ArgumentOutOfRangeException("destPageNum");

            // An empty page set returns before any request is built.
            if (pageSet.RangeCount < 1)
                return;

            var url = GetUri();
            // The source version URI carries the page set in the "pg" query. The destination path
            // URI carries the insertion page in its own "pg" query.
            url.InsertQuery("pg", pageSet.ToString());
            var destUrl = Entry.GetUri(destination.Path);
            destUrl.InsertQuery("pg", destPageNum);

            // Sends an XCOPYPAGE request with the destination's lock token. Afterwards the
            // destination's cached page count grows by the number of copied pages, so later
            // destPageNum checks on it use the new count. The cast needs a DocumentInfo
            // destination.
            Document.SendCopyMovePageRequest(url, destUrl, Entry.GetUri(this.EntryId), Entry.GetUri(destination.Id), "XCOPYPAGE", null, destination.LockToken, copyAnnotations, mySession);

            ((DocumentInfo)destination).pageCount_ += pageSet.GetTotalPageCount();
        }


        public int CopyTo(IFolderInfo parent, string name, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Forwards with an empty target volume.
            return CopyTo(parent, name, "", options);
        }


        public int CopyTo(IFolderInfo parent, string name, string targetVol, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A null parent and a parent with an empty path are rejected alike.
            if (parent == null || string.IsNullOrEmpty(parent.Path))
                throw new ArgumentException("No valid parent folder is specified, the path is not available.", "parent");

            // The name is preprocessed first, so the validity check applies to the processed form
            // rather than the caller's raw string.
            name = Entry.PreprocessEntryName(name);

            if (!Entry.IsValidEntryName(name))
                throw new ArgumentException("The entry name is invalid", "name");

            // The FoldersOnly naming option is refused for this copy.
            if ((options & EntryNameOption.FoldersOnly) != 0)
                throw new InvalidOperationException("FolderOnly is not supported by this operation.");

            int newId;
            // A null target volume is sent as "". The new entry's ID comes back through the out
            // parameter.
            Entry.SendCopyRequest(GetUri(), Entry.GetUri(EntryPath.Make(parent.Path, name)), targetVol ?? "", options, out newId, false, this.Session);
            return newId;
        }


        /// <summary>
        /// Copies to a full path; only the last path component is checked as an entry name.
        /// realPath is filled in by SendCopyRequest.
        /// </summary>
        public int CopyTo(string newPath, string targetVol, out string realPath, EntryNameOption options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (newPath == null)
                throw new ArgumentNullException("newPath");
            if (!Entry.IsValidEntryName(EntryPath.GetEntryName(newPath)))
                throw new ArgumentException("Entry name is invalid.", "newPath");

            int newId;
            Entry.SendCopyRequest(GetUri(), Entry.GetUri(newPath), targetVol ?? "", options, out newId, false, newPath, out realPath, this.Session);
            return newId;
        }


        public FieldInfo GetFieldInfo(string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(fieldName))
                throw new ArgumentException("The field name is invalid", "fieldName");

            // The field info is bound to this entry and version and loaded by Refresh(false)
            // before it is returned.
            var info = new FieldInfo(this.EntryId, this.Version, fieldName, this.Session);
            info.Refresh(false);
            return info;
        }

        
        /// <summary>
        /// Expects the reader on a docversion element. It reads its attributes into fields and then
        /// walks its children up to that element's end tag. Known attributes set properties. Every
        /// other attribute is collected and becomes the ChangeReport, which is built only when the
        /// element has at least one attribute.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.MoveToFirstAttribute())
            {
                var reportParms = new Dictionary<string, string>();
                do
                {
                    switch (reader.LocalName)
                    {
                        case "comment":
                            comment = reader.Value;
                            break;
                        case "created":
                            // Parsed with the invariant culture and adjusted to UTC, so the stored
                            // value is UTC whatever offset the text carried.
                            CreateDateUtc = DateTime.Parse(reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                            break;
                        case "creatorname":
                            Creator = reader.Value;
                            break;
                        case "docversionnumber":
                            Version = XmlConvert.ToInt32(reader.Value);
                            break;
                        case "edoc-size":
                            ElecDocumentSize = XmlConvert.ToInt64(reader.Value);
                            break;
                        case "edocmime":
                            MimeType = reader.Value;
                            break;
                        case "extension":
                            Extension = reader.Value;
                            break;
                        case "edoclastmod":
                            ElecDocumentLastModifiedUtc = XmlUtil.ToDateTime(reader.Value);
                            break;
                        case "sid":
                            CreatorSid = new LFSecurityIdentifier(reader.Value);
                            break;
                        case "version_deleted":
                            IsExpunged = XmlUtil.ToBoolean(reader.Value);
                            break;
                        case "img-count":
                            // Each count is kept only when its flag is selected. Otherwise it is
                            // reset to null, and the matching getter throws.
                            if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.ImagePages))
                                imagePages = XmlConvert.ToInt32(reader.Value);
                            else
                                imagePages = null;
                            break;
                        case "txt-count":
                            if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.TextPages))
                                textPages = XmlConvert.ToInt32(reader.Value);
                            else
                                textPages = null;
                            break;
                        case "loc-count":
                            if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.LocationPages))
                                locationPages = XmlConvert.ToInt32(reader.Value);
                            else
                                locationPages = null;
                            break;
                        case "lft-count":
                            if (this.VersionStatisticsFlag.HasFlag(VersionStatisticsFlag.ThumbnailPages))
                                thumbnailPages = XmlConvert.ToInt32(reader.Value);
                            else
                                thumbnailPages = null;
                            break;
                        default:
                            // Keys are local names only. Two leftover attributes sharing a local
                            // name in different namespaces would make Dictionary.Add throw
                            // ArgumentException.
                            reportParms.Add(reader.LocalName, reader.Value);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());

                ChangeReport = new DocumentDifferenceReport(reportParms, this.EntryId, Version, this.Session);
            }
            // Returns from the attribute nodes to the element so that IsEmptyElement below
            // describes the element itself.
            reader.MoveToElement();

            // For a self-closing element there are no children. One Read moves the reader past it,
            // leaving it on the following node.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            while (reader.Read())
            {
                // The walk stops at the end tag of docversion in Lfxml.Namespace. Child elements
                // not matched below are simply stepped over by Read.
                if (reader.LocalName == Lfxml.EleDocversion && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == Lfxml.Namespace)
                    break;
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.NamespaceURI == Lfxml.DavNamespace)
                    {
                        // The label set is recognised only in the DAV namespace. Each label-name
                        // child's text is appended, after any labels already in the list.
                        if (reader.LocalName == Lfxml.EleLabelNameSet)
                        {
                            if (reader.IsEmptyElement)
                                continue;

                            while (reader.Read())
                            {
                                if (reader.LocalName == Lfxml.EleLabelNameSet && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == Lfxml.DavNamespace)
                                    break;

                                if (reader.NamespaceURI == Lfxml.DavNamespace && reader.LocalName == Lfxml.EleLabelName)
                                    labels.Add(reader.ReadString());
                            }
                        }
                    }
                    else if (reader.LocalName == Lfxml.ElePset)
                    {
                        // The template name element is matched by local name only, in any
                        // namespace other than the DAV one.
                        TemplateName = reader.ReadString();
                    }
                    else if (reader.LocalName == Lfxml.EleSubjectSet)
                    {
                        if (reader.IsEmptyElement)
                            continue;

                        while (reader.Read())
                        {
                            // The subject set starts on a local-name match outside the DAV
                            // namespace, but its end is recognised only in Lfxml.Namespace.
                            if (reader.LocalName == Lfxml.EleSubjectSet && reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == Lfxml.Namespace)
                                break;

                            if (reader.NamespaceURI == Lfxml.Namespace && reader.LocalName == Lfxml.EleSubject)
                                subjects.Add(reader.ReadString());
                        }
                    }
                }
            }
        }


        /// <summary>
        /// ORs the property's bit into setProps; bits are cleared only by Save.
        /// </summary>
        private void NoteModification(DocumentVersionProperties property)
        {
            setProps |= property;
        }

        /// <summary>
        /// True when the given property's bit is set in setProps.
        /// </summary>
        private bool IsPropertyModified(DocumentVersionProperties property)
        {
            return (setProps & property) != 0;
        }

        /// <summary>
        /// Sends only the comment, whatever bits are set, as the text of a DAV comment element that
        /// also declares the LF prefix. It uses the concrete Session rather than the stored
        /// ISession.
        /// </summary>
        private void SaveToServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (var req = SessionHelper.CreateRequest(this.Session, GetUri()))
            {
                req.Method = Lfxml.VerbUpdate;
                req.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                xw.WriteStartElement("D", Lfxml.EleComment, Lfxml.DavNamespace);
                xw.WriteAttributeString("xmlns", "LF", null, Lfxml.Namespace);
                // A null comment writes no text, giving an empty comment element.
                xw.WriteString(this.comment);
                xw.WriteEndElement();   // </DAV:comment>
                xw.Close();

                using (var res = SessionHelper.SendRequest(this.Session, req))
                {
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(res);
                }
            }
        }


        private void GetFromServer()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            HttpUrl reqUrl = null;

            bool byVersionLabel = false;

            // Picks the address. A positive Version uses the version URI. Version 0 falls back to
            // the entry URI plus a Label header carrying labels[0]. A non-positive EntryId, or no
            // version and no label, throws before any request is made.
            if (this.EntryId > 0)
            {
                if (this.Version > 0)
                    reqUrl = GetUri();
                else
                {
                    if (labels.Count == 0)
                        throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

                    reqUrl = Entry.GetUri(this.EntryId);
                    byVersionLabel = true;
                }
            }
            else
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            using (var req = SessionHelper.CreateRequest(mySession, reqUrl))
            {
                req.Method = Lfxml.VerbPropFind;
                req.ContentType = "application/xml; charset=\"utf-8\"";
                req.Headers.Add("Depth", "0");
                if (byVersionLabel)
                    req.Headers.Add("Label", labels[0]);

                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                xw.WriteStartElement("D", Lfxml.ElePropfind, Lfxml.DavNamespace);
                xw.WriteAttributeString("xmlns", "LF", null, Lfxml.Namespace);

                xw.WriteStartElement("D", "prop", Lfxml.DavNamespace);
                // Asks for a single property, an empty docversion element in Lfxml.Namespace.
                xw.WriteElementString("LF", Lfxml.EleDocversion, Lfxml.Namespace, "");
                xw.WriteEndElement();   // </DAV:prop>

                xw.WriteEndElement();   // </DAV:propfind>
                xw.Close();

                using (var res = SessionHelper.SendRequest(mySession, req))
                {
                    // Only 207 Multi-Status counts as success here. Every other status, including
                    // 200, is decoded into an exception.
                    if (res.StatusCode != (HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(res);

                    XmlReader reader = XmlUtil.GetStdReader(res.GetResponseStream());
                    // Skips ahead to the first docversion element. A response without one is
                    // reported as malformed data.
                    if (!reader.ReadToFollowing(Lfxml.EleDocversion, Lfxml.Namespace))
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                    this.FromXml(reader);
                }
            }
        }


        /// <summary>
        /// Sends the delete with the caller's note as the comment text; any status other than 200
        /// throws.
        /// </summary>
        private void DeleteFromServer(string note)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            using (var req = SessionHelper.CreateRequest(mySession, GetUri()))
            {
                req.Method = Lfxml.VerbDelete;
                req.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter xw = XmlWriter.Create(req.GetRequestStream());

                xw.WriteStartElement("D", Lfxml.EleComment, Lfxml.DavNamespace);
                xw.WriteAttributeString("xmlns", "LF", null, Lfxml.Namespace);
                xw.WriteString(note);
                xw.WriteEndElement();   // </DAV:comment>
                xw.Close();

                using (var res = SessionHelper.SendRequest(mySession, req))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(res);
                }
            }
        }


        /// <summary>
        /// Builds the URI for this exact version. It throws unless both EntryId and Version are
        /// positive, and most requests in this class go through it.
        /// </summary>
        private HttpUrl GetUri()
        {
            if (this.EntryId > 0 && this.Version > 0)
                return Entry.GetUri(this.EntryId, this.Version);
            else
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }


        /// <summary>
        /// Not serialized, so it is null after deserialization. IsConnected is then false, and the
        /// methods that check it throw NoConnectionException.
        /// </summary>
        [NonSerialized]
        private ISession mySession;
        
        public AlternateEdoc GetAlternateEdoc(string altEdocName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (string.IsNullOrEmpty(altEdocName))
                throw new ArgumentException("Alternate edoc name cannot be null or empty.", "altEdocName");

            if (IsConnected == false)
                throw new NoConnectionException();

            // The alternate edoc is bound to this version and loaded by Refresh(false) before it
            // is returned.
            var edoc = new AlternateEdoc(this.EntryId, altEdocName, this.Version, mySession);
            edoc.Refresh(false);

            return edoc;
        }


        public AlternateEdocReader GetAlternateEdocs()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            // Only builds the reader for this entry and version.
            return new AlternateEdocReader(this.EntryId, this.Version, mySession);
        }


        public ICollection<AnnotationBase> GetAnnotations()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsConnected == false)
                throw new NoConnectionException();

            HttpUrl url = GetUri();
            // Requests annotations with the "ann=all" and "l=0" query values on this version's
            // URI.
            url.InsertQuery("ann", "all");
            url.InsertQuery("l", 0);
            var ret = Annotation.GetFromServer(url, 0, 0L, mySession);

            // populate the entry ID, version, and session of all annotation objects
            foreach (var an in ret)
            {
                an.EntryId = this.EntryId;
                an.Version = this.Version;
                an.mySession = this.mySession;
            }

            return ret;
        }


        public object GetFieldValue(string fieldName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            if (fieldName == null)
                throw new ArgumentNullException("fieldName");

            // Fetches every field value of the version in one request, then picks the one asked
            // for. An absent name throws ObjectNotFoundException.
            FieldValueCollection fields = Entry.GetFieldValueFromServer(GetUri(), mySession);

            if (fields.ContainsField(fieldName))
                return fields[fieldName];
            else
                throw new ObjectNotFoundException(Properties.Resources.EIC_FIELD_NAME_NOT_EXIST);
        }


        public FieldValueCollection GetFieldValues()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();

            return Entry.GetFieldValueFromServer(GetUri(), mySession);
        }


        public string GetLocalName()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Fetches the current document info on every call. For version 3 of a document whose
            // local name is "Invoice.pdf" the result is "v3-Invoice.pdf".
            DocumentInfo doc = Document.GetDocumentInfo(EntryId, this.Session);
            return ("v" + Version.ToString() + "-" + doc.GetLocalName());
        }


        public EntryGeography GetGeographyData()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();

            return Entry.GetGeographyData(GetUri(), this.Session);
        }


        public byte[] GetManifest()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Passes null for the signatures; unlike most readers here, it does not check
            // IsConnected first.
            return DocumentSignature.GetManifest(GetUri(), null, this.Session);
        }


        public byte[] GetManifest(IEnumerable<DocumentSignatureInfo> targetSigs)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return DocumentSignature.GetManifest(GetUri(), targetSigs, this.Session);
        }


        public PageInfo GetPageInfo(int pageNum)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Reads a single page through a one-page set. The reader is closed before the result
            // is checked, and a missing page raises the page-not-found error code.
            var it = GetPageInfos(new PageSet(new[] { pageNum }));
            PageInfo pi = null;
            if (it.Read())
                pi = (PageInfo)it.Item;
            it.Close();

            if (pi == null)
                throw new ObnevioRepositoryException((int)ErrorCode.LF_EDM_PAGE_NOT_FOUND);

            return pi;
        }
        

        public PageInfoReader GetPageInfos()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            return new PageInfoReader(this.EntryId, this.Version, null, mySession);
        }


        public PageInfoReader GetPageInfos(PageRange pageRange)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetPageInfos(new PageSet(pageRange));
        }


        public PageInfoReader GetPageInfos(PageSet pageSet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            // A null set means every page. An empty set returns null instead of a reader, and the
            // interface forwarders below pass that null on unchanged.
            if (pageSet == null)
                return new PageInfoReader(this.EntryId, this.Version, null, mySession);
            if (pageSet.RangeCount == 0)
                return null;
            return new PageInfoReader(this.EntryId, this.Version, pageSet, mySession);
        }


        public DocumentSignatureInfoCollection GetSignatures()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Fetches signatures for the whole entry, across all its versions.
            var sigs = DocumentSignature.GetSignatures(this.EntryId, Session);

            // get rid of signatures that are for versions other than this one
            sigs.RemoveAll(rule => { return rule.Version != this.Version; });

            return sigs;
        }


        public IDocumentContents GetLatestVersion()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Fetched once and cached, so later calls return the same object even if the document
            // has changed since.
            if (latestRev == null)
                latestRev = Document.GetDocumentInfo(this.EntryId, this.Session);
            return latestRev;
        }


        public DocumentStatistics GetStatistics()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Each call builds a new statistics object for this version's URI.
            return new DocumentStatistics(GetUri(), this.Session);
        }


        public ThumbnailReader GetThumbnails(PageRange pageRange)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return this.GetThumbnails(new PageSet(pageRange));
        }


        public ThumbnailReader GetThumbnails(PageSet pageSet)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            if (pageSet == null)
                throw new ArgumentNullException("pageSet");

            // Thumbnails need server version LF_83 or later; older servers raise
            // UnsupportedFeatureException.
            if (SessionHelper.GetLFVersion(Session) < LFVersion.LF_83)
                throw new UnsupportedFeatureException(LFVersion.LF_83);

            // Builds a path of the form /+LF/thumbnails/{EntryId}?version={Version}, not the
            // version URI used elsewhere.
            var thumbnailUrl = new HttpUrl("/+LF/thumbnails");
            thumbnailUrl.AddPathComponent(EntryId);
            thumbnailUrl.InsertQuery("version", Version);

            return new ThumbnailReader(thumbnailUrl, pageSet, this.Session);
        }


        public ITokenSubstitutionContext GetTokenSubstitutionContext()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return new DocumentVersionSubstitutionContext(this);
        }


        public ObnevioReadStream ReadEdoc(out string contentType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            // Streams the response as it is read. The content type is taken from the opened
            // stream, so the caller gets it together with the stream.
            var ret = new ObnevioReadStream(GetUri(), mySession, ResponseStreamMode.StreamResponse);
            contentType = ret.ContentType;
            return ret;
        }


        public ObnevioReadStream ReadEdoc(StreamRange byteRange, out string contentType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsConnected == false)
                throw new NoConnectionException();
            // The byte-range variant buffers the entire response before returning, unlike the
            // overload above.
            var ret = new ObnevioReadStream(GetUri(), byteRange, mySession, ResponseStreamMode.BufferEntireResponse);
            contentType = ret.ContentType;
            return ret;

        }


        public void Sign(DocumentSignatureInfo signature)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (signature == null)
                throw new ArgumentNullException("signature");

            // The signature is stamped with this entry and version before saving, overwriting
            // whatever the caller had set.
            signature.EntryId = this.EntryId;
            signature.Version = this.Version;
            DocumentSignature.SaveToServer(GetUri(), signature, this.Session);
        }

        #region IDocumentContents Members

        /// <summary>
        /// These explicit IDocumentContents members forward to the public methods, so both surfaces
        /// share the same checks and results.
        /// </summary>
        AlternateEdoc IDocumentContents.GetAlternateEdoc(string altEdocName)
        {
            return this.GetAlternateEdoc(altEdocName);
        }

        AlternateEdocReader IDocumentContents.GetAlternateEdocs()
        {
            return this.GetAlternateEdocs();
        }

        string IDocumentContents.GetLocalName()
        {
            return this.GetLocalName();
        }

        byte[] IDocumentContents.GetManifest()
        {
            return this.GetManifest();
        }

        byte[] IDocumentContents.GetManifest(IEnumerable<DocumentSignatureInfo> targetSigs)
        {
            return this.GetManifest(targetSigs);
        }

        IPageContents IDocumentContents.GetPageInfo(int pageNum)
        {
            return this.GetPageInfo(pageNum);
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos()
        {
            return this.GetPageInfos();
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos(PageRange pageRange)
        {
            return this.GetPageInfos(pageRange);
        }

        IEnumerable<IPageContents> IDocumentContents.GetPageInfos(PageSet pageSet)
        {
            return this.GetPageInfos(pageSet);
        }

        DocumentSignatureInfoCollection IDocumentContents.GetSignatures()
        {
            return this.GetSignatures();
        }

        IDocumentStatistics IDocumentContents.GetStatistics()
        {
            return this.GetStatistics();
        }

        ThumbnailReader IDocumentContents.GetThumbnails(PageSet pages)
        {
            return this.GetThumbnails(pages);
        }

        ThumbnailReader IDocumentContents.GetThumbnails(PageRange pageRange)
        {
            return this.GetThumbnails(pageRange);
        }

        ITokenSubstitutionContext IDocumentContents.GetTokenSubstitutionContext()
        {
            return this.GetTokenSubstitutionContext();
        }

        Stream IDocumentContents.ReadEdoc(out string mimeType)
        {
            return this.ReadEdoc(out mimeType);
        }

        void IDocumentContents.Sign(DocumentSignatureInfo signature)
        {
            this.Sign(signature);
        }

        IDocumentContents IDocumentContents.GetLatestVersion()
        {
            return this.GetLatestVersion();
        }

        #endregion

        #region IDocumentVersion Members

        ICollection<IAnnotationBase> IDocumentVersion.GetAnnotations()
        {
            // Builds a new list with each annotation cast to IAnnotationBase.
            return this.GetAnnotations().Select(x => (IAnnotationBase)x).ToList();
        }

        IPageInfo IDocumentVersion.GetPageInfo(int pageNum)
        {
            return GetPageInfo(pageNum);
        }

        IPageInfoReader IDocumentVersion.GetPageInfos()
        {
            return this.GetPageInfos();
        }

        IPageInfoReader IDocumentVersion.GetPageInfos(PageRange pageRange)
        {
            return this.GetPageInfos(pageRange);
        }

        IPageInfoReader IDocumentVersion.GetPageInfos(PageSet pageSet)
        {
            return this.GetPageInfos(pageSet);
        }

        #endregion

        #region DocumentVersionSubstitutionContext Class Definition
        /// <summary>
        /// Supplies system-property and field values for token substitution about this version. The
        /// entry and its parent folder are looked up once, when the context is built.
        /// </summary>
        private class DocumentVersionSubstitutionContext : ITokenSubstitutionContext
        {
            private ISession session;
            private EntryInfo entryInfo;
            private DocumentVersion version;
            private FolderInfo folderInfo;
            

            public DocumentVersionSubstitutionContext(DocumentVersion docVer)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                this.session = docVer.Session;
                this.version = docVer;
                // Two server lookups happen here, so the entry and parent values reflect the
                // moment the context was created.
                this.entryInfo = Entry.GetEntryInfo(docVer.EntryId, docVer.Session);
                this.folderInfo = entryInfo.GetParentFolder();

            }


            public object GetSystemProperty(SystemProperty systemProperty)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                switch (systemProperty)
                {
                    // Date and DateTime both return the current UTC time.
                    case SystemProperty.Date:
                        return DateTime.UtcNow;
                    case SystemProperty.Time:
                        // Time uses UTC components; at 14:05:09 UTC it yields TimeOfDay(14, 5, 9).
                        DateTime dt = DateTime.UtcNow;
                        return new Common.TimeOfDay(dt.Hour, dt.Minute, dt.Second);
                    case SystemProperty.DateTime:
                        return DateTime.UtcNow;
                    case SystemProperty.GCount:
                        // A new RepositoryOptions is created on each request for the counter
                        // value.
                        RepositoryOptions repoOpts = new RepositoryOptions(session);
                        return repoOpts.CounterTokenValue;
                    case SystemProperty.EntryId:
                        return entryInfo.Id;
                    case SystemProperty.EntryName:
                        return entryInfo.Name;
                    case SystemProperty.EntryUuid:
                        return entryInfo.Uuid;
                    case SystemProperty.ParentId:
                        return folderInfo.Id;
                    case SystemProperty.ParentName:
                        return folderInfo.Name;
                    case SystemProperty.ParentUuid:
                        return folderInfo.Uuid;
                    case SystemProperty.UserName:
                        return session.UserName;
                    case SystemProperty.UserSid:
                        return session.LFUserIdentity.Value;
                    default:
                        // Any other property, including unlisted enum values, throws
                        // NotSupportedException.
                        throw new NotSupportedException("systemProperty");
                }
            }


            public FieldValue GetFieldValue(string objectType, string fieldName)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                FieldValue ret = new FieldValue();
                // Field metadata comes from the repository-wide definition, looked up by name;
                // only the data depends on objectType.
                FieldInfo fieldInfo = Field.GetInfo(fieldName, session);

                ret.DataType = fieldInfo.FieldType;
                ret.Format = fieldInfo.Format;
                ret.Currency = fieldInfo.Currency;
                ret.FormatPattern = fieldInfo.FormatPattern;


                // objectType is compared case-insensitively, so "parent" and "PARENT" both read
                // the parent folder's field value.
                if (String.Compare(objectType, "PARENT", true) == 0)
                {
                    // folder or directory field value
                    ret.Data = folderInfo.GetFieldValue(fieldName);
                }
                else if (String.Compare(objectType, "ENTRY", true) == 0)
                {
                    // ENTRY reads this version's values through GetFieldValue, which fetches all
                    // its fields. Shortcut entries are rejected.
                    if (entryInfo.EntryType != EntryType.Shortcut)
                        ret.Data = version.GetFieldValue(fieldName);
                    else
                        throw new NotSupportedException(objectType);
                }
                else
                {
                    throw new NotSupportedException(objectType);
                }

                return ret;
            }
        }
        #endregion

        /// <summary>
        /// Bits for the modification set. Each new member needs its own power of two so the OR in
        /// NoteModification keeps them apart.
        /// </summary>
        private enum DocumentVersionProperties
        {
            Comment = 1,
        }
    }
}
