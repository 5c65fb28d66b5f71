using System;

namespace Obnevio.UI
{
    /// <summary>
    /// A property that holds a container of items.
    /// </summary>
    public interface IContainerProperty
    {
        /// <summary>
        /// Type of the items.
        /// </summary>
        Type ItemType { get; }
        /// <summary>
        /// Type of the item values.
        /// </summary>
        Type ItemValueType { get; }
        /// <summary>
        /// Key of the selected item.
        /// </summary>
        string SelectedItemKey { get; }
        /// <summary>
        /// The selected item.
        /// </summary>
        object SelectedItem { get; }
        /// <summary>
        /// Value of the selected item.
        /// </summary>
        object SelectedItemValue { get; }
    }

    /// <summary>
    /// An object that stores named properties.
    /// </summary>
    public interface IPropertyContainer
    {
        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        void SetProperty(string name, object value);
        /// <summary>
        /// Gets a property, or the default value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        object GetProperty(string name, object defaultValue);
        /// <summary>
        /// Determines whether a property of this name exists.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool IsProperty(string name);
        /// <summary>
        /// Gets the type expected for a property.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Type GetExpectedPropertyType(string name);
    }
}
