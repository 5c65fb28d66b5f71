/*
 * Describes a link group entry: name, entry id, version, creator, creation date, path and comment,
 * all settable.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using System;

    public class CommonDocumentLinkGroup
    {
        public string Name { get; set; }

        public int EntryId { get; set; }

        public int Version { get; set; }

        public string Creator { get; set; }

        public DateTime CreationDate { get; set; }

        public string Path { get; set; }

        public string Comment { get; set; }
    }
}
