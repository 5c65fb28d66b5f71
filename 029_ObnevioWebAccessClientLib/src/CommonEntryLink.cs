/*
 * Links a source entry to a target entry with a link type and notes.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonEntryLink
    {
        public CommonEntryLinkType LinkType { get; set; }

        public CommonEntry Source { get; set; }

        public CommonEntry Target { get; set; }

        public string Notes { get; set; }
    }
}
