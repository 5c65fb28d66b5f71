using System;
using System.Xml;
using System.Runtime.Serialization;
using System.Globalization;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Represents a rectangle annotation.</summary>
    /// <remarks>A rectangle annotation is aligned with the top-left corner of the page it is attached to. It may be a box or a frame (see <see cref="BoxStyle">BoxStyle</see>).</remarks>
    /// <example>
    /// <code language="cs">
    ///  // Calculate the proper coordinates.
    ///
    ///  //Create a rectangle annotation on top of image in the control and set it's color properties.
    ///  LfRectangle rect = uxImg.ViewMap.ImageCanvas.MapDisplayToImagePoint(ViewTransform.Unaligned, newRect);
    ///  rect.Width = rect.Width - 1;
    ///  rect.Height = rect.Height - 1;
    ///
    ///  //Declare a RectangleAnnotation object.
    ///  RectangleAnnotation rectAnnotation = new RectangleAnnotation((int)currentEntry.Id, page.PageId, (int)currentPage.PageNumber)
    ///  {
    ///	  Coordinates = rect,
    ///	  BorderThickness = 2,
    ///	  BorderColor = LfColor.BLUE
    ///  };
    ///  rectAnnotation.Refresh();
    /// </code>
    /// </example>
    /// <seealso cref="PageAnnotations.Add(AnnotationBase)">PageAnnotations</seealso>
    /// <since>2.0</since>
    [Serializable]
    public class RectangleAnnotation : AnnotationBase, ISerializable
    {
        private LfRectangle coordinates;
        private LfColor fillColor = LfColor.YELLOW;
        private BoxStyle style;
        private LineStyle borderStyle;
        private LfColor borderColor = LfColor.BLACK;
        private int borderThickness = 1;
        private int opacity = 100;

        /// <summary>Initializes a new instance of the RectangleAnnotation class.</summary>
        public RectangleAnnotation()
        {
            AnnotationType = AnnotationType.Rectangle;
        }

        /// <summary>Initializes a instance of the RectangleAnnotation class using the specified entry ID, page ID, and session.</summary>
        /// <param name="entryId">The entry ID of the entry to which the annotation is attached.</param>
        /// <param name="pageId">The page ID of the annotated page.</param>
        /// <param name="session">An Session instance containing the server, repository, and user performing the annotation operations.</param>
        /// <since>6.5</since>
        public RectangleAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            AnnotationType = AnnotationType.Rectangle;
        }

        /// <summary>Initializes a new instance of the RectangleAnnotation class using deserialization.</summary>
        /// <param name="info">The SerializationInfo object created by the runtime.</param>
        /// <param name="context">The StreamingContext describing the source and destination of the serialized stream.</param>
        /// <since>3.0</since>
        protected RectangleAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.coordinates = (LfRectangle)info.GetValue("Coordinates", typeof(LfRectangle));
            this.fillColor = (LfColor)info.GetValue("FillColor", typeof(LfColor));
            this.style = (BoxStyle)info.GetValue("Style", typeof(BoxStyle));
            this.borderStyle = (LineStyle)info.GetValue("BorderStyle", typeof(LineStyle));
            this.borderColor = (LfColor)info.GetValue("BorderColor", typeof(LfColor));
            this.borderThickness = (int)info.GetValue("BorderThickness", typeof(int));
            this.opacity = (int)info.GetValue("Opacity", typeof(int));
        }

        /// <summary>Populates a SerializationInfo object with the data needed to serialize the target RectangleAnnotation object.</summary>
        /// <param name="info">A SerializationInfo object containing the information required to serialize the RectangleAnnotation.</param>
        /// <param name="context">A StreamingContext structure containing the source and destination of the serialized stream associated with the object.</param>
        /// <since>3.0</since>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Coordinates", this.coordinates);
            info.AddValue("FillColor", this.fillColor);
            info.AddValue("Style", this.style);
            info.AddValue("BorderStyle", this.borderStyle);
            info.AddValue("BorderColor", this.borderColor);
            info.AddValue("BorderThickness", this.borderThickness);
            info.AddValue("Opacity", this.opacity);
        }

        #region Properties
        /// <summary>Gets or sets the rectangular region that the rectangle annotation occupies.</summary>
        /// <value>The coordinates of the rectangle.</value>
        /// <remarks>The coordinates of the rectangle are relative to the image at 100%.</remarks>
        /// <since>2.0</since>
        public LfRectangle Coordinates
        {
            get
            {
                return coordinates;
            }
            set
            {
                if (value != coordinates)
                {
                    coordinates = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the fill color for the rectangle.</summary>
        /// <value>The fill color for the rectangle.</value>
        /// <since>2.0</since>
        /// <seealso cref="Style"/>
        public LfColor FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                // A transparent color is stored as it is, because taking its BaseColor would drop
                // the transparency.
                if (value == LfColor.TRANSPARENT && value != fillColor)
                {
                    fillColor = value;
                }
                else if (value != LfColor.TRANSPARENT && value.BaseColor != this.fillColor)
                {
                    fillColor = value.BaseColor;
                }
                else
                    return;
                // Reached only when one of the branches above changed the field; the final else
                // returns without marking the annotation modified.
                SetModified();
            }
        }

        /// <summary>Gets or sets the style of the rectangle.</summary>
        /// <value>The style the rectangle.</value>
        /// <since>2.0</since>
        /// <seealso cref="FillColor"/>
        public BoxStyle Style
        {
            get { return style; }
            set
            {
                if (value != style)
                {
                    style = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the line style of the rectangle border.</summary>
        /// <value>The line style of the rectangle border.</value>
        /// <remarks>The <see cref="Style">Style</see> property must be set to Box, otherwise the border will not be displayed.</remarks>
        /// <since>2.0</since>
        public LineStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                if (value != borderStyle)
                {
                    borderStyle = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the line color for the rectangle border.</summary>
        /// <value>The line color for the rectangle border.</value>
        /// <remarks>The <see cref="Style">Style</see> property must be set to Box, otherwise the border will not be displayed.</remarks>
        /// <since>2.0</since>
        public LfColor BorderColor
        {
            get { return borderColor; }
            set
            {
                if (value.BaseColor != borderColor)
                {
                    borderColor = value.BaseColor;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the line width for the rectangle border in pixels.</summary>
        /// <value>The line width for the rectangle border in pixels.</value>
        /// <remarks>The <see cref="Style">Style</see> property must be set to Box, otherwise the border will not be displayed.</remarks>
        /// <since>2.0</since>
        public int BorderThickness
        {
            get { return borderThickness; }
            set
            {
                if (value != borderThickness)
                {
                    if (value < 0) throw new ArgumentOutOfRangeException("value");
                    borderThickness = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the opacity of the rectangle annotation.</summary>
        /// <value>The opacity of the rectangle annotation as a percentage between zero (transparent) and one hundred (opaque), inclusive.</value>
        /// <since>2.0</since>
        /// <seealso cref="FillColor"/>
        public int Opacity
        {
            get { return opacity; }
            set
            {
                if (value != opacity)
                {
                    if (value < 0 || value > 100) throw new ArgumentOutOfRangeException("value");
                    opacity = value;
                    SetModified();
                }
            }
        }

        #endregion
        #region IAnnotation override

        /// <summary>Retrieves the most current information about the annotation from the server.</summary>
        /// <param name="keepChanges">Specify whether to keep local changes and re-apply them after refreshing.</param>
        /// <exception cref="System.InvalidOperationException">The attributes are not bound to an IEntry instance.</exception>
        /// <exception cref="MalformedDataException">An invalid response was received from the server.</exception>
        /// <exception cref="NoConnectionException">There is no connection to the server.</exception>
        /// <exception cref="System.Net.WebException">A network error has occurred. Use the Status and Response properties of the WebException to determine the error.</exception>
        /// <exception cref="ODep.WebException">An HTTP error was sent by the annotation object on the server.</exception>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!IsConnected)
                throw new NoConnectionException();

            base.Refresh(keepChanges);

            AnnotationBase src = Annotation.GetInfo(EntryId, PageId, ItemId, Session);
            // A server reply of another annotation type is treated as a bad response rather than
            // copied in part.
            if (src.AnnotationType != AnnotationType.Rectangle)
                throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
            if (!keepChanges)
                isModified = WillDelete = false;
            CopyFrom(src);
            if (!WillDelete && !IsModified)
                ClearPending();
        }

        #endregion
        protected internal override void CopyFrom(AnnotationBase src)
        {
            if (src is RectangleAnnotation)
            {
                var rectSrc = (RectangleAnnotation)src;
                // While there are local edits no server field is copied, the same rule as in
                // MultipointAnnotation.
                if (!IsModified)
                {
                    this.coordinates = rectSrc.coordinates;
                    this.fillColor = rectSrc.fillColor;
                    this.style = rectSrc.style;
                    this.borderStyle = rectSrc.borderStyle;
                    this.borderColor = rectSrc.borderColor;
                    this.borderThickness = rectSrc.borderThickness;
                    this.opacity = rectSrc.opacity;
                }
            }
            base.CopyFrom(src);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            // Corners are written as Left, Top, Right and Bottom; FromXml rebuilds width and
            // height from them.
            writer.WriteAttributeString("x1", coordinates.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y1", coordinates.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("x2", coordinates.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y2", coordinates.Bottom.ToString(CultureInfo.InvariantCulture));

            writer.WriteAttributeString("fillcolor", ProtocolUtil.BgrStringFromColor(fillColor));
            writer.WriteAttributeString("linecolor", ProtocolUtil.BgrStringFromColor(borderColor));
            writer.WriteAttributeString("thickness", borderThickness.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("linestyle", ((int)borderStyle).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("boxstyle", ((int)style).ToString(CultureInfo.InvariantCulture));
        }

        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // With no attributes the method returns before the coordinates are set, so they keep
            // their earlier value.
            if (!reader.MoveToFirstAttribute()) return;

            // Corners missing from the XML default to zero; for example if only x2="50" and
            // y2="40" are present, the rectangle becomes (0, 0, 50, 40).
            int x2 = 0, y2 = 0, x1 = 0, y1 = 0;

            do
            {
                FromAttribute(reader);

                if (reader.LocalName == "opacity")
                {
                    opacity = XmlConvert.ToInt32(reader.Value);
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
                    int bgr = Convert.ToInt32(reader.Value, 16);
                    // An all-ones hex value parses to -1 and means a transparent fill; the border
                    // color has no such case.
                    this.fillColor = (bgr == -1) ? LfColor.TRANSPARENT : LfColor.FromBgr(bgr);
                }
                else if (reader.LocalName == "linecolor")
                {
                    this.borderColor = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
                }
                else if (reader.LocalName == "boxstyle")
                    this.style = (BoxStyle)XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "linestyle")
                    this.borderStyle = (LineStyle)XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "thickness")
                    borderThickness = XmlConvert.ToInt32(reader.Value);
            }
            while (reader.MoveToNextAttribute());
            // Width and height come from the corner differences: x1=10, y1=20, x2=110, y2=70 gives
            // a 100 by 50 rectangle at (10, 20).
            this.coordinates = new LfRectangle(x1, y1, x2 - x1, y2 - y1);
        }
    }
}
