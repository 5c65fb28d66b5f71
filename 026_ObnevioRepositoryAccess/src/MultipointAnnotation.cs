using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization;
using System.Globalization;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Base class for annotations defined by multiple points.</summary>
    /// <since>2.0</since>
    [Serializable]
    public abstract class MultipointAnnotation : AnnotationBase, ISerializable
    {
        private const string CrNamespace = "http://repository.example/namespaces/cr/";

        internal LineStyle style_;
        private List<LfPoint> points = new List<LfPoint>(16);
        private LfColor color = LfColor.BLACK;
        internal LfColor fillColor_ = LfColor.TRANSPARENT;
        internal FillStyle fillStyle_;
        private int thickness = 1;
        private int opacity = 100;

        internal MultipointAnnotation()
        {
        }
        internal MultipointAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
        }

        /// <summary>Initializes a new instance of the MultipointAnnotation class using deserialization.</summary>
        /// <param name="info">The SerializationInfo object created by the runtime.</param>
        /// <param name="context">The StreamingContext describing the source and destination of the serialized stream.</param>
        /// <since>3.0</since>
        protected MultipointAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialization reads every key written by GetObjectData; a stream missing any of
            // these keys makes GetValue throw SerializationException.
            this.points = (List<LfPoint>)info.GetValue("Points", typeof(List<LfPoint>));
            this.color = (LfColor)info.GetValue("Color", typeof(Obnevio.RepositoryAccess.Common.LfColor));
            this.fillColor_ = (LfColor)info.GetValue("FillColor", typeof(LfColor));
            this.style_ = (LineStyle)info.GetValue("Style", typeof(LineStyle));
            this.fillStyle_ = (FillStyle)info.GetValue("FillStyle", typeof(FillStyle));
            this.thickness = (int)info.GetValue("Thickness", typeof(int));
            this.opacity = (int)info.GetValue("Opacity", typeof(int));
        }

        /// <summary>Populates a SerializationInfo object with the data needed to serialize the target MultipointAnnotation object.</summary>
        /// <param name="info">A SerializationInfo object containing the information required to serialize the MultipointAnnotation.</param>
        /// <param name="context">A StreamingContext structure containing the source and destination of the serialized stream associated with the object.</param>
        /// <since>3.0</since>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base fields go first so that the base class data and this class's key names sit
            // in one SerializationInfo; the key strings must stay in step with the deserialization
            // constructor.
            base.GetObjectData(info, context);
            info.AddValue("Points", this.points);
            info.AddValue("Color", this.color);
            info.AddValue("FillColor", this.fillColor_);
            info.AddValue("Style", this.style_);
            info.AddValue("FillStyle", this.fillStyle_);
            info.AddValue("Thickness", this.thickness);
            info.AddValue("Opacity", this.opacity);
        }

        #region Properties

        /// <summary>Gets or sets the line style for the multi-point shape.</summary>
        /// <value>The line style for the multi-point shape.</value>
        /// <since>2.0</since>
        public LineStyle Style
        {
            get { return style_; }
            set
            {
                if (value != style_)
                {
                    style_ = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the fill color for the multi-point shape.</summary>
        /// <value>The fill color for the multi-point shape.</value>
        /// <since>2.0</since>
        public LfColor FillColor
        {
            get
            {
                // The stored fill color is kept as it is but hidden while the fill style is
                // Transparent, so switching back to a solid fill brings back the earlier color.
                return fillStyle_ == FillStyle.Transparent ? LfColor.TRANSPARENT : fillColor_;
            }
            set
            {
                if (value != this.fillColor_)
                {
                    this.fillColor_ = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the fill style for the multi-point shape.</summary>
        /// <value>The fill style for the multi-point shape.</value>
        /// <since>2.0</since>
        public FillStyle FillStyle
        {
            get
            {
                return this.fillStyle_;
            }
            set
            {
                // The style is stored before FillColor is assigned, so the FillColor setter runs
                // with the new style already in place.
                this.fillStyle_ = value;
                // Transparent keeps the stored color and hides it, and any style other than Solid
                // or Transparent forces black; Solid keeps the color the caller set.
                if (this.fillStyle_ != FillStyle.Transparent && this.fillStyle_ != FillStyle.Solid)
                    this.FillColor = LfColor.BLACK;
                // This runs even when the style is unchanged, so assigning the same value still
                // marks the annotation modified.
                SetModified();
            }
        }

        /// <summary>Gets or sets the line color for the multi-point shape.</summary>
        /// <value>The line color for the multi-point shape.</value>
        /// <since>2.0</since>
        public LfColor Color
        {
            get
            {
                return color;
            }
            set
            {
                // Only the base color is compared and stored, so two colors that share a base
                // color count as equal and do not mark the annotation modified.
                if (value.BaseColor != color)
                {
                    color = value.BaseColor;
                    SetModified();
                }
            }
        }


        /// <summary>Gets or sets the line width for the multi-point shape in pixels.</summary>
        /// <value>The line width for the multi-point shape in pixels.</value>
        /// <since>2.0</since>
        public int Thickness
        {
            get { return thickness; }
            set
            {
                if (value != thickness)
                {
                    // The range check runs only when the value differs, so assigning the current
                    // value never throws; zero is accepted.
                    if (value < 0) throw new ArgumentOutOfRangeException("value");
                    thickness = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets or sets the opacity of the annotation.</summary>
        /// <value>The opacity of the annotation as a percentage between zero (transparent) and one hundred (opaque), inclusive.</value>
        /// <since>2.0</since>
        public int Opacity
        {
            get { return opacity; }
            set
            {
                if (value != opacity)
                {
                    // Accepted range is 0 to 100 inclusive; a value of 101 or -1 throws, but only
                    // when it differs from the current opacity.
                    if (value < 0 || value > 100) throw new ArgumentOutOfRangeException("value");
                    opacity = value;
                    SetModified();
                }
            }
        }

        /// <summary>Gets the number of points in the annotation.</summary>
        /// <value>The number of points in the annotation.</value>
        /// <since>2.0</since>
        public int PointCount
        {
            get { return points.Count; }
        }

        /// <summary>Gets a list of points containing the points of the polyline.</summary>
        /// <value>The read-only list of points.</value>
        public IList<LfPoint> Points
        {
            get
            {
                // The caller gets a read-only wrapper over the live list, so it shows later edits
                // but cannot add or remove points itself.
                return points.AsReadOnly();
            }
        }

        #endregion



        #region Point

        /// <summary>Gets the point at the specified index in the list of points.</summary>
        /// <param name="index">The zero-based index of the point to return.</param>
        /// <returns>The point at the specified index.</returns>
        public LfPoint GetPointAt(int index)
        {
            // The check allows index == Count, so that index passes here and the list indexer
            // throws ArgumentOutOfRangeException in its place.
            if (index < 0 || index > points.Count) throw new ArgumentOutOfRangeException("index");
            return points[index];
        }

        /// <summary>Sets the point at the specified index in the list of points.</summary>
        /// <param name="index">The zero-based index of the point to replace.</param>
        /// <param name="pt">The new point.</param>
        public void SetPointAt(int index, LfPoint pt)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0 || index > points.Count) throw new ArgumentOutOfRangeException("index");

            points[index] = pt;
            SetModified();
        }

        /// <summary>Gets the zero-based index of the first occurrence of the specified point.</summary>
        /// <param name="pt">The point to find.</param>
        /// <returns>A zero-based index number, where 0 is the first point in the list. If the point is not found, -1 is returned.</returns>
        public int IndexOfPoint(LfPoint pt)
        {
            return points.IndexOf(pt);
        }

        /// <summary>Gets the zero-based index of the first occurrence of the specified point after the specified index.</summary>
        /// <param name="pt">The point to find.</param>
        /// <param name="index">The zero-based index to start searching.</param>
        /// <returns>A zero-based index number, where 0 is the first point in the list. If the point is not found, -1 is returned.</returns>
        public int IndexOfPoint(LfPoint pt, int index)
        {
            if (index < 0) throw new ArgumentOutOfRangeException("index");
            return points.IndexOf(pt, index);
        }

        /// <summary>Adds a break to the end of the list of points.</summary>
        /// <remarks>Calling this method is equivalent to the following code:
        /// <code language="cs">
        /// AddPoint(LfPoint.Break);
        /// </code>
        /// <code language="vb">
        /// AddPoint(LfPoint.Break)
        /// </code>
        /// </remarks>
        /// <since>2.0</since>
        /// <seealso cref="AddPoint"/>
        public void AddBreak()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A break is stored as an ordinary entry in the point list, so it counts toward
            // PointCount and is written out like any other point.
            AddPoint(LfPoint.Break);
        }

        /// <summary>Adds a point to the end of the list of points.</summary>
        /// <param name="pt">The point to add to the end of the list.</param>
        /// <since>2.0</since>
        public void AddPoint(LfPoint pt)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            points.Add(pt);
            SetModified();
        }



        /// <summary>Adds the points to the end of the list of points.</summary>
        /// <param name="pts">A collection containing points to add to the list.</param>
        /// <exception cref="System.ArgumentNullException"><i>pts</i> is null.</exception>
        public void AddPoints(IEnumerable<LfPoint> pts)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (pts == null) throw new ArgumentNullException("pts");

            // AddRange walks the whole sequence; passing this annotation's own Points wrapper adds
            // a copy of the current points.
            points.AddRange(pts);
            SetModified();
        }

        /// <summary>Inserts a point into the list of points at the specified index.</summary>
        /// <param name="index">The zero-based index where the point should be inserted.</param>
        /// <param name="pt">The point to insert.</param>
        public void InsertPoint(int index, LfPoint pt)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0) throw new ArgumentOutOfRangeException("index");

            points.Insert(index, pt);
            SetModified();
        }

        /// <summary>Inserts the points into the line at a specified position.</summary>
        /// <param name="index">The zero-based index where the new points should be inserted.</param>
        /// <param name="pts">The points to insert at the specified position.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><i>index</i> is less than zero.</exception>
        public void InsertPoints(int index, IEnumerable<LfPoint> pts)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0) throw new ArgumentOutOfRangeException("index");

            // Insert and InsertRange accept index == Count and append at the end; a larger index
            // is rejected by the list itself.
            points.InsertRange(index, pts);
            SetModified();
        }



        /// <summary>Removes a point from the list of points.</summary>
        /// <param name="pt">The point to remove.</param>
        /// <returns>true if the point was removed; otherwise, false. If the point does not occur in this list, false will be returned.</returns>
        public bool RemovePoint(LfPoint pt)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (points.Remove(pt))
            {
                SetModified();
                return true;
            }
            return false;
        }

        /// <summary>Removes the point from the list of points at the specified zero-based index.</summary>
        /// <param name="index">The zero-based index of the point to remove.</param>
        public void RemovePointAt(int index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0 || index > points.Count) throw new ArgumentOutOfRangeException("index");

            points.RemoveAt(index);
            SetModified();
        }

        /// <summary>Removes a range of points from the list of points.</summary>
        /// <param name="index">The zero-based index to begin removing to points.</param>
        /// <param name="count">The number of points to remove.</param>
        public void RemovePoints(int index, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (index < 0 || index > points.Count) throw new ArgumentOutOfRangeException("index");
            if (count < 0) throw new ArgumentOutOfRangeException("count");

            // RemoveRange throws if index plus count goes past the end of the list; a count of
            // zero removes nothing but still marks the annotation modified.
            points.RemoveRange(index, count);
            SetModified();
        }

        /// <summary>Clears the list of points.</summary>
        public void ClearPoints()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Clearing an already empty list does not mark the annotation modified.
            if (points.Count > 0)
            {
                points.Clear();
                SetModified();
            }
        }

        #endregion

        #region IAnnotation override

        /// <summary>Retrieves the most current information about the polyline from the server.</summary>
        /// <param name="keepChanges">Specify whether to keep local changes and re-apply them after refreshing.</param>
        /// <exception cref="System.InvalidOperationException">The attributes are not bound to an IEntry instance.</exception>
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

            // The server copy is fetched after the base refresh, so the base state is settled
            // before this class copies its own fields.
            AnnotationBase src = Annotation.GetInfo(EntryId, PageId, ItemId, Session);
            // Without keepChanges the modified and delete flags are cleared first, so CopyFrom
            // then overwrites every local field with the server values.
            if (!keepChanges)
                isModified = WillDelete = false;
            CopyFrom(src);
            // Pending changes are dropped only when nothing local survives the refresh.
            if (!WillDelete && !IsModified)
                ClearPending();
        }

        #endregion

        protected internal override void CopyFrom(AnnotationBase serverObj)
        {
            if (serverObj is MultipointAnnotation)
            {
                MultipointAnnotation rightObj = (MultipointAnnotation)serverObj;
                // Local edits win: while the annotation is modified no server field is copied.
                if (!IsModified)
                {
                    this.color = rightObj.color;
                    this.thickness = rightObj.thickness;
                    this.opacity = rightObj.opacity;
                    // The point list is shared with the server object rather than copied.
                    this.points = rightObj.points;
                    // Fill color and fill style are copied along with the other fields.
                    this.fillColor_ = rightObj.fillColor_;
                    this.fillStyle_ = rightObj.fillStyle_;
                    this.style_ = rightObj.style_;
                }
            }

            base.CopyFrom(serverObj);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("thickness", thickness.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("color", ProtocolUtil.BgrStringFromColor(color));
            writer.WriteAttributeString("fillcolor", ProtocolUtil.BgrStringFromColor(fillColor_));
            writer.WriteAttributeString("linestyle", ((int)style_).ToString(CultureInfo.InvariantCulture));
            // The fill style goes out as a plain integer, the same form that FromXml reads back.
            writer.WriteAttributeString("fillstyle", XmlConvert.ToString((int)fillStyle_));
        }

        internal override void WriteElements(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteElements(writer, lfVer);
            // Every pt element sits inside one points element in the cr namespace, matching what
            // FromXml looks for.
            writer.WriteStartElement("points", CrNamespace);
            for (int i = 0; i < points.Count; i++)
            {
                writer.WriteStartElement("pt", CrNamespace);
                writer.WriteAttributeString("x", points[i].X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", points[i].Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal override void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Old points are cleared before parsing, so a reply without a points element leaves
            // the list empty.
            this.points.Clear();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Each attribute goes to the base class first, so shared attributes are
                    // handled there and this loop reads only its own names.
                    FromAttribute(reader);

                    if (reader.LocalName == "opacity")
                        opacity = XmlConvert.ToInt32(reader.Value);
                    else if (reader.LocalName == "color")
                        color = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
                    else if (reader.LocalName == "thickness")
                        thickness = XmlConvert.ToInt32(reader.Value);
                    else if (reader.LocalName == "linestyle")
                        style_ = (LineStyle)XmlConvert.ToInt32(reader.Value);
                    else if (reader.LocalName == "fillcolor")
                    {
                        // Colors arrive as hex BGR strings; Convert.ToInt32 with base 16 turns
                        // "FFFFFFFF" into -1, which stands for a transparent fill.
                        int bgr = Convert.ToInt32(reader.Value, 16);
                        this.fillColor_ = (bgr == -1) ? LfColor.TRANSPARENT : LfColor.FromBgr(bgr);
                    }
                    else if (reader.LocalName == "fillstyle")
                        fillStyle_ = (FillStyle)XmlConvert.ToInt32(reader.Value);
                }
                while (reader.MoveToNextAttribute());
            }

            // Elements outside the cr namespace are skipped; parsing stops at the closing points
            // element, or at once when points is empty.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.NamespaceURI != CrNamespace)
                        continue;
                    if (reader.LocalName == "points")
                    {
                        if (reader.IsEmptyElement)
                            break;
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.NamespaceURI == CrNamespace && reader.LocalName == "points")
                                    return;
                            }
                            else
                            {
                                if (reader.LocalName == "pt" &&
                                    reader.NamespaceURI == CrNamespace)
                                {
                                    // GetAttribute returns null for a missing x or y, and
                                    // XmlConvert.ToInt32 then throws.
                                    this.points.Add(new LfPoint(XmlConvert.ToInt32(reader.GetAttribute("x")), XmlConvert.ToInt32(reader.GetAttribute("y"))));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
