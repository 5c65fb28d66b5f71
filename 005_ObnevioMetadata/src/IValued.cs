using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IValued interface.
    /// </summary>
    public interface IValued //published interface
    {
        /// <summary>
        /// Occurs when Value was changed.
        /// </summary>
        event EventHandler<ChangedEventArgs<object>> ValueChanged;

        /// <summary>
        /// Gets or sets object value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets the expected value type.
        /// </summary>
        Type ExpectedValueType { get; }
    } //IValued
} //Obnevio.Metadata
