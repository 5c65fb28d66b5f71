namespace Obnevio.UI
{
    /// <summary>
    /// Tree view messages.
    /// </summary>
    public static class TV
    {
        /// <summary>
        /// Values are decimal message numbers.
        /// </summary>
        public const int SETITEM = 4415;
        public const int GETITEMSTATE = 4414;
    }

    /// <summary>
    /// Tree view item flags.
    /// </summary>
    public static class TVIF
    {
        public const int State = 8;
    }

    /// <summary>
    /// Tree view item states.
    /// </summary>
    public static class TVIS
    {
        /// <summary>
        /// State bits combine with OR; Bold | Expanded is 48.
        /// </summary>
        public const int Cut = 4;
        public const int Bold = 16;
        public const int Expanded = 32;
    }

    /// <summary>
    /// Tree view styles.
    /// </summary>
    public static class TVS
    {
        public const int NOTOOLTIPS = 128;
    }

    /// <summary>
    /// Virtual key codes.
    /// </summary>
    public static class VK
    {
        /// <summary>
        /// Virtual-key codes; MENU is the Alt key.
        /// </summary>
        public const int SHIFT = 16;
        public const int CONTROL = 17;
        public const int MENU = 18;
    }

    /// <summary>
    /// Window activation states.
    /// </summary>
    public static class WA
    {
        /// <summary>
        /// Activation states carried in the low word of the WM_ACTIVATE wParam.
        /// </summary>
        public const int INACTIVE = 0;
        public const int ACTIVE = 1;
        public const int CLICKACTIVE = 2;
    }
}
