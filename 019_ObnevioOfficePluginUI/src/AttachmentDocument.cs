namespace Obnevio.OfficePlugin.UI
{
    /// <summary>A repository document (or one version of it) chosen to attach to a message.</summary>
    public class AttachmentDocument
    {
        public int EntryId { get; set; }

        public string Name { get; set; }

        /// <summary>The version; 0 for the current document.</summary>
        public int Version { get; set; }

        public string Extension { get; set; }
    }
}
