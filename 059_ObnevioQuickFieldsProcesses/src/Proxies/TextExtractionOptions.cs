using System.Collections.Generic;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents the options used when extracting text.
    /// </summary>
    public class TextExtractionOptions
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TextExtractionOptions()
        {
            // Defaults: the PDF IFilter is off and the file-type list starts empty but not null.
            UsePDFIFilter = false;
            FileTypes = new List<string>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the PDF IFilter is used.
        /// </summary>
        public bool UsePDFIFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file types.
        /// </summary>
        public List<string> FileTypes
        {
            get;
            set;
        }

        #endregion
    }
}
