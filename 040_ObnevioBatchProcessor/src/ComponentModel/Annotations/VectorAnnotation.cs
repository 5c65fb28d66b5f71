using System;
using System.Drawing;

using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
	/// <summary>
	/// Allows you to work with a page vector annotation.
	/// </summary>
	public class VectorAnnotation : MultiPointAnnotation
	{
        private Color fillColor;
        private int fillStyle;

        /// <summary> Initializes a new instance of the <see cref="VectorAnnotation"/> class. </summary>
        public VectorAnnotation()
        {
            AnnotationType = BPAnnotationTypeEx.bpPolygon;
        }

        /// <summary>
        /// Gets or sets the fill <see cref="Color"/> of this vector annotation.
        /// </summary>
        /// <value>The color of the fill.</value>
        public Color FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }

        /// <summary>
        /// Gets or sets a constant that represents the fill style for polygons.
        /// </summary>
        /// <value>The fill style.</value>
        public int FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        [CLSCompliant(false)]
        protected internal override void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);

            // FillColor is always written, but LoadProperties reads it back only when FillStyle is
            // nonzero.
            writer.WriteAttribute("FillStyle", fillStyle.ToString());
            writer.WriteAttribute("FillColor", ColorTranslator.ToOle(fillColor).ToString());

            // Points follow the fill attributes and the base settings; LoadProperties reads them
            // in the same order.
            SavePoints(writer);
        }

        [CLSCompliant(false)]
        protected internal override void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);

            if (!Int32.TryParse(reader.ReadAttribute("FillStyle"), out this.fillStyle))
            {
                fillStyle = 0;
            }

            // With fill style 0 the stored colour is skipped and the current fillColor is kept.
            if (fillStyle != 0)
            {
                String strTemp = reader.ReadAttribute("FillColor");

                // A missing attribute keeps the current colour; a present non-numeric value throws
                // from Convert.ToInt32.
                if (strTemp != null)
                {
                    fillColor = ColorTranslator.FromOle(Convert.ToInt32(strTemp));
                }
            }

            LoadPoints(reader);
        }
    }
}
