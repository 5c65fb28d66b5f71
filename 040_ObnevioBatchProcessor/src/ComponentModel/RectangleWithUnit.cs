/*
 * Pairs a rectangle with the unit its coordinates are given in, and compares two such values by
 * unit first and then by rectangle.
 */
using Interop.BPINTERFACES10Lib;
using System;
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel
{
  public struct RectangleWithUnit : IEquatable<RectangleWithUnit>
  {
    public RectangleWithUnit(ZoneExUnitEnum unit, Rectangle rect)
      : this()
    {
      Rectangle = rect;
      Unit = unit;
    }

    public Rectangle Rectangle { get; set; }

    public ZoneExUnitEnum Unit { get; set; }

    #region IEquatable<RectangleWithUnit> Members

    /// <summary>
    /// Rectangles with the same coordinates but different units are not equal.
    /// </summary>
    public bool Equals(RectangleWithUnit other)
    {
      if (Unit != other.Unit)
      {
        return false;
      }

      return Rectangle.Equals(other.Rectangle);
    }

    #endregion
  }
}
