// An e-mail attachment saved to a file for import: its name and extension, where it is stored, whether it is an
// attached e-mail, and whether it may be deleted from or taken out of the message.
namespace Obnevio.OfficePlugin.Base
{
    public class AttachmentProperties
    {
        public string Name { get; set; }
        public string Extension { get; set; }
        public string StorePath { get; set; }
        public bool EmbeddedMSG { get; set; }
        public bool CanBeDeleted { get; set; }
        public bool CanBeSeparated { get; set; }
    }
}
