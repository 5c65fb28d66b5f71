/*
 * Translates the application's own docking enums into their ActiproSoftware UIStudio equivalents:
 * a DockLocation becomes a DockOperationType, and a Sides value becomes an
 * ActiproSoftware.Drawing.Sides. Both methods are stateless switch lookups, and both throw
 * InvalidOperationException naming the value for any input they do not list.
 */
using System;
using ActiproSoftware.UIStudio.Dock;

namespace Obnevio.Project.TabbedUI
{
    internal static class DockConverter
    {
        /// <summary>
        /// Inner locations dock beside other windows at that side, outer ones by themselves, Attach joins the
        /// target's tabs and None floats. Any other DockLocation value throws InvalidOperationException
        /// instead of falling back to a default.
        /// </summary>
        internal static DockOperationType DockLocationToDockOperation(Obnevio.UI.DockLocation loc)
        {
            switch (loc)
            {
                case Obnevio.UI.DockLocation.Attach: 
                    return DockOperationType.MovingToCenterFilled;
                case Obnevio.UI.DockLocation.BottomInner:
                    return DockOperationType.MovingToDockBottom;
                case Obnevio.UI.DockLocation.BottomOuter:
                    return DockOperationType.MovingToDockBottomByItself;
                case Obnevio.UI.DockLocation.None:
                    return DockOperationType.MovingToDockFloating;
                case Obnevio.UI.DockLocation.LeftInner:
                    return DockOperationType.MovingToDockLeft;
                case Obnevio.UI.DockLocation.LeftOuter:
                    return DockOperationType.MovingToDockLeftByItself;
                // The Right and Top pairs do not separate inner from outer: both values give the
                // same plain docking operation, so RightOuter acts exactly like RightInner and
                // TopOuter like TopInner, while Left and Bottom map outer to a by-itself
                // operation.
                case Obnevio.UI.DockLocation.RightInner:
                case Obnevio.UI.DockLocation.RightOuter:
                    return DockOperationType.MovingToDockRight;
                case Obnevio.UI.DockLocation.TopInner:
                case Obnevio.UI.DockLocation.TopOuter:
                    return DockOperationType.MovingToDockTop;
                default:
                    throw new InvalidOperationException("Invalid parameter: " + loc.ToString());
            }
        }

        /// <summary>
        /// Maps each of the four sides onto the Actipro side of the same name; any other value,
        /// such as an integer cast to Sides, reaches the default branch and throws.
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
