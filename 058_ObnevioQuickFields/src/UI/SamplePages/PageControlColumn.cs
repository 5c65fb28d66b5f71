namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// Provides access to various data properties of a QF rendering document page in a control.
    /// </summary>
    /// <seealso cref="BasePageControl"/>
    public enum PageControlColumn
    {
        /// <summary>
        /// Gets the page number of the QF rendering document page
        /// </summary>
        PageNumber,

        /// <summary>
        /// Gets the name of the QF rendering document page
        /// </summary>
        Name,

        /// <summary>
        /// Gets a value whether the QF rendering document page has an image
        /// </summary>
        HasImage,

        /// <summary>
        /// Gets a value whether the QF rendering document page has text
        /// </summary>
        HasText
    }
}
