/*
 * Mutable holder for an orphan file's name, size, content URL, user name and extension.
 */
namespace Obnevio.MelriZa
{
    public class OrphanFileInfo
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public string ContentUrl { get; set; }
        public string UserName { get; set; }
        public string Extension { get; set; }
    }
}
