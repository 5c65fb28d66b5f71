namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    /// <summary>
    /// An attachment item that gets displayed in the Attachment Form.
    /// </summary>
    public class AttachmentItem
    {
        /// <summary>
        /// The file name of the attachment.
        /// </summary>
        public string Name
        {
            // Plain auto-property with no validation; a null or empty name is stored as given.
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the associated is selectable (with checkbox enabled).
        /// </summary>
        public bool CanBeDeleted
        {
            // No rule ties the flags together; any combination of CanBeDeleted and CanBeSeparated
            // can be set.
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the associated attached item can be separated (and included as separate Obnevio entries).
        /// </summary>
        public bool CanBeSeparated
        {
            get;
            set;
        }

    }
}
