using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Project;
using Obnevio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A rectangular zone on a form field that operators zoom to when checking scanned pages;
    /// region is in page pixels, fractions are relative to the page size.
    /// </summary>
    public sealed class ZoomField : Zone
    {

        /// <summary>
        /// Page value meaning "whatever page is current" instead of a fixed 1-based page.
        /// </summary>
        public const int CurrentPageZoom = -1;

        private static Rectangle defaultRegion = new Rectangle(0, 0, 300, 300);
        private static Color defaultZoomFieldColor = Color.Transparent;
        private static int globalOpacity = 25;
        public const string XmlElementName = "ZoomField";

        private int pageNumber = CurrentPageZoom;
        private string fieldName = string.Empty;
        private Color zoomFieldColor = DefaultZoomFieldColor;
        private int zoomOutPercent = 100;
        private bool enabled = true;

        /// <summary>
        /// Initializes an instance of the <see cref="ZoomField"/> class.
        /// </summary>
        public ZoomField()
            : base()
        {
            // New zoom fields start from the user's default region preference, 300 by 300 at the
            // origin unless changed.
            Region = DefaultZoomRegion;
            pageNumber = CurrentPageZoom;
        }

#pragma warning disable CA2214 // Do not call overridable methods in constructors
        /// <summary>
        /// Initializes an instance of the <see cref="ZoomField"/> class.
        /// </summary>
        /// <param name="copy"></param>
        public ZoomField(ZoomField copy)
            : base(copy.Id, copy.Region.Location, copy.Region.Size, copy.FieldName)
        {
            Assign(copy);
        }
#pragma warning restore CA2214 // Do not call overridable methods in constructors

        /// <summary>
        /// Initializes an instance of the <see cref="ZoomField"/> class.
        /// </summary>
        /// <param name="fieldName"></param>
        public ZoomField(string fieldName) : this()
        {
            FieldName = fieldName;                                     
        }

        /// <summary>
        /// Get/Set Boolean Preference: ViewZoomFields
        /// </summary>
        public static bool GlobalViewZoomFields
        {
            get
            {
                // Get preference value
                object optionValue = BaseProject.Settings.ApplicationOptions.GetSetting<bool>("ViewZoomFields", true);
                // Falls back to true when the stored setting is not a bool.
                bool viewZoomFields = optionValue is bool ? (bool)optionValue : true;
          
                // Return preference
                return viewZoomFields;
            }
            set
            {
                // Save preference
                BaseProject.Settings.ApplicationOptions.SetSetting("ViewZoomFields", value);
            }
        }

        /// <summary>
        /// Get/Set Region Preference: DefaultZoomFieldRegion
        /// </summary>
        public static Rectangle DefaultZoomRegion
        {
            get
            {
                // Get preference value
                object optionValue = BaseProject.Settings.ApplicationOptions.GetSetting<Rectangle>("DefaultZoomFieldRegion", defaultRegion);
                // A stored value of another type falls back to the 300 by 300 default.
                Rectangle region = optionValue is Rectangle ? (Rectangle)optionValue : new Rectangle(0, 0, 300, 300);
                
                // Return preference
                return region;
            }
            set
            {
                // Save preference
                BaseProject.Settings.ApplicationOptions.SetSetting("DefaultZoomFieldRegion", value);
            }
        }

        /// <summary>
        /// Get/Set Integer Preference: DefaultZoomFieldAlphaColor
        /// </summary>
        public static int GlobalOpacity
        {
            get
            {
                // Get preference value
                object optionValue = BaseProject.Settings.ApplicationOptions.GetSetting<int>("DefaultZoomFieldAlphaColor", globalOpacity);
                // Opacity used for every zoom field's fill; non-int stored values fall back to 25.
                int alpha = optionValue is int ? (int)optionValue : 25;

                // Return preference
                return alpha;
            }
            set
            {
                // Save preference
                BaseProject.Settings.ApplicationOptions.SetSetting("DefaultZoomFieldAlphaColor", value);
            }
        }
        
        /// <summary>
        /// Get/Set Color Preference: DefaultZoomFieldColor
        /// </summary>
        public static Color DefaultZoomFieldColor
        {
            get 
            {
                object optionValue = BaseProject.Settings.ApplicationOptions.GetSetting<Color>("DefaultZoomFieldColor", defaultZoomFieldColor);
         
                // Transparent fill by default, so only the dashed outline shows.
                return optionValue is Color ? (Color)optionValue : Color.Transparent;
            }
            set
            {
                BaseProject.Settings.ApplicationOptions.SetSetting("DefaultZoomFieldColor", value);
            }
        }

        /// <summary>
        /// Get/Set Field Name
        /// </summary>
        public string FieldName
        {
            // Links the zoom field to a form field by name; deletion from the viewer matches on
            // this value.
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Get/Set Name (Hide)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Get/Set PageNumber
        /// </summary>
        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        /// <summary>
        /// Get/Set Region
        /// </summary>
        public Rectangle Region
        {
            get { return this.Rectangle; }
            set { this.Rectangle = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Rectangle"/> that represents the bounds of this annotation. Hidden from Intellisense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Rectangle Rectangle
        {
            get { return base.Rectangle; }
            set { base.Rectangle = value; }
        }

        /// <summary>
        /// Gets or sets the zoom out percent.
        /// </summary>
        public int ZoomOutPercent
        {
            get { return zoomOutPercent; }
            set { zoomOutPercent = value; }
        }

        /// <summary>
        /// Get view region relative to the zoom out percent and defined region.
        /// </summary>
        public Rectangle ViewRegion
        {
            get
            {
                Rectangle rect = this.Rectangle;
                // ZoomOutPercent must not be zero. For example, 50 percent gives adjust 2, so a
                // 100x40 region becomes 200x80.
                double adjust = 100.0 / (double)ZoomOutPercent;
                rect.Width = (int)(rect.Width * adjust);
                rect.Height = (int)(rect.Height * adjust);

                // Grows the rectangle evenly around its centre: the 200x80 example shifts left by
                // 50 and up by 20.
                int adjustedTop = rect.Top - (rect.Height - this.Rectangle.Height) / 2;
                int adjustedLeft = rect.Left - (rect.Width - this.Rectangle.Width) / 2;
                // Clamped at the page's top-left edge; the far sides are not clamped, so the view
                // may extend past the page.
                rect.X = Math.Max(adjustedLeft, 0);
                rect.Y = Math.Max(adjustedTop, 0);

                return rect;
            }
        }

        /// <summary>
        /// Gets the fill color
        /// </summary>
        public Color ZoomFieldColor
        {
            get
            {
                return zoomFieldColor;
            }
            set
            {
                zoomFieldColor = value;
            }
        }

        /// <summary>
        /// Gets the enabled state.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets whether this annotation is visible. Overrides the base class to 
        /// make it visible only if it passes the QuickFields business rules for visibility.
        /// </summary>
        public override bool IsVisible
        {
            set
            {
                base.IsVisible = value;
            }
            get
            {
                // The global ViewZoomFields preference hides every zoom field whatever the
                // instance flag says.
                return base.IsVisible && GlobalViewZoomFields;
            }
        }

        /// <summary>
        /// Gets this instance's own visibility flag, without the global preference.
        /// </summary>
        private bool InstanceVisible
        {
            get { return base.IsVisible; }
        }

        /// <summary>
        /// Top fraction of the zoom field bounds relative to the page bounds.
        /// </summary>
        public float TopFraction { get; set; }

        /// <summary>
        /// Left fraction of the zoom field bounds relative to the page bounds.
        /// </summary>
        public float LeftFraction { get; set; }

        /// <summary>
        /// Width fraction of the zoom field bounds relative to the page bounds.
        /// </summary>
        public float WidthFraction { get; set; }

        /// <summary>
        /// Height fraction of the zoom field bounds relative to the page bounds.
        /// </summary>
        public float HeightFraction { get; set; }

        /// <summary>
        /// Assigns the specified zoom field to be the same as this one.
        /// </summary>
        /// <param name="copy">The <see cref="ZoomField"/> to copy.</param>
        public void Assign(ZoomField copy)
        {
            // Copies every saved setting except the fractions, which are recomputed on save.
            FieldName = copy.FieldName;
            Id = copy.Id;
            enabled = copy.enabled;
            pageNumber = copy.pageNumber;
            zoomFieldColor = copy.zoomFieldColor;
            Region = copy.Region;
            // Takes the instance flag, so the global preference does not affect the copy's own
            // visibility.
            IsVisible = copy.InstanceVisible;
            ZoomOutPercent = copy.ZoomOutPercent;
        }

        /// <summary>
        /// Clears the zoom field's fractions.
        /// </summary>
        public void ClearFractions()
        {
            TopFraction = 0;
            LeftFraction = 0;
            HeightFraction = 0;
            WidthFraction = 0;
        }

        /// <summary>
        /// Updates the zoom field's fractions relative to the provided rectangle.
        /// </summary>
        /// <param name="height"></param>
        /// <param name="width"></param>
        public void UpdateFractions(int height, int width)
        {
            // height and width must be non-zero; with float division a zero size gives infinity or
            // NaN instead of throwing.
            TopFraction = (float)Top / (float)height;
            LeftFraction = (float)Left / (float)width;
            HeightFraction = (float)Height / (float)height;
            WidthFraction = (float)Width / (float)width;
        }

        /// <summary>
        /// Write this Zoom Field to the XmlWriter
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <param name="provider">The service provider (may be null).</param>
        public override void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName); // <ZoomField>
            // Saved from FieldName; readers load it back into FieldName.
            writer.WriteAttributeString("FieldName", FieldName);
          
            XmlUtility.WriteAttributeString(writer, "Enabled", enabled);
            XmlUtility.WriteAttributeString(writer, "Visible", InstanceVisible);
            XmlUtility.WriteAttributeString(writer, "Page", pageNumber);
            XmlUtility.WriteAttributeString(writer, "Color", zoomFieldColor);
            XmlUtility.WriteAttributeString(writer, "Top", this.Region.Top);
            XmlUtility.WriteAttributeString(writer, "Left", this.Region.Left);
            XmlUtility.WriteAttributeString(writer, "Height", this.Region.Height);
            XmlUtility.WriteAttributeString(writer, "Width", this.Region.Width);
            // Invariant culture keeps the decimal point fixed whatever the machine locale.
            writer.WriteAttributeString("TopFraction", TopFraction.ToString("f3", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("LeftFraction", LeftFraction.ToString("f3", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("HeightFraction", HeightFraction.ToString("f3", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("WidthFraction", WidthFraction.ToString("f3", CultureInfo.InvariantCulture));
            // Stored under ZoomMultiplier although it holds ZoomOutPercent; reading uses the same
            // name.
            XmlUtility.WriteAttributeString(writer, "ZoomMultiplier", ZoomOutPercent);

            writer.WriteEndElement();   // </ZoomField>
        }
        
        /// <summary>
        /// Read any element from the xml reader at this level, to rehydrate this zoom field.
        /// </summary>
        /// <param name="reader">The XmlReader to read from.</param>
        /// <param name="version">The version of the reader.</param>
        /// <param name="provider">The service provider (may be null).</param>
        public override void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read this zone's properties, if it is the right format
            if (reader.Name == XmlElementName)
            {
                // Rehydrate this zone
                FieldName = reader.GetAttribute("FieldName");
                // Absent attributes take the defaults a new zoom field would have.
                enabled = XmlUtility.GetAttributeAsBoolean(reader, "Enabled", true);
                IsVisible = XmlUtility.GetAttributeAsBoolean(reader, "Visible", true);
                pageNumber = XmlUtility.GetAttributeAsInt32(reader, "Page", CurrentPageZoom);
                zoomFieldColor = XmlUtility.GetAttributeAsColor(reader, "Color", DefaultZoomFieldColor);

                // Set next fields
                int top = XmlUtility.GetAttributeAsInt32(reader, "Top");
                int left = XmlUtility.GetAttributeAsInt32(reader, "Left");
                int height = XmlUtility.GetAttributeAsInt32(reader, "Height");
                int width = XmlUtility.GetAttributeAsInt32(reader, "Width");

                Region = new Rectangle(
                    x: left,
                    y: top,
                    width: width,
                    height: height);
                
                // Defaults to 100, so older entries without the attribute show the region at its
                // own size.
                ZoomOutPercent = XmlUtility.GetAttributeAsInt32(reader, "ZoomMultiplier", 100);
                
                // Read endtag (necessary and specific to this class)
                reader.Read();
            }
        }

        public override string ToString()
        {
            return FieldName;
        }
    }
}
