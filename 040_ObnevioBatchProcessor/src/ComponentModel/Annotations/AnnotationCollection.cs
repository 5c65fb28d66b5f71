using System;
using System.Drawing;
using Obnevio.Collections;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{

    /// <summary>
    /// A collection that stores Annotation objects.
    /// </summary>
    public class AnnotationCollection : ListBase<Annotation>
    {
        /// <summary>
        /// Gets the annotation by the annotation id.
        /// </summary>
        /// <param name="annotationId">The annotation id.</param>
        /// <returns></returns>
        /// <value>
        /// The annotation by id.
        /// </value>
        public Annotation GetAnnotationById(int annotationId)
        {
            foreach (Annotation a in this)
            {
                // Gives the first match; clones share the Id of their source, so several entries
                // can match.
                if (a.Id == annotationId) return a;
            }
            return null;
        }

        /// <summary>
        /// Removes the range.
        /// </summary>
        /// <param name="annotations">The annotations.</param>
        public void RemoveRange(System.Collections.Generic.IEnumerable<Annotation> annotations)
        {
            foreach (Annotation annotation in annotations)
            {
                // Each item is removed on its own, so an item not in the list is passed over by
                // Remove without stopping the loop.
                this.Remove(annotation);
            }
        }
    }

    #region Specific annotation types

    #region Attachment

    /// <summary>
    /// Annotation that contains attachments
    /// </summary>
    public class AttachmentAnnotation : Annotation
    {
        #region Properties

        /// <summary>
        /// The x-coordinate.
        /// </summary>
        public int X;
        /// <summary>
        /// The y-coordinate.
        /// </summary>
        public int Y;

        /// <summary>
        /// The mime type
        /// </summary>
        public string MimeType;

        /// <summary>
        /// An icon for the attachment 
        /// </summary>
        public byte[] Icon;

        /// <summary>
        /// The length of the icon in bytes
        /// </summary>
        public int IconLength;

        /// <summary>
        /// The data of the attachment
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// The length of the data of the attachment
        /// </summary>
        public int DataLength;

        /// <summary>
        /// The filename of the attachment
        /// </summary>
        public string Filename;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an attachment annotation
        /// </summary>
        public AttachmentAnnotation()
        {
            // set the default values
            this.Icon = null;
            // Data and Icon stay null until set; SaveProperties writes a null one as IsNil="1".
            this.Data = null;

            this.DataLength = 0;
            this.IconLength = 0;
            this.AnnotationType = BPAnnotationTypeEx.bpAttachment;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        protected internal override void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("Left", Convert.ToString(this.X));
            writer.WriteAttribute("Top", Convert.ToString(this.Y));
            writer.WriteAttribute("MimeType", this.MimeType);
            writer.WriteAttribute("Filename", this.Filename);
            // The attachment's fields are not copied by Clone, so a clone keeps the constructor
            // defaults.
            if (this.Icon == null)
            {
                // Write a null value
                writer.WriteStartElement("Icon", "");
                writer.WriteAttribute("IsNil", "1");
            }
            else
            {
                string strIcon = Convert.ToBase64String(this.Icon);
                // The base64 text is passed as the element's content, which LoadProperties reads
                // back with ReadData.
                writer.WriteStartElement("Icon", strIcon);
            }
            writer.WriteEndElement();
            if (this.Data == null)
            {
                // Write a nil value
                writer.WriteStartElement("Data", "");
                writer.WriteAttribute("IsNil", "1");
            }
            else
            {
                // Data is written with line breaks every 76 characters; FromBase64String skips
                // that whitespace when reading.
                string strData = Convert.ToBase64String(this.Data, Base64FormattingOptions.InsertLineBreaks);
                writer.WriteStartElement("Data", strData);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        protected internal override void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.X = Convert.ToInt32(reader.ReadAttribute("Left"));
            this.Y = Convert.ToInt32(reader.ReadAttribute("Top"));
            this.MimeType = reader.ReadAttribute("MimeType");
            this.Filename = reader.ReadAttribute("Filename");
            if (reader.FindElement("Icon"))
            {
                if (reader.ReadAttribute("IsNil") != "1")
                {
                    // get the base64 encoded icon
                    string strIcon = reader.ReadData();

                    // The - sign is appended when SGML is converted to XML, we have to remove it first.
                    int equalPos = strIcon.LastIndexOf("=");
                    // Cuts everything after the last '=' padding; with no padding only trailing
                    // '-' are trimmed. E.g. "QUJD-" has no '=' and becomes "QUJD".
                    string trimmedStr = equalPos >= 0 ? strIcon.Substring(0, equalPos + 1) : strIcon.TrimEnd('-');

                    try
                    {
                        // On a FormatException Icon keeps its old value, and IconLength is not
                        // updated here in either case.
                        this.Icon = System.Convert.FromBase64String(trimmedStr);
                    }
                    catch (FormatException)
                    {
                        // ignore any format exceptions
                    }
                }
            }
            if (reader.FindElement("Data"))
            {
                if (reader.ReadAttribute("IsNil") != "1")
                {
                    // get the base64 encoded data
                    string strData = reader.ReadData();
                    try
                    {
                        // If decoding fails, Data and DataLength keep their previous values.
                        this.Data = Convert.FromBase64String(strData);
                        this.DataLength = this.Data.Length;
                    }
                    catch (FormatException)
                    {
                        // ignore any format exceptions
                    }
                }
            }
        }

        #endregion
    }

    #endregion

    #region Bitmap

    /// <summary>
    /// Annotation that displays in bitmap format 
    /// </summary>
    public class BitmapAnnotation : TextboxAnnotation
    {
        #region Properties

        /// <summary>
        /// The rotation of the bitmap
        /// </summary>
        [CLSCompliant(false)]
        public BPRotation Rotation;

        /// <summary>
        /// Kept private so the Data setter can keep DataLength in step.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// The length in bytes of the data in bitmap format
        /// </summary>
        public int DataLength;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a bitmap annotation
        /// </summary>
        public BitmapAnnotation()
            : base()
        {
            this.Rotation = BPRotation.BPRotate0;
            this.DataLength = 0;
            this.AnnotationType = BPAnnotationTypeEx.bpBitmap;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The binary contents of the bitmap
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
                // Setting null leaves DataLength at its last value.
                if (this.data != null)
                {
                    this.DataLength = value.Length;
                }
            }
        }

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            // Convert.ToString on an enum gives its name, so LoadProperties uses Enum.Parse on a
            // name.
            writer.WriteAttribute("Rotation", Convert.ToString(this.Rotation));
            if (this.Data == null)
            {
                // Write a null value
                writer.WriteStartElement("Data", "");
                writer.WriteAttribute("IsNil", "1");
            }
            else
            {
                string strData = Convert.ToBase64String(this.Data);
                writer.WriteStartElement("Data", strData);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);

            // Attributes
            string rotation = reader.ReadAttribute("Rotation");
            // Throws when the attribute is missing or names no BPRotation value, and stops the
            // rest of the load.
            this.Rotation = (BPRotation)Enum.Parse(typeof(BPRotation), rotation);

            // Data
            if (reader.FindElement("Data"))
            {
                if (reader.ReadAttribute("IsNil") != "1")
                {
                    // get the base64 encoded data
                    string strData = reader.ReadData();
                    try
                    {
                        // Goes through the Data property so DataLength follows the decoded length.
                        this.Data = Convert.FromBase64String(strData);
                    }
                    catch (FormatException)
                    {
                        // ignore any format exceptions
                    }
                }
            }
        }
        #endregion
    }

    #endregion

    #region Callout

    /// <summary>
    /// An annotation that is displayed in a callout window.
    /// </summary>
    public class CalloutAnnotation : TextboxAnnotation
    {
        #region Properties

        /// <summary>
        /// The callout annotation focus x
        /// </summary>
        public int FocusX;

        /// <summary>
        /// The callout annotation focus y
        /// </summary>
        public int FocusY;

        /// <summary>
        /// The callout annotation focus style
        /// </summary>
        public int FocusStyle;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a callout annotation
        /// </summary>
        public CalloutAnnotation()
            : base()
        {
            this.AnnotationType = BPAnnotationTypeEx.bpCallout;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("FocusX", Convert.ToString(this.FocusX));
            writer.WriteAttribute("FocusY", Convert.ToString(this.FocusY));
            writer.WriteAttribute("FocusStyle", Convert.ToString(this.FocusStyle));
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.FocusX = Convert.ToInt32(reader.ReadAttribute("FocusX"));
            this.FocusY = Convert.ToInt32(reader.ReadAttribute("FocusY"));
            this.FocusStyle = Convert.ToInt32(reader.ReadAttribute("FocusStyle"));
        }
        #endregion
    }

    #endregion

    #region LfAnnotationData

    /// <summary>
    /// The Obnevio-specific data for annotations
    /// </summary>
    public class LfAnnotationData
    {
        /// <summary>
        /// Base annotation data
        /// </summary>
        public int Id;

        /// <summary>
        /// The comment.
        /// </summary>
        public string Comment;

        /// <summary>
        /// The page number the annotation is displayed on.
        /// </summary>
        public int PageNumber;

        /// <summary>
        /// True if the annotation is private.
        /// </summary>
        public bool IsPrivate;

        /// <summary>
        /// True if the annotation is protected.
        /// </summary>
        public bool IsProtected;

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        public void SaveProperties(IBPXMLMarkup writer)
        {
            writer.WriteAttribute("Id", this.Id.ToString());
            writer.WriteAttribute("Comment", this.Comment);
            writer.WriteAttribute("PageNumber", this.PageNumber.ToString());
            // Stored negated as IsPublic: a private annotation writes "0".
            writer.WriteAttribute("IsPublic", this.IsPrivate ? "0" : "1");
            writer.WriteAttribute("IsProtected", this.IsProtected ? "1" : "0");
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        public void LoadProperties(IBPXMLMarkup reader)
        {
            this.Id = Convert.ToInt32(reader.ReadAttribute("Id"));
            this.Comment = reader.ReadAttribute("Comment");
            this.PageNumber = Convert.ToInt32(reader.ReadAttribute("PageNumber"));
            // Only "0" counts as private; a missing or other value loads as public.
            this.IsPrivate = (reader.ReadAttribute("IsPublic") == "0");
            this.IsProtected = (reader.ReadAttribute("IsProtected") == "1");
        }

        /// <summary>
        /// Create a deep clone of the current instance.
        /// </summary>
        /// <returns></returns>
        virtual public LfAnnotationData Clone()
        {
            try
            {
                // Returns null if the runtime type has no public parameterless constructor or
                // copying fails.
                LfAnnotationData clone = (LfAnnotationData)System.Activator.CreateInstance(this.GetType());
                clone.Id = this.Id;
                clone.Comment = this.Comment;
                clone.PageNumber = this.PageNumber;
                clone.IsPrivate = this.IsPrivate;
                clone.IsProtected = this.IsProtected;
                return clone;
            }
            catch
            {
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// The Obnevio-specific data for common stamps
    /// </summary>
    public class LfCommonStampData
    {
        /// <summary>
        /// The common stamp id
        /// </summary>
        public int Id;

        /// <summary>
        /// The name
        /// </summary>
        public string Name;

        /// <summary>
        /// if is public
        /// </summary>
        public bool IsPublic;

        /// <summary>
        /// the repository
        /// </summary>
        public string Repository;

        /// <summary>
        /// the owner
        /// </summary>
        public string Owner;

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        public virtual void SaveProperties(IBPXMLMarkup writer)
        {
            writer.WriteAttribute("Id", this.Id.ToString());
            writer.WriteAttribute("Repository", this.Repository);
            writer.WriteAttribute("IsPublic", this.IsPublic ? "1" : "0");
            writer.WriteAttribute("Name", this.Name);
            writer.WriteAttribute("Owner", this.Owner);
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        public virtual void LoadProperties(IBPXMLMarkup reader)
        {
            this.Id = Convert.ToInt32(reader.ReadAttribute("Id"));
            this.Repository = reader.ReadAttribute("Repository");
            // Only "1" counts as public; anything else loads as false.
            this.IsPublic = (reader.ReadAttribute("IsPublic") == "1");
            this.Owner = reader.ReadAttribute("Owner");
            this.Name = reader.ReadAttribute("Name");
        }
        #endregion
    }
    #endregion

    #region Line

    /// <summary>
    /// An annotation in the form of a line
    /// </summary>
    public class LineAnnotation : MultiPointAnnotation
    {
        #region Properties

        /// <summary>
        /// The end color of the line gradient. Can be left as Color.Empty to keep drawing code
        /// simpler.
        /// </summary>
        public Color EndColor;
        /// <summary>
        /// the begin style of the line
        /// </summary>
        public int BeginStyle;    
        /// <summary>
        /// the end style of the line
        /// </summary>
        public int EndStyle;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a line annotation
        /// </summary>
        public LineAnnotation()
            : base()
        {
            // Color.Empty turns into 0 under ColorTranslator.ToOle, so after a save and load it
            // comes back as black, not Empty.
            this.EndColor = Color.Empty;
            this.AnnotationType = BPAnnotationTypeEx.bpLine;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("EndColor", Convert.ToString(ColorTranslator.ToOle(this.EndColor)));
            writer.WriteAttribute("BeginStyle", Convert.ToString(this.BeginStyle));
            writer.WriteAttribute("EndStyle", Convert.ToString(this.EndStyle));
            // Points are written after the line attributes, giving the Points child element;
            // LoadProperties reads them in the same order.
            base.SavePoints(writer);
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.EndColor = ColorTranslator.FromOle(Convert.ToInt32(reader.ReadAttribute("EndColor")));
            this.BeginStyle = Convert.ToInt32(reader.ReadAttribute("BeginStyle"));
            this.EndStyle = Convert.ToInt32(reader.ReadAttribute("EndStyle"));
            base.LoadPoints(reader);
        }

        #endregion
    }
    #endregion

    #region LinkedAnnotation

    /// <summary>
    /// Base class for annotations that are linked to document text
    /// </summary>
    public class LinkedAnnotation : Annotation
    {
        #region Properties
        /// <summary>
        /// Collection of source rectangles of the linked text.
        /// </summary>
        public System.Collections.Generic.List<Rectangle> Rectangles;

        /// <summary>
        /// The starting linked word or character index
        /// </summary>
        public int Start;

        /// <summary>
        /// The ending linked word or character index. The ending index of linked text. If less than zero until rectangle is set.
        /// </summary>
        public int End;

        /// <summary>
        /// The color of the annotation
        /// </summary>
        public Color Color;

        /// <summary>
        /// The text of the linked word or character 
        /// </summary>
        public string Text;

        /// <summary>
        /// The text direction of linked text
        /// </summary>
        public int Direction;
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a linked annotation
        /// </summary>
        public LinkedAnnotation()
            : base()
        {
            // -1 means not linked to text; ShouldSave then needs a rectangle with positive size.
            this.Start = -1;
            this.End = -1;
            this.Color = Color.FromArgb(0, 0, 0);
            this.Rectangles = new System.Collections.Generic.List<Rectangle>();
            this.AnnotationType = BPAnnotationTypeEx.bpHighlight;
            this.Text = string.Empty;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets a value indicating whether this annotation should be saved.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this annotation is linked or has valid rectangles; otherwise, <c>false</c>.
        /// </value>
        override protected internal bool ShouldSave
        {
            get
            {
                // Annotations that are linked are always valid
                if (this.End > -1)
                {
                    return true;
                }
                else
                {
                    // If an annotation is not linked, then it is only valid when it has at least one valid rectangle
                    return this.Rectangles.Exists(
                        delegate(Rectangle x)
                        {
                            return x.Width > 0 && x.Height > 0;
                        }
                        );
                }
            }
        }

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            int i;
            Rectangle r;
            base.SaveProperties(writer);

            // Linked rubber band rectangles
            writer.WriteStartElement("Linked", "");
            writer.WriteAttribute("Start", Convert.ToString(this.Start));
            writer.WriteAttribute("End", Convert.ToString(this.End));
            writer.WriteAttribute("Text", this.Text);
            writer.WriteAttribute("Direction", Convert.ToString(this.Direction));
            string c = Convert.ToString(ColorTranslator.ToOle(this.Color));
            writer.WriteAttribute("Color", c);
            writer.WriteStartElement("Rectangles", string.Empty);
            for (i = 0; i < this.Rectangles.Count; i++)
            {
                r = (Rectangle)this.Rectangles[i];
                // Rectangles with zero or negative width or height are dropped from the markup, so
                // they are gone after a load.
                if ((r.Height > 0) && (r.Width > 0))
                {
                    writer.WriteStartElement("Rectangle", string.Empty);
                    // Saved as edges, not size; LoadProperties works out Width = Right - Left and
                    // Height = Bottom - Top.
                    writer.WriteAttribute("Top", Convert.ToString(r.Top));
                    writer.WriteAttribute("Bottom", Convert.ToString(r.Bottom));
                    writer.WriteAttribute("Left", Convert.ToString(r.Left));
                    writer.WriteAttribute("Right", Convert.ToString(r.Right));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);

            // Linked rubber band rectangles
            if (reader.FindElement("Linked"))
            {
                int left;
                int bottom;
                this.Start = Convert.ToInt32(reader.ReadAttribute("Start"));
                this.End = Convert.ToInt32(reader.ReadAttribute("End"));
                this.Text = reader.ReadAttribute("Text");
                // Direction may be missing or not a number and then falls back to 0, unlike the
                // other attributes, which throw.
                if (!(int.TryParse(reader.ReadAttribute("Direction"), out Direction)))
                {
                    Direction = 0;
                }
                this.Color = ColorTranslator.FromOle(Convert.ToInt32((string)reader.ReadAttribute("Color")));
                if (reader.FindElement("Rectangles"))
                {
                    int top;
                    // A struct, so each Add stores a copy and reusing r in the loop is fine.
                    Rectangle r = new Rectangle();
                    int right;
                    // Clears only when a Rectangles element exists; without one the existing list
                    // stays.
                    this.Rectangles.Clear();
                    if (reader.FindChild("Rectangle"))
                    {
                        do
                        {
                            top = Convert.ToInt32(reader.ReadAttribute("Top"));
                            r.Y = top;
                            bottom = Convert.ToInt32(reader.ReadAttribute("Bottom"));
                            left = Convert.ToInt32(reader.ReadAttribute("Left"));
                            r.X = left;
                            right = Convert.ToInt32(reader.ReadAttribute("Right"));
                            // E.g. Top 10, Bottom 30, Left 5, Right 25 gives a 20 by 20 rectangle
                            // at (5,10).
                            r.Height = bottom - top;
                            r.Width = right - left;
                            this.Rectangles.Add(r);
                        }
                        while (reader.FindSibling("Rectangle"));
                    }
                }
            }
        }
        #endregion
    }
    #endregion

    #region MultiPointAnnotation

    /// <summary>
    /// Base class for annotation types containing multiple points
    /// </summary>
    public class MultiPointAnnotation : StyledAnnotation
    {
        #region Properties

        /// <summary>
        /// A collection of the points
        /// </summary>
        public System.Collections.Generic.List<Point> Points = new System.Collections.Generic.List<Point>();

        #endregion
        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        virtual protected void SavePoints(IBPXMLMarkup writer)
        {
            writer.WriteStartElement("Points", "");
            int i;
            for (i = 0; i < Points.Count; i++)
            {
                Point p = (Point)this.Points[i];
                writer.WriteStartElement("Point", "");
                writer.WriteAttribute("Left", Convert.ToString(p.X));
                writer.WriteAttribute("Top", Convert.ToString(p.Y));
                writer.WriteEndElement();	// </Point>
            }
            writer.WriteEndElement();		// </Points> 
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        virtual protected void LoadPoints(IBPXMLMarkup reader)
        {
            if (reader.FindElement("Points"))
            {
                // Existing points are replaced only when a Points element is present.
                this.Points.Clear();
                if (reader.FindChild("Point"))
                {
                    do
                    {
                        Point p = new Point();
                        p.X = Convert.ToInt32(reader.ReadAttribute("Left"));
                        p.Y = Convert.ToInt32(reader.ReadAttribute("Top"));
                        this.Points.Add(p);
                    }
                    while (reader.FindSibling("Point"));
                }
            }
        }

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
        }
        #endregion
    }
    #endregion

    #region Rectangle

    /// <summary>
    /// An annotation of a rectangle
    /// </summary>
    public class RectangleAnnotation : TextboxAnnotation
    {
        #region Fields
        private int boxStyle;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a rectangle
        /// </summary>
        public RectangleAnnotation()
            : base()
        {
            this.AnnotationType = BPAnnotationTypeEx.bpRectangle;
        }

        /// <summary>
        /// Creates a rectangle with the specified location and size
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="size">The size.</param>
        public RectangleAnnotation(Point location, Size size)
            : base(location, size)
        {
            this.AnnotationType = BPAnnotationTypeEx.bpRectangle;
        }

        /// <summary>
        /// Creates a rectangle in the specified region
        /// </summary>
        /// <param name="region">The region.</param>
        public RectangleAnnotation(Rectangle region)
            : base(region)
        {
            this.AnnotationType = BPAnnotationTypeEx.bpRectangle;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the box style.
        /// </summary>
        /// <value>
        /// The box style.
        /// </value>
        virtual public int BoxStyle
        {
            get { return this.boxStyle; }
            set { this.boxStyle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [do not draw text].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [do not draw text]; otherwise, <c>false</c>.
        /// </value>
        virtual public bool DoNotDrawText
        {
            get
            {
                return this.HasState(AnnotationDesignState.DoNotDrawText);
            }
            set
            {
                this.SetState(AnnotationDesignState.DoNotDrawText, value);
            }
        }
        #endregion


        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            RectangleAnnotation a = (RectangleAnnotation)base.Clone();
            if (a != null)
            {
                // BoxStyle is copied by hand because the base Clone does not know about it;
                // DoNotDrawText comes through the copied state flags.
                a.BoxStyle = this.BoxStyle;
            }
            return a;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("BoxStyle", Convert.ToString(BoxStyle));
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.BoxStyle = Convert.ToInt32(reader.ReadAttribute("BoxStyle"));
        }
        #endregion
    }
    #endregion

    #region Redaction

    /// <summary>
    /// An annotation of a redaction
    /// </summary>
    public class RedactionAnnotation : LinkedAnnotation
    {
        #region Constructors

        /// <summary>
        /// Creates a redaction
        /// </summary>
        public RedactionAnnotation()
            : base()
        {
            // Redactions start see-through; IsSeeThru can clear it.
            this.SetState(AnnotationDesignState.SeeThru, true);
            this.AnnotationType = BPAnnotationTypeEx.bpBlackout;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the redaction is see through.
        /// </summary>
        /// <value><c>true</c> if is see through; otherwise, <c>false</c>.</value>
        public bool IsSeeThru
        {
            get { return this.HasState(AnnotationDesignState.SeeThru); }
            set { this.SetState(AnnotationDesignState.SeeThru, value); }
        }
        #endregion
    }
    #endregion

    #region Stamp

    /// <summary>
    /// An annotation of a Stamp
    /// </summary>
    public class StampAnnotation : BitmapAnnotation
    {
        /// <summary>Is this a custom stamp.</summary>
        public bool IsCustomStamp { get; set; }
        #region Constructors

        /// <summary>
        /// Creates a Stamp
        /// </summary>
        public StampAnnotation()
            : base()
        {
            this.CommonStampData = null;
            this.AnnotationType = BPAnnotationTypeEx.bpStamp;
            this.IsCustomStamp = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The stamp data that is specific to Obnevio stamps
        /// </summary>
        public LfCommonStampData CommonStampData;
        #endregion

        #region Methods

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            // Written before the base attributes; the attribute order is kept the same in
            // LoadProperties.
            writer.WriteAttribute("IsCustom", this.IsCustomStamp ? "1" : "0");
            base.SaveProperties(writer);

            writer.WriteStartElement("StampData", "");
            if (this.CommonStampData != null)
            {
                this.CommonStampData.SaveProperties(writer);
            }
            else
            {
                // A null CommonStampData is written as IsNil="1" and keeps the value null after a
                // load.
                writer.WriteAttribute("IsNil", "1");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            // Anything other than "0", including a missing attribute, loads as a custom stamp.
            this.IsCustomStamp = reader.ReadAttribute("IsCustom") != "0";
            base.LoadProperties(reader);
            if (reader.FindElement("StampData"))
            {
                if (reader.ReadAttribute("IsNil") != "1")
                {
                    this.CommonStampData = new LfCommonStampData();
                    this.CommonStampData.LoadProperties(reader);
                }
            }
        }
        #endregion
    }
    #endregion

    #region Sticky Note

    /// <summary>
    /// An annotation of a sticky note
    /// </summary>
    public class StickyNoteAnnotation : Annotation
    {
        #region Properties

        /// <summary>
        /// Whether the note keeps history
        /// </summary>
        public bool KeepHistory;

        /// <summary>
        /// The the note color
        /// </summary>
        public Color Color;

        /// <summary>
        /// the note text
        /// </summary>
        public string Text;

        /// <summary>
        /// the x-coordinate of the top left corner of the sticky note
        /// </summary>
        public int X;

        /// <summary>
        /// the y-coordinate of the top left corner of the sticky note
        /// </summary>
        public int Y;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a Sticky note
        /// </summary>
        public StickyNoteAnnotation()
            : base()
        {
            this.KeepHistory = false;
            this.Color = Color.Empty;
            // -1 is the starting position until one is set or loaded.
            this.X = -1;
            this.Y = -1;
            this.Text = "";
            this.AnnotationType = BPAnnotationTypeEx.bpStickyNote;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Save the sticky note properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("Left", Convert.ToString(this.X));
            writer.WriteAttribute("Top", Convert.ToString(this.Y));
            writer.WriteAttribute("Text", this.Text);
            writer.WriteAttribute("Color", Convert.ToString(ColorTranslator.ToOle(this.Color)));
            writer.WriteAttribute("KeepHistory", this.KeepHistory ? "1" : "0");
        }

        /// <summary>
        /// load the sticky note properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.X = Convert.ToInt32(reader.ReadAttribute("Left"));
            this.Y = Convert.ToInt32(reader.ReadAttribute("Top"));
            this.Text = reader.ReadAttribute("Text");
            // The cast is a no-op for a string, and a non-numeric Color still throws.
            this.Color = ColorTranslator.FromOle(Convert.ToInt32((string)reader.ReadAttribute("Color")));
            this.KeepHistory = reader.ReadAttribute("KeepHistory") == "1";
        }
        #endregion
    }
    #endregion

    #region Styled annotation

    /// <summary>
    /// Base class for annotation types that support style properties
    /// </summary>
    public class StyledAnnotation : Annotation
    {
        #region Fields
        /// <summary>
        /// -1 is the "not set" value; it is saved and loaded as is.
        /// </summary>
        private int opacity = -1;
        private int thickness = -1;
        private int lineStyle = -1;
        private Color lineColor = Color.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a styled annotation
        /// </summary>
        public StyledAnnotation()
            : base()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the opacity (0-100). Use -1 to keep code simpler
        /// </summary>
        virtual public int Opacity
        {
            get { return this.opacity; }
            set { this.opacity = value; }
        }

        /// <summary>
        /// Gets or sets the thickness of the line (size in pixels)
        /// </summary>
        virtual public int Thickness
        {
            get { return this.thickness; }
            set { this.thickness = value; }
        }

        /// <summary>
        /// Gets or sets the line style.
        /// </summary>
        virtual public int LineStyle
        {
            get { return this.lineStyle; }
            set { this.lineStyle = value; }
        }

        /// <summary>
        /// Gets or sets the line color.
        /// </summary>
        virtual public Color LineColor
        {
            get { return this.lineColor; }
            set { this.lineColor = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            StyledAnnotation sa = (StyledAnnotation)base.Clone();
            if (sa != null)
            {
                sa.Opacity = this.Opacity;
                sa.Thickness = this.Thickness;
                sa.LineStyle = this.LineStyle;
                sa.LineColor = this.LineColor;
            }
            return sa;
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        override protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);
            this.Opacity = Convert.ToInt32(reader.ReadAttribute("Opacity"));
            this.Thickness = Convert.ToInt32(reader.ReadAttribute("Thickness"));
            this.LineStyle = Convert.ToInt32(reader.ReadAttribute("LineStyle"));
            // An empty LineColor is saved as 0 and comes back as black.
            this.LineColor = ColorTranslator.FromOle(Convert.ToInt32((string)reader.ReadAttribute("LineColor")));
        }

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        override protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);
            writer.WriteAttribute("Opacity", Convert.ToString(this.Opacity));
            writer.WriteAttribute("Thickness", Convert.ToString(this.Thickness));
            writer.WriteAttribute("LineStyle", Convert.ToString(this.LineStyle));
            writer.WriteAttribute("LineColor", Convert.ToString(ColorTranslator.ToOle(this.LineColor)));
        }
        #endregion
    }
    #endregion

    #endregion
}
