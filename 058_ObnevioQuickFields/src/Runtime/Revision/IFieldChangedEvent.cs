namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides data about the <see cref="QFRuntimeEvent.FieldChanged"></see> event.
    /// </summary>
    public interface IFieldChangedEvent : IFieldEvent
    {
        /// <summary>
        /// Gets the user's change to the field.
        /// </summary>
        /// <value>The user's change to the field.</value>
        IFieldValueChanged UserChange
        {
            // Read-only; this holds the change the user made to the field, not a plug-in's edit.
            get;
        }
    }
}
