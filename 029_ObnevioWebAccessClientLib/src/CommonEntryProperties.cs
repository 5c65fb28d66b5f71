/*
 * Holds an entry's file extension and MIME type.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonEntryProperties
    {
        #region Properties

        public string Extension { get; set; }

        public string MimeType { get; set; }
        #endregion Properties
    }
}
