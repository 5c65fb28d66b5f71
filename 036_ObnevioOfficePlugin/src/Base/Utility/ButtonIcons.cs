// The ribbon button pictures the add-ins ask PictureConverter for; each name is the image resource of the
// plug-in's resources (Obnevio.OfficePlugin.Resource.Properties) that it stands for.
namespace Obnevio.OfficePlugin.Base.Utility
{
    public enum ButtonIcons
    {
        Attachment, CheckIn, CheckInToLF, CheckOut, CheckOutFromLF, CheckOutSmall, Comment, Debug, Help, LFComments,
        LargeNewDocument, LfMetadata, LfSupport, LfWebSite, Metadata, ObneVioLogo, Obnevio, ObnevioSupportSite,
        ObnevioTokens, ObnevioWebSite, OnlineDocumentation, Opened, PDF, SanitizeDoc, SaveAs, SaveAsNewDocumentInLF,
        SaveInLF, SmallCheckIn, SmallCheckOut, SmallComment, SmallHelp, SmallLFSupport, SmallLFWebsite, SmallMetadata,
        SmallSave, SmallUndoCheckOut, Support, Token, Tokens, UndoCheckOut, UndoCheckOutFromLF, UpdateTokens, Web
    }
}
