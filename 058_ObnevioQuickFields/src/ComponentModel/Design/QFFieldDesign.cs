using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A design container for the QuickFields engine XML designer.
    /// </summary>
    public class QFFieldDesign : BPFieldDesign
    {
        /// <summary>
        /// Null means the field has no zoom region; writing and copying both skip it then.
        /// </summary>
        ZoomField zoomField;

        public ZoomField ZoomField
        {
            get { return zoomField; }
            set { zoomField = value; }
        }

        /// <summary>
        /// Creates a new instance of the QFFieldDesign object.
        /// </summary>
        public QFFieldDesign()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of the QFFieldDesign object.
        /// </summary>
        /// <param name="designedField"></param>
        public QFFieldDesign(FieldProperties designedField)
            : base(designedField)
        {
        }

        /// <summary>
        /// Initializes a new instance of the QFFieldDesign object that is a copy of the provided design.
        /// </summary>
        /// <param name="design">The design to copy.</param>
        public QFFieldDesign(BPFieldDesign design)
            : base(design)
        {
            // Only a QFFieldDesign source carries a zoom field; other designs copy without one.
            QFFieldDesign qfDesigner = design as QFFieldDesign;
            if ((qfDesigner != null) && (qfDesigner.ZoomField != null))
            {
                // A deep copy, so editing the copy's region does not move the original's.
                zoomField = new ZoomField(qfDesigner.zoomField);
            }
        }

        /// <summary>
        /// Writes this field design to the specified XML writer.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteXmlProperties(writer, provider);

            if (zoomField != null)
            {
                // Fractions are recomputed just before writing so the saved XML matches the
                // current sample page size.
                UpdateZoomFieldFractions(provider);
                zoomField.WriteXml(writer, provider);
            }
        }

        /// <summary>
        /// Read any element from the xml reader at this level, to rehydrate this field design.
        /// </summary>
        /// <param name="reader">The XmlReader to read from.</param>
        /// <param name="version">The version of the reader.</param>
        /// <param name="provider">The service provider. May be null.</param>
        protected override void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadXmlProperties(reader, version, provider);
            // The base read leaves the reader on the next element; a missing ZoomField element
            // here means the design has no zoom region.
            if (reader.Name == ZoomField.XmlElementName)
            {
                zoomField = new ZoomField();
                zoomField.ReadXml(reader, version, provider);
            }
            else
            {
                // Reset so a reused design does not keep a zoom field from an earlier read.
                zoomField = null;
            }
        }

        /// <summary>
        /// Updates the zoom field's fractions relative to the provided rectangle.
        /// </summary>
        /// <param name="provider"></param>
        private void UpdateZoomFieldFractions(IServiceProvider provider)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // When the provider does not supply a DocumentClass, the fractions are left as they
            // were.
            DocumentClass documentClass = provider.GetService(typeof(ISupportConnections)) as DocumentClass;
#pragma warning restore CS0618 // Type or member is obsolete

            if (documentClass != null)
            {
                // With no sample images loaded there is no page size, so zeroed fractions are
                // saved instead of stale ones.
                if (0 == documentClass.SampleImages.Count) // View Sample Images must be pressed for SampleImages to be filled
                {
                    zoomField.ClearFractions();
                    return;
                }

                Image image = documentClass.SampleImages.DefaultSampleImage.Image;
                // PageNumber is 1-based; CurrentPageZoom (-1) or an out-of-range page falls back
                // to the default sample image.
                if (zoomField.PageNumber > 0 && zoomField.PageNumber <= documentClass.SampleImages.Count)
                {
                    image = documentClass.SampleImages[zoomField.PageNumber - 1].Image;
                }

                if (image != null)
                {
                    // For example, a region at Top 300 on a 3000-pixel-high page gives TopFraction
                    // 0.1.
                    zoomField.UpdateFractions(image.Height, image.Width);
                    return;
                }

                // A page without an image gets zero fractions rather than keeping old ones.
                zoomField.ClearFractions();
            }
        }    
    }
}
