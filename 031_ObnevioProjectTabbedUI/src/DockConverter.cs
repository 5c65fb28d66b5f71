using System;
using ActiproSoftware.UIStudio.Dock;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// Converts the application's dock enums into the corresponding Actipro values.
    /// </summary>
    internal static class DockConverter
    {
        /// <summary>
        /// Only the ten listed locations are mapped. Any other DockLocation value throws
        /// InvalidOperationException instead of falling back to a default.
        /// </summary>
        internal static DockOperationType DockLocationToDockOperation(Obnevio.UI.DockLocation loc)
        {
            switch (loc)
            {
                case Obnevio.UI.DockLocation.CenterFilled: 
                    return DockOperationType.MovingToCenterFilled;
                case Obnevio.UI.DockLocation.Bottom:
                    return DockOperationType.MovingToDockBottom;
                case Obnevio.UI.DockLocation.BottomAutoHide:
                    return DockOperationType.MovingToDockBottomAutoHide;
                case Obnevio.UI.DockLocation.BottomByItself:
                    return DockOperationType.MovingToDockBottomByItself;
                case Obnevio.UI.DockLocation.Floating:
                    return DockOperationType.MovingToDockFloating;
                case Obnevio.UI.DockLocation.Left:
                    return DockOperationType.MovingToDockLeft;
                case Obnevio.UI.DockLocation.LeftAutoHide:
                    return DockOperationType.MovingToDockLeftAutoHide;
                case Obnevio.UI.DockLocation.LeftByItself:
                    return DockOperationType.MovingToDockLeftByItself;
                case Obnevio.UI.DockLocation.Right:
                    return DockOperationType.MovingToDockRight;
                case Obnevio.UI.DockLocation.Top:
                    return DockOperationType.MovingToDockTop;
                default:
                    throw new InvalidOperationException("Invalid parameter: " + loc.ToString());
            }
        }

        /// <summary>
        /// Maps the four sides one-to-one by name. Any other value throws
        /// InvalidOperationException.
        /// </summary>
        internal static ActiproSoftware.Drawing.Sides SidesToSides(Obnevio.UI.Sides side)
        {
            switch (side)
            {
                case Obnevio.UI.Sides.Bottom:
                    return ActiproSoftware.Drawing.Sides.Bottom;
                case Obnevio.UI.Sides.Left:
                    return ActiproSoftware.Drawing.Sides.Left;
                case Obnevio.UI.Sides.Right:
                    return ActiproSoftware.Drawing.Sides.Right;
                case Obnevio.UI.Sides.Top:
                    return ActiproSoftware.Drawing.Sides.Top;
                default:
                    throw new InvalidOperationException("Invalid parameter: " + side.ToString());
            }
        }
    }
}
