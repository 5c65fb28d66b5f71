using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Common.Event
{
    /// <summary>
    /// Event arguments that contain a doc identity object.
    /// </summary>
    public sealed class DocIdentityEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the document identity which is a full Obnevio repository path of a rendition
        /// </summary>
        public DocIdentity DocId { get; set; }

        /// <summary>
        /// Gets or sets the new path of a document
        /// </summary>
        public string NewPath { get; set; }
    }
}
