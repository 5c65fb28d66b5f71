using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IResizableHeight interface.
    /// </summary>
    public interface IResizableHeight //published interface
    {
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        int Height { get; set; }

        /// <summary>
        /// Represents the HeightChanged event.
        /// </summary>
        event EventHandler<ChangedEventArgs<int>> HeightChanged;
    } //IResizableHeight
} //Obnevio.Metadata
