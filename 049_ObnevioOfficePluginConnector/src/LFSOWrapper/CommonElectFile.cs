using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents toolkits model for electdoucment
    /// </summary>
    public class CommonElectFile
    {
        #region field

        /// <summary>
        /// Paths and extension start empty rather than null.
        /// </summary>
        private string electFile = string.Empty;
        private string textFile = string.Empty;
        private string extension = string.Empty;
        /// <summary>
        /// Text is assumed present unless cleared, while automatic text generation is off unless
        /// set.
        /// </summary>
        private bool hasText = true;
        private bool autoGenerateText = false;
        #endregion

        #region property
        /// <summary>
        /// Gets or sets the path where eedoc document has to be stored.
        /// A path in string where the eedoc should be saved to.
        /// Returns a non-null string.
        /// </summary>
        public string ElectFilePath
        {
            get { return electFile; }
            set { electFile = value; }
        }

        /// <summary>
        /// Gets or sets the path where text document has to be stored.
        /// A path in string where the eedoc should be saved to.
        /// Returns a non-null string.
        /// </summary>
        public string TextPath
        {
            get { return textFile; }
            set { textFile = value; }
        }

        /// <summary>
        ///Gets or sets the file extension associated with the eedoc file.
        /// An extension in string.
        /// Returns a non-null string.
        /// </summary>
        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the entry contains any text for searches or not.
        /// true - if the entry has a electdoc file that contains text.
        /// false - if the document does not have text.
        /// Default is "true".
        /// </summary>
        /// <value><c>true</c> if this instance has text; otherwise, <c>false</c>.</value>
        public bool HasText
        {
            get { return hasText; }
            set { hasText = value; }
        }

        /// <summary>
        /// if automatically generate text file for the eedoc
        /// </summary>
        public bool AutoGenerateText
        {
            get { return this.autoGenerateText; }
            set { this.autoGenerateText = value; }
        }

        #endregion
    }
}
