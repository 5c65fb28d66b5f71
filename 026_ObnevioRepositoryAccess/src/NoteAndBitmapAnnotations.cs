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
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Position", position);
            info.AddValue("Text", text);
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
                if (value != text)
                {
                    text = value ?? string.Empty;
                    SetModified();
                }
            }
        }

        protected internal override void CopyFrom(AnnotationBase src)
        {
            NoteAnnotation note = src as NoteAnnotation;
            if (note != null && !IsModified)
            {
                position = note.position;
                text = note.text;
            }
            base.CopyFrom(src);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            writer.WriteAttributeString("x", position.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y", position.Y.ToString(CultureInfo.InvariantCulture));
        }

        internal override void WriteElements(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteElements(writer, lfVer);
            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", text);
        }

        internal override void FromXml(XmlReader reader)
        {
            if (!reader.MoveToFirstAttribute())
                return;
            do
            {
                FromAttribute(reader);
                if (reader.LocalName == "x")
                    position.X = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "y")
                    position.Y = XmlConvert.ToInt32(reader.Value);
                else if (reader.LocalName == "text")
                    text = reader.Value;
            }
            while (reader.MoveToNextAttribute());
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
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Coordinates", coordinates);
            info.AddValue("ImageData", imageData);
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

        /// <summary>The image, as the bytes of an image file.</summary>
        public byte[] ImageData
        {
            get { return imageData; }
            set
            {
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
                imageData = bitmap.imageData;
            }
            base.CopyFrom(src);
        }

        internal override void WriteAttributes(XmlWriter writer, LFVersion lfVer)
        {
            base.WriteAttributes(writer, lfVer);
            writer.WriteAttributeString("x1", coordinates.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y1", coordinates.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("x2", coordinates.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y2", coordinates.Bottom.ToString(CultureInfo.InvariantCulture));
            if (imageData != null)
                writer.WriteAttributeString("data", Convert.ToBase64String(imageData));
        }

        internal override void FromXml(XmlReader reader)
        {
            if (!reader.MoveToFirstAttribute())
                return;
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
                    case "data": imageData = Convert.FromBase64String(reader.Value); break;
                }
            }
            while (reader.MoveToNextAttribute());
            reader.MoveToElement();
            coordinates = new LfRectangle(x1, y1, x2 - x1, y2 - y1);
        }
    }

    /// <summary>How much of a template a refresh reads (query parameter "l").</summary>
    internal enum TemplateRefreshLevel
    {
        CompleteRefresh = 0,
        EntryCountOnly = 1,
    }
}
