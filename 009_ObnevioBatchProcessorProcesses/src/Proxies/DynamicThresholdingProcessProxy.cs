/*
 * Adapts a dynamic thresholding step to the generic process model: it holds a region choice, a
 * shaded-background compensation level and a contrast value, and moves them between session XML,
 * published XML and name-based property access. Whether the step covers a region or the entire
 * page is not stored separately; it is derived from the inherited ShowZones flag, and the
 * rectangle lives in the first entry of Zones. The constructor therefore sets up exactly one zone,
 * the Region setter writes through to Zones[0] and ShowZones, and reading a session rebuilds Zones
 * after Region is assigned. Publishing emits either the inherited zone list or an empty
 * ZoneManager element, followed by a three-entry property bag.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the dynamic thresholding process.
    /// </summary>
    [SRDisplayName("DynamicThresholdingProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("DynamicThresholdingIcon")]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    [SRDescription("DynamicThresholdingProcessDesc")]
    [SRBeforeProcessImage("DynamicThresholdingBeforeImage")]
    [SRAfterProcessImage("DynamicThresholdingAfterImage")]
    public class DynamicThresholdingProcessProxy : ZoneProcessProxy
    {
        #region Fields

        /// <summary>
        /// Compensation level paired with the number published as LOCALTHRESHBOXSIZE; the setter
        /// snaps that number to a preset for each named level.
        /// </summary>
        private EnumWithData<ShadedBackgroundCompensation, int> shadedBackgrounds;
        private int contrast;
        /// <summary>
        /// Region kind paired with its rectangle; kept in step with ShowZones and Zones[0] by the
        /// Region setter.
        /// </summary>
        private EnumWithData<RegionType, Rectangle> region;

        #endregion

        #region Public API

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DynamicThresholdingProcessProxy()
            : base("BPPageFixClient91.DynamicThresholding")
        {
            // ShowZones must be false before the region is built below, so that RegionType reads
            // back as EntirePage for the default.
            this.ShowZones = false;
            Zone zone = new Zone(new Point(0, 0), new Size(100, 100), Resources.DynamicThresholdingProcessDisplayName);
            // Zones is emptied so the default zone becomes index 0, which the Region setter and
            // session reading rely on.
            if (this.Zones.Count > 0)
            {
                this.Zones.Clear();
            }
            this.Zones.Add(zone);
            // Captures the current kind (EntirePage, given ShowZones is false) together with the
            // 100 by 100 rectangle of the zone just added.
            this.region = new EnumWithData<RegionType, Rectangle>(this.RegionType, zone.Rectangle);

            // The setter maps None to 0, so the 84 passed here ends up stored as 0.
            ShadedBackgrounds = new EnumWithData<ShadedBackgroundCompensation, int>(ShadedBackgroundCompensation.None, 84);
            Contrast = 100;
        }

        /// <summary>
        /// Gets the Region type.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private RegionType RegionType
        {
            get
            {
                // Derived entirely from ShowZones: true means Region, false means EntirePage.
                return this.ShowZones ? RegionType.Region : RegionType.EntirePage;
            }
            set
            {
                if (this.RegionType != value)
                {
                    // Only ShowZones changes; the rectangle is left to the Region setter.
                    this.ShowZones = value == RegionType.Region;
                }
            }
        }

        /// <summary>
        /// Gets or sets the threshold region.
        /// </summary>
        [SRDisplayName("ThresholdingRegionDisplayName")]
        [SRInstructions("ThresholdingRegionInstructions")]
        [Sortable(3)]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(RegionType), "Obnevio.BatchProcessor.UI.RegionEditControl, Obnevio.BatchProcessor.UI" }, false, ShowInstructions = true)]
        [HREditPanelHelpItem("ThresholdRegion_Title", "ThresholdRegion_Text")]
        public EnumWithData<RegionType, Rectangle> Region
        {
            get { return this.region; }
            set
            {
                // Captured before the check so the previous kind can be compared and passed to the
                // change notification.
                EnumWithData<RegionType, Rectangle> old = this.Region;
                // A null value or the very same instance is ignored, so re-assigning an object
                // that was mutated in place does not write through to the zone.
                if (!ReferenceEquals(this.region, value) && value != null)
                {
                    this.region = value;

                    if (!this.Zones[0].Equals(value.EnumData))
                    {
                        this.Zones[0].Rectangle = value.EnumData;
                    }

                    // Updating RegionType flips ShowZones, which in turn decides how
                    // OnPublishZones writes the zone list.
                    this.RegionType = value.EnumValue;

                    // A change notification is raised only when the kind changes; moving or
                    // resizing the rectangle while keeping the same kind raises none.
                    if (value.EnumValue != old.EnumValue)
                    {
                        OnPropertyChanged("Region", old, this.region);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the processXML properties to the specified XmlWriter.
        /// </summary>
        /// <param name="writer">XmlWriter object.</param>
        protected override void OnPublishZones(XmlWriter writer)
        {
            if (this.ShowZones)
            {
                // A region selection publishes the inherited zone list.
                base.OnPublishZones(writer);
            }
            else
            {
                // For the entire page an empty ZoneManager element is still written, so the
                // element is present whichever kind is chosen.
                writer.WriteStartElement("ZoneManager");
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets or sets the shaded backgrounds compensation.
        /// </summary>
        [SRDisplayName("ThresholdingShadedBackgroundsDisplayName")]
        [Sortable(4)]
        [EditControl("Obnevio.BatchProcessor.UI.ShadedBackgroundsEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [HREditPanelHelpItem("ThresholdShade_Title", "ThresholdShade_Text")]
        public EnumWithData<ShadedBackgroundCompensation, int> ShadedBackgrounds
        {
            get { return shadedBackgrounds; }

            set
            {
                if (shadedBackgrounds != value)
                {
                    EnumWithData<ShadedBackgroundCompensation, int> old = shadedBackgrounds;
                    // The field and value now refer to the same instance, so the preset
                    // assignments below also change the object the caller passed in.
                    shadedBackgrounds = value;

                    //
                    // "Specified Value" can only be an enum value
                    //
                    switch (value.EnumValue)
                    {
                        // Named levels override any supplied number, for example High with 50 is
                        // stored as High with 94; a level not listed keeps the number it came
                        // with.
                        case ShadedBackgroundCompensation.None:
                            shadedBackgrounds.EnumData = 0;
                            break;
                        case ShadedBackgroundCompensation.Low:
                            shadedBackgrounds.EnumData = 80;
                            break;
                        case ShadedBackgroundCompensation.Medium:
                            shadedBackgrounds.EnumData = 84;
                            break;
                        case ShadedBackgroundCompensation.High:
                            shadedBackgrounds.EnumData = 94;
                            break;
                    }

                    OnPropertyChanged("ShadedBackgrounds", old, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the contrast.
        /// </summary>
        [SRDisplayName("ThresholdingContrastDisplayName")]
        [Sortable(5)]
        [EditControl("Obnevio.BatchProcessor.UI.ContrastEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [HREditPanelHelpItem("ThresholdContrast_Title", "ThresholdContrast_Text")]
        public int Contrast
        {
            get { return contrast; }

            set
            {
                if (contrast != value)
                {
                    int old = contrast;
                    // Any int is accepted; no range is enforced here.
                    contrast = value;

                    OnPropertyChanged("Contrast", old, value);
                }
            }
        }

        #endregion

        #region Protected API

        /// <summary>
        /// Reads the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="version">The version of the data being read.</param>
        protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Elements must be read in exactly the order OnWriteSessionXmlProperties writes them,
            // because ReadElementString consumes them sequentially.
            reader.ReadStartElement("RegionSelection");
            bool entirePage = Boolean.Parse(reader.ReadElementString("EntirePage"));

            int top = int.Parse(reader.ReadElementString("Top"));
            int left = int.Parse(reader.ReadElementString("Left"));
            int height = int.Parse(reader.ReadElementString("Height"));
            int width = int.Parse(reader.ReadElementString("Width"));

            RegionType regionType = entirePage ? RegionType.EntirePage : RegionType.Region;
            // The Rectangle constructor takes left, top, width, height, which differs from the
            // Top, Left, Height, Width order in the XML.
            Rectangle rect = new Rectangle(left, top, width, height);

            // Goes through the Region setter, which updates Zones[0] and ShowZones as a side
            // effect.
            Region = new EnumWithData<RegionType, Rectangle>(regionType, rect);

            reader.ReadEndElement();

            reader.ReadStartElement("ShadedBackgrounds");
            ShadedBackgroundCompensation compensation = (ShadedBackgroundCompensation)Enum.Parse(typeof(ShadedBackgroundCompensation), reader.ReadElementString("Compensation"));
            int data = int.Parse(reader.ReadElementString("SpecifiedValue"));

            // Goes through the setter, so a stored named level is snapped to its preset again
            // rather than keeping the saved number.
            ShadedBackgrounds = new EnumWithData<ShadedBackgroundCompensation, int>(compensation, data);
            reader.ReadEndElement();

            Contrast = int.Parse(reader.ReadElementString("Contrast"));

            // Zones is rebuilt from the values just read so that it holds exactly one zone
            // matching the restored region.
            this.Zones.Clear();
            if (!entirePage)
            {
                Zone zone = new Zone(new Point(left, top), rect.Size, Resources.DynamicThresholdingProcessDisplayName);
                this.Zones.Add(zone);
            }
            else
            {
                // The entire page is represented by a zero-size zone at the origin, keeping index
                // 0 occupied for the Region setter.
                Zone zone = new Zone(new Point(0, 0), new Size(0, 0), Resources.DynamicThresholdingProcessDisplayName);
                this.Zones.Add(zone);
            }

            // ShowZones is set last so the final state matches the saved EntirePage flag, whatever
            // the Region setter did earlier.
            if (entirePage)
            {
                this.ShowZones = false;
            }
            else
            {
                this.ShowZones = true;
            }
        }

        /// <summary>
        /// Writes the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteStartElement("RegionSelection");
            // Written as True or False; the reader parses it with Boolean.Parse.
            writer.WriteElementString("EntirePage", (this.Region.EnumValue == RegionType.EntirePage).ToString());
            writer.WriteElementString("Top", this.Region.EnumData.Top.ToString());
            writer.WriteElementString("Left", this.Region.EnumData.Left.ToString());
            writer.WriteElementString("Height", this.Region.EnumData.Height.ToString());
            writer.WriteElementString("Width", this.Region.EnumData.Width.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ShadedBackgrounds");
            // Both the level name and its number are saved, so a level without a preset keeps its
            // number across a save and reload.
            writer.WriteElementString("Compensation", ShadedBackgrounds.EnumValue.ToString());
            writer.WriteElementString("SpecifiedValue", ShadedBackgrounds.EnumData.ToString());
            writer.WriteEndElement();

            writer.WriteElementString("Contrast", Contrast.ToString());
        }

        /// <summary>
        /// Writes the process definition properties to be included in the published XML.
        /// </summary>
        /// <param name="provider">Provides supporting services for serializing publication XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The count of 3 matches the three property elements written below.
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);
            BPPropertyBagHelper.WritePropertyElement(writer, "CONTRASTSHIFT", contrast);
            // Local thresholding is switched on for every level except None.
            BPPropertyBagHelper.WritePropertyElement(writer, "LOCALTHRESH", ShadedBackgrounds.EnumValue != ShadedBackgroundCompensation.None);
            // With None this publishes 0, because the setter maps None to that value.
            BPPropertyBagHelper.WritePropertyElement(writer, "LOCALTHRESHBOXSIZE", this.ShadedBackgrounds.EnumData);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Gets a list of the names of the publicly exposed object properties.
        /// </summary>
        /// <returns>The list of property names.</returns>
        public override List<string> GetPropertyNames()
        {
            // Base names come first; the three names here are appended in display order.
            List<string> names = base.GetPropertyNames();
            names.Add("Region");
            names.Add("ShadedBackgrounds");
            names.Add("Contrast");

            return names;
        }

        /// <summary>
        /// Gets the value for the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value of the specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            // Here the getter answers both Region and RegionType, so Region as listed by
            // GetPropertyNames is resolved locally. The setter below handles Region.
            switch (propertyName)
            {
                case "Region":
                    return this.Region;
                case "RegionType":
                    return this.RegionType;
                case "ShadedBackgrounds":
                    return ShadedBackgrounds;
                case "Contrast":
                    return Contrast;
                default:
                    return base.GetProperty(propertyName);
            }
        }

        /// <summary>
        /// Sets the value of the specified property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value of the property.</param>
        public override void SetProperty(string propertyName, object value)
        {
            // RegionType is not handled here, so setting it by name falls through to the base
            // only.
            switch (propertyName)
            {
                case "Region":
                    this.Region = (EnumWithData<RegionType, Rectangle>)value;
                    break;
                case "ShadedBackgrounds":
                    ShadedBackgrounds = (EnumWithData<ShadedBackgroundCompensation, int>)value;
                    break;
                case "Contrast":
                    Contrast = (int)value;
                    break;
            }

            // Called for every name, including the ones handled above, so the base also sees each
            // assignment.
            base.SetProperty(propertyName, value);
        }

        #endregion
    }
}
