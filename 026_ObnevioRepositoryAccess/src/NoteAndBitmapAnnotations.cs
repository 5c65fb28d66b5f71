using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Xml;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A sticky note: a text shown at a point of the page (attributes x, y; the text as the "text"
    /// element, or attribute as the server sends it).
    /// </summary>
    [Serializable]
    public class NoteAnnotation : AnnotationBase, ISerializable
    {
        private LfPoint position;
        private string text = string.Empty;
        private LfColor color = LfColor.YELLOW;
        private bool keepHistory;

        public NoteAnnotation()
        {
            AnnotationType = AnnotationType.Note;
        }

        public NoteAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            AnnotationType = AnnotationType.Note;
        }

        protected NoteAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            position = (LfPoint)info.GetValue("Position", typeof(LfPoint));
            text = info.GetString("Text");
            color = (LfColor)info.GetValue("Color", typeof(LfColor));
            keepHistory = info.GetBoolean("KeepHistory");
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Position", position);
            info.AddValue("Text", text);
            info.AddValue("Color", color);
            info.AddValue("KeepHistory", keepHistory);
        }

        public LfPoint Position
        {
            get { return position; }
            set
            {
                if (!value.Equals(position))
                {
                    position = value;
                    SetModified();
                }
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                // The comparison runs before the null is replaced. Setting null when text is ""
                // therefore calls SetModified even though text stays "".
                if (value != text)
                {
                    text = value ?? string.Empty;
                    SetModified();
                }
            }
        }

        /// <summary>The colour of the note (attribute "color").</summary>
        public LfColor Color
        {
            get { return color; }
            set
            {
                if (value != color)
                {
                    color = value;
                    SetModified();
                }
            }
        }

        /// <summary>Whether the note keeps the history of its text (attribute "keephist").</summary>
        public bool KeepHistory
        {
            get { return keepHistory; }
            set
            {
                if (value != keepHistory)
                {
                    keepHistory = value;
                    SetModified();
                }
            }
        }

        protected internal override void CopyFrom(AnnotationBase src)
        {
            NoteAnnotation note = src as NoteAnnotation;
            // When this note has unsaved changes, its own fields are kept and only the base state
            // is copied. Pending edits are not overwritten by the source.
            if (note != null && !IsModified)
            {
                position = note.position;
                text = note.text;
                color = note.color;
                keepHistory = note.keepHistory;
            }
            base.CopyFrom(src);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            // Invariant culture keeps the numbers free of culture-specific formatting, so they
            // parse back with XmlConvert.
            writer.WriteAttributeString("x", position.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y", position.Y.ToString(CultureInfo.InvariantCulture));
            // Written as a BGR string and read back at the color attribute as a base-16 number
            // through FromBgr. Both sides must use the same layout.
            writer.WriteAttributeString("color", ProtocolUtil.BgrStringFromColor(color));
            writer.WriteAttributeString("keephist", keepHistory ? "1" : "0");
        }

        internal override void WriteElements(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteElements(writer, lfVer);
            // The text is written as an element in this namespace, but FromXml takes the text only
            // from an attribute named "text".
            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", text);
        }

        internal override void FromXml(XmlReader reader)
        {
            // An element with no attributes leaves every field unchanged.
            if (!reader.MoveToFirstAttribute())
                return;
            do
            {
                // Every attribute is passed to the base first, so base attributes are read even
                // though this loop ignores them.
                FromAttribute(reader);
                if (reader.LocalName == "x")
                    position.X = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "y")
                    position.Y = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "text")
                    text = reader.Value;
                else if (reader.LocalName == "color")
                    color = LfColor.FromBgr(Convert.ToInt32(reader.Value, 16));
                else if (reader.LocalName == "keephist")
                    keepHistory = reader.Value == "1";
            }
            while (reader.MoveToNextAttribute());
            // Returns the reader to the element so the caller continues from where it expects.
            reader.MoveToElement();
        }
    }

    /// <summary>
    /// An image placed on a page (attributes x1, y1, x2, y2; the image bytes base64-encoded in
    /// the "data" attribute).
    /// </summary>
    [Serializable]
    public class BitmapAnnotation : AnnotationBase, ISerializable
    {
        private LfRectangle coordinates;
        private byte[] imageData;
        private int rotation;
        /// <summary>
        /// A new bitmap is fully opaque until Opacity is set.
        /// </summary>
        private int opacity = 100;

        public BitmapAnnotation()
        {
            AnnotationType = AnnotationType.Bitmap;
        }

        public BitmapAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            AnnotationType = AnnotationType.Bitmap;
        }

        protected BitmapAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            coordinates = (LfRectangle)info.GetValue("Coordinates", typeof(LfRectangle));
            imageData = (byte[])info.GetValue("ImageData", typeof(byte[]));
            rotation = info.GetInt32("Rotation");
            opacity = info.GetInt32("Opacity");
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Coordinates", coordinates);
            info.AddValue("ImageData", imageData);
            info.AddValue("Rotation", rotation);
            info.AddValue("Opacity", opacity);
        }

        public LfRectangle Coordinates
        {
            get { return coordinates; }
            set
            {
                if (value != coordinates)
                {
                    coordinates = value;
                    SetModified();
                }
            }
        }

        /// <summary>The top-left corner of the image on the page.</summary>
        public LfPoint Position
        {
            get { return new LfPoint(coordinates.X, coordinates.Y); }
            // The setter goes through Coordinates, so change tracking applies, and the current
            // size is kept.
            set { Coordinates = new LfRectangle(value, coordinates.Size); }
        }

        /// <summary>The size the image is drawn at.</summary>
        public LfSize Size
        {
            get { return coordinates.Size; }
            // Keeps the current top-left corner and replaces only the size.
            set { Coordinates = new LfRectangle(Position, value); }
        }

        /// <summary>The rotation angle of the image in degrees, 0 to 359.</summary>
        /// <exception cref="ArgumentOutOfRangeException">The angle is less than 0 or not less than 360.</exception>
        public int Rotation
        {
            get { return rotation; }
            set
            {
                // The range check comes before the equality check, so 360 throws even on a fresh
                // object. Callers must wrap angles themselves, for example 450 % 360 = 90.
                if (value < 0 || value >= 360)
                    throw new ArgumentOutOfRangeException("value");
                if (value != rotation)
                {
                    rotation = value;
                    SetModified();
                }
            }
        }

        /// <summary>The opacity of the image in percent, 0 to 100.</summary>
        /// <exception cref="ArgumentOutOfRangeException">The opacity is less than 0 or greater than 100.</exception>
        public int Opacity
        {
            get { return opacity; }
            set
            {
                if (value < 0 || value > 100)
                    throw new ArgumentOutOfRangeException("value");
                if (value != opacity)
                {
                    opacity = value;
                    SetModified();
                }
            }
        }

        /// <summary>The image, as the bytes of an image file.</summary>
        public byte[] ImageData
        {
            get { return imageData; }
            set
            {
                // There is no equality check, so every assignment marks the annotation modified.
                // The array is stored as given, so changing its bytes later does not mark
                // anything.
                imageData = value;
                SetModified();
            }
        }

        protected internal override void CopyFrom(AnnotationBase src)
        {
            BitmapAnnotation bitmap = src as BitmapAnnotation;
            if (bitmap != null && !IsModified)
            {
                coordinates = bitmap.coordinates;
                // The image array is shared with the source, not copied.
                imageData = bitmap.imageData;
                rotation = bitmap.rotation;
                opacity = bitmap.opacity;
            }
            base.CopyFrom(src);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            // Written as corners. FromXml rebuilds the size from them, for example x1 = 10 and x2
            // = 60 gives a width of 50.
            writer.WriteAttributeString("x1", coordinates.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y1", coordinates.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("x2", coordinates.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y2", coordinates.Bottom.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("rotation", XmlConvert.ToString(rotation));
            writer.WriteAttributeString("opacity", opacity.ToString(CultureInfo.InvariantCulture));
            // The data attribute is left out when there is no image. Reading such XML leaves
            // imageData as it was.
            if (imageData != null)
                writer.WriteAttributeString("data", Convert.ToBase64String(imageData));
        }

        internal override void FromXml(XmlReader reader)
        {
            if (!reader.MoveToFirstAttribute())
                return;
            // Missing corners default to 0. For example, only x2 = 40 and y2 = 30 gives a
            // rectangle at 0,0 of size 40 by 30.
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            do
            {
                FromAttribute(reader);
                switch (reader.LocalName)
                {
                    case "x1": x1 = XmlConvert.ToInt32(reader.Value); break;
                    case "y1": y1 = XmlConvert.ToInt32(reader.Value); break;
                    case "x2": x2 = XmlConvert.ToInt32(reader.Value); break;
                    case "y2": y2 = XmlConvert.ToInt32(reader.Value); break;
                    // Convert.FromBase64String throws FormatException for text that is not valid
                    // base64.
                    case "data": imageData = Convert.FromBase64String(reader.Value); break;
                    // Rotation and opacity are read straight into the fields. The range checks of
                    // the setters are not applied, and SetModified is not called.
                    case "rotation": rotation = XmlConvert.ToInt32(reader.Value); break;
                    case "opacity": opacity = XmlConvert.ToInt32(reader.Value); break;
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
            // The rectangle is built after the loop, so the corner attributes can arrive in any
            // order.
            coordinates = new LfRectangle(x1, y1, x2 - x1, y2 - y1);
        }
    }

    /// <summary>How much of a template a refresh reads (query parameter "l").</summary>
    internal enum TemplateRefreshLevel
    {
        /// <summary>
        /// These values are sent as the query parameter "l", so their numbers must not change.
        /// </summary>
        CompleteRefresh = 0,
        EntryCountOnly = 1,
    }
}
