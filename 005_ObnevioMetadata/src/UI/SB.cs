namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Represents SB class.
    /// </summary>
    public static class SB
    {
        /// <summary>
        /// HORZ.
        /// </summary>
        public const int HORZ = 0;

        /// <summary>
        /// VERT.
        /// </summary>
        public const int VERT = 1;
    }
}
