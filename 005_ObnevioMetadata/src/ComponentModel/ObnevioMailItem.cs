using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines the structure for a message to be distributed.
    /// It is used to pass and receive message attachment info between
    /// the Metadata component and Email Import system.
    /// </summary>
    public sealed class ObnevioMailItem
    {
        /// <summary>
        /// The message's attachments, each with its own leave-in-message and separate-record
        /// choices.
        /// </summary>
        public ICollection<ObnevioAttachment> Attachments { get; set; }

        public bool AutoApply { get; set; }

        public bool LinkToMessage { get; set; }

        public ObnevioLinkType LinkType { get; set; }

        /// <summary>
        /// The link types offered, with LinkType holding the chosen one.
        /// </summary>
        public System.Collections.Generic.ICollection<ObnevioLinkType> LinkTypes { get; set; }
    }
}
