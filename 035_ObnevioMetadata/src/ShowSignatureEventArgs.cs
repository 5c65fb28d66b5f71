using Obnevio.Metadata.ComponentModel;
using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represent the event arguments for the show signature event.
    /// </summary>
    public class ShowSignatureEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowSignatureEventArgs" /> class.
        /// </summary>
        /// <param name="sig">The signature.</param>
        public ShowSignatureEventArgs(ObnevioSignatureInfo sig)
        {
            // The signature is stored as passed, and the public setter lets any handler replace it
            // afterward.
            this.Signature = sig;
        }

        /// <summary>
        ///  Gets or sets the Signature to view.</summary>
        /// <value>The Signature to view.</value>
        public ObnevioSignatureInfo Signature { get; set; }
    }
}
