/*
 * Describes a briefcase import into a repository. Whole-briefcase calls include Import(Stream),
 * Import(string), ImportFromS3 and the BeginImport/EndImport pair. Import() instead returns a
 * BriefcaseRequest, and WriteData, TellPosition and the Finished methods each return another, so
 * together with CurrentRequest a caller can drive the import step by step. Errors are exposed
 * through GetLastException and GetAllExceptions, and the type is IDisposable.
 */
using Obnevio.RepositoryAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Briefcase importer helps you import briefcase to a repository.
    /// </summary>
    public interface IBriefcaseImporter : IDisposable
    {
        string BriefcaseName { get; set; }
        string BucketName { get; set; }
        bool Canceled { get; }
        BriefcaseRequest CurrentRequest { get; }
        FolderInfo DestinationFolder { get; set; }
        VolumeInfo DestinationVolume { get; set; }
        bool DownloadFromS3 { get; set; }
        bool IsTemplateMatchingDone { get; }
        string KeyName { get; set; }
        LongOperation LongOperation { get; }
        DocumentConflictStrategy OnDocumentConflict { get; set; }
        FolderConflictStrategy OnFolderConflict { get; set; }
        /// <summary>
        /// This property is write-only, so a password can be supplied but not read back through
        /// this interface.
        /// </summary>
        string Password { set; }
        ISession Session { get; }
        bool Stream { get; set; }


        /// <summary>
        /// BeginImport returns the IAsyncResult that EndImport expects.
        /// </summary>
        IAsyncResult BeginImport(Stream briefcaseStream, AsyncCallback callback, object state);

        void CancelImport();

        void Close();

        BriefcaseRequest DownloadBriefcaseFromS3();

        void EndImport(IAsyncResult asyncResult);

        BriefcaseRequest FinishedMatchingTemplates();

        BriefcaseRequest FinishedPassword();

        BriefcaseRequest FinishedSeek();

        BriefcaseRequest FinishedWait();

        ICollection<ObnevioRepositoryException> GetAllExceptions();

        Exception GetLastException();

        int GetPercentComplete();

        BriefcaseRequest Import();

        void Import(Stream briefcaseStream);

        void Import(string briefcasePath);

        void ImportFromS3();

        BriefcaseRequest TellPosition(long position);

        BriefcaseRequest WriteData(byte[] data, int dataLen);
    }
}
