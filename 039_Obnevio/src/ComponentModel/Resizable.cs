using System;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by an object to interoperate with objects that support dynamic height adjustments.
    /// </summary>
    public interface IHeightDependsOnWidth
    {
        /// <summary>
        /// Returns what the height of the object would be for this width. If <paramref name="proposedWidth"/> is -1, returns the object's preferred height.
        /// </summary>
        int GetHeight(int proposedWidth);
    }

    /// <summary>
    /// Implemented by an object to interoperate with objects that support dynamic width adjustments.
    /// </summary>
    public interface IResizableWidth
    {
        /// <summary>
        /// Raised when the width of the control changes.
        /// </summary>
        event EventHandler<ChangedEventArgs<int>> WidthChanged;
        /// <summary>
        /// Gets the width.
        /// </summary>
        int Width { get; set; }
    }

    /// <summary>
    /// Implemented by an object to interoperate with objects that support dynamic height adjustments.
    /// </summary>
    public interface IResizableHeight
    {
        /// <summary>
        /// Raised when the height of the control changes.
        /// </summary>
        event EventHandler<ChangedEventArgs<int>> HeightChanged;
        /// <summary>
        /// Gets the height.
        /// </summary>
        int Height { get; set; }
    }
}
