namespace Obnevio.ComponentModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of an interface returned by ICustomType. This is used to obtain dynamic properties for a class.
    /// </summary>
    public interface ICustomPropertyDescriptor
    {
        /// <summary>
        /// Returns the names of the properties of this property descriptor
        /// </summary>
        IEnumerable<string> PropertyNames
        {
            // Names listed here are the keys accepted by the other members.
            get;
        }

        /// <summary>
        /// Gets the type of this property.
        /// </summary>
        /// <param name="property">The name of the property to get the type of.</param>
        /// <returns>The property type of the given property.</returns>
        Type GetPropertyType(string property);

        /// <summary>
        /// Returns any custom attributes associated with the given property.
        /// </summary>
        /// <param name="property">The name of the property to get the attributes of</param>
        /// <returns>An array of attributes on this property.</returns>
        Attribute[] GetPropertyAttributes(string property);

        /// <summary>
        /// Sets the value for the given property.
        /// </summary>
        /// <param name="property">The name of the property to set.</param>
        /// <param name="value">New property value.</param>
        void SetValue(string property, object value);

        /// <summary>
        /// Gets the value for the given property.
        /// </summary>
        /// <param name="property">The name of the property to get.</param>
        /// <returns>The value of the given property.</returns>
        object GetValue(string property);
    }
}
