using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using MileVia.Security.Principal;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A digital signature on a document version: the signature value over the document's
    /// manifest, the signer's certificate, an optional image and comments, and the signatures it
    /// counter-signs.
    /// </summary>
    /// <remarks>
    /// Protocol: "GET /lf/+LF/entry/{id}?op=signatures" answers "documentsignature" elements;
    /// "POST /lf/+LF/entry/{id}?op=sign" with one creates it (the id comes back in X-LF-ID);
    /// "DELETE /lf/+LF/docsig/{id}" deletes it; "GET /lf/+LF/entry/{id}?op=manifest[&amp;sigs=1,2]"
    /// answers the bytes to sign.
    /// </remarks>
    [Serializable]
    public sealed class DocumentSignatureInfo : ObnevioObject
    {
        /// <summary>
        /// The only record of counter-signed targets. TargetSignatures turns these IDs back into
        /// objects with a server request.
        /// </summary>
        private readonly List<int> targetIds = new List<int>();

        public DocumentSignatureInfo(int entryId, ISession session)
            : this(entryId, 0, session)
        {
        }

        public DocumentSignatureInfo(int entryId, int version, ISession session)
            : base(session)
        {
            EntryId = entryId;
            Version = version;
            // Default for a new signature; FromXml overwrites it with the server's method.
            Method = "RSA-SHA1";
        }

        public int Id { get; internal set; }

        public int EntryId { get; set; }

        /// <summary>Document version signed; 0 for the current one.</summary>
        public int Version { get; set; }

        public string Method { get; set; }

        public byte[] Value { get; set; }

        public X509Certificate2 Certificate { get; set; }

        /// <summary>SHA-1 thumbprint of the signing certificate.</summary>
        public string SigningCertificateThumbprint
        {
            // A set or loaded certificate wins. Otherwise the value read from a "thumbprint"
            // element is used, which stays null if none was read.
            get { return Certificate == null ? thumbprint : Certificate.Thumbprint; }
        }

        private string thumbprint;

        public LFSecurityIdentifier Signer { get; private set; }

        public DateTime SignedUtc { get; private set; }

        /// <summary>Same as <see cref="SignedUtc"/>.</summary>
        public DateTime Timestamp
        {
            get { return SignedUtc; }
        }

        public string Comments { get; set; }

        public byte[] Image { get; set; }

        public string ImageMimeType { get; set; }

        /// <summary>The signatures this one counter-signs; set before saving.</summary>
        public DocumentSignatureInfo[] TargetSignatures
        {
            // Each read fetches every signature of the entry from the server. IDs that the server
            // no longer lists are left out.
            get { return GetSignatures().Where(s => targetIds.Contains(s.Id)).ToArray(); }
            set
            {
                // Only IDs are kept, so targets must already be saved; an unsaved target
                // contributes Id 0.
                targetIds.Clear();
                if (value != null)
                    targetIds.AddRange(value.Select(s => s.Id));
            }
        }

        /// <summary>IDs of the signatures this one counter-signs.</summary>
        public ReadOnlyCollection<int> TargetSignatureIds
        {
            get { return targetIds.AsReadOnly(); }
        }

        /// <summary>
        /// Only the server-assigned Id marks a signature as saved; it stays 0 until the X-LF-ID
        /// header arrives.
        /// </summary>
        public override bool IsNew
        {
            get { return Id == 0; }
        }

        public override bool IsModified
        {
            // A signature counts as modified only while unsaved, because a saved one cannot
            // change.
            get { return IsNew; }
        }

        /// <summary>Saves a new signature; a saved signature cannot change.</summary>
        public override void Save()
        {
            if (!IsNew)
                throw new InvalidOperationException("A saved signature cannot be changed.");
            // Version 0 addresses the current document; a positive version addresses that version.
            DocumentSignature.SaveToServer(Version > 0 ? Entry.GetUri(EntryId, Version) : Entry.GetUri(EntryId), this, Session);
        }

        public override void Refresh(bool keepChanges)
        {
            if (IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            // The signature is found again by Id among the entry's current signatures; one deleted
            // in the meantime yields null.
            DocumentSignatureInfo fresh = DocumentSignature.GetSignatures(EntryId, Session).FirstOrDefault(s => s.Id == Id);
            if (fresh == null)
                throw new ObnevioRepositoryException(9021);
            // Every field is replaced, target IDs included.
            CopyFrom(fresh);
        }

        /// <summary>Deletes the signature; with invalidateCounterSignatures, the signatures that counter-sign it too.</summary>
        public void Delete(bool invalidateCounterSignatures)
        {
            if (invalidateCounterSignatures)
            {
                // Counter-signatures are deleted first and recursively, so a chain is removed from
                // its far end before this signature goes.
                foreach (DocumentSignatureInfo counter in GetCounterSignatures())
                    counter.Delete(true);
            }
            Delete();
        }

        private DocumentSignatureInfoCollection GetSignatures()
        {
            return DocumentSignature.GetSignatures(EntryId, Session);
        }

        public void Delete()
        {
            if (IsNew)
                throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
            HttpUrl url = new HttpUrl("/+LF/docsig");
            url.AddPathComponent(Id);
            using (HttpRequest request = SessionHelper.CreateRequest(Session, url))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    // Both 200 and 204 count as a successful delete.
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        /// <summary>The signatures of the same document that counter-sign this one.</summary>
        public DocumentSignatureInfoCollection GetCounterSignatures()
        {
            // Each call fetches the entry's signatures again and keeps those whose targets include
            // this Id.
            return new DocumentSignatureInfoCollection(
                DocumentSignature.GetSignatures(EntryId, Session).Where(s => s.targetIds.Contains(Id)).ToList());
        }

        private void CopyFrom(DocumentSignatureInfo other)
        {
            Id = other.Id;
            EntryId = other.EntryId;
            Version = other.Version;
            Method = other.Method;
            Value = other.Value;
            Certificate = other.Certificate;
            thumbprint = other.thumbprint;
            Signer = other.Signer;
            SignedUtc = other.SignedUtc;
            Comments = other.Comments;
            Image = other.Image;
            ImageMimeType = other.ImageMimeType;
            // Cleared first so the copied targets replace the list rather than add to it.
            targetIds.Clear();
            targetIds.AddRange(other.targetIds);
        }

        internal void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement(Xlf.CrPrefix, "documentsignature", Xlf.CrNamespace);
            writer.WriteElementString("entryid", Xlf.CrNamespace, EntryId.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("version", Xlf.CrNamespace, Version.ToString(CultureInfo.InvariantCulture));
            // A null method, value or comment is sent as an empty element rather than left out.
            writer.WriteElementString("method", Xlf.CrNamespace, Method ?? string.Empty);
            writer.WriteElementString("value", Xlf.CrNamespace, Value == null ? string.Empty : Convert.ToBase64String(Value));
            // The certificate is left out when absent. Image and MIME type are written only
            // together, and only when there is an image.
            if (Certificate != null)
                writer.WriteElementString("certificate", Xlf.CrNamespace, Convert.ToBase64String(Certificate.RawData));
            writer.WriteElementString("comments", Xlf.CrNamespace, Comments ?? string.Empty);
            if (Image != null)
            {
                writer.WriteElementString("image", Xlf.CrNamespace, Convert.ToBase64String(Image));
                writer.WriteElementString("imagemimetype", Xlf.CrNamespace, ImageMimeType ?? string.Empty);
            }
            // One "target" element per counter-signed ID, in list order.
            foreach (int target in targetIds)
                writer.WriteElementString("target", Xlf.CrNamespace, target.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>Reads a "documentsignature" element; the reader is on its start.</summary>
        internal void FromXml(XmlReader reader)
        {
            // An empty element has no children to read, so the reader stays on it; the caller's
            // ReadToFollowing moves on.
            if (reader.IsEmptyElement)
                return;
            // Children are deeper than the start element, so the loop ends on this element's end
            // tag or at end of input.
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                string name = reader.LocalName;
                // This call advances past the element, so no Read follows. Unknown names are
                // consumed and ignored.
                string value = reader.ReadElementContentAsString();
                switch (name)
                {
                    case "id": Id = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "entryid": EntryId = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "version": Version = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "method": Method = value; break;
                    case "value": Value = Convert.FromBase64String(value); break;
                    case "certificate": Certificate = new X509Certificate2(Convert.FromBase64String(value)); break;
                    case "thumbprint": thumbprint = value; break;
                    case "signer": Signer = new LFSecurityIdentifier(value); break;
                    case "signed": SignedUtc = XmlUtil.ToDateTime(value); break;
                    case "comments": Comments = value; break;
                    case "image": Image = Convert.FromBase64String(value); break;
                    case "imagemimetype": ImageMimeType = value; break;
                    // Targets accumulate, one per element; a freshly built object starts with
                    // none.
                    case "target": targetIds.Add(int.Parse(value, CultureInfo.InvariantCulture)); break;
                }
            }
        }
    }

    /// <summary>The signatures of a document.</summary>
    [Serializable]
    public sealed class DocumentSignatureInfoCollection : List<DocumentSignatureInfo>
    {
        internal DocumentSignatureInfoCollection(IEnumerable<DocumentSignatureInfo> signatures)
            : base(signatures)
        {
        }
    }

    /// <summary>Requests of document signatures.</summary>
    public static class DocumentSignature
    {
        /// <summary>The bytes to sign for the current document, counter-signing targetSigs.</summary>
        public static byte[] GetManifest(int entryId, IEnumerable<DocumentSignatureInfo> targetSigs, ISession session)
        {
            return GetManifest(Entry.GetUri(entryId), targetSigs, session);
        }

        /// <summary>The bytes to sign for a document version, counter-signing targetSigs.</summary>
        public static byte[] GetManifest(int entryId, int version, IEnumerable<DocumentSignatureInfo> targetSigs, ISession session)
        {
            return GetManifest(version > 0 ? Entry.GetUri(entryId, version) : Entry.GetUri(entryId), targetSigs, session);
        }

        internal static DocumentSignatureInfoCollection GetSignatures(int entryId, ISession session)
        {
            List<DocumentSignatureInfo> signatures = new List<DocumentSignatureInfo>();
            HttpUrl url = Entry.GetUri(entryId);
            url.InsertQuery("op", "signatures");
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        // Each match gets a new object with version 0; FromXml then sets the
                        // fields present in the element.
                        while (reader.ReadToFollowing("documentsignature", Xlf.CrNamespace))
                        {
                            DocumentSignatureInfo info = new DocumentSignatureInfo(entryId, session);
                            info.FromXml(reader);
                            signatures.Add(info);
                        }
                    }
                }
            }
            return new DocumentSignatureInfoCollection(signatures);
        }

        internal static void SaveToServer(HttpUrl url, DocumentSignatureInfo signature, ISession session)
        {
            // The passed URL itself receives the query.
            url.InsertQuery("op", "sign");
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "POST";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                    signature.ToXml(writer);
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != 200 && response.StatusCode != 201)
                        throw ProtocolUtil.DecodeError(response);
                    // The new Id comes only from X-LF-ID. Without that header the signature stays
                    // new, and Save can post it again.
                    string id = response.GetResponseHeader("X-LF-ID");
                    if (!string.IsNullOrEmpty(id))
                        signature.Id = int.Parse(id, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>The bytes to sign for a document version (and the signatures to counter-sign).</summary>
        internal static byte[] GetManifest(HttpUrl url, IEnumerable<DocumentSignatureInfo> targetSigs, ISession session)
        {
            url.InsertQuery("op", "manifest");
            // "sigs" is added only when there are targets; IDs 3 and 7 give "sigs=3,7".
            if (targetSigs != null && targetSigs.Any())
                url.InsertQuery("sigs", string.Join(",", targetSigs.Select(s => s.Id.ToString(CultureInfo.InvariantCulture))));
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    // The whole manifest body is buffered in memory before it is returned.
                    using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
                    {
                        response.GetResponseStream().CopyTo(buffer);
                        return buffer.ToArray();
                    }
                }
            }
        }
    }
}
