/*
 * Turns PDF pages that consist of nothing but one embedded raster image back into image files in
 * the temp folder, and skips every other page. ExtractPDFPages walks the requested page range and
 * hands each page to ExtractPDFPageImage. That method rejects the page when the content stream
 * shows text-show, drawing or graphics-state operators, or when the resources hold fonts, extended
 * graphics states, form XObjects, other annotations, path painting or an image whose aspect ratio
 * differs from the crop box. A surviving image goes to ExtractPDFImage, which parses the content
 * stream up to the image's name to flatten the transformation matrix into rotation, flip and
 * scale. It then decodes the stream by filter and color space into a WPF bitmap, reorients it and
 * saves it with a PNG, TIFF or JPEG encoder. Each success is stored in ExtractedPages under the
 * zero-based page index with pixel height and file path, and the static ExtractPDFAnnotationImage
 * overloads reuse the same decoding.
 */
using iTextSharp.text;
using iTextSharp.text.exceptions;
using iTextSharp.text.pdf;
using Obnevio.Imaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Obnevio.PdfServices
{
  /// <summary>
  /// Holds a PdfReader and a PdfExtractor for its lifetime; the extractor supplies the page range,
  /// the import flag and cancellation, and ExtractedPages is refilled from scratch on every
  /// ExtractPDFPages call.
  /// </summary>
  internal sealed class iTextSharpImageExtractor : IDisposable
  {
    /// <summary>
    /// Mirror direction read from the matrix: Virtical is applied as ScaleTransform(1, -1), a
    /// top-to-bottom mirror, and Horizontal as ScaleTransform(-1, 1), a left-to-right mirror.
    /// </summary>
    enum iTextSharpPageFlipType
    {
      NONE = 0,
      Virtical,
      Horizontal
    }

    /// <summary>
    /// Chosen by FindColorspace and used only for Flate-compressed images to pick the encoder and
    /// file extension; UNKNOWN there leaves no encoder, so nothing is written and ExtractPDFImage
    /// returns false.
    /// </summary>
    enum iTextSharpImageType
    {
      UNKNOWN = 0,
      PNG,
      TIFF,
      JPEG
    }

    // Path construction operators (PDF 32000-1:2008 Table 59), path painting operators (Table 60), clipping path operators (Table 61), shading operator (Table 77) and marked-content operators (Table 320)
    static readonly string[] OtherKeys = new string[] { @"\bm\s\b|\bl\s\b|\bc\s\b|\bv\s\b|\by\s\b|\bh\s\b|\bre\s\b",
                                                      @"\bS\s\b|\bs\s\b|\bf\s\b|\bF\s\b|\bf\\*\s\b|\bB\s\b|\bB\\*\s\b|\bb\s\b|\bb\\*\s\b|\bn\s\b",
                                                      @"\bW\s\b|\bW\\*\s\b",
                                                      @"\bsh\s\b",
                                                      @"\bMP\s\b|\bDP\s\b|\bBMC\s\b|\bBDC\s\b|\bEMC\s\b"};

    // Graphics state operators (PDF 32000-1:2008 Table 57)
    static readonly string[] GraphicStateKeys = new string[] { @"\bw\b", @"\bJ\b", @"\bj\b", @"\bM\b", @"\bd\b", @"\bri\b", @"\bi\b", @"\bgs\b" };

    // Begin operator
    static readonly string TextBeginKey = @"\bBT\b";
    // End operator
    static readonly string TextEndKey = @"\bET\b";
    // Text-show operators
    static readonly string[] TextShowKeys = new string[] { @"\bTj\b", @"\bTJ\b", @"\b]TJ\b" };
    /// <summary>
    /// Colorant name that FindColorspace looks for in a /Separation color space to build an
    /// inverted grayscale palette.
    /// </summary>
    static readonly PdfName MY_BLACK = new PdfName("Black");

    /// <summary>
    /// Records graphic state and CTM argument
    /// </summary>
    class iTextSharpPageGraphicStateCTM
    {
      /// <summary>
      /// The six components [a b c d e f] of a PDF transformation matrix in the order the cm
      /// operator takes them, starting as the identity matrix.
      /// </summary>
      private float a = 1f;
      private float b;
      private float c;
      private float d = 1f;
      private float e;
      private float f;

      /// <summary>
      /// Derived values, recomputed by CalculateCTM after every change to the matrix, so they
      /// always describe the current a to f.
      /// </summary>
      private iTextSharpPageRotateType rotateType = iTextSharpPageRotateType.ROTATE0;
      private iTextSharpPageFlipType flipType = iTextSharpPageFlipType.NONE;
      private float xScale = 1;
      private float yScale = 1;

      public iTextSharpPageRotateType RotateType { get { return this.rotateType; } }
      public iTextSharpPageFlipType FlipType { get { return this.flipType; } }
      public float XScale { get { return this.xScale; } }
      public float YScale { get { return this.yScale; } }

      public iTextSharpPageGraphicStateCTM() : this(1, 0, 0, 1, 0, 0)
      { }
      public iTextSharpPageGraphicStateCTM(float a, float b, float c, float d, float e, float f)
      {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
        CalculateCTM();
      }

      /// <summary>
      /// Maps a matrix component to 1, 0 or -1 so that only axis-aligned matrices are classified:
      /// values of 1 or more give 1, any negative value gives -1, and everything else, including
      /// 0.5, gives 0. For example a component of 612 normalizes to 1 and -0.3 to -1.
      /// </summary>
      private int Normalize(float num)
      {
        if (num >= 1)
          return 1;
        else if (num < 0)
          return -1;
        else
          return 0;
      }

      // Parse CTM and decide rotate type, flip type and scale
      private void CalculateCTM()
      {
        // Works on the normalized signs, so a scaled matrix such as [612 0 0 792 0 0] counts as [1
        // 0 0 1] and keeps ROTATE0; [0 1 -1 0] gives ROTATE270, [-1 0 0 -1] ROTATE180 and [0 -1 1
        // 0] ROTATE90.
        int a = Normalize(this.a), b = Normalize(this.b), c = Normalize(this.c), d = Normalize(this.d);
        this.rotateType = iTextSharpPageRotateType.ROTATE0;
        if (a == 0 && b == 1 && c == -1 && d == 0)
          this.rotateType = iTextSharpPageRotateType.ROTATE270;
        else if (a == -1 && b == 0 && c == 0 && d == -1)
          this.rotateType = iTextSharpPageRotateType.ROTATE180;
        else if (a == 0 && b == -1 && c == 1 && d == 0)
          this.rotateType = iTextSharpPageRotateType.ROTATE90;

        // Flip is tested separately from rotation: [1 0 0 -1] is Virtical and [-1 0 0 1] is
        // Horizontal, and neither pattern matches a rotation, so both leave rotateType at ROTATE0.
        this.flipType = iTextSharpPageFlipType.NONE;
        if (a == 1 && b == 0 && c == 0 && d == -1)
          this.flipType = iTextSharpPageFlipType.Virtical;
        else if (a == -1 && b == 0 && c == 0 && d == 1)
          this.flipType = iTextSharpPageFlipType.Horizontal;

        // Scale comes from the raw components, not the normalized ones. In a quarter turn the
        // width lies in b and the height in c, so for [0 612 -792 0] xScale becomes 612 and yScale
        // 792; for ROTATE0 and ROTATE180 a and d are used. These are the drawn size in user space
        // units and feed the DPI calculation in CreateBitmapSource.
        this.xScale = Math.Abs(this.a);
        if (this.rotateType == iTextSharpPageRotateType.ROTATE90)
          this.xScale = Math.Abs(this.b);
        else if (this.rotateType == iTextSharpPageRotateType.ROTATE180)
          this.xScale = Math.Abs(this.a);
        else if (this.rotateType == iTextSharpPageRotateType.ROTATE270)
          this.xScale = Math.Abs(this.b);

        this.yScale = Math.Abs(this.d);
        if (this.rotateType == iTextSharpPageRotateType.ROTATE90)
          this.yScale = Math.Abs(this.c);
        else if (this.rotateType == iTextSharpPageRotateType.ROTATE180)
          this.yScale = Math.Abs(this.d);
        else if (this.rotateType == iTextSharpPageRotateType.ROTATE270)
          this.yScale = Math.Abs(this.c);
      }

      /// <summary>
      /// This premultiplies the current matrix by the given one (new × current), which matches how
      /// a "cm" operator concatenates onto the CTM. The old values are read into temporaries first,
      /// because overwriting a before computing b would corrupt the product.
      /// </summary>
      public void Append(float _a, float _b, float _c, float _d, float _e, float _f)
      {
        // Example: current [2 0 0 2 0 0] and given [1 0 0 1 10 20] give a = d = 2, e = 10 * 2 = 20
        // and f = 20 * 2 = 40, i.e. the translation is scaled by the existing matrix.
        float _a_new = _a * this.a + _b * this.c;
        float _b_new = _a * this.b + _b * this.d;
        float _c_new = _c * this.a + _d * this.c;
        float _d_new = _c * this.b + _d * this.d;
        float _e_new = _e * this.a + _f * this.c + this.e;
        float _f_new = _e * this.b + _f * this.d + this.f;

        this.a = _a_new;
        this.b = _b_new;
        this.c = _c_new;
        this.d = _d_new;
        this.e = _e_new;
        this.f = _f_new;

        CalculateCTM();
      }

      /// <summary>
      /// This multiplies the current matrix by the given one (current × other). ParseCTM calls it on each stacked
      /// state in turn, starting from the innermost, to flatten the stack into one matrix.
      /// </summary>
      public void Append(iTextSharpPageGraphicStateCTM _other)
      {
        // The order is the reverse of the other overload: this matrix comes first, so this
        // translation (e, f) is transformed by _other and then _other.e and _other.f are added.
        // Example: this [1 0 0 1 5 0] with other [2 0 0 2 0 0] gives e = 10 and a = d = 2.
        float _a_new = this.a * _other.a + this.b * _other.c;
        float _b_new = this.a * _other.b + this.b * _other.d;
        float _c_new = this.c * _other.a + this.d * _other.c;
        float _d_new = this.c * _other.b + this.d * _other.d;
        float _e_new = this.e * _other.a + this.f * _other.c + _other.e;
        float _f_new = this.e * _other.b + this.f * _other.d + _other.f;

        this.a = _a_new;
        this.b = _b_new;
        this.c = _c_new;
        this.d = _d_new;
        this.e = _e_new;
        this.f = _f_new;

        CalculateCTM();
      }
    }

    #region Fields
    /// <summary>
    /// Reader for the document being processed, used for page content, page dictionaries, rotation
    /// and crop box; set to null by Dispose.
    /// </summary>
    private iTextSharp.text.pdf.PdfReader pdfReader;
    private PdfExtractor extractor;
    /// <summary>
    /// Results of the last ExtractPDFPages run, keyed by zero-based page index (PDF page number
    /// minus one); pages that were skipped or failed have no entry.
    /// </summary>
    private Dictionary<int, iTextSharpPage> extractedPages = new Dictionary<int, iTextSharpPage>();
    /// <summary>
    /// Returns the field itself, so callers see its contents change when ExtractPDFPages runs
    /// again.
    /// </summary>
    public IDictionary<int, iTextSharpPage> ExtractedPages
    {
      get
      {
        return extractedPages;
      }
    }
    #endregion

    /// <summary>
    /// Only pdfReader is checked for null; extractor is dereferenced without a check in
    /// ExtractPDFPages, so it must be supplied before that method is called.
    /// </summary>
    public iTextSharpImageExtractor(iTextSharp.text.pdf.PdfReader pdfReader, PdfExtractor extractor)
    {
      if (pdfReader == null)
        throw new ArgumentNullException("pdfReader");

      this.pdfReader = pdfReader;
      this.extractor = extractor;
    }

    #region Image Extraction

    /// <summary>
    /// Find image in PDFDictionary /Resources/XObject
    /// </summary>
    /// <param name="pg"></param>
    /// <returns></returns>
    private static PdfDictionary FindImageInPDFDictionary(PdfDictionary pg, out PdfName imgName)
    {
      PdfDictionary xobject;
      imgName = null;

      //Get /Resources
      PdfDictionary resources = pg.GetAsDict(PdfName.Resources);
      // With no /Resources there is nothing to search and null is returned, with imgName still
      // null.
      if (resources != null)
      {
        //Get /Resources/XObject
        xobject = resources.GetAsDict(PdfName.Xobject);

        // Counting starts at zero for each page; FindImageInSubPDFDictionary adds every image it
        // meets, including those in nested XObject resources, and returns a dictionary only if the
        // total is exactly one.
        int imgCount = 0;
        return FindImageInSubPDFDictionary(xobject, ref imgCount, ref imgName);
      }

      return null;
    }

    /// <summary>
    /// Find image in SubPDFDictionary /Resources/XObject
    /// </summary>
    /// <param name="xobj"></param>
    /// <returns></returns>
    private static PdfDictionary FindImageInSubPDFDictionary(PdfDictionary xobj, ref int imgCount, ref PdfName imgName)
    {
      // A null XObject dictionary adds nothing to imgCount and returns null.
      if (xobj != null)
      {
        // count is this level's tally and also receives images found by the recursive calls below;
        // img ends up holding the last dictionary resolved in the loop.
        int count = 0;
        PdfDictionary img = null;

        //Cycle through XObject searching for images
        foreach (PdfName key in xobj.Keys)
        {
          // Only entries stored as indirect references are examined; direct objects in the XObject
          // dictionary are skipped.
          PdfIndirectReference indRef = xobj.GetAsIndirectObject(key);
          if (indRef != null)
          {
            img = PdfReader.GetPdfObject(indRef) as PdfDictionary;

            if (img != null)
            {
              PdfDictionary imgRes = img.GetAsDict(PdfName.Resources);

              if (imgRes != null)
              {
                PdfDictionary xobj2 = imgRes.GetAsDict(PdfName.Xobject);
                if (xobj == xobj2)
                  continue; // Prevent an endless loop when the resources of an object link to itself

                // Nested images are added to count through the ref parameter, and imgName may be
                // overwritten with a key from the nested dictionary.
                FindImageInSubPDFDictionary(xobj2, ref count, ref imgName);
              }

              //Check whether this object is an image
              PdfName subType = img.GetAsName(PdfName.Subtype);
              // Each image increments count and records its key as imgName, which ParseCTM later
              // uses to find where the image is drawn.
              if (PdfName.Image.Equals(subType))
              {
                count++;
                imgName = key;
              }
            }
          }

          // Two images already rule out a single-image page, so the scan stops early.
          if (count > 1)
            break;
        }

        // imgCount carries the caller's running total; a dictionary is returned only when that
        // total is exactly one, so a page with zero or several images yields null.
        imgCount += count;
        if (imgCount == 1)
          return img;
      }

      return null;
    }

    /// <summary>
    /// Transfer the bitmap according to page rotation and flip type
    /// </summary>
    /// <param name="bmpSource"></param>
    /// <param name="rotateType"></param>
    /// <param name="flipType"></param>
    /// <returns></returns>
    private static BitmapSource TransferImage(BitmapSource bmpSource, iTextSharpPageRotateType rotateType, iTextSharpPageFlipType flipType)
    {
      // Rotation is applied first and flipping second, each in its own TransformedBitmap wrapping
      // the previous result; ROTATE0 and NONE leave the bitmap untouched.
      if (rotateType != iTextSharpPageRotateType.ROTATE0)
      {
        TransformedBitmap transBmp = new TransformedBitmap();
        transBmp.BeginInit();
        transBmp.Source = bmpSource;

        //Rotate
        int rotateAngle = 0;
        if (rotateType == iTextSharpPageRotateType.ROTATE90)
          rotateAngle = 90;
        else if (rotateType == iTextSharpPageRotateType.ROTATE180)
          rotateAngle = 180;
        else if (rotateType == iTextSharpPageRotateType.ROTATE270)
          rotateAngle = 270;

        RotateTransform rotate = new RotateTransform(rotateAngle);
        transBmp.Transform = rotate;

        transBmp.EndInit();
        bmpSource = transBmp;
      }

      // The flip acts on the already rotated bitmap; both steps run together when the page's
      // /Rotate supplies the rotation and the matrix supplies the flip.
      if (flipType != iTextSharpPageFlipType.NONE)
      {
        TransformedBitmap transBmp = new TransformedBitmap();
        transBmp.BeginInit();
        transBmp.Source = bmpSource;

        //Flip according to CTM
        if (flipType == iTextSharpPageFlipType.Virtical)
          transBmp.Transform = new ScaleTransform(1.0, -1.0);
        else if (flipType == iTextSharpPageFlipType.Horizontal)
          transBmp.Transform = new ScaleTransform(-1.0, 1.0);

        transBmp.EndInit();
        bmpSource = transBmp;
      }

      return bmpSource;
    }

    /// <summary>
    /// Find colorspace for further decode
    /// </summary>
    /// <param name="colorspace"></param>
    /// <param name="pixelFormat"></param>
    /// <returns></returns>
    private static iTextSharpImageType FindColorspace(PdfObject colorspace, int bpp, bool allowIndexed, ref int colors, ref byte[] palette)
    {
      // Returns the output format for the color space and sets colors to the number of components
      // per sample, which ExtractPDFImage multiplies into the bit depth; palette is filled only
      // for /Separation Black and /Indexed. Unlisted color spaces, or listed ones at an
      // unsupported depth, return UNKNOWN and leave colors as passed in.
      iTextSharpImageType pgImgType = iTextSharpImageType.UNKNOWN;

      // A missing color space is accepted only for 1-bit data, treated as one gray component.
      if (colorspace == null && bpp == 1)
      {
        colors = 1;
        pgImgType = iTextSharpImageType.PNG;
      }
      else if (PdfName.Devicegray.Equals(colorspace))
      {
        colors = 1;
        pgImgType = iTextSharpImageType.PNG;
      }
      else if (PdfName.Defaultrgb.Equals(colorspace) || PdfName.Devicergb.Equals(colorspace))
      {
        // RGB needs 8 or 16 bits per component; with 8 this makes colors 3 and 24 bits per pixel,
        // which CreateBitmapSource maps to Rgb24, while 16 gives 48, which that method rejects
        // with UnsupportedPdfException.
        if (bpp == 8 || bpp == 16)
        {
          colors = 3;
          pgImgType = iTextSharpImageType.JPEG;
        }
      }
      else if (colorspace is PdfArray)
      {
        // Array color spaces are identified by their first element, the family name, as in
        // [/ICCBased stream] or [/Indexed base hival lookup].
        PdfArray ca = (PdfArray)colorspace;
        PdfObject type = ca.GetDirectObject(0);

        if (PdfName.Calgray.Equals(type))
        {
          colors = 1;
          pgImgType = iTextSharpImageType.PNG;
        }
        else if (PdfName.Calrgb.Equals(type))
        {
          if (bpp == 8 || bpp == 16)
          {
            colors = 3;
            pgImgType = iTextSharpImageType.JPEG;
          }
        }
        else if (PdfName.Iccbased.Equals(type))
        {
          // The ICC profile stream's /N entry gives the component count; only 1 (gray) and 3 (RGB)
          // are handled, and any other count returns UNKNOWN.
          PrStream pr = (PrStream)ca.GetDirectObject(1);
          int n = pr.GetAsNumber(PdfName.N).IntValue;
          if (n == 1)
          {
            colors = 1;
            pgImgType = iTextSharpImageType.PNG;
          }
          else if (n == 3)
          {
            colors = 3;
            pgImgType = iTextSharpImageType.JPEG;
          }
        }
        else if (PdfName.Separation.Equals(type))
        {
          // A Separation image is kept only at 8 bits per component; colors keeps the caller's
          // value, so each pixel stays one byte.
          if (bpp == 8)
          {
            PdfName name = ca.GetAsName(1);
            if (MY_BLACK.Equals(name))
            {
              // Builds 256 RGB triples running from white to black: index 0 is (255,255,255) and
              // index 255 is (0,0,0), because a Separation sample measures tint, where a higher
              // value means more colorant.
              palette = new byte[256 * 3];
              int byteIndex = 0;
              int ptr = 255;
              while (byteIndex < palette.Length)
              {
                palette[byteIndex] = (byte)ptr;
                palette[byteIndex + 1] = (byte)ptr;
                palette[byteIndex + 2] = (byte)ptr;
                byteIndex += 3;
                --ptr;
              }
            }

            // Without the Black colorant the palette stays null and the image is later built with
            // the plain Gray256 palette.
            pgImgType = iTextSharpImageType.TIFF;
          }
        }
        // Indexed color: decode the base color space and read the lookup table
        else if (allowIndexed && PdfName.Indexed.Equals(type))
        {
          // The base color space is resolved with allowIndexed false, so an Indexed base inside
          // Indexed is not followed, and with a local table so the base call cannot overwrite
          // palette.
          byte[] mtable = null;
          iTextSharpImageType color = FindColorspace(ca.GetDirectObject(1), 8, false, ref colors, ref mtable);
          if (color == iTextSharpImageType.JPEG)
          {
            // Only an RGB-type base is accepted; the lookup table at index 3 may be a string or a
            // stream, and any other form leaves palette null and the result UNKNOWN.
            PdfObject ref2 = ca.GetDirectObject(3);

            if (ref2 is PdfString)
            {
              palette = ((PdfString)ref2).GetBytes();
            }
            else if (ref2 is PrStream)
            {
              palette = PdfReader.GetStreamBytes((PrStream)ref2);
            }

            // Each sample is one palette index, so colors is reset to 1 after the base call set it
            // to 3. Example: [/Indexed /DeviceRGB 255 ...] at 8 bits gives 8 bits per pixel,
            // Indexed8 and a palette of 256 triples.
            colors = 1;
            if (palette != null)
              pgImgType = iTextSharpImageType.TIFF;
          }
        }
      }

      return pgImgType;
    }

    // Check contains font
    private static bool CheckFont(iTextSharp.text.pdf.PdfDictionary pg)
    {
      // True when the page's /Resources has a /Font dictionary at all, even if the content never
      // uses it; ExtractPDFPageImage then skips the page.
      PdfDictionary resources = pg.GetAsDict(PdfName.Resources);
      if (resources != null)
      {
        PdfDictionary resFont = resources.GetAsDict(PdfName.Font);
        if (resFont != null)
          return true;
      }

      return false;
    }

    // Check contains extended graphics state
    private static bool CheckExtGState(iTextSharp.text.pdf.PdfDictionary pg)
    {
      // Same test for an /ExtGState dictionary in the page resources.
      PdfDictionary resources = pg.GetAsDict(PdfName.Resources);
      if (resources != null)
      {
        PdfDictionary resFont = resources.GetAsDict(PdfName.Extgstate);
        if (resFont != null)
          return true;
      }

      return false;
    }

    // Check contains form XObject
    private static bool CheckFormXObject(iTextSharp.text.pdf.PdfDictionary pg)
    {
      // Resolves each indirect XObject and reports whether any has /Subtype /Form; images and
      // direct entries do not count.
      PdfDictionary resources = pg.GetAsDict(PdfName.Resources);
      if (resources != null)
      {
        PdfDictionary resXObject = resources.GetAsDict(PdfName.Xobject);
        if (resXObject != null)
        {
          foreach (PdfName key in resXObject.Keys)
          {
            PdfIndirectReference indRef = resXObject.GetAsIndirectObject(key);
            if (indRef != null)
            {
              PdfDictionary img = PdfReader.GetPdfObject(indRef) as PdfDictionary;
              if (img != null)
              {
                PdfName subType = img.GetAsName(PdfName.Subtype);
                if (subType != null && PdfName.Form.Equals(subType))
                  return true;
              }
            }
          }
        }
      }

      return false;
    }

    // Check if contents include text
    private static bool CheckPDFPageContents(byte[] contentsBytes)
    {
      // Returns true, which makes the page ineligible, when a text-show operator appears inside a
      // BT...ET block, when drawing or marked-content operators follow an ET, or, for pages
      // without any BT, when a graphics-state operator appears.
      bool containsText = false;
      bool containsOtherContent = false;
      bool containsGSKey = false;

      // The stream is read as text in the system default encoding so that the operator patterns
      // can be matched against it.
      string text = System.Text.Encoding.Default.GetString(contentsBytes);
      if (Regex.IsMatch(text, TextBeginKey))
      {
        //Get all text sections
        Regex txtSectionReg = new Regex(TextBeginKey);
        // Splitting on BT yields the text before the first BT plus one piece per text object, each
        // running up to the next BT.
        string[] txtSections = txtSectionReg.Split(text);
        foreach (string txtSec in txtSections)
        {

          // Within a piece, the part before ET is the text object's body and the part after ET is
          // content up to the next BT. Example: " /F1 12 Tf (Hi) Tj ET 0 0 m 10 10 l S " has a
          // body containing Tj, which returns true at once.
          Regex txtEndReg = new Regex(TextEndKey);
          string[] endSections = txtEndReg.Split(txtSec);

          if (endSections.Length == 0)
          {
            if (StringContainsOtherKeys(txtSec))
            {
              containsOtherContent = true;
              break;
            }
          }
          else if (StringContainsTextKey(endSections[0]))
          {
            containsText = true;
            break;
          }
          else if (endSections.Length == 2)
          {
            // Reached when the body has no text-show operator and ET occurs once; the trailing
            // part is then scanned for path, clipping, shading and marked-content operators.
            if (StringContainsOtherKeys(endSections[1]))
            {
              containsOtherContent = true;
              break;
            }
          }
        }
      }
      else if (StringContainsGraphicStateKeys(text))
        containsGSKey = true;

      // The graphics-state test runs only when no BT exists, so on pages with text objects it is
      // never applied.
      return (containsText | containsOtherContent | containsGSKey);
    }

    // Parse page content to get CTM info
    private static iTextSharpPageGraphicStateCTM ParseCTM(byte[] contentBytes, PdfName imgName)
    {
      // Walks the content stream token by token, collecting operands until an operator arrives,
      // and models q/Q nesting with a stack whose bottom entry is the page-level state.
      PdfContentParser ps = new PdfContentParser(new PrTokeniser(contentBytes));
      PdfObject tok = null;
      // Holds the operands since the last operator; the cm branch needs exactly six, so a cm with
      // any other count is ignored.
      Queue<PdfObject> argQueue = new Queue<PdfObject>(6);
      Stack<iTextSharpPageGraphicStateCTM> gsStack = new Stack<iTextSharpPageGraphicStateCTM>();
      // This base state is never popped by Q, so an unbalanced Q cannot empty the stack.
      gsStack.Push(new iTextSharpPageGraphicStateCTM());

      while ((tok = ps.ReadPrObject()) != null)
      {
        if (tok.Type == PdfContentParser.COMMAND_TYPE)
        {
          // Q drops the innermost state together with every cm collected in it, restoring the
          // outer matrix.
          if (tok.ToString().Equals("Q"))
          {
            if (gsStack.Count > 1)
            {
              argQueue.Clear();
              gsStack.Pop();
            }
          }
          else if (tok.ToString().Equals("q"))
          {
            // q starts a fresh identity state rather than copying the current one; the full matrix
            // still results because all stack entries are multiplied together at the end.
            gsStack.Push(new iTextSharpPageGraphicStateCTM());
            argQueue.Clear();
          }

          // Operands are dequeued in the order a b c d e f, anything that is not a number counts
          // as 0, and the matrix is concatenated onto the innermost state only.
          if ((tok.ToString().Equals("cm")) && (argQueue.Count == 6))
          {
            float _a = 0, _b = 0, _c = 0, _d = 0, _e = 0, _f = 0;
            PdfNumber a = argQueue.Dequeue() as PdfNumber;
            if (a != null) _a = a.FloatValue;
            PdfNumber b = argQueue.Dequeue() as PdfNumber;
            if (b != null) _b = b.FloatValue;
            PdfNumber c = argQueue.Dequeue() as PdfNumber;
            if (c != null) _c = c.FloatValue;
            PdfNumber d = argQueue.Dequeue() as PdfNumber;
            if (d != null) _d = d.FloatValue;
            PdfNumber e = argQueue.Dequeue() as PdfNumber;
            if (e != null) _e = e.FloatValue;
            PdfNumber f = argQueue.Dequeue() as PdfNumber;
            if (f != null) _f = f.FloatValue;

            gsStack.Peek().Append(_a, _b, _c, _d, _e, _f);

            argQueue.Clear();
          }
          // Every operator consumes the operands before it, so leftovers cannot leak into a later
          // cm.
          argQueue.Clear();
        }
        else
        {
          // Stops at the first name token equal to the image's resource name, normally the operand
          // of its Do operator, so only q, Q and cm operators before the drawing count. With
          // imgName null, or a name never seen, the whole stream is parsed and only states left
          // open at the end contribute.
          if ((tok.Type == PdfObject.NAME) && imgName != null && imgName.Equals(tok))
            break;

          argQueue.Enqueue(tok);
        }
      }

      // Popping from the innermost state outward and appending each with the current × other
      // overload composes inner × ... × outer, the order in which nested PDF matrices combine.
      // Example: an outer [612 0 0 792 0 0] with no inner cm gives xScale 612 and yScale 792.
      iTextSharpPageGraphicStateCTM gsCTM = new iTextSharpPageGraphicStateCTM();
      while (gsStack.Count > 0)
      {
        iTextSharpPageGraphicStateCTM _gs = gsStack.Pop();
        gsCTM.Append(_gs);
      }

      return gsCTM;
    }

    // Match text show keys in contents of PDF token
    private static bool StringContainsTextKey(string testString)
    {
      // True as soon as any TextShowKeys pattern matches; each key runs a separate regex match on
      // every call.
      foreach (string searchKey in TextShowKeys)
      {
        if (Regex.Match(testString, searchKey).Success)
          return true;
      }

      return false;
    }

    // Match end keys in contents of PDF token
    private static bool StringContainsOtherKeys(string testString)
    {
      // Each OtherKeys entry is an alternation of operators that must be followed by whitespace;
      // one match anywhere in the string is enough.
      foreach (string searchKey in OtherKeys)
      {
        if (Regex.Match(testString, searchKey).Success)
          return true;
      }

      return false;
    }

    // Match graphic state keys in contents of PDF
    private static bool StringContainsGraphicStateKeys(string testString)
    {
      // The graphics-state keys are plain whole-word patterns, so a single lowercase w or d
      // standing alone anywhere in the stream counts as a match.
      foreach (string searchKey in GraphicStateKeys)
      {
        if (Regex.Match(testString, searchKey).Success)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Populate BitmapSource with image info read from PDF (JPEG color RGB)
    /// </summary>
    /// <param name="xScale"></param>
    /// <param name="yScale"></param>
    /// <param name="fullImageData"></param>
    /// <returns></returns>
    private static BitmapSource CreateBitmapSource(float xScale, float yScale, byte[] fullImageData)
    {
      // Decodes a complete JPEG file held in memory; width and height come from the decoded image,
      // not from the PDF dictionary.
      using (MemoryStream readMS = new MemoryStream(fullImageData))
      {
        BitmapImage bmpImg = new BitmapImage();
        bmpImg.BeginInit();
        bmpImg.StreamSource = readMS;
        bmpImg.EndInit();

        int width = bmpImg.PixelWidth; // Decoded width, may differ from the width in the image dictionary
        int height = bmpImg.PixelHeight;
        int bpp = (int)bmpImg.Format.BitsPerPixel;

        // DPI is pixels per inch of the drawn size: the CTM scale is in points (72 per inch), so
        // an image 2550 pixels wide drawn 612 points wide gets 72 * 2550 / 612 = 300 DPI. A scale
        // of 0, which ExtractPDFImage passes when there is no content stream, falls back to 72.
        double resScale = 72;
        double dpiX = (xScale == 0) ? resScale : resScale * width / xScale;
        double dpiY = (yScale == 0) ? resScale : resScale * height / yScale;

        // Rows are rounded up to whole bytes; for example 100 pixels at 24 bits gives (2400 + 7) /
        // 8 = 300 bytes.
        int stride = (width * bpp + 7) / 8;

        byte[] pixels = new byte[stride * height];
        // Copying the pixels into a new BitmapSource gives a bitmap with the computed DPI that no
        // longer depends on readMS, which is disposed when the using block ends.
        bmpImg.CopyPixels(pixels, stride, 0);

        return BitmapSource.Create(width, height, dpiX, dpiY, bmpImg.Format, bmpImg.Palette, pixels, stride);
      }
    }

    /// <summary>
    /// Populate BitmapSource with image info read from PDF
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="bpp"></param>
    /// <param name="imgData"></param>
    /// <returns></returns>
    private static BitmapSource CreateBitmapSource(int width, int height, int bpp, float xScale, float yScale, byte[] imgData)
    {
      PixelFormat fmt;
      BitmapPalette palette = null;

      // bpp is bits per component times components, so 1, 2, 4 and 8 are gray levels shown through
      // a gray palette, 16 is 16-bit gray and 24 is 8-bit RGB; any other value throws
      // UnsupportedPdfException, which the page loop in ExtractPDFPages swallows.
      switch (bpp)
      {
        case 1:
          fmt = PixelFormats.Indexed1;
          palette = BitmapPalettes.BlackAndWhite;
          break;
        case 2:
          fmt = PixelFormats.Indexed2;
          palette = BitmapPalettes.Gray4;
          break;
        case 4:
          fmt = PixelFormats.Indexed4;
          palette = BitmapPalettes.Gray16;
          break;
        case 8:
          fmt = PixelFormats.Indexed8;
          palette = BitmapPalettes.Gray256;
          break;
        case 16:
          fmt = PixelFormats.Gray16;
          break;
        case 24:
          fmt = PixelFormats.Rgb24;
          break;
        default:
          throw new UnsupportedPdfException(string.Empty);
      }

      // Same DPI rule as the JPEG overload: 72 times pixels over drawn points, or 72 when the
      // scale is 0.
      double resScale = 72;
      double dpiX = (xScale == 0) ? resScale : resScale * width / xScale;
      double dpiY = (yScale == 0) ? resScale : resScale * height / yScale;

      // Row length is rounded up to a whole byte, matching PDF image rows, which start on a byte
      // boundary; imgData must hold stride × height bytes.
      int stride = (width * bpp + 7) / 8;

      return BitmapSource.Create(width, height, dpiX, dpiY, fmt, palette, imgData, stride);
    }

    /// <summary>
    /// Populate BitmapSource with image info read from PDF
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="bpp"></param>
    /// <param name="imgData"></param>
    /// <param name="colorData"></param>
    /// <returns></returns>
    private static BitmapSource CreateBitmapSource(int width, int height, int bpp, float xScale, float yScale, byte[] imgData, byte[] colorData)
    {
      // Used when FindColorspace built a palette; entries is the number of palette slots the
      // indexed format can address.
      int entries = 0;
      PixelFormat fmt;

      switch (bpp)
      {
        case 1:
          fmt = PixelFormats.Indexed1;
          entries = 2;
          break;
        case 2:
          fmt = PixelFormats.Indexed2;
          entries = 4;
          break;
        case 4:
          fmt = PixelFormats.Indexed4;
          entries = 16;
          break;
        case 8:
          fmt = PixelFormats.Indexed8;
          entries = 256;
          break;
        default:
          throw new UnsupportedPdfException("Wrong bpp!");
      }

      //Convert byte[]Colorarray to BitmapPalette
      List<Color> clrList = new List<Color>();
      Color clr = new Color();
      // colorData holds packed RGB triples, one per palette entry; alpha is not taken from the
      // data.
      for (int idx = 0; (idx < colorData.Length); )
      {
        clr.R = colorData[idx++];
        clr.G = colorData[idx++];
        clr.B = colorData[idx++];
        clrList.Add(clr);
      }

      // Pads the list to the format's full size with default colors; an 8-bit image whose lookup
      // table has 16 triples gets 240 extra entries.
      while (entries > clrList.Count)
        clrList.Add(new Color());

      BitmapPalette palette = new BitmapPalette(clrList);

      // Same DPI and stride rules as the other overloads.
      double resScale = 72;
      double dpiX = (xScale == 0) ? resScale : resScale * width / xScale;
      double dpiY = (yScale == 0) ? resScale : resScale * height / yScale;

      int stride = (width * bpp + 7) / 8;

      return BitmapSource.Create(width, height, dpiX, dpiY, fmt, palette, imgData, stride);
    }

    /// <summary>
    /// Determine whether a page has path painting or not. Parsing errors are ignored.
    /// </summary>
    /// <returns></returns>
    private bool PageHasPathPainting(byte[] contentsBytes)
    {
      // Returns true if any stroke or fill operator appears anywhere in the stream; the end-path
      // operator n is not counted.
      bool hasPathPainting = false;
      try
      {
        PdfContentParser ps = new PdfContentParser(new PrTokeniser(contentsBytes));
        PdfObject tok = null;
        // The loop does not stop at the first match; a tokenizer exception ends it, and the flag
        // found so far is returned.
        while ((tok = ps.ReadPrObject()) != null)
        {
          if (tok.Type == PdfContentParser.COMMAND_TYPE)
          {
            switch (tok.ToString())
            {
              case "S":
              case "s":
              case "f":
              case "F":
              case "f*":
              case "B":
              case "B*":
              case "b":
              case "b*":
                hasPathPainting = true;
                break;
            }
          }
        }
      }
      catch (Exception)
      {
      }
      return hasPathPainting;
    }

    /// <summary>
    /// Determine whether the image aspect ratio matches the crop box aspect ratio (which suggests the image is a scan covering the whole page).
    /// </summary>
    /// <returns></returns>
    private bool ImageDimensionsMatchCropBox(Rectangle cropBox, PdfDictionary imgDic)
    {
      // No crop box, or an image without /Width or /Height, counts as a mismatch and rejects the
      // page.
      if (cropBox == null)
        return false;

      PdfNumber imageWidthPN = imgDic.GetAsNumber(PdfName.Width);
      PdfNumber imageHeightPN = imgDic.GetAsNumber(PdfName.Height);
      if (imageWidthPN == null || imageHeightPN == null)
        return false;

      // Compares width/height ratios with a tolerance of 0.05. Example: a 2550 × 3300 image has
      // ratio 0.7727, the same as a 612 × 792 crop box, so it matches; the same image on an 842 ×
      // 595 box (1.415) does not.
      double imageAspect = imageWidthPN.DoubleValue / imageHeightPN.DoubleValue;
      double cropBoxAspect = cropBox.Width / cropBox.Height;
      return Math.Abs(imageAspect - cropBoxAspect) < .05;
    }

    //Extract image from PDF

    /// <summary>
    /// Extract PDF page image with PDF-established rules
    /// </summary>
    /// <param name="pg"></param>
    /// <returns></returns>
    private bool ExtractPDFPageImage(int pageIndex, ref int height, ref string tempPagePath)
    {
      // Each check below can reject the page by returning false, in which case it is left out of
      // ExtractedPages; exceptions reach ExtractPDFPages.
      byte[] pageContentsBytes = null;

      // A page without content skips the text test, and later ParseCTM too, so the image then gets
      // no flip and falls back to 72 DPI.
      pageContentsBytes = pdfReader.GetPageContent(pageIndex);
      if (pageContentsBytes != null)
      {
        //Check whether contains text section
        if (CheckPDFPageContents(pageContentsBytes))
          return false;
      }

      PdfDictionary pg = pdfReader.GetPageN(pageIndex);

      //Have transparent image, result in difference between Load One and Two
      if (CheckExtGState(pg))
        return false;

      if (CheckFont(pg))
        return false;

      if (CheckFormXObject(pg))
        return false;

      // Should not ExtractPDFPageImage if the page contains annotations
      if (AnnotsImporter.HasOtherAnnotations(pg))
          return false;

      // The page's /Rotate value is passed on and, in ExtractPDFImage, takes precedence over a
      // rotation derived from the matrix.
      int pageRotation = pdfReader.GetPageRotation(pageIndex);

      //Check whether contains embedded image
      PdfName imgName;
      // imgDic is null unless the resources hold exactly one image; a null value makes
      // ExtractPDFImage return false.
      PdfDictionary imgDic = FindImageInPDFDictionary(pg, out imgName);

      //Discard pure raster image page if it contains path painting
      if ((imgDic != null) && (pageContentsBytes != null) && PageHasPathPainting(pageContentsBytes))
        return false;

      // Only use the image when its dimensions match the crop box
      if ((imgDic != null) && !ImageDimensionsMatchCropBox(pdfReader.GetCropBox(pageIndex), imgDic))
        return false;

      // When this returns true, height holds the image's pixel height and tempPagePath the written
      // file.
      return ExtractPDFImage(imgDic, pageContentsBytes, imgName, pageRotation, ref height, ref tempPagePath);
    }

    /// <summary>
    /// Compare two PdfDictionaries representing images (not necessarily reference-equal)
    /// </summary>
    /// <param name="imgOneDic"></param>
    /// <param name="imgTwoDic"></param>
    /// <returns></returns>
    public static bool ImageEquals(PdfDictionary imgOneDic, PdfDictionary imgTwoDic)
    {
      #region ImgOne
      // Returns true only when both dictionaries have /Width, /Height and /BitsPerComponent with
      // equal values and the first one's /Filter is Flate, LZW, CCITT fax or DCT; the stream data
      // itself is not compared.
      PdfName filter = imgOneDic.GetAsName(PdfName.Filter);
      PdfNumber pgImgOneWidth = imgOneDic.GetAsNumber(PdfName.Width);
      PdfNumber pgImgOneHeight = imgOneDic.GetAsNumber(PdfName.Height);
      PdfNumber bpc = imgOneDic.GetAsNumber(PdfName.Bitspercomponent);

      if (pgImgOneWidth == null || pgImgOneHeight == null || bpc == null)
        return false;
      #endregion

      #region ImgTwo
      imgTwoDic.GetAsName(PdfName.Filter);
      PdfNumber pgImgTwoWidth = imgTwoDic.GetAsNumber(PdfName.Width);
      PdfNumber pgImgTwoHeight = imgTwoDic.GetAsNumber(PdfName.Height);
      PdfNumber bpc2 = imgTwoDic.GetAsNumber(PdfName.Bitspercomponent);

      if (pgImgTwoWidth == null || pgImgTwoHeight == null || bpc2 == null)
        return false;
      #endregion

      return (PdfName.Flatedecode.Equals(filter) ||
          PdfName.Lzwdecode.Equals(filter) ||
          PdfName.Ccittfaxdecode.Equals(filter) ||
          PdfName.Dctdecode.Equals(filter)) &&
          (pgImgOneWidth.IntValue == pgImgTwoWidth.IntValue &&
          pgImgOneHeight.IntValue == pgImgTwoHeight.IntValue &&
          bpc.IntValue == bpc2.IntValue);
    }

    /// <summary>
    /// Draw mask onto image
    /// </summary>
    /// <param name="imgStream"></param>
    /// <param name="maskStream"></param>
    /// <returns></returns>
    public static LfiBitmapSource DrawAnnotationMask(Stream imgStream, Stream maskStream)
    {
      // Decodes the first frame of each stream; in ExtractPDFAnnotationImage both are files
      // written by ExtractPDFImage.
      LfiBitmapDecoder imgDecoder = new LfiBitmapDecoder(imgStream, BitmapCreateOptions.None);
      LfiBitmapDecoder maskDecoder = new LfiBitmapDecoder(maskStream, BitmapCreateOptions.None);

      // Palette for the 1-bit output: index 0 is white and index 1 black.
      var palette = new BitmapPalette(new[] { Color.FromRgb(0xFF, 0xFF, 0xFF), Color.FromRgb(0x00, 0x00, 0x00) });

      using (LfiBitmapSource imgDecodedFrame = imgDecoder.Frames[0].DecodeBitmap())
      using (LfiBitmapSource maskDecodedFrame = maskDecoder.Frames[0].DecodeBitmap())
      {   
        // The canvas matches the image's pixel size, with DPI clamped to 72 through 9000 in each
        // direction, so a source at 30 DPI becomes 72.
        LfiWriteableBitmap canvas = new LfiWriteableBitmap(imgDecodedFrame.PixelWidth, imgDecodedFrame.PixelHeight,
                                                           Math.Max(72, Math.Min(imgDecodedFrame.DpiX, 9000)),
                                                           Math.Max(72, Math.Min(imgDecodedFrame.DpiY, 9000)),
                                                           PixelFormats.Indexed1, palette);

        imgDecodedFrame.Freeze();
        maskDecodedFrame.Freeze();

        System.Windows.Int32Rect sourceRect = new Int32Rect(0, 0, imgDecodedFrame.PixelWidth, imgDecodedFrame.PixelHeight);
        // Image and mask are blended over the full image rectangle from the origin; the canvas is
        // returned while both decoded frames are disposed by the using blocks.
        canvas.BlendPixels(sourceRect, imgDecodedFrame, 0, 0, maskDecodedFrame, 0, 0, default(AlphaBlendOptions));

        return canvas;
      }
    }

    /// <summary>
    /// Extract annotation image built from a /Mask PDF object and a /XObject image PDF object
    /// </summary>
    /// <param name="pdfReader"></param>
    /// <param name="pageIndex"></param>
    /// <param name="imgDict"></param>
    /// <param name="imgName"></param>
    /// <param name="maskDict"></param>
    /// <param name="maskName"></param>
    /// <param name="tempPagePath"></param>
    /// <returns></returns>
    public static bool ExtractPDFAnnotationImage(iTextSharp.text.pdf.PdfReader pdfReader, int pageIndex, PdfDictionary imgDict, PdfName imgName, PdfDictionary maskDict, PdfName maskName, ref string tempPagePath)
    {
      // Both intermediate paths start empty, so the finally block finds no file to delete if
      // extraction stops early.
      var imgTempPath = string.Empty;
      var maskTempPath = string.Empty;
      System.Drawing.Bitmap bitmap = null;
      System.Drawing.Bitmap mask = null;
      try
      {
        int height = 0;
        byte[] pageContentsBytes = pdfReader.GetPageContent(pageIndex);
        // Image and mask are each decoded to their own temp file with rotation fixed at 0; the
        // mask is tried only after the image succeeds, and height is overwritten by each call and
        // not used.
        if (ExtractPDFImage(imgDict, pageContentsBytes, imgName, 0, ref height, ref imgTempPath))
        {
          if (ExtractPDFImage(maskDict, pageContentsBytes, maskName, 0, ref height, ref maskTempPath))
          {
            using (FileStream imgStream = new FileStream(imgTempPath, FileMode.Open))
            using (FileStream maskStream = new FileStream(maskTempPath, FileMode.Open))
            using (LfiBitmapSource annotationMaskBitmap = DrawAnnotationMask(imgStream, maskStream))
            {
              // The combined 1-bit bitmap is encoded as a single-frame TIFF with the CCITT4 codec
              // and saved to a new file in the temp folder, which becomes the caller's
              // tempPagePath.
              LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.Tiff);
              encoder.Append = false;
              LfiBitmapFrame frame = new LfiBitmapFrame(annotationMaskBitmap);
              frame.Codec = Obnevio.Imaging.LfiBitmapCodec.CCITT4;
              encoder.Frames.Add(frame);
              tempPagePath = Path.Combine(Path.GetTempPath(), "LFPDFANN_" + Guid.NewGuid().ToString() + ".png");
              encoder.Save(tempPagePath);

              return true;
            }
          }
        }
      }
      finally
      {
        // Runs on success, on false and on exceptions, removing the two intermediate files; only
        // the combined output stays on disk.
        if (File.Exists(imgTempPath)) File.Delete(imgTempPath);
        if (File.Exists(maskTempPath)) File.Delete(maskTempPath);

        if (bitmap != null) bitmap.Dispose();
        if (mask != null) mask.Dispose();
      }

      return false;
    }

    /// <summary>
    /// Extract PDF annotation image referenced by the pdf page
    /// </summary>
    /// <param name="pdfReader"></param>
    /// <param name="pageIndex"></param>
    /// <param name="annotDict"></param>
    /// <param name="imgName"></param>
    /// <param name="tempPagePath"></param>
    /// <returns></returns>
    public static bool ExtractPDFAnnotationImage(iTextSharp.text.pdf.PdfReader pdfReader, int pageIndex, PdfDictionary annotDict, PdfName imgName, ref string tempPagePath)
    {
      // Decodes the annotation's image with rotation 0, using the page's content stream only to
      // read the matrix up to imgName.
      byte[] pageContentsBytes = pdfReader.GetPageContent(pageIndex);
      int height = 0;
      return ExtractPDFImage(annotDict, pageContentsBytes, imgName, 0, ref height, ref tempPagePath);
    }

    /// <summary>
    /// Extract image, according to its format
    /// </summary>
    /// <param name="imgDic"></param>
    /// <param name="contentsBytes"></param>
    /// <param name="imgName"></param>
    /// <param name="rotation"></param>
    /// <param name="height"></param>
    /// <param name="tempPagePath"></param>
    /// <returns></returns>
    private static bool ExtractPDFImage(PdfDictionary imgDic, byte[] contentsBytes, PdfName imgName, int rotation,
      ref int height, ref string tempPagePath)
    {
      // A null dictionary returns false without touching height or tempPagePath.
      if (imgDic != null)
      {
        iTextSharpPageRotateType imgRotateType = iTextSharpPageRotateType.ROTATE0;

        // Only exact values of 90, 180 and 270 map to a rotation; 0 and anything else mean none.
        switch (rotation)
        {
          case 90:
            imgRotateType = iTextSharpPageRotateType.ROTATE90;
            break;
          case 180:
            imgRotateType = iTextSharpPageRotateType.ROTATE180;
            break;
          case 270:
            imgRotateType = iTextSharpPageRotateType.ROTATE270;
            break;
          default:
            break;
        }

        iTextSharpPageFlipType imgFlipType = iTextSharpPageFlipType.NONE;
        float xScale = 0, yScale = 0; // Used to derive the image resolution from the page scaling
        if (contentsBytes != null)
        {
          iTextSharpPageGraphicStateCTM gsCTM = ParseCTM(contentsBytes, imgName);
          imgFlipType = gsCTM.FlipType;
          xScale = gsCTM.XScale;
          yScale = gsCTM.YScale;
          // The page's /Rotate wins, and the matrix rotation is used only when the page is
          // unrotated. Flip and scale always come from the matrix when there is a content stream,
          // and otherwise stay NONE and 0, which means 72 DPI.
          if (imgRotateType == iTextSharpPageRotateType.ROTATE0)
            imgRotateType = gsCTM.RotateType;
        }

        PdfName filter = imgDic.GetAsName(PdfName.Filter);
        PdfNumber pgImgWidth = imgDic.GetAsNumber(PdfName.Width);
        PdfNumber pgImgHeight = imgDic.GetAsNumber(PdfName.Height);
        PdfNumber bpc = imgDic.GetAsNumber(PdfName.Bitspercomponent);
        // These three entries are required; without them UnsupportedPdfException is thrown, which
        // the page loop in ExtractPDFPages catches.
        if (pgImgWidth == null || pgImgHeight == null || bpc == null)
          throw new UnsupportedPdfException("");

        // height is set before decoding, so the caller's variable changes even if the method later
        // returns false.
        height = pgImgHeight.IntValue;
        int width = pgImgWidth.IntValue;
        int bitsperpixel = bpc.IntValue;
        byte[] imgData = null;

        // BlackIs1 from /DecodeParms; absent or false leaves inversed false, which triggers both
        // the byte inversion for CCITT data and the photometric tag rewrite after saving.
        bool inversed = false;
        PdfDictionary decodeParam = imgDic.GetAsDict(PdfName.Decodeparms);
        if (decodeParam != null)
        {
          PdfBoolean pgDetBoolean = decodeParam.GetAsBoolean(PdfName.Blackis1);
          if (pgDetBoolean != null)
          {
            inversed = pgDetBoolean.BooleanValue;
          }
        }

        //Start decoding images
        BitmapEncoder enc = null;
        // Encoder and extension are set by the filter branch that succeeds; if none does, enc
        // stays null and nothing is written.
        string tmpExt = "tmp";

        //Decoded images are not encoded...
        if (PdfName.Flatedecode.Equals(filter) ||
            PdfName.Lzwdecode.Equals(filter) ||
            PdfName.Ccittfaxdecode.Equals(filter))
        {
          // GetStreamBytes returns the data with the stream's filters decoded, so these branches
          // work on raw samples.
          imgData = PdfReader.GetStreamBytes((PrStream)imgDic);
          if (imgData != null)
          {
            bool decodeInversed = false;
            // The /Decode array is inspected only for 1- and 2-bit data, and only the exact pair
            // [1 0] inverts; other arrays are ignored.
            if (bitsperpixel <= 2)
            {
              PdfArray decodeArray = imgDic.GetAsArray(PdfName.Decode);
              if (decodeArray != null)
              {
                if (decodeArray.GetAsNumber(0).IntValue == 1 && decodeArray.GetAsNumber(1).IntValue == 0)
                {
                  decodeInversed = true;
                }
              }
            }

            // A /Decode [ 1 0 ] array inverts the meaning of the sample values
            if (decodeInversed)
            {
              int len = imgData.Length;
              for (int idx = 0; idx < len; idx++)
                imgData[idx] = (byte)~imgData[idx];
            }
            // CCITT data without BlackIs1 uses 0 for black
            else if (PdfName.Ccittfaxdecode.Equals(filter))
            {
              // Every byte is bit-inverted, so all samples flip, including any padding bits at row
              // ends.
              if (!inversed)
              {
                int len = imgData.Length;
                for (int idx = 0; idx < len; idx++)
                  imgData[idx] = (byte)~imgData[idx];
              }
            }

            // entries starts at 1 so that a color space FindColorspace leaves alone keeps one
            // component per sample.
            int entries = 1;
            byte[] palTable = null;
            iTextSharpImageType color = FindColorspace(imgDic.GetDirectObject(PdfName.Colorspace), bitsperpixel, true, ref entries, ref palTable);
            // Converts bits per component into bits per pixel: 8-bit RGB becomes 24, while 8-bit
            // gray, Separation or Indexed stays 8.
            bitsperpixel *= entries;

            //Create BitmapSource for further transform
            BitmapSource bmpSrc = null;
            // A palette from FindColorspace (Separation Black or Indexed) selects the overload
            // that builds a BitmapPalette from it; otherwise the fixed gray palettes or Rgb24 are
            // used.
            if (palTable != null)
              bmpSrc = CreateBitmapSource(width, height, bitsperpixel, xScale, yScale, imgData, palTable);
            else
              bmpSrc = CreateBitmapSource(width, height, bitsperpixel, xScale, yScale, imgData);

            //Transfer image if needed
            if ((imgRotateType != iTextSharpPageRotateType.ROTATE0)
                || (imgFlipType != iTextSharpPageFlipType.NONE))
              bmpSrc = TransferImage(bmpSrc, imgRotateType, imgFlipType);

            // For Flate the color type decides the format: one-component data as PNG, Separation
            // or Indexed data as LZW TIFF, RGB as JPEG at quality 100, and UNKNOWN writes nothing.
            // LZW input is always written as LZW TIFF and CCITT input as CCITT4 TIFF, whatever the
            // color type.
            if (PdfName.Flatedecode.Equals(filter))
            {
              switch (color)
              {
                default:
                case iTextSharpImageType.UNKNOWN:
                  break;
                case iTextSharpImageType.PNG:
                  enc = new PngBitmapEncoder();
                  enc.Frames.Add(BitmapFrame.Create(bmpSrc));
                  tmpExt = "png";
                  break;
                case iTextSharpImageType.TIFF:
                  enc = new TiffBitmapEncoder();
                  (enc as TiffBitmapEncoder).Compression = TiffCompressOption.Lzw;
                  enc.Frames.Add(BitmapFrame.Create(bmpSrc));
                  tmpExt = "tif";
                  break;
                case iTextSharpImageType.JPEG:
                  enc = new JpegBitmapEncoder();
                  (enc as JpegBitmapEncoder).QualityLevel = 100; // Set to highest quality
                  enc.Frames.Add(BitmapFrame.Create(bmpSrc));
                  tmpExt = "jpg";
                  break;
              }
            }
            else if (PdfName.Lzwdecode.Equals(filter))
            {
              enc = new TiffBitmapEncoder();
              (enc as TiffBitmapEncoder).Compression = TiffCompressOption.Lzw;
              enc.Frames.Add(BitmapFrame.Create(bmpSrc));
              tmpExt = "tif";
            }
            else if (PdfName.Ccittfaxdecode.Equals(filter))
            {
              enc = new TiffBitmapEncoder();
              (enc as TiffBitmapEncoder).Compression = TiffCompressOption.Ccitt4;
              enc.Frames.Add(BitmapFrame.Create(bmpSrc));
              tmpExt = "tif";
            }
          }
        }
        //Just write raw data out to a file (jpeg)
        else if (PdfName.Dctdecode.Equals(filter))
        {
          PdfObject os = imgDic.GetDirectObject(PdfName.Colorspace);
          if (os == PdfName.Devicecmyk)
            return false; // CMYK JPEG images are not extracted

          // The still-encoded bytes are read because DCT data is itself a JPEG file that WPF can
          // decode; the image is re-encoded at quality 100 after any rotation or flip.
          imgData = PdfReader.GetStreamBytesRaw((PrStream)imgDic);
          if (imgData != null)
          {
            //Create BitmapSource for further transform
            BitmapSource bmpSrc = CreateBitmapSource(xScale, yScale, imgData);

            //Transfer image if needed
            if ((imgRotateType != iTextSharpPageRotateType.ROTATE0)
                || (imgFlipType != iTextSharpPageFlipType.NONE))
              bmpSrc = TransferImage(bmpSrc, imgRotateType, imgFlipType);

            //Encoder
            enc = new JpegBitmapEncoder();
            (enc as JpegBitmapEncoder).QualityLevel = 100; // Set to highest quality
            enc.Frames.Add(BitmapFrame.Create(bmpSrc));
            tmpExt = "jpg";
          }
        }

        // A new GUID-named file is created in the temp folder for each extraction; it is not
        // deleted here and is left to the caller.
        if (enc != null)
        {
          tempPagePath = Path.Combine(Path.GetTempPath(), "LFPDFIMG_" + Guid.NewGuid().ToString() + "." + tmpExt);
          using (FileStream stream = File.Open(tempPagePath, FileMode.Create, FileAccess.Write))
          {
            enc.Save(stream);
          }

          //Have to re-set photometric interpretation to 1
          if (!inversed && PdfName.Ccittfaxdecode.Equals(filter))
          {
            // TIFF tag 262 is PhotometricInterpretation; when the encoder wrote 0 (WhiteIsZero)
            // for the inverted CCITT data, the tag is changed in place to 1 (BlackIsZero).
            using (var fs = new FileStream(tempPagePath, FileMode.Open))
            {
              var enc2 =
                  new TiffBitmapDecoder(fs, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
              InPlaceBitmapMetadataWriter metadataWriter = enc2.Frames[0].CreateInPlaceBitmapMetadataWriter();

              object preQuery = metadataWriter.GetQuery("/ifd/{ushort=262}");
              if ((preQuery != null) && ((ushort)preQuery == 0))
              {
                metadataWriter.SetQuery("/ifd/{ushort=262}", (ushort)1);
                metadataWriter.TrySave();
              }
            }
          }

          // True means a file exists at tempPagePath; height was set earlier.
          return true;
        }
      }

      return false;
    }
    #endregion

    #region Calling

    /// <summary>
    /// Rebuilds ExtractedPages for the page range in the extractor settings; when m_bImportImages
    /// is false nothing is extracted and the dictionary stays empty.
    /// </summary>
    public void ExtractPDFPages()
    {
      extractedPages.Clear();

      if (extractor.m_bImportImages)
      {
        // Page numbers are one-based. The start is clamped to 1..NumberOfPages; a last page of 0
        // means the document's end, otherwise the end is clamped between the start and
        // NumberOfPages. Example: 10 pages, first 12, last 5 gives start 10 and end 10; first 0,
        // last 0 gives 1 to 10.
        int startPage = Math.Min(pdfReader.NumberOfPages, Math.Max(1, extractor.m_nFirstPage));
        int endPage = extractor.m_nLastPage == 0 ? pdfReader.NumberOfPages : Math.Min(pdfReader.NumberOfPages, Math.Max(startPage, extractor.m_nLastPage));

        for (int i = startPage; i <= endPage; i++)
        {
          // Cancellation is checked before each page, so pages finished so far stay in
          // ExtractedPages.
          if (extractor.IsCanceled())
            break;

          try
          {
            int height = 0;
            string pagePath = string.Empty;

            if (ExtractPDFPageImage(i, ref height, ref pagePath))
            {
              iTextSharpPage jsPage = new iTextSharpPage();
              jsPage.ImageHeight = height;
              jsPage.PagePath = pagePath;
              // Stored under i - 1, so PDF page 1 is key 0; each page is visited once per run, so
              // Add never meets a duplicate key.
              extractedPages.Add(i - 1, jsPage);
            }
          }
          catch (IOException ioEx)
          {
            // Disk-full errors abort the whole run; any other failure on a page is discarded and
            // that page simply gets no entry.
            if (ioEx.HResult == -2147024857 || // ERROR_HANDLE_DISK_FULL
                ioEx.HResult == -2147024784) // ERROR_DISK_FULL
              throw;
          }
          catch (Exception)
          {
          }
        }
      }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Drops the references to the reader and the extractor without closing them; calling
    /// ExtractPDFPages afterwards fails on the null extractor. ExtractedPages and the temp files it
    /// lists are kept.
    /// </summary>
    public void Dispose()
    {
      pdfReader = null;
      extractor = null;
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
