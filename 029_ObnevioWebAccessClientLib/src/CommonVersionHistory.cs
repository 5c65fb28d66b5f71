/*
 * Holds a document's versions and the latest version number.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using System.Collections.Generic;

    public sealed class CommonVersionHistory
    {
        public ICollection<CommonDocumentVersion> Versions { get; set; }

        public int LatestVersionNumber { get; set; }
    }
}
