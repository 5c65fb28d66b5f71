using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// A class containing information about commands enablement
    /// </summary>
    public sealed class OPArtifactStatus
    {
        /// <summary>
        /// Creates an offline artifact status object which can not perform any operations 
        /// </summary>
        /// <returns>An <see cref="OPArtifactStatus"/> object</returns>
        public static OPArtifactStatus CreateOfflineStatus()
        {
            // Every command is disabled. The flags not listed here, such as IsExclusive and
            // IsCheckOutByOthers, also stay false, and RetainParentFolderIfDeleteLocalCopy stays
            // null.
            return new OPArtifactStatus()
            {
                 CanCheckin = false,
                 CanCheckout= false,
                 CanEditMetadata = false,
                 CanEditVersionComment = false,
                 CanEditVersionLabel = false,
                 CanOverwrite = false,
                 CanSaveAsLinkGroup = false,
                 CanSaveAsNewDocument = false,
                 CanSaveAsNewVersion = false,
                 CanUndoCheckout = false,
                 HasLinkGroup = false,
                 IsObnevioDoc = false,
                 IsPlocked = false,
                 IsVersioned = false,
                 CanViewVersionComment = false,
                 ShouldDeleteLocalCopy = false
            };
        }

        /// <summary>
        /// A value that indicates if this is a obnevio document
        /// </summary>
        public bool IsObnevioDoc { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be overwritten
        /// </summary>
        public bool CanOverwrite { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be checkedout
        /// </summary>
        public bool CanCheckout { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be checkedin
        /// </summary>
        public bool CanCheckin { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be saved as a new document
        /// </summary>
        public bool CanSaveAsNewDocument { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be saved as a new version
        /// </summary>
        public bool CanSaveAsNewVersion { get; private set; }

        /// <summary>
        /// A value that indicates if the package can be saved as a new link group
        /// </summary>
        public bool CanSaveAsLinkGroup { get; private set; }

        /// <summary>
        /// A value that indicates if the version label on the package can be editted
        /// </summary>
        public bool CanEditVersionLabel { get; private set; }
 
        /// <summary>
        /// A value that indicates if the version comment on the package can be seen
        /// </summary>
        public bool CanViewVersionComment { get; private set; }

        /// <summary>
        /// A value that indicates if the version comment on the package can be editted
        /// </summary>
        public bool CanEditVersionComment { get; private set; }

        /// <summary>
        /// A value that indicates if the metadata on the package can be edited
        /// </summary>
        public bool CanEditMetadata { get; private set; }

        /// <summary>
        /// A value that indicate to undo the checkout on the package
        /// </summary>
        public bool CanUndoCheckout { get; private set; }
 


        /// <summary>
        /// A value that indicates if the package is pessimistically locked
        /// </summary>
        public bool IsPlocked { get; private set; }

        /// <summary>
        /// A value that indicates if the package belogns to a link group
        /// </summary>
        public bool HasLinkGroup { get; private set; }

        /// <summary>
        /// A value that indicates if the package has versioning enabled
        /// </summary>
        public bool IsVersioned { get; private set; }

        /// <summary>
        /// A Value that indicates if the package is locked by another
        /// </summary>
        public bool IsExclusive { get; private set; }

        /// <summary>
        /// A value that indicates if the package was plocked by the user
        /// </summary>
        public bool IsPlockedByMe { get; private set; }

        /// <summary>
        /// A value that indicates if the package was checkedo out by another
        /// </summary>
        public bool IsCheckOutByOthers { get; private set; }

        /// <summary>
        /// Should delete local copy afterwards or not
        /// </summary>
        public bool ShouldDeleteLocalCopy { get; set; }

        /// <summary>
        /// Whether to retain or delete the containing parent local folder. This is null when ShouldDeleteLocalCopy is false.
        /// </summary>
        public bool? RetainParentFolderIfDeleteLocalCopy { get; set; }

        /// <summary>
        /// A helper method for initializing
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="security"></param>
        /// <returns></returns>
        public static OPArtifactStatus GetState(IOPConnector conn, CommonEntrySecurity security, bool isFromWebAccess)
        {
            #region calculate state
            // Combines connector-wide settings and privileges with the entry's rights and lock
            // state; conn and security must not be null.
            bool isReadOnly = conn.IsReadOnly();

            bool isVersionedControlEnable = conn.GetOptions().VersionTracking;
            bool hasModifyPrivileges = conn.HasPrivilege(CommonPrivileges.Modify);

            bool amIcheckOut = security.IsCheckOutByMe;
            bool amIplock = security.IsPlockByMe;
            bool hasWriteAndModifyRights = security.HasRight(CommonEntryRights.Modify);
            bool hasExportRight = security.HasRight(CommonEntryRights.Export);
            bool hasReadRight = security.HasRight(CommonEntryRights.Read);

            bool isPlocked = security.IsPlocked;
            bool checkedOut = security.IsCheckout;

            bool hasVolRight_VersionControl = security.HasRight(CommonEntryRights.VersionControl);
            bool hasVolRight = security.HasRight(CommonEntryRights.ModifyNotes);
            bool hasVersionControlPrivileges = conn.HasPrivilege(CommonPrivileges.VersionControl);
            bool isEntryCreator = security.IsCreator;

            bool canEditMetadata = false;
            // Editing metadata needs both Export and Read rights and, unlike the other commands,
            // ignores read-only connectors and locks held by others.
            if (hasExportRight && hasReadRight)
            {
                canEditMetadata = true;
            }

            bool canOverwrite = hasWriteAndModifyRights;
            // Overwrite is off without the volume's ModifyEntries right, when someone else holds
            // the lock or pessimistic lock, or when the entry is version-controlled.
            if (!security.HasVolRight(CommonVolumeRights.ModifyEntries) ||
                (security.IsLocked && !security.IsLockedByMe) ||
                (security.IsPlocked && !security.IsPlockByMe) ||
                (security.IsVersionControl))
            {
                canOverwrite = false;
            }
   
            bool canEditVersionComment = false;
            // Only version-controlled entries allow editing the comment, either through the
            // VersionControl privilege or through the VersionControl right for the entry's
            // creator.
            if (security.IsVersionControl)
            {
                canEditVersionComment = hasVersionControlPrivileges;
                if (hasVolRight_VersionControl && isEntryCreator)
                {
                    canEditVersionComment = true;
                }
            }
            
            // A checkout or pessimistic lock held by someone else takes it away again.
            if (checkedOut && !amIcheckOut)
            {
                canEditVersionComment = false;
            }

            if (isPlocked && !amIplock)
            {
                canEditVersionComment = false;
            }
          
            //unless it is EDMS, this otherwise works exactly as SaveAsNewDocument.
            bool canSaveAsNewVersion = false;
            // Version-controlled entries need only the Modify right; others also need version
            // tracking on the connector and the VersionControl right.
            if (security.IsVersionControl)
            {
                if (hasWriteAndModifyRights)
                {
                    canSaveAsNewVersion = true;
                }
            }
            else
            {
                if (isVersionedControlEnable && hasWriteAndModifyRights && hasVolRight_VersionControl)
                {
                    canSaveAsNewVersion = true;
                }
            }

            if (isPlocked && !amIplock)
            {
                canSaveAsNewVersion = false;
            }

            if (checkedOut && !amIcheckOut)
            {
                canSaveAsNewVersion = false;
            }

            if (isPlocked && !amIplock)
            {
                canSaveAsNewVersion = false;
            }

            // Both ModifyEntries and AddEntries are needed on the volume, whatever the checks
            // above decided.
            if (!security.HasVolRight(CommonVolumeRights.ModifyEntries) ||
                !security.HasVolRight(CommonVolumeRights.AddEntries))
            {
                canSaveAsNewVersion = false;
            }

            bool canEditVersionLabel = security.IsVersionControl && hasVolRight_VersionControl;

            // Offered only for entries already in a link group that are not version-controlled.
            bool canSaveAsLinkGroup = !security.IsVersionControl && security.InLinkGroup;

            bool isExclusive = CheckExclusive(security);

            bool shouldHideLinkGroup = conn.GetConnectorInfo().HideLinkGroups;
            #endregion

            // A read-only connector or exclusivity switches off most commands here. Save as link
            // group ignores exclusivity but honours HideLinkGroups, save as new document depends
            // only on isFromWebAccess, and viewing the comment follows any checkout, not just
            // one's own. IsCheckOutByOthers counts a checkout by someone else, which exclusivity
            // does not.
            return new OPArtifactStatus()
            {
                CanCheckin = CheckCanCheckIn(conn, security),
                CanCheckout = CheckCanCheckOut(conn, security),
                CanEditVersionComment = canEditVersionComment && !isReadOnly && !isExclusive,
                CanEditVersionLabel = canEditVersionLabel && !isReadOnly && !isExclusive,
                CanOverwrite = canOverwrite && !isReadOnly && !isExclusive,
                CanSaveAsLinkGroup = canSaveAsLinkGroup && !isReadOnly && !shouldHideLinkGroup,
                CanSaveAsNewDocument = !isFromWebAccess,
                CanSaveAsNewVersion = canSaveAsNewVersion && !isReadOnly && !isExclusive,
                CanUndoCheckout = CheckCanUndoCheckout(conn, security),
                HasLinkGroup = security.InLinkGroup,
                IsPlocked = security.IsPlocked,
                IsObnevioDoc = true,
                IsVersioned = security.IsVersionControl,
                CanEditMetadata = canEditMetadata,
                CanViewVersionComment = checkedOut,
                IsExclusive = isExclusive,

                IsPlockedByMe = security.IsPlockByMe,
                IsCheckOutByOthers = (security.IsCheckout && ! security.IsCheckOutByMe) || (security.IsPlocked && !security.IsPlockByMe),
                ShouldDeleteLocalCopy = true,
                RetainParentFolderIfDeleteLocalCopy = null
            };

        }

        /// <summary>
        /// Exclusive means someone else holds the lock or the pessimistic lock; &amp;&amp; binds
        /// tighter than ||.
        /// </summary>
        private static bool CheckExclusive(CommonEntrySecurity security)
        {
            return security.IsLocked && !security.IsLockedByMe ||
                security.IsPlocked && !security.IsPlockByMe;
        }

        /// <summary>
        /// Check out needs a version-controlled entry that nobody has checked out, the Modify right
        /// and the volume's ModifyEntries right.
        /// </summary>
        private static bool CheckCanCheckOut(IOPConnector connector, CommonEntrySecurity security)
        {
            bool rst = false;
            if (security.IsVersionControl && !security.IsCheckout && security.HasRight(CommonEntryRights.Modify) && security.HasVolRight(CommonVolumeRights.ModifyEntries))
            {
                rst = true;
            }

            bool isExclusive = CheckExclusive(security);
            // As for check in and undo, a read-only connector or an exclusive entry vetoes the
            // result.
            return rst && !connector.IsReadOnly() && !isExclusive;
        }

        /// <summary>
        /// A version-controlled entry must be checked out by me and still carry Modify and
        /// ModifyEntries; any other entry needs only my pessimistic lock, whatever its checkout
        /// state.
        /// </summary>
        private static bool CheckCanCheckIn(IOPConnector connector, CommonEntrySecurity security)
        {
            bool rst = security.IsCheckOutByMe;
            if (security.IsVersionControl)
            {
                if (!security.HasVolRight(CommonVolumeRights.ModifyEntries) ||
                    !security.HasRight(CommonEntryRights.Modify))
                {
                    rst = false;
                }
            }
            else
            {
                rst = security.IsPlockByMe;
            }

            bool isExclusive = CheckExclusive(security);
            return rst && !connector.IsReadOnly() && !isExclusive;
        }

        /// <summary>
        /// Besides my own checkout, any checkout can be undone with the Modify privilege, or on a
        /// non-versioned entry with the ModifyNotes right.
        /// </summary>
        private static bool CheckCanUndoCheckout(IOPConnector connector, CommonEntrySecurity security)
        {
            bool rst = security.IsCheckOutByMe;
            if (security.IsCheckout)
            {
                if (connector.HasPrivilege(CommonPrivileges.Modify) ||
                    (!security.IsVersionControl && security.HasRight(CommonEntryRights.ModifyNotes)))
                {
                    rst = true;
                }
            }

            bool isExclusive = CheckExclusive(security);
            return rst && !connector.IsReadOnly() && !isExclusive;
        }

    }
}
