using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Represents a logical group of changes to field <see cref="IFieldValue">values</see>.
    /// </summary>
    public interface IFieldValueTransaction
    {
        /// <summary>
        /// Gets the name of the field value <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <value>The name of the field value <see cref="IFieldValueTransaction"/>.</value>
        string Name { get; }

        /// <summary>
        /// Gets the field value <see cref="IFieldValueTransaction"/>'s unique identifier.
        /// </summary>
        /// <value>The field value <see cref="IFieldValueTransaction"/>'s unique identifier.</value>
        string Id { get; }

        /// <summary>
        /// Gets the time when this object was committed.
        /// </summary>
        /// <value>The time when this object was committed.</value>
        DateTime CommitTime { get; }

        /// <summary>
        /// Returns the change to a field within this <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <param name="fieldName">The field's name.</param>
        /// <returns>The change to the field.</returns>
        IFieldValue GetTransactionChange(string fieldName);

        /// <summary>
        /// Adds the specified change to this transaction.
        /// </summary>
        /// <param name="field">The name of the field to change.</param>
        /// <param name="newValue">The new value.</param>
        void AddChange(string field, System.Collections.Generic.List<Object> newValue);

        /// <summary>
        /// Deletes a change from this <see cref="IFieldValueTransaction"/>.
        /// </summary>
        /// <param name="field">The field whose change will be deleted.</param>
        void DeleteChange(string field);

        /// <summary>
        /// Deletes the specified field.
        /// </summary>
        /// <param name="field">The field name.</param>
        void DeleteField(string field);

        /// <summary>
        /// Commits this transaction.
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// Rolls back this transaction.
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// Associates a verification mark (and verification status) with the specified field.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="mark">The verification mark.</param>
        /// <param name="status">The verification status.</param>
        void SetFieldVerificationMark(string field, string mark, FieldVerificationStatus status);

        /// <summary>
        /// Associates a verification mark and its status with the specified field.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="mark">The verification mark.</param>
        void SetFieldVerificationMark(string field, FieldVerificationMark mark);
    }
}
