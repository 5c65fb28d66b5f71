using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// Represents a <see cref="ProcessProxy"/> for use with the Crop Component.
    /// </summary>
    [SRDisplayName(nameof(Resources.CropProcessDisplayName))]
    [SRCategory(nameof(Resources.EnhancementsCategory))]
    [SRBitmap(nameof(Resources.CropIcon))]
    [SRDescription(nameof(Resources.CropProcessDesc))]
    [SRBeforeProcessImage(nameof(Resources.CropBeforeImage))]
    [SRAfterProcessImage(nameof(Resources.CropAfterImage))]
    [DesignerCategory("preprocess|identification")]
    public class CropProcessProxy : ProcessProxy
    {
        #region Variables

        /// <summary>
        /// Padding holds the four margins; left, top, right and bottom are each trimmed separately.
        /// </summary>
        private Padding region;

        #endregion

        /// <summary>
        /// Shares the engine component name with the border removal proxy, which publishes
        /// different properties.
        /// </summary>
        public CropProcessProxy() : base("BPPageFixClient91.Crop")
        {
            // Zero on every side, so a new crop leaves the page unchanged until edited.
            Region = new Padding(0);
        }

        #region Edit Panel Proxies

        /// <summary>
        /// Gets or sets the region padding used by this process.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("CropRegionDisplayName")]
        [SRInstructions("CropRegionInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PaddingEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("CropRegion_Title", "CropRegion_Text")]
        public Padding Region
        {
            get { return region; }
            set
            {
                if (region != value)
                {
                    var oldValue = region;
                    region = value;
                    OnPropertyChanged(nameof(Region), oldValue, value);
                }
            }
        }

        #endregion
        // OnReadSessionXmlProperties is be called by ReadSessionXml 
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read the base class...
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Read the region info...
            reader.ReadStartElement("RegionSelection");

            // Read the region...
            var top = int.Parse(reader.ReadElementString("Top"));
            // The Top, Bottom, Left, Right order matches the writer, not the Padding constructor's
            // order.
            var bottom = int.Parse(reader.ReadElementString("Bottom"));
            var left = int.Parse(reader.ReadElementString("Left"));
            var right = int.Parse(reader.ReadElementString("Right"));

            // Padding takes left, top, right, bottom, so the read values are reordered here.
            Region = new Padding(left, top, right, bottom);

            // Consumes the closing RegionSelection tag so the derived PageRange element follows.
            reader.ReadEndElement();
        }

        // OnWriteSessionXmlProperties is called by WriteSessionXml
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Call the base...
            base.OnWriteSessionXmlProperties(writer, provider);

            // Write out the region...
            writer.WriteStartElement("RegionSelection");
            // Reads the field directly; this is the same value the Region getter returns.
            writer.WriteElementString("Top", region.Top.ToString());
            writer.WriteElementString("Bottom", region.Bottom.ToString());
            writer.WriteElementString("Left", region.Left.ToString());
            writer.WriteElementString("Right", region.Right.ToString());
            writer.WriteEndElement();
        }

        // OnPublishProperties is called when we publish the process to XML
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Write the PropertyBag element and the base element....
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 4);

            // Write the zones...
            BPPropertyBagHelper.WritePropertyElement(writer, "TOP", Region.Top);
            // Publishes four properties, matching the count given to the property bag start
            // element.
            BPPropertyBagHelper.WritePropertyElement(writer, "BOTTOM", Region.Bottom);
            BPPropertyBagHelper.WritePropertyElement(writer, "LEFT", Region.Left);
            BPPropertyBagHelper.WritePropertyElement(writer, "RIGHT", Region.Right);

            // Close the PropertyBag element
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Retrieves a list of all available property names.
        /// </summary>
        /// <returns>The list of all available property names.</returns>
        public override System.Collections.Generic.List<string> GetPropertyNames()
        {
            var names = base.GetPropertyNames();
            names.Add(nameof(Region));
            return names;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve.</param>
        /// <returns>The specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == nameof(Region))
                return Region;

            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The value of the property to set.</param>
        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == nameof(Region))
                Region = (Padding)value;

            base.SetProperty(propertyName, value);
        }
    }
}
