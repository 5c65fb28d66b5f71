namespace Obnevio.ComponentModel
{
    using System.Windows.Forms;
    using Obnevio.UI;

    /// <summary>
    /// Public interface to define scrollbar values.
    /// </summary>
    public interface IScrollBar
    {
        /// <summary>
        /// Gets the large change.
        /// </summary>
        /// <value>The large change.</value>
        int LargeChange
        {
            // LargeChange is the step for a page scroll.
            get;
        }

        /// <summary>
        /// Gets the small change.
        /// </summary>
        /// <value>The small change.</value>
        int SmallChange
        {
            // SmallChange is the step for a line scroll.
            get;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        int Maximum
        {
            get;
        }

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        int Minimum
        {
            get;
        }

        /// <summary>
        /// Gets the max scroll value.
        /// </summary>
        /// <value>The max scroll value.</value>
        int MaximumScrollValue
        {
            // MaximumScrollValue is the highest value scrolling can reach, which may be below
            // Maximum.
            get;
        }

        /// <summary>
        /// Gets the value of the scrollbar.
        /// </summary>
        /// <value>The value.</value>
        int Value
        {
            // The current scroll position.
            get;
        }

        /// <summary>
        /// Gets whether the scrollbar is visible.
        /// </summary>
        /// <value><b>true</b> if visible; otherwise, <b>false</b>.</value>
        bool IsVisible
        {
            get;
        }

        /// <summary>
        /// Gets the width of the scrollbar.
        /// </summary>
        /// <value>The width.</value>
        int Width
        {
            // Width in pixels of the scrollbar.
            get;
        }

        /// <summary>
        /// Gets the height of the scrollbar.
        /// </summary>
        /// <value>The height.</value>
        int Height
        {
            // Height in pixels of the scrollbar.
            get;
        }
    }

    /// <summary>
    /// Public interface to type <see cref="IScrollBar" />.
    /// </summary>
    public interface IScrollBarEx : IScrollBar
    {
        /// <summary>
        /// Occurs when we scroll.
        /// </summary>
        event ScrollEventHandler Scrolled;

        /// <summary>
        /// Scrolls to a specified value.
        /// </summary>
        /// <param name="value">The scroll value to scroll to.</param>
        /// <returns>The amount actually scrolled.</returns>
        int ScrollTo(int value);

        /// <summary>
        /// Scrolls an item into view.
        /// </summary>
        /// <param name="start">The start position of the object.</param>
        /// <param name="size">The size of the object.</param>
        void ScrollIntoView(int start, int size);

        /// <summary>
        /// Scrolls a certain amount forward or backwards;
        /// </summary>
        /// <param name="scrollAmount">
        /// Amount to scroll: forward is positive value, backwards is negative value.
        /// </param>
        /// <returns>The amount actually scrolled.</returns>
        int Scroll(int scrollAmount);

        /// <summary>
        /// Determines if we are able to scroll in a certain direction.
        /// </summary>
        /// <param name="direction">The direction to determine.</param>
        /// <returns><b>true</b> if we can scroll in that direction.</returns>
        bool CanScroll(ScrollDirection direction);
    }
}
