/*
 * Holds the settings of a permanent stamp process, which stamps text or an image into a region of
 * the page image: what to stamp, its alignment, optional shading of the region with a fill color,
 * and black-and-white handling. Each setting is a property that raises a change notification with
 * old and new values when it changes. The settings are written to session XML after the base
 * region properties as fixed, ordered elements and read back in that same order; colors travel as
 * comma-separated ARGB text made and parsed by two private helpers. A published copy is also
 * written with the same values.
 */
using System;
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System.Drawing;
using Obnevio.Serialization;
using System.Xml;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// This process will stamp text or image on top of the image with specified
    /// color, location, etc.
    /// </summary>
    [SRDisplayName("PermanentStampProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("PermanentStampProcessDesc")]
    [SRBitmap("PermanentStampIcon")]
    [DesignerCategory("preprocess")]
    [ProcessTypeConversion(ProcessCategoryTypes.PostProcess | ProcessCategoryTypes.Paged)]
    [SerializationProcessConverter(ProcessCategoryTypes.PostProcess, ProcessCategoryTypes.Paged, typeof(PermanentStampPagedProcessProxy))]
    [ProcessSupport(false, false, SupportLies = false)]
    [LicenseFlag("Permanent Stamp")]
    [HelpTopic(Keyword = "Permanent Stamp")]
    [ProcessContext(ModifyImage = true)]
    public class PermanentStampProcessProxy : RegionProcessProxy
    {
        #region Fields

        /// <summary>
        /// The stamp description: type, text, text color, font and image location, in the order
        /// StampTypeInfo's constructor takes them.
        /// </summary>
        StampTypeInfo stampType;
        ContentAlignment alignment;
        /// <summary>
        /// First says whether the region is shaded; Second is the fill color used when it is.
        /// </summary>
        Pair<bool, Color> shadeRegion;
        BlackAndWhiteConversion blackAndWhiteHandling;

        #endregion

        #region Constructor

        public PermanentStampProcessProxy()
            : base("QFStamp.BPProcessEx")
        {
            // Defaults: a text stamp with empty text, text color and image location and the font
            // string "Courier; 10; Regular", top-left alignment, and shading off with white as the
            // fill color.
            this.stampType = new StampTypeInfo(Obnevio.BatchProcessor.ComponentModel.StampType.Text, String.Empty, String.Empty, "Courier; 10; Regular", String.Empty);
            this.alignment = ContentAlignment.TopLeft;
            this.shadeRegion = new Pair<bool, Color>(false, Color.White);
        }

        #endregion

        #region Properties

        [Sortable(3)]
        [SRDisplayName("StampRegionDisplayName")]
        [SRInstructions("StampRegionInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.RegionEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelp("Stamp_Region_Title", "Stamp_Region_Text")]
        public override RectangleWithUnit Region
        {
            get
            {
                return base.Region;
            }
            set
            {
                base.Region = value;
            }
        }

        [Sortable(4)]
        [SRDisplayName("StampTypeDisplayName")]
        [SRInstructions("StampTypeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.StampTypeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("StampType_Text_Title", "Stamp_Type_Text", 1)]
        [HREditPanelHelpItem("StampType_Image_Title", "Stamp_Type_Image", 2)]
        public StampTypeInfo StampType
        {
            get
            {
                return this.stampType;
            }
            set
            {
                // Assigning a value that compares equal raises no change; otherwise the StampType
                // change carries both old and new values, the same pattern the other setters
                // follow.
                if (this.stampType != value)
                {
                    StampTypeInfo type = this.stampType;
                    this.stampType = value;
                    this.OnPropertyChanged("StampType", type, value);
                }
            }
        }

        [Sortable(5)]
        [SRDisplayName("StampAlignmentDisplayName")]
        [SRInstructions("StampAlignmentInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.ContentAlignmentEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelp("Stamp_Alignment_Title", "Stamp_Alignment_Text")]
        public ContentAlignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                if (this.alignment != value)
                {
                    ContentAlignment align = this.alignment;
                    this.alignment = value;
                    this.OnPropertyChanged("Alignment", align, value);
                }
            }
        }

        [Sortable(6)]
        [SRDisplayName("StampRegionShadingDisplayName")]
        [SRInstructions("StampRegionShadingInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.ColorShadingEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [HREditPanelHelp("Stamp_ShadeRegion_Title", "Stamp_ShadeRegion_Text")]
        public Pair<bool, Color> ShadeRegion
        {
            get
            {
                return this.shadeRegion;
            }
            set
            {
                if (this.shadeRegion != value)
                {
                    Pair<bool, Color> shade = this.shadeRegion;
                    this.shadeRegion = value;
                    this.OnPropertyChanged("ShadeRegion", shade, value);
                }
            }
        }

        [Sortable(7)]
        [SRDisplayName("StampBitDepthDisplayName")]
        [SRInstructions("StampBitDepthInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[]{typeof(BlackAndWhiteConversion)}, false)]
        [HREditPanelHelp("Stamp_BlackAndWhite_Title", "Stamp_BlackAndWhite_Text")]
        public virtual BlackAndWhiteConversion BlackAndWhiteHandling
        {
            get
            {
                return this.blackAndWhiteHandling;
            }
            set
            {
                if (this.blackAndWhiteHandling != value)
                {
                    BlackAndWhiteConversion b = this.blackAndWhiteHandling;
                    this.blackAndWhiteHandling = value;
                    // The change is reported under the name KeepBitDepth, the same name the
                    // session XML uses for this setting.
                    this.OnPropertyChanged("KeepBitDepth", b, value);
                }
            }
        }

        /// <summary>
        /// A hidden boolean view of BlackAndWhiteHandling. True means ConvertStamp, false means
        /// ConvertImage, so any other enum value reads as false.
        /// </summary>
        [Browsable(false)]
        public virtual bool BitDepth
        {
            get
            {
                return BlackAndWhiteHandling == BlackAndWhiteConversion.ConvertStamp;
            }
            set
            {
                // Going through BlackAndWhiteHandling means its change notification also fires
                // when BitDepth is assigned a different value.
                BlackAndWhiteHandling = value ? BlackAndWhiteConversion.ConvertStamp : BlackAndWhiteConversion.ConvertImage;
            }
        }
        #endregion

        #region Serialization methods

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Everything below is read strictly in sequence after the base region properties;
            // ReadStartElement and ReadElementString throw if the next element has a different
            // name, so this order must match OnWriteSessionXmlProperties exactly.
            base.OnReadSessionXmlProperties(reader, version, provider);
            reader.ReadStartElement("StampType");
            StampType type = (StampType)Enum.Parse(typeof(StampType), reader.ReadElementString("Type"));
            String text = reader.ReadElementString("Text");
            String imageLocation = reader.ReadElementString("ImageLocation");
            String font = reader.ReadElementString("Font");
            String fontColor = reader.ReadElementString("FontColor");
            // The file order is Text, ImageLocation, Font, FontColor, but the constructor takes
            // text, color, font and image location, hence the reordered arguments.
            this.stampType = new StampTypeInfo(type, text, fontColor, font, imageLocation);
            reader.ReadEndElement();
            // Alignment is stored by enum member name, for example TopLeft; like the stamp type
            // and shading it is assigned to the field directly and raises no change notification.
            this.alignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), reader.ReadElementString("Alignment"));
            reader.ReadStartElement("ShadeRegion");
            bool shade = Boolean.Parse(reader.ReadElementString("Shade"));
            Color fillColor = ColorFromString(reader.ReadElementString("FillColor"));
            this.shadeRegion = new Pair<bool, Color>(shade, fillColor);
            reader.ReadEndElement();
            // Unlike the other settings, this one goes through the BitDepth property, so a changed
            // value raises a KeepBitDepth notification; the stored text is True or False.
            this.BitDepth = Convert.ToBoolean(reader.ReadElementString("KeepBitDepth"));
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteStartElement("StampType");
            writer.WriteElementString("Type", this.StampType.Type.ToString());
            writer.WriteElementString("Text", this.StampType.Text);
            writer.WriteElementString("ImageLocation", this.StampType.ImageLocation);
            writer.WriteElementString("Font", this.StampType.Font);
            // The stamp's TextColor is stored under the FontColor element name.
            writer.WriteElementString("FontColor", this.StampType.TextColor);
            writer.WriteEndElement();
            writer.WriteElementString("Alignment", this.Alignment.ToString());
            writer.WriteStartElement("ShadeRegion");
            writer.WriteElementString("Shade", this.ShadeRegion.First.ToString());
            // The fill color is saved as text; for example Color.White becomes "255, 255, 255,
            // 255".
            writer.WriteElementString("FillColor", ColorToString(this.ShadeRegion.Second));
            writer.WriteEndElement();
            // Only the boolean view is written: ConvertStamp saves True, every other handling
            // value saves False and is reloaded as ConvertImage.
            writer.WriteElementString("KeepBitDepth", this.BitDepth.ToString());
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The published form holds the same values as the session form, though Font, FontColor
            // and ImageLocation appear in a different order.
            base.OnPublishProperties(writer, provider);
            writer.WriteStartElement("StampType");
            writer.WriteElementString("Type", this.StampType.Type.ToString());
            writer.WriteElementString("Text", this.StampType.Text);
            writer.WriteElementString("Font", this.StampType.Font);
            writer.WriteElementString("FontColor", this.StampType.TextColor);
            writer.WriteElementString("ImageLocation", this.StampType.ImageLocation);
            writer.WriteEndElement();
            writer.WriteElementString("Alignment", this.Alignment.ToString());
            writer.WriteStartElement("ShadeRegion");
            writer.WriteElementString("Shade", this.ShadeRegion.First.ToString());
            writer.WriteElementString("FillColor", ColorToString(this.ShadeRegion.Second));
            writer.WriteEndElement();
            writer.WriteElementString("KeepBitDepth", this.BitDepth.ToString());
        }

        #endregion

        #region Private Methods

        private string ColorToString(Color color)
        {
            // Writes alpha first, then red, green and blue, separated by a comma and a space;
            // Color.FromArgb(128, 255, 0, 0) becomes "128, 255, 0, 0".
            return String.Format("{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
        }

        private Color ColorFromString(String colorString)
        {
            // The separator must be exactly a comma plus a space, as ColorToString writes it;
            // fewer than four parts, non-numeric parts or a component outside 0 to 255 make
            // parsing throw.
            String[] values = colorString.Split(new String[] { ", " }, StringSplitOptions.None);
            int alpha = int.Parse(values[0]);
            int red = int.Parse(values[1]);
            int green = int.Parse(values[2]);
            int blue = int.Parse(values[3]);
            return Color.FromArgb(alpha, red, green, blue);
        }

        #endregion
    }
}
