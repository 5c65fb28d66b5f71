namespace Obnevio.MelriZa
{
    /// <summary>
    /// The action names of the discovery document (matched without regard to case). Default
    /// stands for the action that the discovery document marks as the default one of an
    /// extension.
    /// </summary>
    public enum WopiActionName
    {
        Default = 0,
        View,
        Edit,
        EditNew,
        EmbedView,
        EmbedEdit,
        MobileView,
        MobileEdit,
        InteractivePreview,
        ImagePreview,
        Present,
        PresentService,
        Attend,
        Convert,
        GetInfo,
        Syndicate,
        LegacyWebService,
        Rtc,
        FormSubmit,
        FormEdit,
        PreloadView,
        PreloadEdit,
    }
}
