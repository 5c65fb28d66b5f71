namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// VK.
    /// </summary>
    public static class VK
    {
        /// <summary>
        /// SHIFT.
        /// </summary>
        public const int SHIFT = 0x10;

        /// <summary>
        /// CONTROL.
        /// </summary>
        public const int CONTROL = 0x11;

        /// <summary>
        /// MENU.
        /// </summary>
        public const int MENU = 0x12;
    }
}
