/*
 * Base class for annotation processes that adds two helpers for storing a color as text: one
 * writes it as comma-separated A, R, G, B values and the other reads it back.
 */
using System;
using System.Drawing;

using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.Runtime
{
  public abstract class AnnotationProcessBase : BPProcess
  {
    public AnnotationProcessBase()
      : base()
    {
    }

    public AnnotationProcessBase(bool hasZones)
      : base(hasZones)
    {
    }

    /// <summary>
    /// Expects at least four comma-separated parts in A, R, G, B order, and fewer parts throw. A
    /// part that fails to parse becomes 0, so "255,x,0,0" gives opaque black. Values outside 0 to
    /// 255 make Color.FromArgb throw.
    /// </summary>
    protected Color ColorFromString(string colorString)
    {
      String[] values = colorString.Split(',');
      int A;
      Int32.TryParse(values[0], out A);
      int R;
      Int32.TryParse(values[1], out R);
      int G;
      Int32.TryParse(values[2], out G);
      int B;
      Int32.TryParse(values[3], out B);
      Color color = Color.FromArgb(A, R, G, B);
      return color;
    }

    /// <summary>
    /// Output such as "255, 0, 0, 0" round-trips through ColorFromString because Int32.TryParse
    /// accepts the leading space after each comma.
    /// </summary>
    protected String ColorToString(Color color)
    {
      return String.Format("{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
    }
  }
}
