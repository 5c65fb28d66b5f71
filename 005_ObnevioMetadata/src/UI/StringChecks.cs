namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// StringChecks structure.
    /// </summary>
    struct StringChecks
    {
        /// <summary>
        /// sn value check.
        /// </summary>
        public string SubString;

        /// <summary>
        /// subClass.
        /// </summary>
        public int nCharClass;
    }
}
