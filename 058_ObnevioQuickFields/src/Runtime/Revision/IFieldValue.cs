using System.Collections.Generic;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides data about a <see cref="IFieldValue">value</see> from a field.
    /// </summary>
    public interface IFieldValue
    {
        /// <summary>
        /// Gets the field's name.
        /// </summary>
        /// <value>The field's name.</value>
        string FieldName { get; }

        /// <summary>
        /// Gets the value of the field.
        /// </summary>
        /// <value>The the value of the field.</value>
        /// <remarks>A field can have multiple values.</remarks>
        List<object> Value { get; }

        /// <summary>
        /// Gets a value indicating whether the field was deleted.
        /// </summary>
        /// <value><c>true</c> if the field was deleted; otherwise, <c>false</c>.</value>
        bool IsDeleted { get; }
    }
}
