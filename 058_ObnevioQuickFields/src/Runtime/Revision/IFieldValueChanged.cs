using System.Collections.Generic;
using System.
    Linq;

namespace Obnevio.QuickFields.Runtime.Revision
{
    /// <summary>
    /// Provides the change to a field's value.
    /// </summary>
    public interface IFieldValueChanged
    {
        /// <summary>
        /// Gets the field's name.
        /// </summary>
        /// <value>The field's name.</value>
        string FieldName { get; }

        /// <summary>
        /// Gets the old value of the field that was changed by the user.
        /// </summary>
        /// <value>The old value of the field that was changed by the user.</value>
        List<object> OldValue { get; }

        /// <summary>
        /// Gets the new value that was added by the user.
        /// </summary>
        /// <value>The new value that was added by the user.</value>
        List<object> NewValue { get; }

        /// <summary>
        /// Gets a value indicating whether the field was deleted.
        /// </summary>
        /// <value><c>true</c> if the field was deleted; otherwise, <c>false</c>.</value>
        bool IsDeleted { get; }
    }
}
