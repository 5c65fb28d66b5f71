/*
 * Describes a briefcase export job as settable options plus a list of sources. AddEntry, AddSearch
 * and AddVolume add sources, and ClearSources drops them. Export or the BeginExport/EndExport pair
 * produces the output as a returned Stream, a file at a path, or a caller's stream.
 * GetLongOperation and GetPercentComplete report progress.
 */
using Obnevio.RepositoryAccess;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Briefcase exporter helps you export briefcase.
    /// </summary>
    public interface IBriefcaseExporter
    {
        int AuditReasonId { get; set; }
        string BriefcaseName { get; set; }
        int CompressionLevel { get; set; }
        string Description { get; set; }
        bool ExcludeAnnotations { get; set; }
        bool ExcludeDocuments { get; set; }
        bool ExcludeElectronicDocuments { get; set; }
        bool ExcludeImages { get; set; }
        bool ExcludeRecordsManagementData { get; set; }
        bool ExcludeShortcuts { get; set; }
        bool ExcludeText { get; set; }
        bool ExcludeThumbnails { get; set; }
        bool ExcludeUserNames { get; set; }
        bool IncludeAuditData { get; set; }
        bool IncludeDocumentSignatures { get; set; }
        bool IncludeVersionHistory { get; set; }
        bool IncludeWorkingCopy { get; set; }
        bool PrepareForClientSignature { get; set; }
        bool PreserveFolderStructure { get; set; }
        int RecordDestinationLocation { get; set; }
        bool RecordsForAccession { get; set; }
        int RecordTransferId { get; set; }
        bool RedactDocuments { get; set; }
        string ServerSignatureComments { get; set; }
        /// <summary>
        /// The image is raw bytes, and ServerSignatureImageMimeType is a separate string set
        /// alongside it.
        /// </summary>
        byte[] ServerSignatureImage { get; set; }
        string ServerSignatureImageMimeType { get; set; }
        string ServerTimeStampAuthorityProfile { get; set; }
        ISession Session { get; }
        BriefcaseFormat Version { get; set; }

        void AddEntry(EntryInfo entry);

        void AddEntry(int entryId);

        /// <summary>
        /// AddEntry overloads pair an EntryInfo or a bare int entry id, each with or without
        /// BriefcaseSourceOptions. AddSearch likewise has a plain form and an options form.
        /// </summary>
        void AddEntry(EntryInfo entry, BriefcaseSourceOptions options);

        void AddEntry(int entryId, BriefcaseSourceOptions options);

        void AddPassword(string newPasswd);

        void AddSearch(Search search);

        void AddSearch(Search search, BriefcaseSourceOptions options);

        void AddServerSigningCertificate(string thumbprint);

        void AddVolume(int volumeId);

        void AddVolume(VolumeInfo volume);

        void ClearSources();

        void Close();

        Stream Export();

        void Export(string outputPath);

        /// <summary>
        /// Follows the standard IAsyncResult pattern: the object returned here is the one to hand
        /// to EndExport. Callback and state are carried in that result.
        /// </summary>
        IAsyncResult BeginExport(string outputPath, AsyncCallback callback, object state);

        /// <summary>
        /// Unlike the path overload, this takes no callback or state, so the caller must keep the
        /// returned IAsyncResult to finish with EndExport.
        /// </summary>
        IAsyncResult BeginExport(Stream outputStream);

        /// <summary>
        /// The result comes back as a bool that the caller should check.
        /// </summary>
        bool CancelExport();

        void EndExport(IAsyncResult asyncResult);

        LongOperation GetLongOperation();

        int GetPercentComplete();
    }
}
