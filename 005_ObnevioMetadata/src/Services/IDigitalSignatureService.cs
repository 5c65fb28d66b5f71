using System.Collections.Generic;
using Obnevio.Metadata.ComponentModel;

namespace Obnevio.Metadata.Services
{
    /// <summary>
    /// Represents the operation type.
    /// </summary>
    public enum SignatureOperation //published enum
    {
        /// <summary>
        /// Delete op.
        /// </summary>
        Delete,

        /// <summary>
        /// Sign op.
        /// </summary>
        Sign,

        /// <summary>
        /// Validate op.
        /// </summary>
        Validate,
    } //SignatureOperation

    /// <summary>
    /// Represents the functinality of a Obnevio Digital Signature.
    /// </summary>
    public interface IDigitalSignatureService //published interface
    {
        /// <summary>
        /// Loads the signatures for a particular version of the entry (document).
        /// </summary>
        /// <param name="refresh">Refresh the current signatures.</param>
        /// <param name="versionNumber">Version number.</param>
        /// <returns>Returns a list of signature info</returns>
        List<ObnevioSignatureInfo> LoadSignatures(bool refresh, int versionNumber);

        /// <summary>
        /// Loads the information for the given signature. This method
        /// is used in the ViewSignatures dialog because they are not a part of the entry
        /// as attachments, but they are special objects that are opened
        /// from and tried against this entry.
        /// </summary>
        /// <param name="sigIds">Array of int of signature Ids.</param>
        /// <returns>Returns a list of ObnevioSignatureInfo.</returns>
        List<ObnevioSignatureInfo> LoadSignatures(int[] sigIds);

        /// <summary>
        /// Deletes the signatures in the signatures list.
        /// </summary>
        /// <param name="signatures">A list of signatures to delete.</param>
        /// <returns>True if the delete was successfull, otherwise false.</returns>
        bool DeleteSignatures(List<ObnevioSignatureInfo> signatures);

        /// <summary>
        /// Signs the specific version in the document with the working signature.
        /// </summary>
        /// <param name="versionNumber">The document version number to sign.</param>
        /// <param name="existing">The signature to replace.</param>
        /// <returns>True if the sign was successfull, otherwise false.</returns>
        bool Sign(int versionNumber, List<ObnevioSignatureInfo> existing);

        /// <summary>
        /// Validate a list of signatures against the current version.
        /// </summary>
        /// <param name="signatures">A list of signatures to validate.</param>
        /// <param name="compareLatestVer">
        /// whether detect the status by the current selected version instead of the latest version.
        /// </param>
        /// <returns>True if sginatures can be validated, otherwise false.</returns>
        bool Validate(List<ObnevioSignatureInfo> signatures, bool compareLatestVer);

        /// <summary>
        /// Displays the signature details in a dialog.
        /// </summary>
        /// <param name="details">
        /// A ObnevioSigDetails encapsulating the details of a signature.
        /// </param>
        void ShowSignatureDetails(ObnevioSigDetails details);

        /// <summary>
        /// Opens a specific version of the entry (document).
        /// </summary>
        /// <param name="versionNumber">int of version number.</param>
        void OpenVersion(int versionNumber);

        /// <summary>
        /// Returns whether one of the operations (add, edit, move, etc...) is enabled for client.
        /// </summary>
        /// <param name="op">Operation to check.</param>
        /// <returns>True if DigitalSignature op is enabled, otherwise false.</returns>
        bool IsOperationEnabled(SignatureOperation op);
    }
}
