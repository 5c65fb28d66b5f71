/*
 * Describes one version in a document's history: number, creator and SID, time, comment, labels
 * and signatures as string arrays, extension and change statistics.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using System;

    public class CommonDocumentVersion
    {
        public CommonDocumentVersionDifferences ChangeStat { get; set; }

        public int VersionNumber { get; set; }

        public string Creator { get; set; }

        public DateTime CreationDateTime { get; set; }

        public string Comment { get; set; }

        public string[] Label { get; set; }

        public string[] Signatures { get; set; }

        public string Extension { get; set; }

        public string CreatorSID { get; set; }
    }
}
