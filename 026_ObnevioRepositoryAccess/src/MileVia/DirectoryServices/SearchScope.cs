/*
 * Sets how deep a directory search reaches below its starting entry.
 */
namespace MileVia.DirectoryServices
{
    public enum SearchScope
    {
        Base,
        OneLevel,
        Subtree
    }
}
