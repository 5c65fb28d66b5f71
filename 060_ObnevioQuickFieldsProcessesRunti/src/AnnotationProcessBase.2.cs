using System;
using System.Drawing;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// This class is the base for the autoannotate and identify process
  /// </summary>
  public abstract class AnnotationProcessBase : BPProcess
  {
    /// <summary>
    /// Annotation Process Base constructor which does not have input or output zones.
    /// </summary>
    public AnnotationProcessBase() : base() { }

    /// <summary>
    /// Annotation Process Base constructor which does have input or output zones.
    /// </summary>
    /// <param name="hasZones">Set to True to enable zoning</param>
    public AnnotationProcessBase(bool hasZones)
      : base(hasZones)
    {
    }

    /// <summary>
    /// Converts a string to a System.Drawing.Color structure
    /// </summary>
    /// <param name="colorString">a string represent the color to convert</param>
    /// <returns>the converted color</returns>
    protected Color ColorFromString(String colorString)
    {
      // The string must hold at least four comma-separated parts in red, green, blue, alpha order,
      // or indexing throws; a part that fails to parse becomes zero without error.
      String[] rgb = colorString.Split(',');
      Int32.TryParse(rgb[0], out int red);
      Int32.TryParse(rgb[1], out int green);
      Int32.TryParse(rgb[2], out int blue);
      Int32.TryParse(rgb[3], out int alpha);
      // Color.FromArgb(int,int,int,int) takes alpha first, so the fourth part lands in the red
      // slot here; each part must be 0 to 255 or it throws.
      return Color.FromArgb(red, green, blue, alpha);
    }

    /// <summary>
    /// Converts a system.Drawing.Color structure to a string.
    /// </summary>
    protected string ColorToString(Color color)
    {
      // Written in A, R, G, B order, which is not the order ColorFromString reads, so a saved
      // color read back does not come out the same.
      object[] rgb = new object[] { color.A, color.R, color.G, color.B };
      return string.Format("{0}, {1}, {2}, {3}", rgb);
    }
  }
}
