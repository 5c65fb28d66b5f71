namespace Obnevio.UI
{
    /// <summary>
    /// Where a tool window is docked.
    /// </summary>
    public enum DockLocation
    {
        /// <summary>
        /// Attached to another window.
        /// </summary>
        Attach = 0,
        /// <summary>
        /// Bottom, inner.
        /// </summary>
        BottomInner = 1,
        /// <summary>
        /// Bottom, outer.
        /// </summary>
        BottomOuter = 2,
        /// <summary>
        /// Left, inner.
        /// </summary>
        LeftInner = 3,
        /// <summary>
        /// Left, outer.
        /// </summary>
        LeftOuter = 4,
        /// <summary>
        /// Not docked.
        /// </summary>
        None = 5,
        /// <summary>
        /// Right, inner.
        /// </summary>
        RightInner = 6,
        /// <summary>
        /// Right, outer.
        /// </summary>
        RightOuter = 7,
        /// <summary>
        /// Top, inner.
        /// </summary>
        TopInner = 8,
        /// <summary>
        /// Top, outer.
        /// </summary>
        TopOuter = 9,
        // The names other callers give: beside the target as a tab, the document (client) area,
        // and the inner sides.
        Tab = Attach,
        Client = Attach,
        Bottom = BottomInner,
        Left = LeftInner,
        Right = RightInner
    }

    /// <summary>
    /// The style of the docking guides.
    /// </summary>
    public enum ToolWindowGuideStyle
    {
        /// <summary>
        /// No guides.
        /// </summary>
        None = 0,
        /// <summary>
        /// Sunken guides.
        /// </summary>
        Sunken = 1,
        /// <summary>
        /// Raised guides.
        /// </summary>
        Raised = 2
    }

    /// <summary>
    /// The style of the docking hint.
    /// </summary>
    public enum ToolWindowHintStyle
    {
        /// <summary>
        /// A hatched rubber band.
        /// </summary>
        RubberBandHatched = 0,
        /// <summary>
        /// A solid rubber band.
        /// </summary>
        RubberBandSolid = 1,
        /// <summary>
        /// A translucent area.
        /// </summary>
        Translucent = 2
    }

    /// <summary>
    /// The settings of a tool window.
    /// </summary>
    public enum ToolWindowSetting
    {
        /// <summary>
        /// Can attach to other windows.
        /// </summary>
        CanAttach = 0,
        /// <summary>
        /// Can auto hide.
        /// </summary>
        CanAutoHide = 1,
        /// <summary>
        /// Can become a tabbed document.
        /// </summary>
        CanBecomeDocument = 2,
        /// <summary>
        /// Can close.
        /// </summary>
        CanClose = 3,
        /// <summary>
        /// Can dock at the bottom of the host.
        /// </summary>
        CanDockHostBottom = 4,
        /// <summary>
        /// Can dock at the left of the host.
        /// </summary>
        CanDockHostLeft = 5,
        /// <summary>
        /// Can dock at the right of the host.
        /// </summary>
        CanDockHostRight = 6,
        /// <summary>
        /// Can dock at the top of the host.
        /// </summary>
        CanDockHostTop = 7,
        /// <summary>
        /// Can be dragged.
        /// </summary>
        CanDrag = 8,
        /// <summary>
        /// Can float.
        /// </summary>
        CanFloat = 9,
        /// <summary>
        /// Checks that the window stays within the screen bounds.
        /// </summary>
        ScreenBoundsCheckEnabled = 10,
        /// <summary>
        /// Has options.
        /// </summary>
        HaveOptions = 11,
        /// <summary>
        /// Has title bars.
        /// </summary>
        HaveTitleBars = 12,
        /// <summary>
        /// The name other callers give <see cref="CanAutoHide"/>.
        /// </summary>
        AutoHide = CanAutoHide
    }

    /// <summary>
    /// The state of a tool window.
    /// </summary>
    public enum ToolWindowState
    {
        /// <summary>
        /// Auto hidden.
        /// </summary>
        AutoHide = 0,
        /// <summary>
        /// Floating.
        /// </summary>
        Floating = 1,
        /// <summary>
        /// Docked.
        /// </summary>
        Docked = 2,
        /// <summary>
        /// Shown as a tabbed document.
        /// </summary>
        TabbedDocument = 3
    }
}
