namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// GWL.
    /// </summary>
    public enum GWL
    {
        /// <summary>
        /// GWL_WNDPROC.
        /// </summary>
        GWL_WNDPROC = -4,

        /// <summary>
        /// GWL_HINSTANCE.
        /// </summary>
        GWL_HINSTANCE = -6,

        /// <summary>
        /// GWL_HWNDPARENT.
        /// </summary>
        GWL_HWNDPARENT = -8,

        /// <summary>
        /// GWL_STYLE.
        /// </summary>
        GWL_STYLE = -16,

        /// <summary>
        /// GWL_EXSTYLE.
        /// </summary>
        GWL_EXSTYLE = -20,

        /// <summary>
        /// GWL_USERDATA.
        /// </summary>
        GWL_USERDATA = -21,

        /// <summary>
        /// GWL_ID.
        /// </summary>
        GWL_ID = -12
    }
}
