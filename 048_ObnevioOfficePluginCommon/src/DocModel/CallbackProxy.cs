/*
 * Declares callback delegates for document operations, among them metadata edits, comments,
 * check-out, check-in, save, close, new or imported documents and versions, link groups, refresh
 * failures and content reloads; each takes one argument object and returns a bool.
 */
namespace Obnevio.OfficePlugin.Common.DocModel
{
    public delegate bool EditMetadataCallback(EditMetadataArgs args);
    public delegate bool CommitMetadataCallback(CommitMetadataArgs args);
    public delegate bool EditCommentCallback(EditCommentArgs args);
    public delegate bool CheckOutArgsCallback(CheckOutArgs args);
    public delegate bool UndoCheckOutArgsCallback(UndoCheckoutArgs args);
    public delegate bool CheckInArgsCallback(CheckinArgs args);
    public delegate bool SaveArgsCallback(SaveArgs args);
    /// <summary>
    /// Close takes the options type rather than an args type of its own.
    /// </summary>
    public delegate bool CloseArgsCallback(SupportedOperationOptions args);
    public delegate bool NewDocArgsCallback(SaveAsDocumentArgs args);
    public delegate bool NewVersionArgsCallback(SaveAsVersionArgs args);
    public delegate bool ImportDocArgsCallback(SaveAsDocumentArgs args);
    public delegate bool ImportVersionArgsCallback(SaveAsVersionArgs args);
    public delegate bool NewLinkGroupArgsCallback(SaveAsLinkGroupArgs args);
    public delegate bool RefreshFailureCallback(RefreshFailureArgs args);
    public delegate bool ReloadContentCallback(ReloadContentArgs args);
}
