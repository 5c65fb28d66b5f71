namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>Interface implemented by classes that need a property editor.</summary>
    public interface ICustomType
    {
        /// <summary>Gets the Type.</summary>
        /// <returns>The type of the object.</returns>
        new Type GetType();

        /// <summary>Gets the object that has the custom type.</summary>
        object WrappedObject
        {
            // The object that actually has the custom type.
            get;
        }
    }
}
