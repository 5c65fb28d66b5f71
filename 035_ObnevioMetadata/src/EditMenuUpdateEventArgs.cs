using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Provides data for the edit menu events. Event handlers may specify whether an action can
    /// take place.
    /// </summary>
    public class EditMenuUpdateEventArgs : EditMenuEventArgs
    {
        /// <summary>
        /// Stays false until a handler sets it.
        /// </summary>
        private bool canPerformEvent;

        /// <summary>
        /// Gets or sets a value indicating whether the event can take
        /// place.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "Breaking change")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Private attribute is setable to System.Boolean")]
        public bool CanPerformEvent
        {
            get { return this.canPerformEvent; }
            set
            {
                this.canPerformEvent = value;
                // Any assignment, false included, marks the event as handled, so a handler that
                // answers no still reports the event as processed.
                this.Handled = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditMenuUpdateEventArgs" />
        /// class.
        /// </summary>
        /// <param name="evnt">A <see cref="EditMenuEventType" />.</param>
        public EditMenuUpdateEventArgs( EditMenuEventType evnt )
           : base( evnt )
        {
        }
    }
}
