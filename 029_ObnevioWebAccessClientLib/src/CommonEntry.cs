/*
 * Describes a repository entry with its identity, location, rights, volume, parent and link-group
 * details.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonEntry
    {
        public CommonEntryRights EffectiveRight { get; set; }

        /// <summary>
        /// Every bit in r must be present: asking for two rights while holding only one returns
        /// false, and an empty mask returns true.
        /// </summary>
        public bool HasRight(CommonEntryRights r)
        {
            return (this.EffectiveRight & r) == r;
        }

        public int ClassificationLevel { get; set; }

        public string Name { get; set; } = string.Empty;

        public int Id { get; set; } = -1;

        public string Path { get; set; } = string.Empty;

        /// <summary>
        /// New entries default to the Folder type, with Id and LinkGroupId at -1.
        /// </summary>
        public CommonEntryType EntryType { get; set; } = CommonEntryType.Folder;

        public int LinkGroupId { get; set; } = -1;

        public bool IsVersioned { get; set; }

        public CommonVolume Volume { get; set; }

        public string Comment { get; set; } = string.Empty;

        public string Extension { get; set; } = string.Empty;

        public string MimeType { get; set; } = string.Empty;

        public CommonEntry Parent { get; set; }

        public string LinkGroupComment { get; set; } = string.Empty;

        public string Owner { get; set; } = string.Empty;
    }
}
