using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using System;
using System.Drawing;

namespace Obnevio.QuickFields.Processes
{
  /// <summary>
  /// An creatable annotation
  /// </summary>
  [Serializable]
  [MemberwiseSerializable()]
  [PrimitiveSerializable()]
  public class AnnotationTypeInformation : ICloneable, IComparable
  {
    #region Fields

    /// <summary>
    /// These initialisers are the values used by the parameterless constructor and by Clone's
    /// starting point. Because the class is [Serializable], the private field names are part of the
    /// serialized form.
    /// </summary>
    private AnnotationTypeEnum type = AnnotationTypeEnum.Redaction;

    // sticky note
    private Color stickyNoteColor = Color.FromArgb(255, 255, 0);

    // text box
    private Color textboxFillColor = Color.FromArgb(255, 255, 0);
    private int textboxLineStyle = 0;
    private Interop.BPINTERFACES10Lib.BPRotation textboxRotation = 0;

    // highlight
    private Color highlightColor = Color.FromArgb(255, 255, 0);

    // underline
    private Color underlineColor = Color.Black;

    // redaction
    private Color redactionColor = Color.Black;

    // strikeout
    private Color strikeOutColor = Color.Black;

    // stamp
    private Interop.BPINTERFACES10Lib.BPRotation stampRotation = 0;
    private CustomStampInfo customStampInfo;

    // annotation text
    private string stickyText = string.Empty;
    private string textboxText = string.Empty;
    private int textboxFontSize = 12;

    private int textboxLineThickness = 4;
    private Color textboxLineColor = Color.Black;
    private int textboxOpacity = 80;

    private Color stampColor = Color.Black;
    /// <summary>
    /// -1 stands for no matching stamp ID.
    /// </summary>
    private int stampId = -1;
    private string stampName = string.Empty;

    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the AnnotationTypeInformation class.
    /// </summary>
    public AnnotationTypeInformation()
    { }

    /// <summary>
    /// Initializes a new instance of the AnnotationTypeInformation class.
    /// </summary>
    public AnnotationTypeInformation(AnnotationTypeEnum annotationType, Color annotationColor, string annotationText)
    {
      // Only the colour, and for StickyNote and TextBox also the text, of the chosen type is set.
      // All other fields keep their initialisers, and annotationText is ignored for the other
      // types.
      this.type = annotationType;

      if (this.type == AnnotationTypeEnum.Highlight)
      {
        this.highlightColor = annotationColor;
      }
      else if (this.type == AnnotationTypeEnum.Redaction)
      {
        this.RedactionColor = annotationColor;
      }
      else if (this.type == AnnotationTypeEnum.StickyNote)
      {
        this.stickyNoteColor = annotationColor;
        this.stickyText = annotationText;
      }
      else if (this.type == AnnotationTypeEnum.TextBox)
      {
        this.textboxFillColor = annotationColor;
        this.textboxText = annotationText;
      }
      else if (this.type == AnnotationTypeEnum.Underline)
      {
        this.underlineColor = annotationColor;
      }
      else if (this.type == AnnotationTypeEnum.Strikeout)
      {
        this.strikeOutColor = annotationColor;
      }
      else if (this.type == AnnotationTypeEnum.Stamp)
      {
        this.stampColor = annotationColor;
      }
    }

    /// <summary>
    /// Initializes a new instance of the AnnotationTypeInformation class.
    /// </summary>
    public AnnotationTypeInformation(AnnotationTypeEnum annotationType, Color annotationColor, string annotationText, int stampId, string stampName) : this(annotationType, annotationColor, annotationText)
    {
      // Runs after the chained constructor, so the type-specific colour and text are already set.
      this.StampId = stampId;
      this.stampName = stampName;
    }
    #endregion // Constructors

    #region Properties

    /// <summary>
    /// Gets or sets the annoation type.
    /// </summary>
    public AnnotationTypeEnum Type
    {
      get { return this.type; }
      set { this.type = value; }
    }

    /// <summary>
    /// Gets or sets the color of the sticky note.
    /// </summary>
    public Color StickyNoteColor
    {
      get { return this.stickyNoteColor; }
      set { this.stickyNoteColor = value; }
    }

    /// <summary>
    /// Gets or sets the fill color of the text box.
    /// </summary>
    public Color TextBoxFillColor
    {
      get { return this.textboxFillColor; }
      set { this.textboxFillColor = value; }
    }

    /// <summary>
    /// Gets or sets the line color of the text box.
    /// </summary>
    public Color TextBoxLineColor
    {
      get { return this.textboxLineColor; }
      set { this.textboxLineColor = value; }
    }

    /// <summary>
    /// Gets or sets the line thickness of the text box.
    /// </summary>
    public int TextBoxLineThickness
    {
      get { return this.textboxLineThickness; }
      set { this.textboxLineThickness = value; }
    }

    /// <summary>
    /// Gets or sets the line style of the text box.
    /// </summary>
    public int TextBoxLineStyle
    {
      get { return this.textboxLineStyle; }
      set { this.textboxLineStyle = value; }
    }

    /// <summary>
    /// Gets or sets the color used in redactions.
    /// </summary>
    public Color RedactionColor
    {
      get { return this.redactionColor; }
      set
      {
        // Redactions are only ever white or black: opaque white is kept and anything else,
        // including semi-transparent white or red, becomes black. The ARGB check is needed because
        // a colour built with FromArgb(255, 255, 255, 255) does not compare equal to Color.White.
        if (value == Color.White || (value.A == 255 && value.R == 255 && value.G == 255 && value.B == 255))
        {
          this.redactionColor = Color.White;
        }
        else
        {
          this.redactionColor = Color.Black;
        }
      }
    }

    /// <summary>
    /// Gets or sets the color used in highlight.
    /// </summary>
    public Color HighlightColor
    {
      get { return this.highlightColor; }
      set { this.highlightColor = value; }
    }

    /// <summary>
    /// Gets or sets the color used in underline.
    /// </summary>
    public Color UnderlineColor
    {
      get { return this.underlineColor; }
      set { this.underlineColor = value; }
    }

    /// <summary>
    /// Gets or sets the color used in strikeout.
    /// </summary>
    public Color StrikeOutColor
    {
      get { return this.strikeOutColor; }
      set { this.strikeOutColor = value; }
    }

    /// <summary>
    /// Gets or sets the color used in stamps.
    /// </summary>
    public Color StampColor
    {
      get { return this.stampColor; }
      set { this.stampColor = value; }
    }

    /// <summary>
    /// Gets or sets the rotation of the stamp.
    /// </summary>
    /// <value>The stamp rotation.</value>
    public Interop.BPINTERFACES10Lib.BPRotation StampRotation
    {
      get { return this.stampRotation; }
      set { this.stampRotation = value; }
    }

    /// <summary>
    /// Gets or sets the ID of the stamp.
    /// </summary>
    /// <value>The ID of the stamp or -1 if no matching ID found.</value>
    public int StampId
    {
      get { return this.stampId; }
      set { this.stampId = value; }
    }

    /// <summary>
    /// Gets or sets the name of the stamp (eg. "Original", "Invalid", "CONFIDENTIAL", ...)
    /// </summary>
    /// <value>The name of the stamp.</value>
    public string StampName
    {
      get { return this.stampName; }
      set { this.stampName = value; }
    }

    /// <summary>
    /// Gets or sets the text of the sticky note.
    /// </summary>
    public string StickyNoteText
    {
      get { return this.stickyText; }
      set { this.stickyText = value; }
    }

    /// <summary>
    /// Gets or sets the text of the text box.
    /// </summary>
    public string TextBoxText
    {
      get { return this.textboxText; }
      set { this.textboxText = value; }
    }

    /// <summary>
    /// Gets or sets the font size of the text box.
    /// </summary>
    public int TextBoxFontSize
    {
      get { return this.textboxFontSize; }
      set { this.textboxFontSize = value; }
    }

    public int TextBoxOpacity
    {
      get { return this.textboxOpacity; }
      set { this.textboxOpacity = value; }
    }

    public Interop.BPINTERFACES10Lib.BPRotation TextBoxRotation
    {
      get { return this.textboxRotation; }
      set { this.textboxRotation = value; }
    }

    public CustomStampInfo CustomStampInfo
    {
      get { return this.customStampInfo; }
      set { this.customStampInfo = value; }
    }
    #endregion Properties

    #region Public Methods

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    /// <summary>
    /// A clone of this class.
    /// </summary>
    public AnnotationTypeInformation Clone()
    {
      // Properties are copied through their setters. RedactionColor goes through its clamp again,
      // which leaves an already black or white value unchanged.
      return new AnnotationTypeInformation()
      {
        Type = this.Type,
        StickyNoteColor = this.StickyNoteColor,
        HighlightColor = this.HighlightColor,
        UnderlineColor = this.UnderlineColor,
        StrikeOutColor = this.StrikeOutColor,
        RedactionColor = this.RedactionColor,
        StampColor = this.StampColor,
        StampRotation = this.StampRotation,
        StampId = this.StampId,
        StampName = this.StampName,
        StickyNoteText = this.StickyNoteText,
        TextBoxFillColor = this.TextBoxFillColor,
        TextBoxLineColor = this.TextBoxLineColor,
        TextBoxLineThickness = this.TextBoxLineThickness,
        TextBoxLineStyle = this.TextBoxLineStyle,
        TextBoxOpacity = this.TextBoxOpacity,
        TextBoxRotation = this.TextBoxRotation,
        TextBoxText = this.TextBoxText,
        TextBoxFontSize = this.TextBoxFontSize,
        CustomStampInfo = this.CustomStampInfo == null ? null : this.CustomStampInfo.Clone()
      };
    }

    /// <summary>
    /// Compares the current object to another object of the same type and returns an indicator for which is "less than" the other.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      if (obj is AnnotationTypeInformation)
      {
        AnnotationTypeInformation otherObject = (AnnotationTypeInformation)obj;
        // Zero is returned only when every listed property matches. StampId is not in the list, so
        // objects differing only in stamp ID compare as equal. Color equality here also compares
        // whether the colour is a named colour. Two null CustomStampInfo values count as equal,
        // and if only this one is null the objects differ.
        if (this.Type == otherObject.Type && this.StickyNoteText == otherObject.StickyNoteText && this.HighlightColor == otherObject.HighlightColor && this.RedactionColor == otherObject.RedactionColor && this.StampColor == otherObject.StampColor && this.StampName == otherObject.StampName && this.StampRotation == otherObject.StampRotation && this.StickyNoteColor == otherObject.StickyNoteColor && this.StrikeOutColor == otherObject.StrikeOutColor && this.UnderlineColor == otherObject.UnderlineColor && this.TextBoxFillColor == otherObject.TextBoxFillColor && this.TextBoxLineColor == otherObject.TextBoxLineColor && this.TextBoxText == otherObject.TextBoxText && this.TextBoxFontSize == otherObject.TextBoxFontSize && this.TextBoxLineStyle == otherObject.TextBoxLineStyle && this.TextBoxLineThickness == otherObject.TextBoxLineThickness && this.TextBoxOpacity == otherObject.TextBoxOpacity && this.TextBoxRotation == otherObject.TextBoxRotation && (this.CustomStampInfo == null && otherObject.CustomStampInfo == null || (this.CustomStampInfo != null && this.CustomStampInfo.CompareTo(otherObject.CustomStampInfo) == 0)))
        {
          return 0;
        }

        // Two unequal objects of the same type always give -1, whichever is compared first, so
        // within one type the result acts only as an equality test. Different types are ordered by
        // the enum value.
        if (this.Type == otherObject.Type)
        {
          return -1;
        }
        else
        {
          return this.Type.CompareTo(otherObject.Type);
        }
      }

      // Null or any other type is rejected with this exception, not sorted.
      throw new ArgumentException("obj is not the same type as this instance.", "obj");
    }
    #endregion
  }
}
