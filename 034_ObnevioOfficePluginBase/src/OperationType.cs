namespace Obnevio.OfficePlugin.Base
{
    /// <summary>
    /// What is done with a changed repository document when it is saved or checked in; the
    /// check-in options dialog offers the ones that apply.
    /// </summary>
    public enum OperationType
    {
        None = 0,
        Overwrite,
        SaveAsNewVersion,
        SaveAsNewDocument,
        SaveAsLinkGroup,
        Discard,
        OP_CheckinKeepCheckout,
        OP_CheckoutCheckin,
        OP_SameObject,
        OP_InPlace
    }
}
