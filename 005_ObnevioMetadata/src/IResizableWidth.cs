using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the IResizableWidth interface.
    /// </summary>
    public interface IResizableWidth //published interface
    {
        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Represents the WidthChanged event.
        /// </summary>
        event EventHandler<ChangedEventArgs<int>> WidthChanged;
    } //IResizableWidth
} //Obnevio.Metadata
