using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// Represents a <see cref="ProcessProxy"/> for use with the ColorSmoothing Component.
    /// </summary>
    [SRDisplayName(nameof(Resources.ColorSmoothingProcessDisplayName))]
    [SRCategory(nameof(Resources.EnhancementsCategory))]
    [SRBitmap(nameof(Resources.ColorSmoothIcon))]
    [SRDescription(nameof(Resources.ColorSmoothingProcessDesc))]
    [SRBeforeProcessImage(nameof(Resources.ColorSmoothingBeforeImage))]
    [SRAfterProcessImage(nameof(Resources.ColorSmoothingAfterImage))]
    [DesignerCategory("preprocess|identification")]
    public class ColorSmoothingProcessProxy : ZoneProcessProxy
    {
        #region Variables

        private int backgroundColorVariation;

        #endregion

        /// <summary>
        /// Uses a different engine component name from the crop and border proxies.
        /// </summary>
        public ColorSmoothingProcessProxy() : base("BPPageFixClient91.ColorSmoothing")
        {
            // Initialize the zone...
            Zones.Clear();
            // The whole effect is driven by one zone; Region always reads and writes Zones[0], so
            // the list must never be left empty.
            var zone = new Zone(new Point(0, 0), new Size(100, 100), Resources.ColorSmoothingProcessDisplayName);
            Zones.Add(zone);
            // Default tolerance of 20 within the edit control's 0 to 100 range.
            BackgroundColorVariation = 20;
        }

        #region Edit Panel Properties

        /// <summary>
        /// Gets or sets the region selection used by this process.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("ColorSmoothingRegionDisplayName")]
        [SRInstructions("ColorSmoothingRegionInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.RegionEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("ColorSmoothingRegion_Title", "ColorSmoothingRegion_Text")]
        public Rectangle Region
        {
            // Throws if Zones is empty, for example if the base or a caller clears it.
            get { return Zones[0].Rectangle; }
            set
            {
                // Compares the Zone itself against a Rectangle, which is a different type, so this
                // check always passes and the rectangle is always assigned; no OnPropertyChanged
                // is raised here.
                if (!Zones[0].Equals(value))
                    Zones[0].Rectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets the variation in background color used by this process.
        /// </summary>
        [Sortable(4)]
        [SRDisplayName("ColorSmoothingVariationDisplayName")]
        [SRInstructions("ColorSmoothingVariationInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 0, 100 }, false, ShowInstructions = true)]
        [HREditPanelHelpItem("ColorSmoothingBackColor_Title", "ColorSmoothingBackColor_Text")]
        public int BackgroundColorVariation
        {
            get { return backgroundColorVariation; }
            set
            {
                if (backgroundColorVariation != value)
                {
                    var oldValue = backgroundColorVariation;
                    backgroundColorVariation = value;
                    OnPropertyChanged(nameof(BackgroundColorVariation), oldValue, value);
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
            // The field order Top, Left, Height, Width must match the write order, because each
            // ReadElementString expects the next named element.
            var left = int.Parse(reader.ReadElementString("Left"));
            var height = int.Parse(reader.ReadElementString("Height"));
            var width = int.Parse(reader.ReadElementString("Width"));

            // Create the zone...
            Zones.Clear();
            // Zone takes position then size, so the read values are reordered: left and top form
            // the point, width and height the size.
            var zone = new Zone(new Point(left, top), new Size(width, height), Resources.ColorSmoothingProcessDisplayName);
            // Replaces whatever zones the base may have loaded, keeping exactly one zone.
            Zones.Add(zone);

            // Consumes the closing RegionSelection tag before the variation element.
            reader.ReadEndElement();

            // Read the background color variation...
            BackgroundColorVariation = int.Parse(reader.ReadElementString(nameof(BackgroundColorVariation)));
        }

        // OnWriteSessionXmlProperties is called by WriteSessionXml
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Call the base...
            base.OnWriteSessionXmlProperties(writer, provider);

            // Write out the region...
            writer.WriteStartElement("RegionSelection");
            // Written in the same Top, Left, Height, Width order the reader expects.
            writer.WriteElementString("Top", Region.Top.ToString());
            writer.WriteElementString("Left", Region.Left.ToString());
            writer.WriteElementString("Height", Region.Height.ToString());
            writer.WriteElementString("Width", Region.Width.ToString());
            writer.WriteEndElement();

            // Write the background color variation...
            writer.WriteElementString(nameof(BackgroundColorVariation), BackgroundColorVariation.ToString());
        }

        // OnPublishProperties is called when we publish the process to XML
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 1);
            // Only the tolerance is published; the region travels through the zones handled by the
            // zone base class.
            BPPropertyBagHelper.WritePropertyElement(writer, "TOLERANCE", BackgroundColorVariation);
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
            names.Add(nameof(BackgroundColorVariation));
            return names;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve.</param>
        /// <returns>The specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Region):
                    return Region;
                case nameof(BackgroundColorVariation):
                    return BackgroundColorVariation;
                default:
                    return base.GetProperty(propertyName);
            }
        }

        /// <summary>
        /// Sets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The value of the property to set.</param>
        public override void SetProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case nameof(Region):
                    // Unboxing throws if value is not a Rectangle.
                    Region = (Rectangle)value;
                    break;
                case nameof(BackgroundColorVariation):
                    BackgroundColorVariation = (int)value;
                    break;
                default:
                    break;
            }
            base.SetProperty(propertyName, value);
        }
    }
}
