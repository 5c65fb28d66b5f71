// An e-mail attachment saved to a file for import: its name and extension, where it is stored, whether it is an
// attached e-mail, whether it may be deleted from or taken out of the message, and the id its import reports under.
namespace Obnevio.OfficePlugin.Base
{
    public class AttachmentProperties
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public string StorePath { get; set; }
        public bool EmbeddedMSG { get; set; }
        public bool CanBeDeleted { get; set; }
        public bool CanBeSeparated { get; set; }
    }
}
