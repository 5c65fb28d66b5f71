using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IValidatable interface.
    /// </summary>
    public interface IValidatable  //published interface
    {
        /// <summary>
        /// Indictes that the instance has a valid value.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Occurs when IsValid changed.
        /// </summary>
        event EventHandler<MetadataValidChangedEventArgs> IsValidChanged;
    } //IValidatable
} //Obnevio.Metadata
