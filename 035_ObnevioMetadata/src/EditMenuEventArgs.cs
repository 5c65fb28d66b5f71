using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents event arguments for Edit menu events.
    /// </summary>
    public class EditMenuEventArgs : EventArgs<EditMenuEventType>
    {
        /// <summary>
        /// Gets or sets a value indicating whether the event has been processed.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Breaking change")]
        public bool Handled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditMenuEventArgs" />
        /// class.
        /// </summary>
        /// <param name="evnt">A <see cref="EditMenuEventType" />.</param>
        public EditMenuEventArgs( EditMenuEventType evnt )
           : base( evnt )
        {
        }
    }
}
