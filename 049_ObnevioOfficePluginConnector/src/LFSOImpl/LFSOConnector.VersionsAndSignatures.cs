/*
 * Connects the plug-in's common connector interface to the repository session held in lfdb. It
 * covers server feature, audit and right checks, connection teardown, version export and history,
 * entry links, version groups, recycle bin purging and digital signatures. Most public methods
 * resolve an entry id to a document through lfdb, call repository objects, and map results to
 * Common* types through LFSOConverter. Signing takes two calls: GetManifest (or GetManifestData)
 * yields the bytes the client signs, then SignDocument or SignDocumentEx saves the returned
 * signature value with its certificate. GetManifest and SignDocument apply matching filters to
 * remove the caller's earlier signatures and to pick countersignature targets. The feature, audit
 * and right checks return false when lfdb is null.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;

using Obnevio.DocumentServices;


using Obnevio.WebAccess.ClientLib;

using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Base;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System.Diagnostics.Contracts;
using System.Net.Security;
using System.Collections;
using System.Security.Principal;
using MileVia.Security.Principal;
using System.Security.AccessControl;
using System.Web;
using Obnevio.OfficePlugin.Base.Utility;





namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    partial class LFSOConnector : Obnevio.OfficePlugin.Connector.LFSOWrapper.IOPConnector, IDisposable
    {
        /// <summary>
        /// Loads the folder by id in the current session and lets it propose a child name based on
        /// docName.
        /// </summary>
        public string GetSuggestedNameById(int folderId, string docName)
        {
            FolderInfo f = Folder.GetFolderInfo(folderId, this.lfdb);
            return f.GetNameSuggestionForChild(docName);
        }

        /// <summary>
        /// Maps the requested feature to its server feature name, then looks for that name among
        /// the server's advertised features, ignoring case.
        /// </summary>
        public bool HasServerFeature(CommonServerFeature feature)
        {
            if (this.lfdb == null)
                return false;

            Server currServer = this.lfdb.Repository.GetServer();
            // An enum value without a case keeps this empty string as the name to search for.
            string featureName = "";

            switch (feature)
            {
                case CommonServerFeature.AdvancedAuditTrail:
                    featureName = "Advanced Audit Trail";
                    break;

                case CommonServerFeature.DigitalSignture:
                    featureName = "Digital Signature";
                    break;
            }

            // Non-string entries in Features are skipped; the first case-insensitive match returns
            // true, so "digital signature" matches "Digital Signature".
            foreach (object featureObj in currServer.Features)
            {
                if (featureObj is string && string.Compare((string)featureObj, featureName, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when every bit of the converted audit class is set in the success
        /// mask, or every bit is set in the failure mask. For example, with combined bits 0110 and
        /// a success mask of 0100, the AND gives 0100, which is not 0110, so the success side fails
        /// and only the failure mask can still make it true.
        /// </summary>
        public bool IsAudited(CommonAuditClasses audit)
        {
            if (this.lfdb == null)
                return false;

            AuditClasses combinedAuditClass = LFSOConverter.To(audit);
            return (combinedAuditClass & this.lfdb.SuccessAuditMask) == combinedAuditClass || (combinedAuditClass & this.lfdb.FailureAuditMask) == combinedAuditClass;
        }

        public bool HasFeatureRight(CommonFeatureRights right)
        {
            if (this.lfdb == null)
                return false;

            return this.lfdb.HasAllFeatureRights(LFSOConverter.To(right));
        }

        /// <summary>
        /// Releases the cache manager and options, then logs out of the repository session when
        /// this connector owns it. Any exception during teardown is swallowed, so Dispose does not
        /// throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                cacheManager.Dispose();
                // connectorOptions is set to null after disposal, so a later call skips this
                // block.
                if (this.connectorOptions != null)
                {
                    this.connectorOptions.Dispose();
                    this.connectorOptions = null;
                }

                if (this.lfdb != null && this.lfdb.IsAuthenticated)
                {
                    // A session this connector opened itself is logged out. A borrowed one is
                    // logged out only when a positive old connection id was recorded and the
                    // session's current id no longer equals it.
                    bool logout = !this.fromExistingConnection;
                    if (!logout && this.oldConnectionId > 0 && this.lfdb.Id != this.oldConnectionId)
                        logout = true;

                    if (logout)
                        lfdb.LogOut();
                }
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The explicit interface implementation forwards to the public Dispose, so using blocks
        /// and direct calls share one teardown path.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        #endregion

        /// <summary>
        /// Resolves the active document for the entry and releases its checkout.
        /// </summary>
        public void UndoCheckout(int entryId)
        {
            DocumentInfo document = this.GetActiveDocument(entryId);
            document.UndoCheckOut();
        }

        public void ExportDocumentVersion(int entryId, int version, string filePath)
        {
            this.ExportDocumentVersion(entryId, version, null, filePath);
        }

        /// <summary>
        /// Writes one version of a document to filePath. An electronic document version is streamed
        /// out as its stored file. Any other version is rendered to PDF with options taken from
        /// connectorOptions. An audit event is reported afterwards only when a reason with a
        /// positive id is given.
        /// </summary>
        public void ExportDocumentVersion(int entryId, int version, CommonAuditReason reason, string filePath)
        {
            DocumentInfo document = GetActiveDocument(entryId);
            // First throws InvalidOperationException when no version in the history has the
            // requested number, so nothing is written in that case.
            IDocumentVersion versionInfo = document.GetVersionHistory().Where(r => r.Version == version).First();

            // If this is an electronic doc, just export the File
            if (!String.IsNullOrEmpty(versionInfo.Extension))
            {
                string formatName;
                using (Stream stream = versionInfo.ReadEdoc(out formatName))
                {
                    // The stream is copied in 16384-byte chunks.
                    byte[] buffer = new byte[0x4000];
                    using (FileStream fs = LongFile.Create(filePath))
                    {
                        // The divisor is at least 1, so a zero recorded size cannot divide by
                        // zero. With a 65536-byte size, the first chunk sets progress to 100 *
                        // 16384 / 65536 = 25.
                        long filesize = Math.Max(1, versionInfo.ElecDocumentSize);
                        int numRead;
                        while ((numRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, numRead);
                            this.ProgressPercent = (int)(((long)100 * fs.Length) / filesize);
                        }
                    }
                    // Progress is forced to 100 after the copy, since the recorded size may differ
                    // from the bytes actually read.
                    this.ProgressPercent = 100;
                }

                // Report the audit reason
                if (reason != null && reason.Id > 0)
                {
                    AuditEvent ae = new AuditEvent(AuditEventType.EdocExport, lfdb);
                    ae.AuditReasonId = reason.Id;
                    // The audit format here comes from the document's own extension rather than
                    // from the exported version.
                    ae.Format = document.Extension;
                    ae.Comment = reason.Comment;
                    ae.Version = version;
                    ae.ReportAuditEvent();
                }

                // The electronic document path ends here, so the PDF rendering below runs only for
                // versions without an extension.
                return;
            }


            // Otherwise, this is not an electronic doc, so lets build the PDF...
            DocumentExporter exporter = new DocumentExporter();
            // Linearized output with embedded fonts is the base. The blocks below add flags or
            // exporter settings from connectorOptions.
            PdfExportOptions options = PdfExportOptions.LinearizeOutput | PdfExportOptions.EmbedFonts;

            exporter.IncludeAnnotations = connectorOptions.ExportImageIncludeAnnotations;
            exporter.BlackoutRedactions = connectorOptions.ExportImageIncludeRedacts;
            // When conversion is on, annotations go to the exporter as PDF annotations. Otherwise
            // RenderAnnotations is added, and the exporter flag stays as set from
            // ExportImageIncludeAnnotations.
            if (connectorOptions.ExportImageConvertPdfAnnotations)
            {
                exporter.IncludeAnnotations = true;
            }
            else
            {
                options |= PdfExportOptions.RenderAnnotations;
            }

            if (connectorOptions.ExportImagePdfA)
                options |= PdfExportOptions.PdfA;

            // Lossless export is expressed as the exporter's highest compression quality, 100.
            if (connectorOptions.ExportImagePdfLossless)
                exporter.CompressionQuality = 100;

            // Only the first character of the redaction string is used. An empty value becomes "X
            // ", giving 'X'. A one-character value such as "#" is padded to "# ", giving '#'.
            // Longer values are used as given, so "AB" gives 'A'.
            if (connectorOptions.ExportTextRedactText)
            {
                string redactString = connectorOptions.RedactCharacter;
                if (String.IsNullOrEmpty(redactString))
                {
                    redactString = "X ";
                }
                else if(redactString.Length < 2)
                {
                    redactString += " ";
                }
                exporter.RedactionCharacter = redactString[0];
            }

            // The full page range 1..pageCount of this version is exported. The same count feeds
            // the audit page range below.
            int pageCount = versionInfo.GetStatistics().PageCount;
            exporter.ExportPdf(versionInfo, new PageSet(new PageRange(1, pageCount)), options, filePath);

            // Report the audit reason
            if (reason != null && reason.Id > 0)
            {
                AuditEvent ae = new AuditEvent(AuditEventType.EdocExport, lfdb);
                ae.AuditReasonId = reason.Id;
                ae.Format = "pdf";
                ae.EntryId = entryId;
                ae.Comment = reason.Comment;
                ae.Version = version;
                // A page range "1-N" is attached only when the version has pages, so a zero count
                // leaves the audit event without a range.
                if (pageCount > 0)
                {
                    string range = "1-" + Convert.ToString(pageCount);
                    ae.PageRange = new PageRange(range);
                }
                ae.ReportAuditEvent();
            }
        }

        #region Version History

        /// <summary>
        /// Ascending comparison by version number for List.Sort, computed by subtraction of the two
        /// numbers.
        /// </summary>
        static private int CompareVersion(IDocumentVersion v1, IDocumentVersion v2)
        {
            return v1.Version - v2.Version;
        }

        /// <summary>
        /// Builds the history newest first, leaving out expunged versions. Where the previous shown
        /// version is not the one directly before, the entry carries a difference report against
        /// it.
        /// </summary>
        public CommonVersionHistory GetVersionHistory(int entryId)
        {

            DocumentInfo docInfo = this.GetActiveDocument(entryId);
            VersionHistory vh = docInfo.GetVersionHistory();
            List<CommonDocumentVersion> versions = new List<CommonDocumentVersion>(vh.Count);
            List<IDocumentVersion> vHistory = new List<IDocumentVersion>(vh);
            // Sorting ascending lets the loop walk from the end to emit newest first, and lets it
            // find the nearest earlier version at lower indexes.
            vHistory.Sort(CompareVersion);
            for (int i = vHistory.Count - 1; i >= 0; i--)
            {
                var ver = vHistory[i];
                if (ver.IsExpunged)
                    continue;
                // Scans backwards past expunged versions to the nearest shown earlier version.
                // prevShownVersion stays 0 when there is none.
                int nextShownVer = i - 1;
                int prevShownVersion = 0;
                while (nextShownVer >= 0)
                {
                    var v = vHistory[nextShownVer];
                    if (!v.IsExpunged)
                    {
                        prevShownVersion = v.Version;
                        break;
                    }
                    nextShownVer--;
                }

                // With versions 1, 2, 3 (expunged) and 4: version 4 finds 2, and 3 is not 2, so
                // differences 4 against 2 are attached. Version 2 finds 1 and gets no report.
                // Version 1 finds 0, and 1-1 equals 0, so it also gets no report.
                if (ver.Version - 1 != prevShownVersion)
                {
                    DocumentDifferenceReport diffs = null;
                    // A gap with no earlier shown version, such as version 2 when 1 is expunged,
                    // is added with a null report.
                    if (prevShownVersion > 0)
                        diffs = docInfo.GetVersionDifferences(ver.Version, prevShownVersion);
                    versions.Add(LFSOConverter.From(ver, diffs));
                }
                else
                    versions.Add(LFSOConverter.From(ver));
            }

            CommonVersionHistory cvh = new CommonVersionHistory();
            cvh.Versions = versions.ToArray();
            // LatestVersionNumber comes from the document itself, not from the filtered list, so
            // it can name a version the list omits.
            cvh.LatestVersionNumber = docInfo.CurrentVersion;
            return cvh;
        }

        /// <summary>
        /// Converts each link of the active document and fills in localized link type names from
        /// the shared lookup table.
        /// </summary>
        public ICollection<CommonEntryLink> GetEntryLinks(int entryId)
        {
            DocumentInfo doc = GetActiveDocument(entryId);
            List<CommonEntryLink> cLinks = new List<CommonEntryLink>();

            foreach (EntryLinkInfo link in doc.GetEntryLinks())
            {
                CommonEntryLink cLink = LFSOConverter.From(link, lfdb);

                // Both the source and the target name are looked up with the same key, the link
                // type id as a string, so they get the same text.
                cLink.LinkType.LocalizedSourceName = GetLocalizedName(link.EntryLinkTypeId.ToString(), AllLinkTypeLocalizedNames);
                cLink.LinkType.LocalizedTargetName = GetLocalizedName(link.EntryLinkTypeId.ToString(), AllLinkTypeLocalizedNames);
                cLinks.Add(cLink);
            }

            return cLinks;
        }

        /// <summary>
        /// Returns one entry per member of the document's version group, each loaded as its own
        /// document for name, path, creator and creation time. A missing group or member list gives
        /// an empty collection.
        /// </summary>
        public ICollection<CommonDocumentLinkGroup> GetGroupedVersions(int entryId)
        {
            List<CommonDocumentLinkGroup> versionGroup = new List<CommonDocumentLinkGroup>();
            VersionGroup group = RepositoryAccessHelper.GetDocumentInfoVersionGroup(Document.GetDocumentInfo(entryId, lfdb));
            if (group != null && group.Versions != null)
            {
                foreach (VersionGroupEntry versionGroupEntry in group.Versions)
                {
                    DocumentInfo doc = Document.GetDocumentInfo(versionGroupEntry.EntryId, lfdb);
                    CommonDocumentLinkGroup linkGroup = new CommonDocumentLinkGroup();
                    linkGroup.Name = doc.Name;
                    linkGroup.EntryId = doc.Id;
                    // Version and comment come from the group entry, not from the member document.
                    linkGroup.Version = versionGroupEntry.Version;
                    linkGroup.Creator = doc.Creator;
                    linkGroup.CreationDate = doc.CreationTime;
                    linkGroup.Path = doc.Path;
                    linkGroup.Comment = versionGroupEntry.Note;
                    versionGroup.Add(linkGroup);
                }
            }
            return versionGroup;
        }

        /// <summary>
        /// Purges recycle bin rows for the entry with the given uuid that were deleted at or after
        /// the cutoff. It returns silently when the user lacks the recycle bin privilege.
        /// </summary>
        private void PurgePages(DateTime cutoff, Guid tocuuid)
        {
            //requires: Manage recycle bin privilege (Power Admin/Sys Admin)
            if (!lfdb.HasAllPrivileges(Privileges.ManageRecycleBin))
                return;

            // Drops seconds and sub-seconds and labels the value as UTC without converting it. For
            // example, 10:42:37.5 becomes 10:42:00, so a row deleted at 10:42:05 is kept in scope.
            cutoff = new DateTime(cutoff.Year, cutoff.Month, cutoff.Day, cutoff.Hour, cutoff.Minute, 0, 0, DateTimeKind.Utc);
            // Rows are sorted by recycle bin type in descending order. That order need not match
            // deletion time, so rows older than the cutoff are skipped and the whole listing is
            // scanned.
            using (RecycleBinListing rbl = RecycleBin.GetListing(RecycleBinColumn.RecycleBinType, SortDirection.Descending, lfdb))
            {
                //search for the TOC we want to purge
                for (int i = 1; i <= rbl.RowCount; i++)
                {
                    // Rows are addressed from 1 to RowCount inclusive.
                    RecycleBinListingRow row = rbl.GetRecycleBinRow(i);
                    if (row.DeletedTimeUtc < cutoff)
                        continue;
                    if (row.EntryUuid != tocuuid)
                        continue;
                    row.Purge();
                }
            }
        }

        #endregion


        #region Digital Signatures

        /// <summary>
        /// Returns manifest bytes for the current version when the document is under version
        /// control and has history, otherwise for the document as a whole. No target signatures are
        /// passed.
        /// </summary>
        public byte[] GetManifestData(int entryId)
        {
            DocumentInfo doc = Document.GetDocumentInfo(entryId, lfdb);
            byte[] manifest = null;
            List<DocumentSignatureInfo> existingSignatures = null;
            if (doc.IsUnderVersionControl && doc.GetVersionHistory().Count > 0)
            {
                manifest = DocumentSignature.GetManifest(entryId, doc.CurrentVersion, existingSignatures, lfdb);
            }
            else
            {
                manifest = DocumentSignature.GetManifest(entryId, existingSignatures, lfdb);
            }
            return manifest;
        }

        /// <summary>
        /// Prepares the manifest the client must sign. It may first remove the caller's own earlier
        /// signatures, then gather valid existing signatures as countersignature targets, and
        /// stores the manifest bytes in sigArgs.ManifestData before returning the same object.
        /// </summary>
        public CommonDocSigArguments GetManifest(CommonDocSigArguments sigArgs)
        {
            DocumentInfo docInfo = Document.GetDocumentInfo(sigArgs.DocumentId, this.lfdb);
            SecurityIdentifier currUser = this.lfdb.UserIdentity;

            // First we may need to delete existing sigs
            if (sigArgs.RemoveExisingSignatures
                && !String.IsNullOrEmpty(sigArgs.CertificateThumbprint))
            {
                // Delete our existing signatures
                foreach (DocumentSignatureInfo docSigInfo in docInfo.GetSignatures())
                {
                    // With a positive target version, signatures on later versions are kept. For
                    // example, with version 3 requested, a signature on version 5 is left alone.
                    if (sigArgs.Version > 0 && docSigInfo.Version > sigArgs.Version)
                        continue;

                    // A signature that others have countersigned is never removed here.
                    if (docSigInfo.GetCounterSignatures().Count > 0)
                        continue;

                    if (!string.Equals(docSigInfo.SigningCertificateThumbprint, sigArgs.CertificateThumbprint, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    // Only signatures made by the current user with the same certificate qualify.
                    // Signer SIDs are compared as strings, and null on either side compares as
                    // null.
                    if (docSigInfo.Signer?.Value != currUser?.Value)
                        continue;

                    docSigInfo.Delete(true);
                    docSigInfo.Save();
                }
                docInfo.Save();
            }

            DocumentSignatureInfoCollection sigs = docInfo.GetSignatures();
            List<DocumentSignatureInfo> targetSignatures = new List<DocumentSignatureInfo>();
            LfCertificateStore certStore = new LfCertificateStore(this.lfdb);

            int entryId = sigArgs.DocumentId;
            int version = sigArgs.Version;
            string thumbPrint = sigArgs.CertificateThumbprint;
            // Get any existing Target Signatures
            if (sigArgs.SignExistingSignatures)
            {
                // Records whether any considered signature failed verification. It is reported
                // only when no target was found.
                bool noValidSigs = false;
                SignatureVerificationFlags sigFlags = SignatureVerificationFlags.SkipTamperCheck;
                bool underRevision = docInfo.IsUnderVersionControl;
                if (underRevision)
                {
                    sigFlags |= SignatureVerificationFlags.CompareToLatestVersion;
                }

                foreach (DocumentSignatureInfo docSigInfo in sigs)
                {
                    if (version > 0 && docSigInfo.Version > version)
                        continue;

                    // Only signatures that verify as valid become targets, and the caller's own
                    // signature with the same thumbprint is skipped, so the new signature never
                    // countersigns itself.
                    if (VerifySignature(certStore, docSigInfo, underRevision, false, true) == CommonVerificationStatus.ValidSignature)
                    {
                        // Don't add our own signature
                        if (string.Equals(docSigInfo.SigningCertificateThumbprint, thumbPrint, StringComparison.InvariantCultureIgnoreCase) &&
                            docSigInfo.Signer?.Value == currUser?.Value)
                            continue;
                        targetSignatures.Add(docSigInfo);
                    }
                    else
                    {
                        noValidSigs = true;
                    }
                }

                if (targetSignatures == null || targetSignatures.Count == 0)
                {
                    sigArgs.NoValidCounterSignatures = noValidSigs;
                }
            }

            // An empty target list is passed on as null, so the manifest is built as for a plain
            // signature.
            if (targetSignatures.Count == 0)
            {
                targetSignatures = null;
            }

            byte[] manifest = null;
            if (version > 0)
            {
                // A positive version builds the manifest from that exact history version. First
                // throws when the version does not exist.
                IDocumentVersion specificVersion = docInfo.GetVersionHistory().Where(ver => ver.Version == version).First();
                manifest = specificVersion.GetManifest(targetSignatures);
            }
            else
            {
                manifest = docInfo.GetManifest(targetSignatures);
            }
            sigArgs.ManifestData = manifest;
            return sigArgs;
        }

        /// <summary>
        /// Saves a signature produced by the client over the manifest from GetManifest. It repeats
        /// that method's removal and target selection, so the stored targets match those the
        /// manifest was built from.
        /// </summary>
        public void SignDocument(CommonDocSigArguments signature)
        {
            byte[] publicCert = signature.PublicCertData;
            byte[] sigData = signature.SigData;
            byte[] imageData = null;
            if (signature.SigningImage != null &&
                signature.SigningImage.Length > 0)
                imageData = signature.SigningImage;
            int version = signature.Version;
            string comment = signature.Comment;
            string imageFormat = signature.SigningImageMimeType;
            bool removeOldSignatures = signature.RemoveExisingSignatures;
            string thumbPrint = signature.CertificateThumbprint;

            DocumentInfo docInfo = Document.GetDocumentInfo(signature.DocumentId, this.lfdb);
            SecurityIdentifier currUser = this.lfdb.UserIdentity;

            // First we may need to delete existing sigs
            if (signature.RemoveExisingSignatures
                && !String.IsNullOrEmpty(signature.CertificateThumbprint))
            {
                DocumentSignatureInfoCollection sigs = docInfo.GetSignatures();
                // Walks the collection from the end by index while deleting entries. Each match is
                // marked with Delete(true), and a single document save follows.
                for (int i = sigs.Count - 1; i >= 0; i--)
                {
                    DocumentSignatureInfo docSigInfo = sigs[i];
                    if (signature.Version > 0 && docSigInfo.Version > signature.Version)
                        continue;

                    if (docSigInfo.GetCounterSignatures().Count > 0)
                        continue;

                    if (!string.Equals(docSigInfo.SigningCertificateThumbprint, signature.CertificateThumbprint, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    if (docSigInfo.Signer?.Value != currUser?.Value)
                        continue;

                    docSigInfo.Delete(true);
                }

                docInfo.Save();
            }


            
            // Get any existing Target Signatures
            List<DocumentSignatureInfo> targetSignatures = null;
            if (signature.SignExistingSignatures)
            {   
                DocumentSignatureInfoCollection sigs = docInfo.GetSignatures();
                targetSignatures = new List<DocumentSignatureInfo>();
                SignatureVerificationFlags sigFlags = SignatureVerificationFlags.SkipTamperCheck;
                bool underRevision = docInfo.IsUnderVersionControl;
                if (underRevision)
                {
                    sigFlags |= SignatureVerificationFlags.CompareToLatestVersion;
                }

                LfCertificateStore certStore = new LfCertificateStore(this.lfdb);
                foreach (DocumentSignatureInfo docSigInfo in sigs)
                {
                    if (version > 0 && docSigInfo.Version > version)
                        continue;

                    // Signatures that do not verify as valid are silently left out of the targets
                    // here. GetManifest instead reports them through NoValidCounterSignatures.
                    if (VerifySignature(certStore, docSigInfo, underRevision, false, true) != CommonVerificationStatus.ValidSignature)
                        continue;

                    // Don't add our own signature
                    if (string.Equals(docSigInfo.SigningCertificateThumbprint, thumbPrint, StringComparison.InvariantCultureIgnoreCase) &&
                        docSigInfo.Signer?.Value == currUser?.Value)
                        continue;

                    targetSignatures.Add(docSigInfo);
                }
            }

            if (targetSignatures == null || targetSignatures.Count == 0)
            {
                targetSignatures = null;
            }

            // Trim the comment to 800; otherwise the save will fail.
            if (comment != null && comment.Length > 800)
            {
                comment = comment.Substring(0, 800);
            }

            // We are permitted to include an image with some signatures and not others
            // That's fine, but neither can't have an image type that is not in the registry.
            // So for verification, we need to let the system validate the passed in image data vs.
            // the stored image data for the signature

            X509Certificate2 cert =  AddCertificateToLFCertStore(publicCert) ?? new X509Certificate2(publicCert);

            if (version > 0)
            {
                // The lookup makes the call throw when the requested version is not in the
                // history, before the new signature is built.
                IDocumentVersion specificVersion = docInfo.GetVersionHistory().Where(ver => ver.Version == version).First();
                DocumentSignatureInfo newSig = new DocumentSignatureInfo(docInfo.Id, version, this.lfdb);
                newSig.Image = imageData;
                newSig.ImageMimeType = imageFormat;
                newSig.Comments = comment;
                newSig.Value = sigData;
                // The method is fixed to RSA-SHA1. The client's signature value must match it.
                newSig.Method = "RSA-SHA1";
                if (targetSignatures != null)
                    newSig.TargetSignatures = targetSignatures.ToArray();
                newSig.Certificate = cert;
                newSig.Save();
            }
            else
            {
                DocumentSignatureInfo newSig = new DocumentSignatureInfo(docInfo.Id, this.lfdb);
                newSig.Image = imageData;
                // Without an image, the MIME type is stored as an empty string. The version branch
                // above stores the given type either way.
                newSig.ImageMimeType = imageData == null ? "" : imageFormat;

                newSig.Comments = comment;
                newSig.Value = sigData;
                newSig.Method = "RSA-SHA1";
                if (targetSignatures != null)
                    newSig.TargetSignatures = targetSignatures.ToArray();
                newSig.Certificate = cert;
                newSig.Save();
            }
        }

        /// <summary>
        /// Saves a plain signature on the document's current version, or on the document when the
        /// current version is 0. It has no removal step and no countersignature targets, and the
        /// certificate is built from the bytes without registering it in the store.
        /// </summary>
        public void SignDocumentEx(CommonDocSigArguments signature)
        {
            DocumentInfo doc = Document.GetDocumentInfo(signature.DocumentId, this.lfdb);

            byte[] publicCert = signature.PublicCertData;
            byte[] sigData = signature.SigData;
            byte[] imageData = null;
            if (signature.SigningImage != null &&
                signature.SigningImage.Length > 0)
                imageData = signature.SigningImage;
            string comment = signature.Comment;
            string imageFormat = signature.SigningImageMimeType;

            // Trim the comment to 800; otherwise the save will fail.
            if (comment != null && comment.Length > 800)
            {
                comment = comment.Substring(0, 800);
            }

            int version = doc.CurrentVersion;
            DocumentSignatureInfo newSig = version > 0 ? new DocumentSignatureInfo(doc.Id, version, this.lfdb) : new DocumentSignatureInfo(doc.Id, this.lfdb);
            newSig.Image = imageData;
            newSig.ImageMimeType = imageData == null ? "" : imageFormat;
            newSig.Comments = comment;
            newSig.Value = sigData;
            newSig.Method = "RSA-SHA1";
            // An empty target array marks the signature as countersigning nothing.
            newSig.TargetSignatures = new DocumentSignatureInfo[0];
            newSig.Certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(publicCert);
            newSig.Save();
        }

        /// <summary>
        /// Deletes each requested signature id and returns one result per id, at the same index as
        /// in sigIDs. Ids with no matching signature get an empty result.
        /// </summary>
        public CommonSigDeleteResult[] DeleteSignatures(int entryId, int[] sigIDs, bool invalidateCounterSigs)
        {
            CommonSigDeleteResult[] results = new CommonSigDeleteResult[sigIDs.Length];
            DocumentSignatureInfoCollection sigs = Document.GetDocumentInfo(entryId, this.lfdb).GetSignatures();
            for (int i = sigIDs.Length - 1; i >= 0; i--)
            {
                int sigID = sigIDs[i];
                results[i] = new CommonSigDeleteResult();
                foreach (DocumentSignatureInfo docSigInfo in sigs)
                {
                    if (docSigInfo.Id == sigID)
                    {
                        try
                        {
                            docSigInfo.Delete(invalidateCounterSigs);
                            docSigInfo.Save();
                        }
                        catch (ObnevioRepositoryException ex)
                        {
                            // Error code 9416 leaves the result with no error recorded.
                            if (ex.ErrorCode == 9416)
                                continue;
                            results[i].ErrorCode = ex.ErrorCode;
                            results[i].ErrorMessage = ex.Message;
                        }
                        catch (Exception ex)
                        {
                            results[i].ErrorMessage = ex.Message;
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Verifies the requested signatures and places each result at the index of its id in
        /// sigIDs. Ids not found on the document leave null entries. For a duplicated id, only the
        /// first position is filled.
        /// </summary>
        public CommonSigVerificationResult[] VerifySignatures(int docId, int[] sigIDs, bool compareToLatestVersion)
        {
            CommonSigVerificationResult[] results = new CommonSigVerificationResult[sigIDs.Length];
            List<int> mintedSigs = new List<int>(sigIDs);
            DocumentSignatureInfoCollection sigs = Document.GetDocumentInfo(docId, this.lfdb).GetSignatures();
            SignatureVerificationFlags sigFlags = SignatureVerificationFlags.SkipTamperCheck;
            if (compareToLatestVersion)
            {
                sigFlags |= SignatureVerificationFlags.CompareToLatestVersion;
            }

            LfCertificateStore certStore = new LfCertificateStore(this.lfdb);
            foreach (DocumentSignatureInfo docSigInfo in sigs)
            {
                int indexOf = mintedSigs.IndexOf(docSigInfo.Id);
                if (indexOf >= 0)
                {
                    CommonSigVerificationResult result = new CommonSigVerificationResult();
                    try
                    {
                        // First tries the strictest check. When it fails, it retries with the
                        // third argument off; success there is reported as tampered. Otherwise it
                        // retries with the fourth argument also off; success there is reported as
                        // a certificate chain or expiry problem. If all three checks fail, the
                        // last status is reported as it is.
                        CommonVerificationStatus status = VerifySignature(certStore, docSigInfo, compareToLatestVersion, true, true);
                        if (status == CommonVerificationStatus.ValidSignature)
                        {
                            result.Status = CommonVerificationStatus.ValidSignature;
                        }
                        else
                        {
                            CommonVerificationStatus verifyStatus = this.VerifySignature(certStore, docSigInfo, compareToLatestVersion, false, true);
                            if (verifyStatus == CommonVerificationStatus.ValidSignature)
                            {
                                result.Status = CommonVerificationStatus.TamperedSignature;
                            }
                            else
                            {
                                verifyStatus = VerifySignature(certStore, docSigInfo, compareToLatestVersion, false, false);
                                if (verifyStatus == CommonVerificationStatus.ValidSignature)
                                {
                                    result.Status = CommonVerificationStatus.InvalidCertificateChainOrExpired;
                                }
                                else
                                {
                                    result.Status = verifyStatus;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception during verification is recorded as a message on this
                        // signature's result, and the other signatures are still processed.
                        result.ErrorMessage = ex.Message;
                    }

                    results[indexOf] = result;
                }
            }

            return results;
        }
#endregion

        /// <summary>
        /// Converts every signature on the document to its common form, keeping the repository's
        /// order.
        /// </summary>
        public ICollection<CommonDocumentSignature> GetSignatures(int entryId)
        {
            DocumentInfo doc = Document.GetDocumentInfo(entryId, this.lfdb);
            List<DocumentSignatureInfo> sigs = (List<DocumentSignatureInfo>)doc.GetSignatures();
            List<CommonDocumentSignature> newSigs = new List<CommonDocumentSignature>(sigs.Count);
            foreach (DocumentSignatureInfo sig in sigs)
            {
                newSigs.Add(LFSOConverter.From(sig, this.lfdb));
            }
            return newSigs;
        }
    }
}
