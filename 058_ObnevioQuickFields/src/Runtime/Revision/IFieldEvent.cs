using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides data about a Field event.
    /// </summary>
    public interface IFieldEvent
    {
        /// <summary>
        /// Gets the indexing <see cref="IFieldValue">value</see> from the field since the start of an identify process.
        /// </summary>
        /// <value>The indexing <see cref="IFieldValue">value</see> from the field since the start of an identify process.</value>
        IFieldValue OriginalValue
        {
            // Read-only; holds the value as it stood when the identify process started, unaffected
            // by later transactions.
            get;
        }

        /// <summary>
        /// Gets the current field value <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <value>The current field value <see cref="IFieldValueTransaction"/>.</value>
        IFieldValueTransaction CurrentTransaction { get; }

        /// <summary>
        /// Begins a new field value <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <param name="transactionName">The name of the new <see cref="IFieldValueTransaction"/>.</param>
        /// <returns>The new <see cref="IFieldValueTransaction"/>.</returns>
        /// <exception cref="InvalidOperationException">There is already a <see cref="IFieldValueTransaction"/> in progress.</exception>
        IFieldValueTransaction BeginFieldValueTransaction(string transactionName);

        /// <summary>
        /// Begins a new field value <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <param name="transactionName">The name of the new <see cref="IFieldValueTransaction"/>.</param>
        /// <param name="logDetails">If <c>true</c>, use the <see cref="Page.ProcessingLog">document's processing log</see>
        /// to log each change in the <see cref="IFieldValueTransaction"/>. You can view change details in the Document Properties | Changes tab.</param>
        /// <returns>The new <see cref="IFieldValueTransaction"/>.</returns>
        /// <exception cref="InvalidOperationException">There is already a <see cref="IFieldValueTransaction"/> in progress.</exception>
        IFieldValueTransaction BeginFieldValueTransaction(string transactionName, bool logDetails);

        /// <summary>
        /// Gets the current <see cref="FieldValue">value</see> of a field.
        /// </summary>
        /// <param name="fieldName">The field's name.</param>
        /// <returns>The <see cref="FieldValue">value</see> of the field; otherwise, <c>null</c>.</returns>
        IFieldValue GetCurrentValue(string fieldName);

        /// <summary>
        /// Gets the <see cref="FieldProperties"/> for a field.
        /// </summary>
        /// <param name="fieldName">The field's name</param>
        /// <returns>The field's properties if the field exists; otherwise, null.</returns>
        FieldProperties GetFieldProperties(string fieldName);
    }
}
