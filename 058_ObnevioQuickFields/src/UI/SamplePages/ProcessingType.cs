namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// Indicates the various ways a page can be processed.
    /// </summary>
    /// <seealso cref="FullSamplePage"/>
    public enum ProcessingType
    {
        /// <summary>
        /// Adds new pages
        /// </summary>
        AddNew,

        /// <summary>
        /// Imports page images from other applications
        /// </summary>
        ImportImage,

        /// <summary>
        /// Invokes the device TWAIN UI
        /// </summary>
        Scan,

        /// <summary>
        /// Imports page text from a text file
        /// </summary>
        ImportText,

        /// <summary>
        /// Generates OCR for pages
        /// </summary>
        OCR
    }
}
