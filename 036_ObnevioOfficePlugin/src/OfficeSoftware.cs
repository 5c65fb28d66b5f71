namespace Obnevio.OfficePlugin
{
    /// <summary>
    /// Specifies flags that designates a set of Office Software.
    /// </summary>
    public enum OfficeSoftware
    {
        /// <summary>
        /// Word
        /// </summary>
        Word = 1,

        /// <summary>
        /// Outlook
        /// </summary>
        Outlook = 2,

        /// <summary>
        /// Excel
        /// </summary>
        Excel = 4,

        /// <summary>
        /// PowerPoint
        /// </summary>
        PowerPoint = 8
    }
}
