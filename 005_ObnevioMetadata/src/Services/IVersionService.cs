#region Using Directives
using System.Collections.Generic;
using Obnevio.Metadata.ComponentModel;
#endregion

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Defines method flags used in CreateVersionTab.
    /// </summary>
    public enum VersionOperations //published enum
    {
        /// <summary>
        /// Gets a value indicating whether bring this file under version control.
        /// </summary>
        PutUnderVersionControl,
        StartVersionControl = PutUnderVersionControl
    }

    /// <summary>
    /// Defines control flags used in CreateVersionTab.
    /// </summary>
    [System.Flags]
    public enum VersionTabFlags : int //published eunm
    {
        /// <summary>
        /// No flag.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Gets a value indicating whether show the digital signature.
        /// </summary>
        ShowDigitalSignature = 0x1,

        /// <summary>
        /// Gets a value indicating whether abbreviate the version.
        /// </summary>
        AbbreviateVersion = 0x2,

        /// <summary>
        /// Gets a value indicating whether show the version tab outlook.
        /// </summary>
        OutlookVersion = 0x4,

        /// <summary>
        /// Gets a value indicating whether hide the version label.
        /// </summary>
        HideVersionLabel = 0x8,
        // Names the metadata UI uses for the same flags.
        AllowSignatures = ShowDigitalSignature,
        ShowAttachAsVersionsOptions = OutlookVersion,
        HideLabelsColumns = HideVersionLabel,
        /// <summary>
        /// Gets a value indicating whether versions may be deleted and reverted to.
        /// </summary>
        AllowDeleteAndRevert = 0x10,
        /// <summary>
        /// The versions can be attached to a message.
        /// </summary>
        AttachDocuments = 0x20
    } //VersionTabFlags

    /// <summary>
    /// The IVersionService interface.
    /// </summary>
    public interface IVersionService //published interface
    {
        /// <summary>
        /// Determines whether the versions support the operation.
        /// </summary>
        /// <param name="versions">The versions to determine.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>True if the specified versions support the operation, otherwise false.</returns>
        bool IsOperationSupported(ObnevioVersionInfo[] versions, ObnevioVersionCommand operation);

        /// <summary>
        /// Get a value indicating whether version administration can set version label.
        /// </summary>
        /// <returns>Return true if version administration can set version label. Otherwise false.</returns>
        bool CanSetEntryVersionLabel();

        /// <summary>
        /// Get a value indicating whether version administration can set version comment.
        /// </summary>
        /// <returns>Return true if version administration can set version comment. Otherwise false.</returns>
        bool CanSetEntryVersionComment();

        /// <summary>
        /// To determine whether operation can be done.
        /// </summary>
        /// <param name="op">To check operation can be done or not.</param>
        /// <returns>Return true if this operation can be done. Otherwise return false.</returns>
        bool CanDoOperation(VersionOperations op);

        /// <summary>
        /// Do some custom operation from client.
        /// </summary>
        /// <param name="op">Which specific operation to do.</param>
        /// <returns>Returns true if bring this file under version control.</returns>
        bool DoOperation(VersionOperations op);

        /// <summary>
        /// Gets flags defined in the VersionTabFlags.
        /// </summary>
        /// <returns>Return all flags defined in VersionTabFlags enum.</returns>
        VersionTabFlags GetFlags();

        /// <summary>
        /// Gets the default command.
        /// </summary>
        /// <returns>The default command.</returns>
        ObnevioVersionCommand GetDefaultCommand();

        /// <summary>
        /// Updates the entry version label and comment.
        /// </summary>
        /// <param name="comment">The version comment.</param>
        /// <param name="label">The vesrion label.</param>
        void UpdateEntryVersionInfo(string comment, string label);

        /// <summary>
        /// Performs a command on a specific version.
        /// </summary>
        /// <param name="versions">Versions to operate.</param>
        /// <param name="cmd">The version command to do.</param>
        /// <returns>True if the operation was completed successfully.</returns>
        bool DoCmd(ObnevioVersionInfo[] versions, ObnevioVersionCommand cmd);

        /// <summary>
        /// Gets entry version history.
        /// </summary>
        /// <returns>ObnevioVersionHistory containing version history.</returns>
        ObnevioVersionHistory GetEntryVersionHistory();

        /// <summary>
        /// Load the signatures for the version.
        /// </summary>
        /// <param name="refresh">Refresh to latest signatures from database or cache.</param>
        /// <param name="versionNumber">The version number.</param>
        /// <returns>List of ObnevioSignatureInfo.</returns>
        List<ObnevioSignatureInfo> LoadVersionSignatures(bool refresh, int versionNumber);

        /// <summary>
        /// Display the signature details.
        /// </summary>
        /// <param name="details">ObnevioSigDetails.</param>
        void ShowVersionSignatureDetails(ObnevioSigDetails details);
    } //IVersionService
} //Obnevio.Metadata.Services
