using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// The version tab of the metadata dialog for a repository document: its version history and
    /// signatures, version control, comments and labels, deleting and reverting versions, all
    /// through the document's connector.
    /// </summary>
    public class OfficePluginVersionSignatureService : IVersionService
    {
        protected readonly IOPConnector connector;
        protected readonly int entryId;
        protected bool versionControlled;
        private CommonVersionHistory history;

        public OfficePluginVersionSignatureService(IOPConnector connector, int entryId, bool versionControlled)
        {
            if (connector == null)
                throw new ArgumentNullException("connector");
            this.connector = connector;
            this.entryId = entryId;
            this.versionControlled = versionControlled;
        }

        public virtual VersionTabFlags GetFlags()
        {
            VersionTabFlags flags = VersionTabFlags.None;
            if (connector.HasServerFeature(CommonServerFeature.DigitalSignture))
                flags |= VersionTabFlags.ShowDigitalSignature;
            if (connector.HasPrivilege(CommonPrivileges.DeleteRevision))
                flags |= VersionTabFlags.AllowDeleteAndRevert;
            return flags;
        }

        public virtual ObnevioVersionCommand GetDefaultCommand()
        {
            return ObnevioVersionCommand.Open;
        }

        /// <summary>
        /// Deleting, reverting, editing and signing take one version; comparing takes two; the
        /// commands that need the Office host (opening, exporting) are not offered here.
        /// </summary>
        public virtual bool IsOperationSupported(ObnevioVersionInfo[] versions, ObnevioVersionCommand operation)
        {
            int count = versions == null ? 0 : versions.Length;
            switch (operation)
            {
                case ObnevioVersionCommand.DeleteVersion:
                case ObnevioVersionCommand.Revert:
                    return count == 1 && (GetFlags() & VersionTabFlags.AllowDeleteAndRevert) != 0 && versions[0].Version != LatestVersion();
                case ObnevioVersionCommand.EditCommentLabel:
                    return count == 1 && versionControlled;
                case ObnevioVersionCommand.Sign:
                case ObnevioVersionCommand.ViewSignatures:
                    return count == 1 && (GetFlags() & VersionTabFlags.ShowDigitalSignature) != 0;
                default:
                    return false;
            }
        }

        public virtual bool DoCmd(ObnevioVersionInfo[] versions, ObnevioVersionCommand cmd)
        {
            if (!IsOperationSupported(versions, cmd))
                return false;
            switch (cmd)
            {
                case ObnevioVersionCommand.DeleteVersion:
                    connector.DeleteVersion(entryId, versions[0].Version);
                    history = null;
                    return true;
                case ObnevioVersionCommand.Revert:
                    connector.RevertToVersion(entryId, versions[0].Version);
                    history = null;
                    return true;
                default:
                    return false;
            }
        }

        public bool CanSetEntryVersionLabel()
        {
            return versionControlled;
        }

        public bool CanSetEntryVersionComment()
        {
            return versionControlled;
        }

        public bool CanDoOperation(VersionOperations op)
        {
            return op == VersionOperations.PutUnderVersionControl && !versionControlled;
        }

        public bool DoOperation(VersionOperations op)
        {
            if (!CanDoOperation(op))
                return false;
            connector.PutUnderVersionControl(entryId, new CommonNewVersionOptions());
            versionControlled = true;
            history = null;
            return true;
        }

        /// <summary>Sets the comment of the latest version and adds the labels (separated by ';').</summary>
        public void UpdateEntryVersionInfo(string comment, string label)
        {
            CommonVersionDetails details = new CommonVersionDetails
            {
                SaveComment = comment != null,
                Comment = comment ?? string.Empty,
                AddedLabels = ObnevioVersionInfo.GetLabelsFromString(label ?? string.Empty),
            };
            connector.UpdateDocumentVersion(entryId, LatestVersion(), details);
            history = null;
        }

        public ObnevioVersionHistory GetEntryVersionHistory()
        {
            ObnevioVersionHistory result = new ObnevioVersionHistory();
            foreach (CommonDocumentVersion version in History().Versions ?? new CommonDocumentVersion[0])
            {
                ObnevioVersionInfo info = new ObnevioVersionInfo
                {
                    Version = version.VersionNumber,
                    Comment = version.Comment,
                    Labels = version.Label ?? new string[0],
                    Signatures = version.Signatures ?? new string[0],
                    CreatedBy = version.Creator,
                    CreatorSID = version.CreatorSID,
                    CreationDateTime = version.CreationDateTime,
                    Extension = version.Extension,
                };
                result.Versions.Add(info);
            }
            return result;
        }

        /// <summary>The signatures of a version (all of them for versionNumber 0 or less).</summary>
        public List<ObnevioSignatureInfo> LoadVersionSignatures(bool refresh, int versionNumber)
        {
            List<ObnevioSignatureInfo> result = new List<ObnevioSignatureInfo>();
            foreach (CommonDocumentSignature signature in connector.GetSignatures(entryId))
            {
                if (versionNumber > 0 && signature.Version != versionNumber)
                    continue;
                result.Add(new ObnevioSignatureInfo
                {
                    Id = signature.SignatureId,
                    Name = signature.Signer,
                    Reason = signature.Comment,
                    TimeStamp = signature.SigingTime,
                    VersionNumber = signature.Version,
                    Countersigns = signature.TargetSignature ?? new int[0],
                    Countersigned = signature.CounterSignatures ?? new int[0],
                    ImageData = signature.SigningImage ?? new byte[0],
                    Certificate = new ObnevioCertificateDetails { Thumbprint = signature.CertificateThumbprint ?? string.Empty },
                });
            }
            return result;
        }

        public virtual void ShowVersionSignatureDetails(ObnevioSigDetails details)
        {
        }

        /// <summary>The name a version's copy gets: "{document} (Version {n})", with the extension when given.</summary>
        protected string GetVersionDocName(int version, string extension)
        {
            string name = string.Format(CultureInfo.CurrentCulture, Resources.IDS_Version_FileName, connector.GetEntry(entryId).Name, version);
            return string.IsNullOrEmpty(extension) ? name : name + "." + extension.TrimStart('.');
        }

        private CommonVersionHistory History()
        {
            if (history == null)
                history = connector.GetVersionHistory(entryId);
            return history;
        }

        private int LatestVersion()
        {
            return History().LatestVersionNumber;
        }
    }
}
