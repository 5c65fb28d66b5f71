using Interop.BPINTERFACES10Lib;
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
  /// <summary>
  /// Class to hold information about the different stamps
  /// </summary>
  public class StampTypeInfo : IComparable
  {
    private StampType type;
    private string text;
    /// <summary>
    /// Font and color are kept as the strings given and are not parsed here.
    /// </summary>
    private string font;
    private string imageLoc;
    private string color;

    /// <summary>
    /// Constructs a new StampTypeInfo object.
    /// </summary>
    /// <param name="type">The type of the stamp</param>
    /// <param name="text">The text of the stamp</param>
    /// <param name="color">The text color of the stamp</param>
    /// <param name="font">The text font of the stamp</param>
    /// <param name="imageLoc">The name of the image file of the stamp</param>
    public StampTypeInfo(StampType type, string text, string color, string font, string imageLoc)
    {
      this.type = type;
      this.text = text;
      this.font = font;
      this.color = color;
      this.imageLoc = imageLoc;
    }

    /// <summary>
    /// Gets the type of the stamp
    /// </summary>
    public StampType Type
    {
      get
      {
        return type;
      }
    }

    /// <summary>
    /// Gets the text of the stamp
    /// </summary>
    public string Text
    {
      get
      {
        return text;
      }
    }

    /// <summary>
    /// Gets the text font of the stamp
    /// </summary>
    public string Font
    {
      get
      {
        return font;
      }
    }

    /// <summary>
    /// Gets the text color of the stamp
    /// </summary>
    public string TextColor
    {
      get
      {
        return color;
      }
    }

    /// <summary>
    /// Gets or sets the location of the image of the stamp
    /// </summary>
    public string ImageLocation
    {
      get
      {
        return imageLoc;
      }
      // This is the only mutable field, so changing it changes the result of CompareTo.
      set
      {
        imageLoc = value;
      }
    }

    /// <summary>
    /// Returns 0 only when all five fields are equal by ordinal, case-sensitive comparison, and 1
    /// otherwise, so this tests equality rather than order. A null argument fails the type check
    /// and throws ArgumentException.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      if (obj is StampTypeInfo)
      {
        StampTypeInfo stInfo = (StampTypeInfo)obj;
        if (this.Type == stInfo.Type && this.Text == stInfo.Text && this.Font == stInfo.Font && this.ImageLocation == stInfo.ImageLocation && this.TextColor == stInfo.TextColor)
          return 0;
        else
          return 1;
      }
      else
        throw new ArgumentException("obj is not the same type as this instance.", "obj");
    }
  }
}
