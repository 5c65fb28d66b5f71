using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Provides methods used in migration to write binary page part
/// </summary>
public static class Migration
{
    private const string CR_NAMESPACE = "http://repository.example/namespaces/cr/";

    /// <summary>
    /// Call this after finished writing binary pages of multiple document or annotation versions
    /// </summary>
    /// <param name="ids">The entries to finish. id for document or version number for annoation</param>
    /// <param name="session">The session to use.</param>
    public static void FinishMigration(IList<int> ids, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (ids == null)
            throw new ArgumentNullException(nameof(ids));

        using HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/migration/finish"));
        req.Method = "POST";
        req.ContentType = "application/xml; charset=\"utf-8\"";

        // The whole body is written and the writer disposed before SendRequest, so the request
        // stream is complete when the request is sent.
        using (XmlWriter writer = XmlWriter.Create(req.GetRequestStream()))
        {
            // The root element uses the "LF" prefix bound to the CR namespace; the child id
            // elements inherit that namespace.
            writer.WriteStartElement("LF", "ids", CR_NAMESPACE);
            foreach (int id in ids)
            {
                writer.WriteStartElement("id", CR_NAMESPACE);
                writer.WriteValue(id);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        using HttpResponse resp = req.SendRequest();
        // Any status other than 200 OK is turned into an exception by ProtocolUtil.DecodeError; no
        // other success code is accepted.
        if (resp.StatusCode != System.Net.HttpStatusCode.OK)
            throw ProtocolUtil.DecodeError(resp);
    }

    /// <summary>
    /// Write text page part.
    /// </summary>
    /// <remarks>
    /// This should only be used on text page part
    /// </remarks>
    /// <param name="entryId">The document's or the annotation's id</param>
    /// <param name="version">The version number. 0 means the annotation's original content or the document's latest version</param>
    /// <param name="pageId">Represents either the page number for text pages, or a binary page GUID.</param>
    /// <param name="part">page part</param>
    /// <param name="lockToken">A lock Token obtained by Entry.AcquirePageLock</param>
    /// <param name="session">The session to use.</param>
    /// <returns>The text writer</returns>
    public static TextWriter WriteTextPagePart(int entryId, int version, long pageId, PagePart part, string lockToken, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        HttpUrl url = new("/+LF/migration/entry");
        url.AddPathComponent(entryId);
        // A version of 0 or below adds no version segment to the path, which the server reads as
        // the annotation's original content or the document's latest version.
        if (version > 0)
            url.AddPathComponent(version);
        url.InsertQuery("pgid", pageId);
        url.InsertQuery("ppart", Document.PagePartToString(part));

        // Nothing is sent here; the request is made through the returned writer, which uses PUT
        // with the part's content type and the lock token.
        return new ObnevioTextWriteStream(url, Document.PagePartToContentType(part), lockToken, session, "PUT");
    }

    /// <summary>
    /// Write binary page part.
    /// </summary>
    /// <remarks>
    /// This shouldn't be used on text page part.
    /// </remarks>
    /// <param name="entryId">The document's or the annotation's id</param>
    /// <param name="version">The version number. 0 means the annotation's original content or the document's latest version</param>
    /// <param name="pageId">Represents either the page number for text pages, or a binary page GUID.</param>
    /// <param name="part">page part</param>
    /// <param name="size">The size of this part</param>
    /// <param name="lockToken">A lock Token obtained by Entry.AcquirePageLock</param>
    /// <param name="session">The session to use.</param>
    /// <param name="locFormat">The loc file type(JSON or Interop)</param>
    /// <returns>The output stream</returns>
    public static Stream WritePagePart(int entryId, int version, long pageId, PagePart part, long size, string lockToken, ISession session, LocationDataFormat locFormat = LocationDataFormat.Binary)
    {          
        MethodTracer.GetMethodTracer().TraceMethod();
        // Text parts are written through WriteTextPagePart instead, so this method rejects them
        // before building any request.
        if (part == PagePart.Text)
            throw new InvalidOperationException("Text pages don't support this operation.");
        else if (part == PagePart.Locations && locFormat == LocationDataFormat.JSON && SessionHelper.GetLFVersion(session) < LFVersion.LF_104)
            throw new UnsupportedFeatureException(LFVersion.LF_104);

        HttpUrl url = new("/+LF/migration/entry");
        url.AddPathComponent(entryId);
        // As in WriteTextPagePart, a version of 0 or below leaves the version segment out of the
        // path.
        if (version > 0)
            url.AddPathComponent(version);
        url.InsertQuery("pgid", pageId);
        url.InsertQuery("ppart", Document.PagePartToString(part));
        // The locformat query is added only for location parts, and it carries the enum's integer
        // value; other parts leave it out.
        if (part == PagePart.Locations)
            url.InsertQuery("locformat", (int)locFormat);

        // The size is handed to the stream for the upload; the returned stream is what performs
        // the PUT.
        return new ObnevioWriteStream(url, Document.PagePartToContentType(part), size, lockToken, session, "PUT");
    }

    /// <summary>
    /// Update infomation for migrated entries
    /// </summary>
    /// <remarks>
    /// Call this before writing binary pages and after writing text pages.
    /// </remarks>
    /// <param name="infos">The infos</param>
    /// <param name="session">The session to use.</param>
    public static void UpdateEntryInfo(InfoCollection infos, ISession session)
    {
        // The sections are always written in the same fixed order: entries, anns, altedocs,
        // recycleelecs, docs, s3objects, deletes3objects, deletelocetags.
        MethodTracer.GetMethodTracer().TraceMethod();
        if (infos == null)
            throw new ArgumentNullException(nameof(infos));

        using HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/migration/info"));
        req.Method = "PUT";
        req.ContentType = "application/xml; charset=\"utf-8\"";

        using (XmlWriter writer = XmlWriter.Create(req.GetRequestStream()))
        {
            writer.WriteStartElement("infos", CR_NAMESPACE);
            // Each collection that is null is left out of the body entirely, while an empty
            // collection still writes its empty wrapper element.
            if (infos.EntryInfos != null)
            {
                writer.WriteStartElement("entries", CR_NAMESPACE);
                foreach (EntryInfoPart entry in infos.EntryInfos)
                {
                    writer.WriteStartElement("entry", CR_NAMESPACE);

                    writer.WriteStartElement("version", CR_NAMESPACE);
                    writer.WriteValue(entry.Version);
                    writer.WriteEndElement();

                    writer.WriteStartElement("tocid", CR_NAMESPACE);
                    writer.WriteValue(entry.TocId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("edocsize", CR_NAMESPACE);
                    writer.WriteValue(entry.EdocSize);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.AnnInfos != null)
            {
                writer.WriteStartElement("anns", CR_NAMESPACE);
                foreach (AnnotationInfoPart ann in infos.AnnInfos)
                {
                    writer.WriteStartElement("ann", CR_NAMESPACE);

                    writer.WriteStartElement("version", CR_NAMESPACE);
                    writer.WriteValue(ann.Version);
                    writer.WriteEndElement();

                    writer.WriteStartElement("annid", CR_NAMESPACE);
                    writer.WriteValue(ann.AnnId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("attachsize", CR_NAMESPACE);
                    writer.WriteValue(ann.AttachSize);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.AltedocInfos != null)
            {
                writer.WriteStartElement("altedocs", CR_NAMESPACE);
                foreach (AltEdocInfoPart altedoc in infos.AltedocInfos)
                {
                    writer.WriteStartElement("altedoc", CR_NAMESPACE);

                    writer.WriteStartElement("version", CR_NAMESPACE);
                    writer.WriteValue(altedoc.Version);
                    writer.WriteEndElement();

                    writer.WriteStartElement("tocid", CR_NAMESPACE);
                    writer.WriteValue(altedoc.TocId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("altedocname", CR_NAMESPACE);
                    writer.WriteValue(altedoc.AltedocName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("altedocsize", CR_NAMESPACE);
                    writer.WriteValue(altedoc.AltedocSize);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.RecycleElecInfos != null)
            {
                writer.WriteStartElement("recycleelecs", CR_NAMESPACE);
                foreach (RecycleElecInfoPart rels in infos.RecycleElecInfos)
                {
                    writer.WriteStartElement("recycleelec", CR_NAMESPACE);

                    writer.WriteStartElement("volid", CR_NAMESPACE);
                    writer.WriteValue(rels.VolId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("storeid", CR_NAMESPACE);
                    writer.WriteValue(rels.StoreId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("edocsize", CR_NAMESPACE);
                    writer.WriteValue(rels.EdocSize);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.DocInfos != null)
            {
                writer.WriteStartElement("docs", CR_NAMESPACE);
                foreach (DocInfoPart doc in infos.DocInfos)
                {
                    writer.WriteStartElement("doc", CR_NAMESPACE);

                    writer.WriteStartElement("version", CR_NAMESPACE);
                    writer.WriteValue(doc.Version);
                    writer.WriteEndElement();

                    writer.WriteStartElement("pageid", CR_NAMESPACE);
                    writer.WriteValue(doc.PageId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("pageflags", CR_NAMESPACE);
                    writer.WriteValue(doc.PageFlags);
                    writer.WriteEndElement();

                    writer.WriteStartElement("imgsize", CR_NAMESPACE);
                    writer.WriteValue(doc.ImgSize);
                    writer.WriteEndElement();

                    writer.WriteStartElement("txtsize", CR_NAMESPACE);
                    writer.WriteValue(doc.TxtSize);
                    writer.WriteEndElement();

                    writer.WriteStartElement("locsize", CR_NAMESPACE);
                    writer.WriteValue(doc.LocSize);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.S3ObjectInfos != null)
            {
                writer.WriteStartElement("s3objects", CR_NAMESPACE);
                foreach (S3ObjectInfo s3 in infos.S3ObjectInfos)
                {
                    writer.WriteStartElement("s3object", CR_NAMESPACE);

                    writer.WriteStartElement("volid", CR_NAMESPACE);
                    writer.WriteValue(s3.VolId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("storeid", CR_NAMESPACE);
                    writer.WriteValue(s3.StoreId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("docpart", CR_NAMESPACE);
                    writer.WriteValue((int)s3.DocPart);
                    writer.WriteEndElement();

                    writer.WriteStartElement("altedocname", CR_NAMESPACE);
                    writer.WriteValue(s3.AltedocName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("size", CR_NAMESPACE);
                    writer.WriteValue(s3.Size);
                    writer.WriteEndElement();

                    writer.WriteStartElement("lastmodified", CR_NAMESPACE);
                    // ToFileTime converts to local-time file time, so the value counts 100-ns
                    // ticks since 1601 UTC; a DateTime of Kind Unspecified is treated as local
                    // time, and dates before 1601 throw.
                    writer.WriteValue(s3.LastModified.ToFileTime());
                    writer.WriteEndElement();

                    writer.WriteStartElement("md5", CR_NAMESPACE);
                    // Each byte becomes two uppercase hex digits, so a 16-byte hash gives a
                    // 32-character string. A null MD5 throws inside EncodeHexString while the
                    // request body is still being written.
                    writer.WriteValue(EncodeHexString(s3.MD5));
                    writer.WriteEndElement();

                    writer.WriteStartElement("etag", CR_NAMESPACE);
                    writer.WriteValue(s3.ETag);
                    writer.WriteEndElement();

                    writer.WriteStartElement("versionid", CR_NAMESPACE);
                    writer.WriteValue(s3.VersionId);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.DeleteS3ObjectInfos != null)
            {
                writer.WriteStartElement("deletes3objects", CR_NAMESPACE);
                foreach (DeleteS3ObjectInfo delS3 in infos.DeleteS3ObjectInfos)
                {
                    writer.WriteStartElement("deletes3object", CR_NAMESPACE);

                    writer.WriteStartElement("volid", CR_NAMESPACE);
                    writer.WriteValue(delS3.VolId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("storeid", CR_NAMESPACE);
                    writer.WriteValue(delS3.StoreId);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (infos.DeleteLocEtagInfos != null)
            {
                writer.WriteStartElement("deletelocetags", CR_NAMESPACE);
                foreach (DeleteLocEtagInfo delLocEtag in infos.DeleteLocEtagInfos)
                {
                    writer.WriteStartElement("deletelocetag", CR_NAMESPACE);

                    writer.WriteStartElement("version", CR_NAMESPACE);
                    writer.WriteValue(delLocEtag.Version);
                    writer.WriteEndElement();

                    writer.WriteStartElement("pageid", CR_NAMESPACE);
                    writer.WriteValue(delLocEtag.PageId);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        using HttpResponse resp = req.SendRequest();
        if (resp.StatusCode != System.Net.HttpStatusCode.OK)
            throw ProtocolUtil.DecodeError(resp);
    }

    /// <summary>
    /// Formats each byte with "X2", so { 0x0A, 0xFF } becomes "0AFF". An empty array gives an empty
    /// string.
    /// </summary>
    private static string EncodeHexString(byte[] md5)
    {
        StringBuilder sb = new();
        foreach (byte b in md5)
            sb.Append(b.ToString("X2"));
        return sb.ToString();
    }

    /// <summary>
    /// Select existed entries.
    /// </summary>
    /// <param name="ids">Ids to check</param>
    /// <param name="session">The session to use.</param>
    public static List<int> SelectExistEntryIds(IList<int> ids, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (ids == null)
            throw new ArgumentNullException(nameof(ids));

        using HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/migration/exist-entries"));
        // The id list is sent as an XML body on a GET request, so the request body carries the ids
        // rather than the query string.
        req.Method = "GET";
        req.ContentType = "application/xml; charset=\"utf-8\"";

        using (XmlWriter writer = XmlWriter.Create(req.GetRequestStream()))
        {
            writer.WriteStartElement("LF", "ids", CR_NAMESPACE);
            foreach (int id in ids)
            {
                writer.WriteStartElement("id", CR_NAMESPACE);
                writer.WriteValue(id);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        using HttpResponse resp = req.SendRequest();
        if (resp.StatusCode != System.Net.HttpStatusCode.OK)
            throw ProtocolUtil.DecodeError(resp);

        List<int> result = new();
        using XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());

        // The response must contain an ids element in the CR namespace; if it does not, the reader
        // is closed and a MalformedDataException is thrown rather than an empty list being
        // returned.
        if (!reader.ReadToFollowing("ids", CR_NAMESPACE))
        {
            reader.Close();
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        }

        // Every following id element in the CR namespace is added in document order; a value that
        // is not an integer makes int.Parse throw.
        while (reader.ReadToFollowing("id", CR_NAMESPACE))
            result.Add(int.Parse(reader.ReadString()));

        reader.Close();
        return result;
    }

    /// <summary>
    /// List migration status of exist entries.
    /// </summary>
    /// <param name="ids">Ids to check</param>
    /// <param name="session">The session to use.</param>
    public static List<EntryMigrationStatus> ListMigrationStatusOfExistEntries(IList<int> ids, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (ids == null)
            throw new ArgumentNullException(nameof(ids));

        using HttpRequest req = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/migration/exist-entries?detailed=1"));
        req.Method = "GET";
        req.ContentType = "application/xml; charset=\"utf-8\"";

        using (XmlWriter writer = XmlWriter.Create(req.GetRequestStream()))
        {
            writer.WriteStartElement("LF", "ids", CR_NAMESPACE);
            foreach (int id in ids)
            {
                writer.WriteStartElement("id", CR_NAMESPACE);
                writer.WriteValue(id);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        using HttpResponse resp = req.SendRequest();
        if (resp.StatusCode != System.Net.HttpStatusCode.OK)
            throw ProtocolUtil.DecodeError(resp);

        List<EntryMigrationStatus> result = new();
        using XmlReader reader = XmlUtil.GetStdReader(resp.GetResponseStream());

        // An entries element must be present before any entry is read; otherwise the response is
        // rejected as malformed.
        if (!reader.ReadToFollowing("entries", CR_NAMESPACE))
        {
            reader.Close();
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
        }

        // Each entry found, in document order, adds exactly one status to the result, so the count
        // matches the number of entry elements in the response.
        while (reader.ReadToFollowing("entry", CR_NAMESPACE))
        {
            EntryMigrationStatus info = new();

            // An entry with no id child is still added, with Id left at 0 and IsMigrating left
            // false.
            if (reader.ReadToDescendant("id", CR_NAMESPACE))
            {
                info.Id = int.Parse(reader.ReadString());
                // The migrating element is looked for only after id, as a sibling; only the text
                // "1" counts as migrating, and any other value, or a missing element, leaves it
                // false.
                if (reader.ReadToNextSibling("migrating", CR_NAMESPACE))
                    info.IsMigrating = (reader.ReadString() == "1");
            }

            result.Add(info);
        }

        reader.Close();
        return result;
    }

    /// <summary>
    /// The migration info of entries
    /// </summary>
    public class InfoCollection
    {
        /// <summary>Entry Infos</summary>
        public IList<EntryInfoPart> EntryInfos { get; set; }

        /// <summary>Annotation Infos</summary>
        public IList<AnnotationInfoPart> AnnInfos { get; set; }

        /// <summary>AlternateEdocument Infos</summary>
        public IList<AltEdocInfoPart> AltedocInfos { get; set; }

        /// <summary>Electroinc record Infos</summary>
        public IList<RecycleElecInfoPart> RecycleElecInfos { get; set; }

        /// <summary>Document page infos</summary>
        public IList<DocInfoPart> DocInfos { get; set; }

        /// <summary>Information of saved S3 objects</summary>
        public IList<S3ObjectInfo> S3ObjectInfos { get; set; }

        /// <summary>Information of deleted S3 objects</summary>
        public IList<DeleteS3ObjectInfo> DeleteS3ObjectInfos { get; set; }

        /// <summary>Page part of which the etag has been deleted</summary>
        public IList<DeleteLocEtagInfo> DeleteLocEtagInfos { get; set; }
    }

    /// <summary>
    /// Entry Info
    /// </summary>
    public class EntryInfoPart
    {
        /// <summary>Repository version</summary>
        public int Version { get; set; }
        /// <summary>Table of content id</summary>
        public int TocId { get; set; }
        /// <summary>Electronic document size</summary>
        public long EdocSize { get; set; }
    }

    /// <summary>
    /// Annotation Info
    /// </summary>
    public class AnnotationInfoPart
    {
        /// <summary>Repository version</summary>
        public int Version { get; set; }
        /// <summary>annotation id</summary>
        public int AnnId { get; set; }
        /// <summary>Attached annotation size</summary>
        public long AttachSize { get; set; }
    }

    /// <summary>
    /// AlternateEdocument Info
    /// </summary>
    public class AltEdocInfoPart
    {
        /// <summary>Repository version</summary>
        public int Version { get; set; }
        /// <summary>Table of content id</summary>
        public int TocId { get; set; }
        /// <summary>AlterntedEdoc name</summary>
        public string AltedocName { get; set; }
        /// <summary>AlterntedEdoc size</summary>
        public long AltedocSize { get; set; }
    }

    /// <summary>
    /// Electroinc record Info
    /// </summary>
    public class RecycleElecInfoPart
    {
        /// <summary>The volume of the electronic record</summary>
        public int VolId { get; set; }
        /// <summary>The storage number of the electronic record</summary>
        public int StoreId { get; set; }
        /// <summary>Electronic document size</summary>
        public long EdocSize { get; set; }
    }
    /// <summary>
    /// Document page Info
    /// </summary>
    public class DocInfoPart
    {
        /// <summary>Repository version</summary>
        public int Version { get; set; }
        /// <summary>The page id</summary>
        public long PageId { get; set; }
        /// <summary>Page flag</summary>
        public int PageFlags { get; set; }

        /// <summary>Image page size</summary>
        public int ImgSize { get; set; }
        /// <summary>Text page size</summary>
        public int TxtSize { get; set; }
        /// <summary>Page locations size</summary>
        public int LocSize { get; set; }
    }
    /// <summary>
    /// Uploaded S3 Object Info
    /// </summary>
    public class S3ObjectInfo
    {
        /// <summary>The volume of the electronic record</summary>
        public int VolId { get; set; }
        /// <summary>The storage number of the electronic record</summary>
        public int StoreId { get; set; }
        /// <summary>ParkedEDocs.PartType value for this object.</summary>
        public short DocPart { get; set; }
        /// <summary>ParkedEDocs.AltedocName value for this object.</summary>
        public string AltedocName { get; set; }
        /// <summary>The size of this object</summary>
        public long Size { get; set; }
        /// <summary>The Utc DateTime on S3 object's LastModified property.</summary>
        public DateTime LastModified { get; set; }
        /// <summary>The MD5 hash of this object.</summary>
        public Byte[] MD5 { get; set; }
        /// <summary>The ETag of this object.</summary>
        public string ETag { get; set; }
        /// <summary>The S3 version ID of this object. For versions predating xml migration apis can be null.</summary>
        public string VersionId { get; set; }
    }
    /// <summary>
    /// Information of deleted S3 objects
    /// </summary>
    public class DeleteS3ObjectInfo
    {
        /// <summary>The volume of the electronic record</summary>
        public int VolId { get; set; }
        /// <summary>The storage number of the electronic record</summary>
        public int StoreId { get; set; }
    }
    /// <summary>
    /// Page part of which the etag has been deleted
    /// </summary>
    public class DeleteLocEtagInfo
    {
        /// <summary>Repository version</summary>
        public int Version { get; set; }
        /// <summary>The page id</summary>
        public long PageId { get; set; }
    }
    /// <summary>
    /// Entry migrating status
    /// </summary>
    public class EntryMigrationStatus
    {
        /// <summary>
        /// Id of the entries to check
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Is the entry been migrated to S3 
        /// </summary>
        public bool IsMigrating { get; set; }
    }
}
