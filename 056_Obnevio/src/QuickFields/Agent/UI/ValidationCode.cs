/*
 * Lists twelve validation outcomes, each tagged with a display-name key that is its own name
 * prefixed by "Validation_", and a ValidationError flag. The first three members and
 * DocClassRequiresLogin carry true, and the other eight carry false.
 */
using System.Diagnostics.CodeAnalysis;
using Obnevio.QuickFields.Agent;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Values are implicit, zero to eleven in declaration order, so inserting a member shifts the
    /// numeric value of every later one.
    /// </summary>
    public enum ValidationCode
    {
        [SRDisplayName("Validation_SELDEVEXRequireLogin")]
        [ValidationError(true)]
        SELDEVEXRequireLogin,
        [SRDisplayName("Validation_BadFile")]
        [ValidationError(true)]
        BadFile,
        [SRDisplayName("Validation_BlankRequiredField")]
        [ValidationError(true)]
        BlankRequiredField,
        /// <summary>
        /// This is the first member flagged false; after it, only DocClassRequiresLogin is flagged
        /// true.
        /// </summary>
        [SRDisplayName("Validation_NoUnidentifiedDocsSettings")]
        [ValidationError(false)]
        NoUnidentifiedDocsSettings,
        [SRDisplayName("Validation_UnidentifiedDocsRequiresLogin")]
        [ValidationError(false)]
        UnidentifiedDocsRequiresLogin,
        [SRDisplayName("Validation_ScannerEngine")]
        [ValidationError(false)]
        ScannerEngine,
        [SRDisplayName("Validation_SELDEVEXConfirmDelete")]
        [ValidationError(false)]
        SELDEVEXConfirmDelete,
        [SRDisplayName("Validation_DocClassRequiresLogin")]
        [ValidationError(true)]
        DocClassRequiresLogin,
        [SRDisplayName("Validation_DocClassUsesWindowsAuth")]
        [ValidationError(false)]
        DocClassUsesWindowsAuth,
        [SRDisplayName("Validation_SELDEVEXUsesWindowsAuth")]
        [ValidationError(false)]
        SELDEVEXUsesWindowsAuth,
        [SRDisplayName("Validation_SessionHasScripts")]
        [ValidationError(false)]
        SessionHasScripts,
        /// <summary>
        /// Unknown comes last, at value eleven, with its flag false.
        /// </summary>
        [SRDisplayName("Validation_Unknown")]
        [ValidationError(false)]
        Unknown,
    }
}
