namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// WA.
    /// </summary>
    public static class WA
    {
        /// <summary>
        /// INACTIVE.
        /// </summary>
        public const int INACTIVE = 0;

        /// <summary>
        /// ACTIVE.
        /// </summary>
        public const int ACTIVE = 1;

        /// <summary>
        /// CLICKACTIVE.
        /// </summary>
        public const int CLICKACTIVE = 2;
    }
}
