using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    /// <summary>The image of a document page as an export source, with the annotations and watermarks drawn on it.</summary>
    internal class PageImage : IImageSource
    {
        readonly IDocumentContents document;
        readonly IPageContents page;

        public PageImage(IDocumentContents document, IPageContents page)
        {
            this.document = document;
            this.page = page;
            Watermarks = new List<WatermarkSpecification>();
        }

        public DocumentExporter Exporter { get; set; }
        public bool BlackoutRedactions { get; set; }
        public bool IncludeAnnotations { get; set; }
        public LfRectangle CropRectangle { get; set; }
        public int WatermarkIntensity { get; set; }
        public IList<WatermarkSpecification> Watermarks { get; set; }

        /// <summary>When set, the annotations drawn on the image instead of the page's own.</summary>
        internal List<AnnotationBase> annotations;

        /// <summary>The stored rotation of the page image (clockwise degrees).</summary>
        public PageRotation Rotation
        {
            get
            {
                // The angle is normalised so that -90 reads as 270. Angles that are not right
                // angles count as None.
                switch (((page.ImageRotationAngle % 360) + 360) % 360)
                {
                    case 90: return PageRotation.Clockwise;
                    case 180: return PageRotation.UpsideDown;
                    case 270: return PageRotation.Counterclockwise;
                    default: return PageRotation.None;
                }
            }
        }

        /// <summary>Colour output is needed when coloured annotations or watermarks are drawn on the page.</summary>
        public bool NeedTruecolor
        {
            get
            {
                // Any watermark forces colour, whether or not annotations are included.
                if (Watermarks != null && Watermarks.Count > 0)
                    return true;
                // Redactions alone do not need colour; every other included annotation does.
                return IncludeAnnotations && GetAnnotations().Any(a => !(a is RedactionAnnotation));
            }
        }

        public long ImageDataSize { get { return page.ImageDataSize; } }

        public object Source { get { return page; } }

        public ICollection<AnnotationBase> GetAnnotations()
        {
            // An override list is returned as it is, without the Exporter's filtering or extra
            // annotations.
            if (this.annotations != null)
                return this.annotations;
            // A fresh list is built on each call. The extra annotations are appended after
            // filtering, so the filter never removes them.
            List<AnnotationBase> annotations = page.GetAnnotations().ToList();
            if (Exporter != null)
            {
                Exporter.FilterOutAnnotation(annotations);
                Exporter.AppendExtraAnnotation(page, annotations);
            }
            return annotations;
        }

        public Stream GetStream()
        {
            return page.ReadPagePart(PagePart.Image);
        }
    }

    /// <summary>A page thumbnail as an export source: its image only.</summary>
    internal class ThumbnailImage : IImageSource
    {
        readonly Thumbnail thumbnail;

        public ThumbnailImage(Thumbnail thumbnail)
        {
            this.thumbnail = thumbnail;
        }

        public PageRotation Rotation { get { return PageRotation.None; } }
        public bool BlackoutRedactions { get { return false; } }
        public bool NeedTruecolor { get { return false; } }
        public bool IncludeAnnotations { get { return false; } }
        /// <summary>
        /// A thumbnail without data reports a size of 0.
        /// </summary>
        public long ImageDataSize { get { return thumbnail.Data == null ? 0 : thumbnail.Data.Length; } }
        public object Source { get { return thumbnail; } }
        public LfRectangle CropRectangle { get { return new LfRectangle(); } }
        public int WatermarkIntensity { get { return 0; } }
        /// <summary>
        /// A new empty list is returned on each call, so anything added to it is not kept.
        /// </summary>
        public IList<WatermarkSpecification> Watermarks { get { return new List<WatermarkSpecification>(); } }
        public ICollection<AnnotationBase> GetAnnotations() { return new List<AnnotationBase>(); }
        /// <summary>
        /// Missing data reads as an empty, read-only stream.
        /// </summary>
        public Stream GetStream() { return new MemoryStream(thumbnail.Data ?? new byte[0], false); }
    }
}
