namespace Obnevio.UI
{
    /// <summary>
    /// The direction of a scroll.
    /// </summary>
    public enum ScrollDirection
    {
        /// <summary>
        /// Up.
        /// </summary>
        Up = 0,
        /// <summary>
        /// Down.
        /// </summary>
        Down = 1,
        /// <summary>
        /// Left.
        /// </summary>
        Left = 2,
        /// <summary>
        /// Right.
        /// </summary>
        Right = 3
    }

    /// <summary>
    /// Defines how the arrow keys scroll.
    /// </summary>
    public enum ScrollUsingArrowKeys
    {
        /// <summary>
        /// The arrow keys scroll.
        /// </summary>
        Default = 0,
        /// <summary>
        /// The arrow keys scroll (the name older callers use for Default).
        /// </summary>
        Always = Default,
        /// <summary>
        /// The arrow keys scroll while Ctrl is held.
        /// </summary>
        Ctrl = 1,
        /// <summary>
        /// The arrow keys do not scroll.
        /// </summary>
        None = 2,
        /// <summary>
        /// The arrow keys scroll while the control has the focus (names other callers use for Default).
        /// </summary>
        WhenFocused = Default,
        ArrowKeyWhenControlFocused = Default
    }

    /// <summary>
    /// The sides of a control.
    /// </summary>
    public enum Sides
    {
        /// <summary>
        /// Top.
        /// </summary>
        Top = 0,
        /// <summary>
        /// Bottom.
        /// </summary>
        Bottom = 1,
        /// <summary>
        /// Left.
        /// </summary>
        Left = 2,
        /// <summary>
        /// Right.
        /// </summary>
        Right = 3,
        /// <summary>
        /// The default side.
        /// </summary>
        Default = 4
    }
}
