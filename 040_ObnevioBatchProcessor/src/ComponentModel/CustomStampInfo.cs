/*
 * Holds the settings of a text stamp, persists them as a CustomStampInfo XML element, and renders
 * the stamp text as a 1-bit-per-pixel bitmap. GetImage scales the font from 96 dpi to the
 * requested dpi and measures the text, then adds the border and padding. It draws black text on
 * white into a 32-bit ARGB bitmap and hands that to ConvertToBitonal, where SimpleThresholdBW
 * packs the pixels into bits. GetData saves that image as BMP and returns the bytes after the file
 * header. Width and Height are set by each render, and ReadXml expects the elements in the order
 * WriteXml writes them.
 */
using Interop.BPINTERFACES10Lib;
using Obnevio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
  public class CustomStampInfo : ILfSerializable, IComparable
  {
    /// <summary>
    /// Holds the same element name that ReadXml and WriteXml use as a literal.
    /// </summary>
    public static string CustomStampInfoElement = @"CustomStampInfo";

    /// <summary>
    /// Empty by default, so GetImage(int) returns null until some text is set.
    /// </summary>
    private string stampText = string.Empty;
    private Color color = Color.Black;
    private BPRotation rotation;
    private Font font = SystemFonts.DefaultFont;
    private int borderWidth;
    private int horizontalPadding;
    private int verticalPadding;

    public CustomStampInfo() { }

    /// <summary>
    /// Hands the reader to ReadXml with no version and no provider.
    /// </summary>
    public CustomStampInfo(XmlReader reader)
    {
      ReadXml(reader, null, null);
    }

    public string StampText
    {
      get { return stampText; }
      set { stampText = value; }
    }

    public Color Color
    {
      get { return color; }
      set { color = value; }
    }

    public BPRotation Rotation
    {
      get { return rotation; }
      set { rotation = value; }
    }

    public Font Font
    {
      get { return font; }
      set { font = value; }
    }

    public int BorderWidth
    {
      get { return borderWidth; }
      set { borderWidth = value; }
    }

    public int HorizontalPadding
    {
      get { return horizontalPadding; }
      set { horizontalPadding = value; }
    }

    public int VerticalPadding
    {
      get { return verticalPadding; }
      set { verticalPadding = value; }
    }

    /// <summary>
    /// Set only when an image is rendered, and zero until then; the values include the border and
    /// padding.
    /// </summary>
    public int Height { get; private set; }

    public int Width { get; private set; }

    /// <summary>
    /// Renders the given text rather than StampText and returns null when that text is null or
    /// empty; the rendered image is disposed once its bytes are taken.
    /// </summary>
    public byte[] GetData(String text, int dpi)
    {
      Image image = GetImage(text, dpi);
      if (image != null)
      {
        using (image)
        {
          return GetData(image);
        }
      }
      else
      {
        return null;
      }
    }

    public static byte[] GetData(Image image)
    {
      using (MemoryStream stream = new MemoryStream())
      {
        image.Save(stream, ImageFormat.Bmp);
        // Skips the 14-byte BMP file header, so the returned bytes begin with the bitmap info
        // header followed by the pixel data.
        stream.Position = 14;

        byte[] data = ReadStream(stream);
        stream.Close();
        return data;
      }
    }

    public Image GetImage(int dpi)
    {
      return GetImage(stampText, dpi);
    }

    /// <summary>
    /// Color is read as an OLE color integer and Font in the format FontToString produces; the
    /// reader must start on the CustomStampInfo element and ends after its end element.
    /// </summary>
    public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
    {
      reader.ReadStartElement("CustomStampInfo");

      stampText = reader.ReadElementString("StampText");

      string rotationString = reader.ReadElementString("Rotation");
      Rotation = (BPRotation)Enum.Parse(typeof(BPRotation), rotationString);

      int colorValue = Convert.ToInt32(reader.ReadElementString("Color"));
      color = ColorTranslator.FromOle(colorValue);
      font = FontFromString(reader.ReadElementString("Font"));

      horizontalPadding = Convert.ToInt32(reader.ReadElementString("HorizontalPadding"));
      verticalPadding = Convert.ToInt32(reader.ReadElementString("VerticalPadding"));
      borderWidth = Convert.ToInt32(reader.ReadElementString("BorderWidth"));

      reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer, IServiceProvider provider)
    {
      writer.WriteStartElement("CustomStampInfo");

      XmlUtility.WriteElementStringPreservingWhitespace(writer, "StampText", stampText);
      writer.WriteElementString("Rotation", Convert.ToString(Rotation));
      writer.WriteElementString("Color", Convert.ToString(ColorTranslator.ToOle(Color)));
      writer.WriteElementString("Font", FontToString(font));
      XmlUtility.WriteElementString(writer, "HorizontalPadding", horizontalPadding);
      XmlUtility.WriteElementString(writer, "VerticalPadding", verticalPadding);
      XmlUtility.WriteElementString(writer, "BorderWidth", borderWidth);

      writer.WriteEndElement();
    }

    private static string FontToString(Font font)
    {
      if (font == null)
      {
        return string.Empty;
      }

      // For Arial 8.25pt bold this gives "[FontFamily: Name=Arial]; 8.25; Bold", and
      // FontFromString splits on the same "; " separator.
      return string.Format(CultureInfo.InvariantCulture, "{0}; {1}; {2}", font.FontFamily, font.Size, font.Style);
    }

    private static Font FontFromString(string fontString)
    {
      // An empty string, as written for a null font, gives back a null font.
      if (string.IsNullOrEmpty(fontString))
      {
        return null;
      }
      
      string[] fontStringParts = fontString.Split(new string[] { "; " }, StringSplitOptions.None);

      // In 9.2, the string was saved in this format: [Font: Name=Sylfaen, Size=8.25, Units=3, GdiCharSet=1, GdiVerticalFont=False]
      if (fontStringParts.Length == 1)
      {
        // A string with no "; " separator is passed whole to the Font TypeConverter.
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
        return (Font)converter.ConvertFromString(fontString);
      }

      // The first part is the family's string form, such as "[FontFamily: Name=Arial]", and the
      // pattern takes the text between "Name=" and the closing bracket.
      string fontfamily = RegExUtility.Extract(fontStringParts[0], @"Name=(.*)]", false);
      // A comma is turned into a dot before the invariant parse, so "8,25" and "8.25" both give
      // 8.25.
      float size = Single.Parse(fontStringParts[1].Replace(',', '.'), CultureInfo.InvariantCulture);
      FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), fontStringParts[2]);
      return new Font(fontfamily, size, style);
    }

    /// <summary>
    /// Returns 0 only when every styling field matches and the texts compare equal; any difference
    /// in font, border, padding, rotation or color gives -1 whatever the order, and a null argument
    /// also gives -1.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (null == obj)
      {
        return -1;
      }
      CustomStampInfo other = obj as CustomStampInfo;
      if (null != other)
      {
        if (!font.Equals(other.Font)
            || borderWidth != other.BorderWidth
            || verticalPadding != other.VerticalPadding
            || horizontalPadding != other.horizontalPadding
            || rotation != other.Rotation
            || !color.Equals(other.Color))
        {
          return -1;
        }

        return stampText.CompareTo(other.StampText);
      }
      else
      {
        throw new ArgumentException("obj is not the same type as this instance.", "obj");
      }
    }

    /// <summary>
    /// The caller owns the returned bitonal image, while the working bitmap, graphics, pen, brush
    /// and scaled font are disposed in the finally block.
    /// </summary>
    private Image GetImage(string text, int dpi)
    {
      if (string.IsNullOrEmpty(text))
      {
        return null;
      }
      Graphics gfx = null;
      Bitmap bmp = null;
      Pen pen = null;
      Brush brush = null;
      // Scales the size from 96 dpi, so a 12-point font rendered at 300 dpi becomes 12 * 300 / 96
      // = 37.5 points.
      Font _font = new Font(font.Name, (font.Size * dpi / (float)96), font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);

      try
      {
        // A 1x1 bitmap only supplies a Graphics for measuring the text before the real size is
        // known.
        Bitmap tempBmp = new Bitmap(1, 1);
        gfx = Graphics.FromImage(tempBmp);
        SizeF measure = gfx.MeasureString(text, _font);
        tempBmp.Dispose();
        gfx.Dispose();

        Height = (int)measure.Height;
        Width = (int)measure.Width;

        int horzPad = 0, vertPad = 0;
        // Padding counts only when there is a border: with borderWidth 2 and horizontalPadding 3,
        // horzPad is 5 and the width grows by 10.
        if (borderWidth > 0)
        {
          horzPad = borderWidth + horizontalPadding;
          vertPad = borderWidth + verticalPadding;
          Width += (horzPad * 2);
          Height += (vertPad * 2);

          if (borderWidth == 1)
          {
            // when the border is 1 pixel, the rect created is 1 pixel too small, so we need to expand it.
            Width++;
            Height++;
          }
        }

        // The 4-bytes-per-pixel size is read as unsigned, so a product that wrapped past
        // Int32.MaxValue to a negative int still fails the check and raises BitmapTooBig before
        // any allocation.
        if ((uint)(Width * Height * 4) > Int32.MaxValue)
        {
          throw ER.NewException(ER.BitmapTooBig);
        }

        bmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
        gfx = Graphics.FromImage(bmp);
        gfx.Clear(Color.White);
        brush = new SolidBrush(Color.Black);
        // The text is drawn at the border-plus-padding offset, which is 0,0 when there is no
        // border.
        gfx.DrawString(text, _font, brush, horzPad, vertPad);

        if (borderWidth > 0)
        {
          pen = new Pen(Color.Black, borderWidth);
          // Inset alignment keeps the whole stroke inside the rectangle, so the border stays
          // within the bitmap.
          pen.Alignment = PenAlignment.Inset;

          if (borderWidth == 1)
          {
            gfx.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
          }
          else
          {
            gfx.DrawRectangle(pen, 0, 0, Width, Height);
          }

        }

        gfx.Save();

        Image bitOnlyImage = ConvertToBitonal(bmp);
        return bitOnlyImage;
      }
      finally
      {
        if (null != gfx)
        {
          gfx.Dispose();
        }
        if (null != bmp)
        {
          bmp.Dispose();
        }
        if (null != pen)
        {
          pen.Dispose();
        }
        if (null != brush)
        {
          brush.Dispose();
        }
        if (null != _font)
        {
          _font.Dispose();
        }
      }
    }

    /// <summary>
    /// Copies from the stream's current position to its end in 16 KB chunks.
    /// </summary>
    private static byte[] ReadStream(MemoryStream stream)
    {
      byte[] buffer = new byte[16 * 1024];
      using (MemoryStream ms = new MemoryStream())
      {
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
          ms.Write(buffer, 0, read);
        }
        return ms.ToArray();
      }
    }

    /// <summary>
    /// Compared with the sum of the blue, green and red bytes, which runs from 0 to 765: white
    /// (765) gives a set bit and black (0) a clear one.
    /// </summary>
    const int threshold = 254;

    /// <summary>
    /// Works on a 32-bit ARGB copy when the input has another format, and disposes that copy after
    /// its bytes are taken; the input itself is left to the caller, and the result keeps the
    /// input's resolution.
    /// </summary>
    public static Bitmap ConvertToBitonal(Bitmap original)
    {
      Bitmap bit32 = null;

      if (original.PixelFormat != PixelFormat.Format32bppArgb)
      {
        bit32 = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);
        bit32.SetResolution(original.HorizontalResolution, original.VerticalResolution);

        using (Graphics gr = Graphics.FromImage(bit32))
        {
          gr.DrawImageUnscaled(original, 0, 0);
        }
      }
      else
      {
        bit32 = original;
      }

      BitmapData srcData = bit32.LockBits(new Rectangle(0, 0, bit32.Width, bit32.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

      int stride = srcData.Stride;
      int sourceBytes = stride * srcData.Height;
      byte[] sourceBuffer = new byte[sourceBytes];

      // The pixels are copied into a managed buffer so the bitmap can be unlocked before
      // thresholding.
      System.Runtime.InteropServices.Marshal.Copy(srcData.Scan0, sourceBuffer, 0, sourceBytes);

      bit32.UnlockBits(srcData);

      if (bit32 != original)
      {
        bit32.Dispose();
      }

      Bitmap bit1 = new Bitmap(srcData.Width, srcData.Height, PixelFormat.Format1bppIndexed);
      bit1.SetResolution(original.HorizontalResolution, original.VerticalResolution);

      BitmapData bitData = bit1.LockBits(new Rectangle(0, 0, bit1.Width, bit1.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

      // Source and destination rows are padded differently, so both strides are passed on, and the
      // copy covers whole destination rows.
      System.Runtime.InteropServices.Marshal.Copy(SimpleThresholdBW(sourceBuffer, srcData.Width, srcData.Height, srcData.Stride, bitData.Stride), 0, bitData.Scan0, bitData.Stride * srcData.Height);

      bit1.UnlockBits(bitData);

      return bit1;
    }

    /// <summary>
    /// Packs each row into bytes of 8 pixels, most significant bit first, and never reads the alpha
    /// byte at offset 3; a 10-pixel row fills one byte after 8 pixels and leaves the last 2 in bits
    /// 0x80 and 0x40 of a second byte.
    /// </summary>
    public static byte[] SimpleThresholdBW(byte[] sourceBuffer, int width, int height, int srcStride, int dstStride)
    {
      byte[] bits = new byte[dstStride * height];
      byte mask = 0x80;

      int pixIndex = 0;
      int bitsIndex = 0;

      byte bitValue;
      int pixSum, i;

      for (i = 0; i < height; i++)
      {
        mask = 0x80;
        pixSum = pixIndex;

        int bitsSum = bitsIndex;

        bitValue = 0;

        for (int j = 0; j < width; j++)
        {
          if (sourceBuffer[pixSum] + sourceBuffer[pixSum + 1] + sourceBuffer[pixSum + 2]
              > threshold)
          {
            bitValue |= mask;
          }
          if (mask == 0x01)
          {
            bits[bitsSum++] = bitValue;
            mask = 0x80;
            bitValue = 0;
          }
          else
          {
            mask >>= 1;
          }

          pixSum += 4;
        }
        // Stores the partly filled last byte of the row, whose unused low bits stay 0.
        if (mask != 0x80)
        {
          bits[bitsSum] = bitValue;
        }

        // Each row starts at its own stride offset, which skips the padding at the end of source
        // and destination rows.
        pixIndex += srcStride;
        bitsIndex += dstStride;
      }

      return bits;

    }

  }
}
