using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a collection of list items associated with a field of type <see cref="FieldType.List"/>.
    /// </summary>
    /// <remarks>
    /// This collection can be passed to EIC with the <see cref="IFieldInfo"/> methods
    /// <see cref="IFieldInfo.CreateAsync"/>, <see cref="IFieldInfo.CreateFromTemplateAsync"/>,
    /// <see cref="IFieldInfo.SaveAsync()"/>, and <see cref="IFieldInfo.UndeleteAsync"/>.
    /// The return type of <see cref="IFieldInfo.GetListItemsAsync"/> is also this type.
    /// </remarks>
    [Serializable]
    public sealed class FieldItemList : List<string>
    {
        /// <inheritdoc />
        public FieldItemList()
            : base()
        {
        }

        /// <inheritdoc />
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public FieldItemList(IEnumerable<string> collection)
            : base()
        {
            // A null collection gives an empty list instead of throwing, unlike the List<string>
            // copy constructor.
            if (null != collection)
            {
                foreach (string listItem in collection)
                {
                    this.Add(listItem);
                }
            }
        }
    }
}
