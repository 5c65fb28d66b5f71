namespace Obnevio.OfficePlugin.UI
{
    /// <summary>
    /// Flag for whether to show dialog Yes/No or only OK.
    /// Has to be set as an enumeration instead of boolean because there
    /// are more than two possible responses to a dialog subject to this behavior.
    /// </summary>
    public enum DontAskFlag
    {
        /// <summary>
        /// No special response: the default Yes/No buttons (a warning whose answer is not used)
        /// </summary>
        None = 0,

        /// <summary>
        /// The dialog only shows a single OK response
        /// </summary>
        OnlyOK = 0,

        /// <summary>
        /// The dialog shows Yes/No responses
        /// </summary>
        YesNo = 1,

        /// <summary>
        /// The dialog shows Yes/No responses, and when the Yes response is chosen, the image or checkbox for not being asked again will be chosen by default, meaning that the user will not be prompted again with the same yes/no
        /// </summary>
        DisableNoIfChecked = 2,

        /// <summary>
        /// The dialog shows a single Yes response
        /// </summary>
        YesOnly = 3,
    }
}
