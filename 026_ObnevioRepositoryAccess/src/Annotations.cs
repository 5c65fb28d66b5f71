using System;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using System.Globalization;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{   
    /// <summary>
    /// A callout annotation is a solid rectangle with a pointer to an area in the page.
    /// </summary>
    [Serializable]
    public class CalloutAnnotation : AnnotationBase, ISerializable
    {
        /// <summary>
        /// The box is stored as a left/top origin with width and height, and the XML form turns it
        /// into two corners.
        /// </summary>
        private LfRectangle boxCoordinates;
        /// <summary>
        /// The focus is the page point that the callout pointer aims at. It is written as focusx
        /// and focusy.
        /// </summary>
        private LfPoint focusPosition;

        /// <summary>
        /// The defaults are a yellow fill, a black one-unit border, full opacity and 12-point empty
        /// text.
        /// </summary>
        private LfColor fillColor = LfColor.YELLOW;
        private LfColor borderColor = LfColor.BLACK;
        private LineStyle borderStyle;
        private int borderThickness = 1;
        private LineEndingStyle focusStyle;
        private int opacity = 100;
        private int textSize = 12;
        private string text = "";
        private TextDirection direction;

        /// <summary>
        /// Creates a <see cref="CalloutAnnotation"/>.
        /// </summary>
        public CalloutAnnotation()
        {
            // Refresh compares this type against the server reply, so each subclass sets it in
            // every constructor.
            this.AnnotationType = AnnotationType.Callout;
        }

        /// <summary>
        /// Creates a <see cref="CalloutAnnotation"/> which is neither checked in nor checked out.
        /// It has no ID.
        /// </summary>
        /// <param name="entryId">
        /// The identifier of the entry that contains this annotation.
        /// </param>
        /// <param name="pageId">
        /// The identifier of the page that contains this annotation.
        /// </param>
        /// <param name="session">
        /// The session which the operations of this annotation will execute in.
        /// </param>
        public CalloutAnnotation(int entryId, long pageId, ISession session) : base(entryId, pageId, session)
        {
            // The same type tag is set for session-bound instances so that refresh and type checks
            // work on them too.
            this.AnnotationType = AnnotationType.Callout;
        }

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        protected CalloutAnnotation(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // These keys must match the names in GetObjectData exactly. A missing key makes
            // GetValue throw a SerializationException.
            this.boxCoordinates = (LfRectangle) info.GetValue("BoxCoordinates", typeof (LfRectangle));
            this.focusPosition = (LfPoint) info.GetValue("FocusPosition", typeof (LfPoint));
            this.fillColor = (LfColor) info.GetValue("FillColor", typeof (LfColor));
            this.borderColor = (LfColor) info.GetValue("BorderColor", typeof (LfColor));
            this.borderStyle = (LineStyle)info.GetValue("BorderStyle", typeof(LineStyle));
            this.borderThickness = (int)info.GetValue("BorderThickness", typeof(int));
            this.focusStyle = (LineEndingStyle)info.GetValue("FocusStyle", typeof(LineEndingStyle));
            this.opacity = (int)info.GetValue("Opacity", typeof (int));
            this.textSize = (int)info.GetValue("TextSize", typeof(int));
            this.text = (string)info.GetValue("Text", typeof(string));
            this.direction = (TextDirection)info.GetValue("Direction", typeof(TextDirection));
        }

        /// <summary>
        /// Serialization function.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is added first, and the deserialization constructor reads it back
            // through base(info, context).
            base.GetObjectData(info, context);

            info.AddValue("BoxCoordinates", this.boxCoordinates);
            info.AddValue("FocusPosition", this.focusPosition);
            info.AddValue("FillColor", this.fillColor);
            info.AddValue("BorderColor", this.borderColor);
            info.AddValue("BorderStyle", this.borderStyle);
            info.AddValue("BorderThickness", this.borderThickness);
            info.AddValue("FocusStyle", this.focusStyle);
            info.AddValue("Opacity", this.opacity);
            info.AddValue("TextSize", this.textSize);
            info.AddValue("Text", this.text);
            info.AddValue("Direction", this.direction);
        }

        #endregion


        /// <summary>
        /// Restores the contents of this object to their values on the Obnevio Server.
        /// </summary>
        /// <param name="keepChanges">
        /// If <b>true</b>, then any changes to the state of this object are retained and everything else is updated from the
        /// Obnevio Server.
        /// If <b>false</b>, then any changes to this object are discarded and the contents are restored to their original state.
        /// </param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if new annotation has not yet identified.
        /// </exception>
        /// <exception cref="NoConnectionException">
        /// Thrown if there is no connection to the <see cref="Session"/>.
        /// </exception>
        /// <exception cref="MalformedDataException">
        /// Thrown if the annotation returned by the server is not a callout annotation.
        /// </exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // An annotation that has no server identifier cannot be looked up, so refresh is
            // refused before any network call.
            if (this.IsNew)
            {
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            // The base refresh runs before the server copy is fetched. The type check below
            // rejects a reply that is not a callout before any field is overwritten.
            base.Refresh(keepChanges);
            AnnotationBase noteAnno = Annotation.GetInfo(EntryId, PageId, ItemId, this.Session);
            // The fetched annotation is cast to a callout inside CopyFrom, so a different type is
            // reported here as malformed data rather than silently skipped.
            if (noteAnno.AnnotationType != AnnotationType.Callout)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            if (!keepChanges)
            {
                // The flags are cleared before CopyFrom runs so that its IsModified guard lets the
                // server values overwrite local edits. With keepChanges set, the flags stay and
                // the local values are kept.
                isModified = this.WillDelete = false;
            }
            this.CopyFrom(noteAnno);

            // if no pending changes, then this is up to date
            if (!this.WillDelete && !this.IsModified)
            {
                ClearPending();
            }
        }
        
        /// <summary>
        /// Sets the contents of this annotation and everything else inherited from the superclasses
        /// to be the same values as the source object.
        /// Also copies current repository location.
        /// Use this operation to copy changes from a temporary working set to your local cache.
        /// </summary>
        /// <param name="src">Source object.</param>
        protected internal override void CopyFrom(AnnotationBase src)
        {
            // The callout's own fields are taken from the source only while this object has no
            // unsaved changes, so local edits survive a refresh. The base fields are still copied
            // in every case.
            if (src is CalloutAnnotation && !IsModified)
            {
                CalloutAnnotation src1 = (CalloutAnnotation)src;
                this.boxCoordinates = src1.boxCoordinates;
                this.focusPosition = src1.focusPosition;
                this.fillColor = src1.fillColor;
                this.borderColor = src1.borderColor;
                this.borderStyle = src1.borderStyle;
                this.borderThickness = src1.borderThickness;
                this.focusStyle = src1.focusStyle;
                this.opacity = src1.opacity;
                this.textSize = src1.textSize;
                this.text = src1.text;
                this.direction = src1.direction;
            }
            base.CopyFrom(src);
        }

        /// <summary>
        /// Writes the attributes for this annotation.
        /// Writing element and then deserializing must result in the same object.
        /// </summary>
        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            // The base attributes are written first. The subclass only appends its own attributes
            // to the same element.
            base.WriteAttributes(writer, lfVer);

            // Numbers are formatted with the invariant culture so the protocol text does not
            // depend on the client locale.
            writer.WriteAttributeString("x1", boxCoordinates.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y1", boxCoordinates.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("x2", boxCoordinates.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y2", boxCoordinates.Bottom.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("focusx", focusPosition.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("focusy", focusPosition.Y.ToString(CultureInfo.InvariantCulture));
            // Colours travel in the protocol as BGR hex strings. The parser reads them back with
            // Convert.ToInt32 using base 16.
            writer.WriteAttributeString("fillcolor", ProtocolUtil.BgrStringFromColor(fillColor));
            writer.WriteAttributeString("linecolor", ProtocolUtil.BgrStringFromColor(borderColor));
            writer.WriteAttributeString("thickness", borderThickness.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("linestyle", ((int)borderStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("focusstyle", ((int)focusStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("textsize", textSize.ToString(CultureInfo.InvariantCulture));
            // XmlConvert also gives culture-independent digits, which matches the ToString calls
            // above.
            writer.WriteAttributeString("direction", XmlConvert.ToString((int)direction));
        }

        /// <summary>
        /// Writes the elements for this annotation.
        /// Writing element and then deserializing must result in the same object.
        /// </summary>
        internal override void WriteElements(XmlWriter writer, LFVersion lfVer)
        {
            // The base elements come before the text element, and the text element is written in
            // the repository namespace.
            base.WriteElements(writer, lfVer);
            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", text);
        }

        /// <summary>
        /// Parses the attributes on the tag and transfers the values to this annotation.
        /// Subclasses override this to parse their own attributes, and they must call their superclass version.
        /// The reader must be positioned on the opening tag.
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/>.</param>
        override internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An element with no attributes leaves every field at its current value and the box
            // unchanged.
            if (!reader.MoveToFirstAttribute())
                return;
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            do
            {
                // Every attribute goes to the base parser first so that it can pick up the shared
                // annotation attributes. The chain below then handles only the callout's own
                // names, and names it does not know are ignored.
                FromAttribute(reader);
                if (reader.LocalName == "opacity")
                {
                    this.opacity = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "focusx")
                {
                    this.focusPosition.X = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "focusy")
                {
                    this.focusPosition.Y = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "x1")
                {
                    x1 = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "y1")
                {
                    y1 = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "x2")
                {
                    x2 = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "y2")
                {
                    y2 = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "fillcolor")
                {
                    // The hex parse throws a FormatException on text that is not hexadecimal, and
                    // that exception ends the parse partway through.
                    int c = Convert.ToInt32(reader.Value, 16);
                    // A fill colour of -1 means transparent instead of a BGR value.
                    // Convert.ToInt32 with base 16 reads "FFFFFFFF" as -1 through two's
                    // complement, so that hex text also maps to transparent.
                    fillColor = (c == -1) ? LfColor.TRANSPARENT : LfColor.FromBgr(c);
                }
                else if (reader.LocalName == "linecolor")
                {
                    borderColor = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
                }
                else if (reader.LocalName == "thickness")
                {
                    borderThickness = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "focusstyle")
                {
                    this.focusStyle = (LineEndingStyle)XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "linestyle")
                {
                    this.borderStyle = (LineStyle)XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "text")
                {
                    this.text = reader.Value;
                }
                else if (reader.LocalName == "textsize")
                {
                    this.textSize = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "direction")
                {
                    this.direction = (TextDirection)XmlConvert.ToInt32(reader.Value);
                }
            }
            while (reader.MoveToNextAttribute());
            // The rectangle is built only after the loop because x1, y1, x2 and y2 may arrive in
            // any order. Width and height are the differences of the corners: x1=10, y1=20,
            // x2=110, y2=70 gives a 100 by 50 box at (10, 20). A corner attribute that is absent
            // counts as 0.
            this.boxCoordinates = new LfRectangle(x1, y1, x2 - x1, y2 - y1);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the rectangle that the callout occupies.
        /// This rectangle is defined by its top left coordinate and its bottom right coordinate.
        /// </summary>
        /// <value>
        /// <see cref="LfRectangle"/> object that describes the bounding box of the callout.
        /// </value>
        public LfRectangle BoxCoordinates
        {
            get
            {
                return boxCoordinates;
            }
            set
            {
                if (value != boxCoordinates)
                {
                    boxCoordinates = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the point on the page that the callout is pointing to.
        /// </summary>
        /// <value>
        /// <see cref="LfPoint"/> object that describes the focus for the callout.
        /// </value>
        public LfPoint FocusPosition
        {
            get
            {
                return focusPosition;
            }
            set
            {
                if (value != focusPosition)
                {
                    focusPosition = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the internal color of this object.
        /// If the specified value is <see cref="LfColor.TRANSPARENT"/>, then this color is transparent.
        /// </summary>
        public LfColor FillColor
        {
            get
            {
                return this.fillColor;
            }
            set
            {
                // Transparent is stored unchanged. Any other colour is reduced to its BaseColor
                // before it is compared and stored, so two values with the same base colour do not
                // mark the object modified.
                if (value == LfColor.TRANSPARENT && value != this.fillColor)
                {
                    this.fillColor = value;
                    SetModified();
                }
                else if(value != LfColor.TRANSPARENT && value.BaseColor != this.fillColor)
                {
                    this.fillColor = value.BaseColor;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the callout object.
        /// </summary>
        /// <value>
        /// <see cref="LfColor"/> object that describes the border color for the callout.
        /// </value>
        public LfColor BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                // Only the base colour is kept for the border, and transparent gets no special
                // case here, unlike the fill.
                if(value.BaseColor != borderColor)
                {
                    borderColor = value.BaseColor;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style that the border of the callout uses.
        /// </summary>
        /// <value>
        /// <see cref="LineStyle"/> enumerated value that describes the line style of the border of the callout.
        /// </value>
        public LineStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                if (value != borderStyle)
                {
                    borderStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line thickness of the border of the callout.
        /// If <b>0</b>, then no border will be shown.
        /// </summary>
        /// <value>
        /// Integer value that represents the thickness of the border of the callout.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if value is less than <c>0</c>.
        /// </exception>
        public int BorderThickness
        {
            get
            {
                return borderThickness;
            }
            set
            {
                if (value != borderThickness)
                {
                    // The range check runs only when the value differs, so assigning the current
                    // value never throws. SetModified is called only on a real change.
                    if (value < 0)
                        throw new ArgumentOutOfRangeException("value");
                    borderThickness = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style that the line pointing to the focus position uses.
        /// </summary>
        /// <value>
        /// <see cref="LineEndingStyle"/> enumerated value that describes the line ending style.
        /// </value>
        public LineEndingStyle FocusStyle
        {
            get
            {
                return focusStyle;
            }
            set
            {
                if (value != focusStyle)
                {
                    focusStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity percentage of the callout.
        /// </summary>
        /// <value>
        /// Integer value that describes the opacity of the callout in percentage.
        /// If the value is <b>0</b> then the callout is completely transparent. 
        /// If the value is <b>100</b> then the callout is completely opaque.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if value is not between <c>0</c> and <c>100</c>.
        /// </exception>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                if (value != opacity)
                {
                    // Valid opacity runs from 0 to 100 inclusive. The check sits after the
                    // equality test, so re-assigning the stored value skips it.
                    if (value < 0 || value > 100)
                        throw new ArgumentOutOfRangeException("value");
                    opacity = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the size that the text is shown in.
        /// </summary>
        /// <value>
        /// Integer value that represents the text size that is shown in the callout.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if value is less than <c>1</c>.
        /// </exception>
        public int TextSize
        {
            get
            {
                return textSize;
            }
            set
            {
                if (value != textSize)
                {
                    // Text size must be at least 1. Zero and negative values throw only when they
                    // differ from the stored size.
                    if (value < 1)
                        throw new ArgumentOutOfRangeException("value");
                    textSize = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text is shown in the callout.
        /// </summary>
        /// <value>
        /// String value that represents the text shown in the callout.
        /// </value>
        public String Text
        {
            get
            {
                return text;
            }
            set
            {
                // Null is rejected so that text is never null. The XML writer and the equality
                // test below both rely on that.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value != text)
                {
                    text = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the direction that the text is shown in.
        /// </summary>
        /// <value>
        /// <see cref="TextDirection"/> enumerated value that decribes the direction that the text is shown in.
        /// </value>
        public TextDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                if (value != direction)
                {
                    direction = value;
                    SetModified();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// A freehand annotation is drawn by the user with a continuous stroke of a writing instrument.
    /// </summary>
    [Serializable]
    public class FreeHandAnnotation : MultipointAnnotation, ISerializable
    {
        /// <summary>
        /// Creates a <see cref="FreeHandAnnotation"/> annotation.
        /// </summary>
        public FreeHandAnnotation()
        {
            // The type tag is all that this class adds. Points and drawing settings come from
            // MultipointAnnotation.
            this.AnnotationType = AnnotationType.FreeHand;
        }

        /// <summary>
        /// Creates a <see cref="FreeHandAnnotation"/> which is neither checked in nor checked out.
        /// It has no ID.
        /// </summary>
        /// <param name="entryId">
        /// The identifier of the entry that contains this annotation.
        /// </param>
        /// <param name="pageId">
        /// The identifier of the page that contains this annotation.
        /// </param>
        /// <param name="session">
        /// The session which the operations of this annotation will execute in.
        /// </param>
        public FreeHandAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            this.AnnotationType = AnnotationType.FreeHand;
        }

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        protected FreeHandAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialization function.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No fields of its own are added, so the base data is the complete serialized state.
            base.GetObjectData(info, context);
        }

        #endregion
    }

    /// <summary>
    /// A highlight annotation is used to mark a small area on a page by using a semi-transparent quadrilateral.
    /// </summary>
    [Serializable]
    public class HighlightAnnotation : TextAnnotation, ISerializable
    {
        /// <summary>
        /// Creates a <see cref="HighlightAnnotation"/> annotation.
        /// </summary>
        public HighlightAnnotation()
        {
            this.AnnotationType = AnnotationType.Highlight;
            // Highlights default to yellow, which overrides whatever colour the base type starts
            // with.
            this.color_ = LfColor.YELLOW;
        }

        /// <summary>
        /// Creates a <see cref="HighlightAnnotation"/> which is neither checked in nor checked out.
        /// It has no ID.
        /// </summary>
        /// <param name="entryId">
        /// The identifier of the entry that contains this annotation.
        /// </param>
        /// <param name="pageId">
        /// The identifier of the page that contains this annotation.
        /// </param>
        /// <param name="session">
        /// The session which the operations of this annotation will execute in.
        /// </param>
        public HighlightAnnotation(int entryId, long pageId, ISession session) : base(entryId, pageId, session)
        {
            this.AnnotationType = AnnotationType.Highlight;
            // The session constructor applies the same yellow default after the base constructor
            // has run.
            this.color_ = LfColor.YELLOW;
        }
        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        protected HighlightAnnotation(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }


        /// <summary>
        /// Serialization function.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only base state is serialized, and the default colour comes back through the base
            // data.
            base.GetObjectData(info, context);
        }
        #endregion
    }

    /// <summary>
    /// A line annotation is a straight line with optional begin and/or end heads on the page
    /// </summary>
    [Serializable]
    public class LineAnnotation : AnnotationBase, ISerializable
    {
        private LfPoint beginPosition;
        private LfPoint endPosition;

        /// <summary>
        /// The begin colour and the end colour both start black, and the line starts one unit thick
        /// and fully opaque.
        /// </summary>
        private LfColor color = LfColor.BLACK;
        private LfColor endColor = LfColor.BLACK;
        private LineEndingStyle beginStyle;
        private LineEndingStyle endStyle;
        private LineStyle lineStyle;
        private int thickness = 1;
        private int opacity = 100;

        /// <summary>
        /// Creates a <see cref="LineAnnotation"/> annotation.
        /// </summary>
        public LineAnnotation()
        {
            this.AnnotationType = AnnotationType.Line;
        }

        /// <summary>
        /// Creates a <see cref="LineAnnotation"/> annotation which is neither checked in nor checked out.
        /// It has no ID.
        /// </summary>
        /// <param name="entryId">
        /// The identifier of the entry that contains this annotation.
        /// </param>
        /// <param name="pageId">
        /// The identifier of the page that contains this annotation.
        /// </param>
        /// <param name="session">
        /// The session which the operations of this annotation will execute in.
        /// </param>
        public LineAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            this.AnnotationType = AnnotationType.Line;
        }

        #region ISerializable Members

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        protected LineAnnotation(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // These keys must match the names written in GetObjectData below.
            this.beginPosition = (LfPoint) info.GetValue("BeginPosition", typeof (LfPoint));
            this.endPosition = (LfPoint)info.GetValue("EndPosition", typeof(LfPoint));
            this.beginStyle = (LineEndingStyle) info.GetValue("BeginStyle", typeof (LineEndingStyle));
            this.endStyle = (LineEndingStyle) info.GetValue("EndStyle", typeof (LineEndingStyle));
            this.lineStyle = (LineStyle) info.GetValue("LineStyle", typeof (LineStyle));
            this.color = (LfColor) info.GetValue("Color", typeof (LfColor));
            this.endColor = (LfColor) info.GetValue("EndColor", typeof (LfColor));
            this.thickness = (int) info.GetValue("Thickness", typeof (int));
            this.opacity = (int) info.GetValue("Opacity", typeof (int));
        }

        /// <summary>
        /// Serialization function.
        /// </summary>
        /// <param name="info">
        /// <see cref="SerializationInfo"/> containing serialization info.
        /// </param>
        /// <param name="context">
        /// <see cref="StreamingContext"/> containing serialization context.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("BeginPosition", this.beginPosition);
            info.AddValue("EndPosition", this.endPosition);
            info.AddValue("BeginStyle", this.beginStyle);
            info.AddValue("EndStyle", this.endStyle);
            info.AddValue("LineStyle", this.lineStyle);
            info.AddValue("Color", this.color);
            info.AddValue("EndColor", this.endColor);
            info.AddValue("Thickness", this.thickness);
            info.AddValue("Opacity", this.opacity);
        }

        #endregion

        /// <summary>
        /// Restores the contents of this object to their values on the Obnevio Server.
        /// </summary>
        /// <param name="keepChanges">
        /// If <b>true</b>, then any changes to the state of this object are retained and everything else is updated
        /// from the Obnevio Server.
        /// If <b>false</b>, then any changes to this object are discarded and the contents are restored to their
        /// original state.
        /// </param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if new annotation has not yet identified.
        /// </exception>
        /// <exception cref="NoConnectionException">
        /// Thrown if there is no connection to the <see cref="Session"/>.
        /// </exception>
        /// <exception cref="MalformedDataException">
        /// Thrown if the annotation returned by the server is not a line annotation.
        /// </exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
            {
                throw new InvalidOperationException(Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);
            }
            if (!IsConnected)
            {
                throw new NoConnectionException();
            }

            base.Refresh(keepChanges);
            // The fetched annotation is checked to be a line before CopyFrom casts it.
            AnnotationBase lineAnno = Annotation.GetInfo(EntryId, PageId, ItemId, this.Session);
            if (lineAnno.AnnotationType != AnnotationType.Line)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            if (!keepChanges)
            {
                // The flags are reset before CopyFrom so that server values replace local edits
                // when changes are discarded.
                isModified = this.WillDelete = false;
            }
            this.CopyFrom(lineAnno);

            // if no pending changes, then this is up to date
            if (!this.WillDelete && !this.IsModified)
            {
                ClearPending();
            }
        }
        
        /// <summary>
        /// Sets the contents of this annotation and everything else inherited from the superclasses
        /// to be the same values as the source object.
        /// Also copies current repository location.
        /// Use this operation to copy changes from a temporary working set to your local cache.
        /// </summary>
        /// <param name="src">Source object.</param>
        protected internal override void CopyFrom(AnnotationBase src)
        {
            // Local line fields are overwritten only when there are no unsaved edits. The base
            // state is always copied.
            if (src is LineAnnotation && !IsModified)
            {
                LineAnnotation src1 = (LineAnnotation)src;
                this.beginPosition = src1.beginPosition;
                this.endPosition = src1.endPosition;
                this.beginStyle = src1.beginStyle;
                this.endStyle = src1.endStyle;
                this.lineStyle = src1.lineStyle;
                this.color = src1.color;
                this.endColor = src1.endColor;
                this.thickness = src1.thickness;
                this.opacity = src1.opacity;
            }
            base.CopyFrom(src);
        }

        /// <summary>
        /// Writes the attributes for this annotation.
        /// Writing element and then deserializing must result in the same object.
        /// </summary>
        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            // Base attributes come first, then the line's colours, style, thickness, opacity and
            // endpoints.
            base.WriteAttributes(writer, lfVer);

            writer.WriteAttributeString("color", ProtocolUtil.BgrStringFromColor(color));
            writer.WriteAttributeString("endcolor", ProtocolUtil.BgrStringFromColor(endColor));
            writer.WriteAttributeString("thickness", thickness.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("linestyle", ((int)lineStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("beginstyle", ((int)beginStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("endstyle", ((int)endStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("startx", this.beginPosition.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("starty", this.beginPosition.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("endx", this.endPosition.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("endy", this.endPosition.Y.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Parses the attributes on the tag and transfers the values to this annotation.
        /// Subclasses override this to parse their own attributes, and they must call their superclass version.
        /// The reader must be positioned on the opening tag.
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/>.</param>
        override internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!reader.MoveToFirstAttribute())
                return;

            do
            {
                // The base parser sees every attribute before the line-specific names are matched.
                FromAttribute(reader);
                if (reader.LocalName == "opacity")
                {
                    this.opacity = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "startx")
                {
                    beginPosition.X = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "starty")
                {
                    beginPosition.Y = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "endx")
                {
                    endPosition.X = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "endy")
                {
                    endPosition.Y = XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "color")
                {
                    // The begin colour has no transparent case, so -1 goes through FromBgr.
                    this.color = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
                }
                else if (reader.LocalName == "endcolor")
                {
                    int c = Convert.ToInt32(reader.GetAttribute("endcolor"), 16);
                    // A parsed value of -1 marks a transparent end colour, just as the callout
                    // fill does.
                    this.endColor = (c == -1)? LfColor.TRANSPARENT : LfColor.FromBgr(c);
                }
                else if (reader.LocalName == "thickness")
                {
                    thickness = XmlConvert.ToInt32(reader.Value);
                }
                else if(reader.LocalName == "linestyle")
                {
                    this.lineStyle = (LineStyle) XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "beginstyle")
                {
                    this.beginStyle = (LineEndingStyle)XmlConvert.ToInt32(reader.Value);
                }
                else if (reader.LocalName == "endstyle")
                {
                    this.endStyle = (LineEndingStyle)XmlConvert.ToInt32(reader.Value);
                }
            }
            while (reader.MoveToNextAttribute());
        }

        #region Properties

        /// <summary>
        /// Gets or sets the coordinates of the point where this line begins.
        /// </summary>
        /// <value>
        /// <see cref="LfPoint"/> object that describes the coordinates of the begin point of this line.
        /// </value>
        public LfPoint BeginPosition
        {
            get
            {
                return beginPosition;
            }
            set
            {
                // Assigning an equal point leaves the modified flag alone.
                if (value != beginPosition)
                {
                    beginPosition = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the coordinates of the point where this line ends.
        /// </summary>
        /// <value>
        /// <see cref="LfPoint"/> object that describes the coordinates of the end point of this line.
        /// </value>
        public LfPoint EndPosition
        {
            get
            {
                return endPosition;
            }
            set
            {
                if (value != endPosition)
                {
                    endPosition = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line ending style for the beginning of the line.
        /// </summary>
        /// <value>
        /// <see cref="LineEndingStyle"/> enumerated value that denotes the line ending style for the beginning of the line.
        /// </value>
        public LineEndingStyle BeginStyle
        {
            get
            {
                return beginStyle;
            }
            set
            {
                if (value != beginStyle)
                {
                    beginStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line ending style for the end of the line.
        /// </summary>
        /// <value>
        /// <see cref="LineEndingStyle"/> enumerated value that denotes the line ending style for the end of the line.
        /// </value>
        public LineEndingStyle EndStyle
        {
            get
            {
                return endStyle;
            }
            set
            {
                if (value != endStyle)
                {
                    endStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style for this line. The line style is so that a line can either
        /// be solid, or contain dashes/dots.
        /// </summary>
        /// <value>
        /// <see cref="LineStyle"/> enumerated value that denotes the line style of the line.
        /// </value>
        public LineStyle Style
        {
            get
            {
                return lineStyle;
            }
            set
            {
                // The style is passed to the protocol as its integer value in the linestyle
                // attribute.
                if (value != lineStyle)
                {
                    lineStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to be used for the beginning of the line.
        /// </summary>
        /// <value>
        /// <see cref="LfColor"/> object that describes the color to be used for the beginning of the line.
        /// </value>
        public LfColor Color
        {
            get
            {
                return color;
            }
            set
            {
                // Only the base colour is compared and stored, so a value with the same base does
                // not mark the object modified.
                if (value.BaseColor != color)
                {
                    color = value.BaseColor;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color to be used for the end of the line.
        /// </summary>
        /// <value>
        /// <see cref="LfColor"/> object that describes the color to be used for the end of the line.
        /// </value>
        public LfColor EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                // Transparent is stored unchanged, and other colours are reduced to their base.
                if (value == LfColor.TRANSPARENT)
                {
                    endColor = value;
                }
                else if (value.BaseColor != endColor)
                {
                    endColor = value.BaseColor;
                }
                // SetModified runs on every assignment, including one that leaves the colour
                // unchanged.
                SetModified();
            }
        }

        /// <summary>
        /// Gets or sets the line thickness.
        /// </summary>
        /// <value>
        ///  Integer value that represents the line thickness.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if value is less than <c>1</c>.
        /// </exception>
        public int Thickness
        {
            get
            {
                return thickness;
            }
            set
            {
                // Here the check runs before the equality test, so a thickness below 1 always
                // throws, even when it equals the stored value.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value");
                if (value != thickness)
                {
                    thickness = value;
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity percentage. 0 is completely transparent, 100 is completely opaque.
        /// </summary>
        /// <value>
        /// Integer value that describes the opacity of the line in percentage. <b>0</b> is completely transparent,
        /// <b>100</b> is completely opaque.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if value is not between <c>0</c> and <c>100</c>.
        /// </exception>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                // Values outside 0 to 100 always throw, whatever the stored opacity is.
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException("value");
                if (value != opacity)
                {
                    opacity = value;
                    SetModified();
                }
            }
        }


        #endregion
    };
}
