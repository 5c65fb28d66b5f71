using System.Data.Common;

namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// The information of an xml data file.
    /// </summary>
    public struct BlobInfo
    {
        /// <summary>
        /// The file extension used to associate its type.
        /// </summary>
        public string Extension { get; set; }
        /// <summary>
        /// The media type (MIME type) of the file.
        /// </summary>
        public string MimeType { get; set; }
        /// <summary>
        /// The type of the file.
        /// </summary>
        public string Type { get; set; }
    }
}
