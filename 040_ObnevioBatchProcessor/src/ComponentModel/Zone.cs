using System.Globalization;
using System;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// A named rectangular region on a page that a zone process works on. Zones are drawn and edited
    /// like textbox annotations; the text of the zone is its label.
    /// </summary>
    [Serializable]
    public class Zone : TextboxAnnotation, System.Runtime.Serialization.ISerializable
    {
        string name;
        ZoneExUnitEnum unitType = ZoneExUnitEnum.bpZoneExUnitPixels;
        bool isPersistent;
        Obnevio.Collections.PropertyBag properties = new Obnevio.Collections.PropertyBag();

        public Zone()
        {
        }

        public Zone(Point location, Size size, string name)
            : this(location, size, ZoneExUnitEnum.bpZoneExUnitPixels, false, name)
        {
        }

        /// <summary>
        /// A zone over the rectangle given, in pixels.
        /// </summary>
        public Zone(Rectangle region, string name)
            : this(region.Location, region.Size, name)
        {
        }

        /// <summary>
        /// A zone with no rectangle yet.
        /// </summary>
        public Zone(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// A zone with the annotation id given (that of the zone it copies).
        /// </summary>
        public Zone(int id, Point location, Size size, string name)
            : this(location, size, name)
        {
            Id = id;
        }

        /// <summary>
        /// A zone read back from what <see cref="GetObjectData"/> wrote.
        /// </summary>
        protected Zone(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            name = info.GetString("Name");
            unitType = (ZoneExUnitEnum)info.GetInt32("Unit");
            isPersistent = info.GetBoolean("IsPersistent");
            Rectangle = (Rectangle)info.GetValue("Rectangle", typeof(Rectangle));
            Text = info.GetString("Text");
            properties = (Obnevio.Collections.PropertyBag)info.GetValue("Properties", typeof(Obnevio.Collections.PropertyBag));
        }

        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Name", name);
            info.AddValue("Unit", (int)unitType);
            info.AddValue("IsPersistent", isPersistent);
            info.AddValue("Rectangle", Rectangle);
            info.AddValue("Text", Text);
            info.AddValue("Properties", properties);
        }

        public Zone(Point location, Size size, ZoneExUnitEnum unitType, bool isPersistent, string name)
            : base(location, size)
        {
            this.unitType = unitType;
            this.isPersistent = isPersistent;
            this.name = name;
        }

        /// <summary>Raised when a property of the zone changes; the collection turns it into <see cref="ZoneCollection.ZoneChanged"/>.</summary>
        internal event EventHandler<ZoneChangedEventArgs> Changed;

        /// <summary>Raised when the rectangle of the zone changes.</summary>
        public event EventHandler<Obnevio.ChangedEventArgs<Rectangle>> RectangleChanged;

        public virtual string Name
        {
            get { return name; }
            set
            {
                if (name == value) return;
                string old = name;
                name = value;
                OnChanged(ZoneChangedType.Name, old);
            }
        }

        /// <summary>
        /// Writes the zone as a Zone element with its name, unit, rectangle, text and settings.
        /// </summary>
        public virtual void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Zone");
            writer.WriteAttributeString("Name", Name ?? String.Empty);
            writer.WriteAttributeString("Unit", ((int)UnitType).ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Left", Rectangle.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Top", Rectangle.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Width", Rectangle.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Height", Rectangle.Height.ToString(CultureInfo.InvariantCulture));
            if (!String.IsNullOrEmpty(Text))
                writer.WriteAttributeString("Text", Text);
            if (properties.Count > 0)
                Obnevio.Serialization.ObjectSerializer.Instance.Serialize<Obnevio.Collections.PropertyBag>(properties, writer, "Properties");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads what <see cref="WriteXml"/> wrote into this zone and moves past the element.
        /// </summary>
        public virtual void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            UnitType = (ZoneExUnitEnum)System.Xml.XmlConvert.ToInt32(reader.GetAttribute("Unit") ?? "4");
            Name = reader.GetAttribute("Name");
            Rectangle = new Rectangle(
                System.Xml.XmlConvert.ToInt32(reader.GetAttribute("Left") ?? "0"),
                System.Xml.XmlConvert.ToInt32(reader.GetAttribute("Top") ?? "0"),
                System.Xml.XmlConvert.ToInt32(reader.GetAttribute("Width") ?? "0"),
                System.Xml.XmlConvert.ToInt32(reader.GetAttribute("Height") ?? "0"));
            Text = reader.GetAttribute("Text");
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement("Zone");
            if (empty)
                return;
            // The stored settings replace those the zone was made with; any it lacks keep theirs.
            if (reader.IsStartElement("Properties"))
                foreach (System.Collections.Generic.KeyValuePair<string, object> setting in Obnevio.Serialization.ObjectSerializer.Instance.Deserialize<Obnevio.Collections.PropertyBag>(reader, "Properties"))
                    properties[setting.Key] = setting.Value;
            reader.ReadEndElement();
        }

        public virtual ZoneExUnitEnum UnitType
        {
            get { return unitType; }
            set { unitType = value; }
        }

        public bool IsPersistent
        {
            get { return isPersistent; }
            set { isPersistent = value; }
        }

        public override Rectangle Rectangle
        {
            get { return base.Rectangle; }
            set
            {
                Rectangle old = base.Rectangle;
                base.Rectangle = value;
                if (old != value)
                {
                    OnChanged(ZoneChangedType.Region, old);
                    RectangleChanged?.Invoke(this, new Obnevio.ChangedEventArgs<Rectangle>(old, value));
                }
            }
        }

        public int Width
        {
            get { return Rectangle.Width; }
        }

        public int Height
        {
            get { return Rectangle.Height; }
        }

        public int Left
        {
            get { return Rectangle.Left; }
        }

        public int Top
        {
            get { return Rectangle.Top; }
        }

        public int Right
        {
            get { return Rectangle.Right; }
        }

        public int Bottom
        {
            get { return Rectangle.Bottom; }
        }

        /// <summary>
        /// Gets the rectangle in pixels of the current sample image: a percentage zone (hundredths of a
        /// percent of the page) is converted, any other is taken as it is.
        /// </summary>
        public Rectangle AbsoluteRectangle
        {
            get { return unitType == ZoneExUnitEnum.bpZoneExUnitPercent ? Rectangle.PercentToPixels() : Rectangle; }
        }

        /// <summary>Sets the rectangle from a pixel rectangle, converting it to the unit of the zone.</summary>
        public void SetRectangle(Rectangle absoluteRectangle)
        {
            Rectangle = unitType == ZoneExUnitEnum.bpZoneExUnitPercent ? absoluteRectangle.PixelsToPercent() : absoluteRectangle;
        }

        /// <summary>Sets the rectangle as given in the unit given, which becomes the unit of the zone.</summary>
        public void SetRectangle(Rectangle rectangle, ZoneExUnitEnum unit)
        {
            unitType = unit;
            Rectangle = rectangle;
        }

        /// <summary>
        /// Gets the settings a process keeps for the zone (such as its OCR options); the process
        /// stores them with its own settings.
        /// </summary>
        public Obnevio.Collections.PropertyBag Properties
        {
            get { return properties; }
        }

        /// <summary>Gets whether a point (in pixels of the current image) lies in the zone.</summary>
        public bool Contains(Point point)
        {
            return AbsoluteRectangle.Contains(point);
        }

        /// <summary>Re-applies the rectangle after the unit or the sample image changed.</summary>
        public void UpdateAbsoluteRectangle()
        {
            SetRectangle(AbsoluteRectangle);
        }

        protected virtual void OnChanged(ZoneChangedType type, object oldValue)
        {
            Changed?.Invoke(this, new ZoneChangedEventArgs(type, this, oldValue));
        }

        public override object Clone()
        {
            Zone zone = (Zone)base.Clone();
            zone.Changed = null;
            zone.RectangleChanged = null;

            zone.name = name;
            zone.unitType = unitType;
            zone.isPersistent = isPersistent;
            // The copy gets its own settings, so changing one zone's leaves the other's.
            zone.properties = new Obnevio.Collections.PropertyBag();
            foreach (System.Collections.Generic.KeyValuePair<string, object> setting in properties)
                zone.properties.Add(setting.Key, setting.Value);
            return zone;
        }
    }
}
