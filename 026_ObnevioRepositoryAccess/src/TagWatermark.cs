using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.RepositoryAccess
{
  /// <summary>Represents an immutable, in-memory snapshot of the information which makes up a Obnevio
  /// TagWatermark object in the repository.  This class cannot be inherited.</summary>
  /// <remarks>TagWatermarks are Obnevio objects that describe the watermark that applies
  /// to a specific page, including its text, position, angle, size and intensity.</remarks>
  [Serializable]
  public sealed class TagWatermark
  {
    /// <summary>
    /// Intensity defaults to -1 when the server sends no intensity attribute.
    /// </summary>
    private int intensity = -1;

    /// <summary>
    /// The Obnevio database identifier of the tag associated with this watermark.
    /// </summary>
    public int TagId { get; private set; }
    /// <summary>
    /// The name of the tag associated with this watermark.
    /// </summary>
    public string TagName { get; private set; }

    /// <summary>
    /// The user-defined description of the tag associated with this watermark.
    /// </summary>
    public string TagDescription { get; private set; }

    /// <summary>Gets the default comment for the watermark.  This is
    /// used if the watermark is required and the user doesn't specify a comment.</summary>
    public string Comment { get; private set; }

    /// <summary>
    /// A boolean value that specifies whether the tag associated with this
    /// watermark is secure (i.e., doesn't inherit from its parent folder).
    /// </summary>
    public bool IsSecureTag { get; private set; }

    /// <summary>Gets the text of the watermark</summary>
    public string WatermarkText { get; private set; }

    /// <summary>Gets the position of the watermark.</summary>
    /// <value>A WatermarkPosition enumerated value that describes where on the
    /// page the watermark is placed.</value>
    public WatermarkPosition WatermarkPosition { get; private set; }

    /// <summary>
    /// Gets an integer value that specifies the angle of the watermark, in degrees.
    /// </summary>
    /// <value>An integer value between 0 (vertical) and 360 (horizontal)</value>
    public int WatermarkRotation { get; private set; }

    /// <summary>
    /// Gets the intensity of the watermark.
    /// </summary>
    /// <value>A value between 0 (completely transparent) and 100 (completely opaque).</value>
    public int WatermarkIntensity
    {
      get { return intensity; }
      private set { this.intensity = value; }
    }

    /// <summary>Gets the size of the watermark, in points.</summary>
    public int WatermarkTextSize { get; private set; }

    /// <summary>
    /// Specifies if the watermark is required for the page.
    /// </summary>
    /// <value>True if the watermark is required, false if it is optional.</value>
    public bool WatermarkIsRequired { get; private set; }

    internal static TagWatermark FromXml(XmlReader reader)
    {
      MethodTracer trace = MethodTracer.GetMethodTracer();
      trace.TraceMethod();

      TagWatermark newTW = new TagWatermark();
      // Position is assigned only when attributes are present. An element with no attributes keeps
      // the enum default, and every string property stays null.
      if (reader.MoveToFirstAttribute())
      {
        // These coordinates default to 1, not the -1 that TagInfo.FromXml uses. A missing x or y
        // here can therefore map to a different position than it does for a tag.
        int x = 1;
        int y = 1;
        do
        {
          if (reader.LocalName == "id")
            newTW.TagId = XmlConvert.ToInt32(reader.Value);
          else if (reader.LocalName == "name")
            newTW.TagName = reader.Value;
          else if (reader.LocalName == "descrip")
            newTW.TagDescription = reader.Value;
          else if (reader.LocalName == "comment")
            newTW.Comment = reader.Value;
          else if (reader.LocalName == "text")
            newTW.WatermarkText = reader.Value;
          else if (reader.LocalName == "secure")
            newTW.IsSecureTag = (reader.Value == "1");
          else if (reader.LocalName == "x")
            x = XmlConvert.ToInt32(reader.Value);
          else if (reader.LocalName == "y")
            y = XmlConvert.ToInt32(reader.Value);
          else if (reader.LocalName == "angle")
            newTW.WatermarkRotation = XmlConvert.ToInt32(reader.Value);
          else if (reader.LocalName == "size")
            newTW.WatermarkTextSize = XmlConvert.ToInt32(reader.Value);
          else if (reader.LocalName == "required")
            newTW.WatermarkIsRequired = (reader.Value == "1");
          else if (reader.LocalName == "intensity")
            newTW.WatermarkIntensity = XmlConvert.ToInt32(reader.Value);
        } while (reader.MoveToNextAttribute());
        // The position is set only after all attributes are read, because x and y may appear in
        // any order.
        newTW.WatermarkPosition = ProtocolUtil.ConvertToWMPosition(x, y);
      }
      // else leave the defaults for all the numeric values

      return newTW;
    }
  }

  /// <summary>Represents a read-only collection of watermarks.</summary>
  /// <remarks>This collection can be accessed by position, or iterated through using
  /// the <see cref="ReadOnlyCollection{T}.Count"/> property to determine
  /// the number of watermarks in the collection. Call the
  /// <see cref="DocumentPage.Watermarks"/> property to obtain a reference to a
  /// TagWatermarkCollection.</remarks>
  public sealed class TagWatermarkCollection : ReadOnlyCollection<TagWatermark>
  {
    internal TagWatermarkCollection(IList<TagWatermark> watermarks)
      : base(watermarks)
    { }

    /// <summary>Copies all or part of a collection to an array, starting at an index.</summary>
    /// <param name="array">The destination array to copy information to.</param>
    /// <remarks>If the arguments are invalid, an exception is thrown and no information is copied.</remarks>
    /// <exception cref="ArgumentNullException">'array' is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException"> 'count' is negative.
    /// <para/>'index' or 'index' + 'count' is outside the bounds of the collection.
    /// <para/>'arrayIndex' or 'arrayIndex' + 'count' is outside the bounds of 'array'.</exception>
    public void CopyTo(TagWatermark[] array)
    {
      // This copies the whole collection to the start of the array. It throws if the array is too
      // short.
      base.CopyTo(array, 0);
    }

    /// <summary>Copies all or part of a collection to an array, starting at an index.</summary>
    /// <param name="index">First index in the collection to copy.</param>
    /// <param name="array">The destination array to copy information to.</param>
    /// <param name="arrayIndex">First index in the array to be copied to.</param>
    /// <param name="count">The number of elements to copy.</param>
    /// <remarks>If the arguments are invalid, an exception is thrown and no information is copied.</remarks>
    /// <exception cref="ArgumentNullException">'array' is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException"> 'count' is negative.
    /// <para/>'index' or 'index' + 'count' is outside the bounds of the collection.
    /// <para/>'arrayIndex' or 'arrayIndex' + 'count' is outside the bounds of 'array'.</exception>
    public void CopyTo(int index, TagWatermark[] array, int arrayIndex, int count)
    {
      // The checks run in this order, so a negative count is reported before a null array. If any
      // check fails, nothing is copied.
      if (count < 0)
        throw new ArgumentOutOfRangeException("count");
      if (array == null)
        throw new ArgumentNullException("array");
      // For example, with Count 5, index 3 and count 3, index plus count is 6, which is past the
      // end, so this throws.
      if (index < 0 || index + count > Count)
        throw new ArgumentOutOfRangeException("index");
      if (arrayIndex < 0 || arrayIndex + count > array.Length)
        throw new ArgumentOutOfRangeException("arrayIndex");

      // The loop copies element by element, which allows any subrange of the collection.
      for (int i = 0, src = index, dest = arrayIndex; i < count; ++i)
        array[dest++] = this[src++];
    }
  }
}
