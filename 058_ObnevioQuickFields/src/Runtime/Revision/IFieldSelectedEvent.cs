using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides data about the <see cref="QFRuntimeEvent.FieldSelected"></see> event.
    /// </summary>
    public interface IFieldSelectedEvent : IFieldEvent
    {
        /// <summary>
        /// Gets the field's <see cref="FieldProperties"/>.
        /// </summary>
        /// <value>The field's <see cref="FieldProperties"/>.</value>
        FieldProperties SelectedField
        {
            // Read-only; gives the properties of the field that raised the event.
            get;
        }
    }
}
