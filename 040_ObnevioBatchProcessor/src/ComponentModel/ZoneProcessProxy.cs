using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides the base class for processes with its own zone collection.
    /// </summary>
    public class ZoneProcessProxy : ProcessProxy, IZoneItem, IZoneEditor, ICustomUndo
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneProcessProxy"/> class.
        /// </summary>
        public ZoneProcessProxy(string progID) : base(progID)
        {
            zones = CreateZoneCollection();
            // The process allows as many zones as its zone template does.
            minZones = zones.Template.MinimumZones;
            maxZones = zones.Template.MaximumZones;
            // Add at least one zone
            for (int n = minZones - zones.Count, i = 0; i < n; i++)
                AddZone(new Zone(Point.Empty, new Size(100, 100),
                    SuggestNewZoneName()));

            // Hook up onto the events
            zones.ZoneAdded += new EventHandler<Obnevio.EventArgs<Zone>>(Zones_ZoneAdded);
            // Handlers are attached after the constructor's default zones are added, so those
            // first zones never reach the undo history.
            zones.ZonesAdded += new EventHandler<Obnevio.EventArgs<Zone[]>>(Zones_ZonesAdded);
            zones.ZoneRemoved += new EventHandler<Obnevio.EventArgs<Zone>>(Zones_ZoneRemoved);
            zones.ZonesRemoved += new EventHandler<Obnevio.EventArgs<Zone[]>>(Zones_ZonesRemoved);
            zones.ZoneChanged += new EventHandler<ZoneChangedEventArgs>(Zones_ZoneChanged);
            zones.ZonesCleared += new EventHandler<Obnevio.EventArgs<Zone[]>>(Zones_ZonesCleared);

        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZoneAdded(object sender, Obnevio.EventArgs<Zone> e)
        {
            // The index is read after the add, so undo can find the zone again by position.
            OnZoneChanged(ZonesPropertyChangedType.ZoneAdded,
                Zones.IndexOf(e.Value));
        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZonesAdded(object sender, Obnevio.EventArgs<Zone[]> e)
        {
            // Assumes a non-empty array added as one contiguous run; an empty array throws, and
            // undo later removes every zone from first to last inclusive.
            int first = Zones.IndexOf(e.Value[0]),
                last = Zones.IndexOf(e.Value[e.Value.Length - 1]);

            OnZoneChanged(ZonesPropertyChangedType.ZonesAdded,
                new Pair<int, int>(first, last));
        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZoneRemoved(object sender, Obnevio.EventArgs<Zone> e)
        {
            // Removals keep the zone object itself, since its index is no longer valid once it is
            // gone.
            OnZoneChanged(ZonesPropertyChangedType.ZoneRemoved, e.Value);
        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZonesRemoved(object sender, Obnevio.EventArgs<Zone[]> e)
        {
            OnZoneChanged(ZonesPropertyChangedType.ZonesRemoved, e.Value);
        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZoneChanged(object sender, ZoneChangedEventArgs e)
        {
            // Name and Region changes record the zone's index and its old value; other change
            // types record nothing and so cannot be undone.
            if (e.Type == ZoneChangedType.Name)
                OnZoneChanged(ZonesPropertyChangedType.ZoneNameChanged,
                    new Pair<int, string>(Zones.IndexOf(e.Zone), e.OldName));
            else if (e.Type == ZoneChangedType.Region)
            {
                OnZoneChanged(ZonesPropertyChangedType.ZoneRegionChanged,
                    new Pair<int, Rectangle>(Zones.IndexOf(e.Zone), e.OldRegion));
            }
        }
        /// <summary>
        /// Event handler
        /// </summary>
        void Zones_ZonesCleared(object sender,
            Obnevio.EventArgs<Zone[]> e)
        {
            OnZoneChanged(ZonesPropertyChangedType.ZonesCleared, e.Value);
        }

        /// <summary>
        /// Fires a notification that the zones for any of subclasses of this class has changed.
        /// </summary>
        /// <param name="type">The type of zone change that occurred.</param>
        /// <param name="data">The data that is supported by the zone change that occurred.</param>
        protected virtual void OnZoneChanged(ZonesPropertyChangedType
            type, Object data)
        {
            // All zone edits go out under one property name, with the change type and its undo
            // data packed together as the new value; the old value is null.
            OnPropertyChanged(ZonePropertyName, new Pair<ZonesPropertyChangedType, object>(type, data), null);
        }
        /// <summary>
        /// Gets the string used to represent the zone property name.
        /// </summary>
        protected virtual string ZonePropertyName
        {
            get { return "Zones"; }
        }

        #region ICustomUndo Members

        /// <summary>
        /// Only zone edits are undone here; any other property is left to the default undo
        /// handling.
        /// </summary>
        bool ICustomUndo.HandlesUndo(string property)
        {
            if (property == ZonePropertyName)
            {
                return true;
            }
            else
                return false;
        }

        void ICustomUndo.DoUndo(string property, object data)
        {
            if (property == ZonePropertyName)
            {
                // The data must be the pair built in OnZoneChanged; anything else throws
                // InvalidCastException.
                Pair<ZonesPropertyChangedType, object> p = (Pair<ZonesPropertyChangedType, object>)data;
                ZonesPropertyChangedType type = p.First;
                Object d = p.Second;

                switch (type)
                {
                    case ZonesPropertyChangedType.ZoneAdded:
                        // Relies on the zone list being in the same order it was in when the add
                        // was recorded; index-based cases break if other edits move zones in
                        // between.
                        int index = (int)d;
                        Zone zone = Zones[index];
                        zones.Remove(zone);
                        break;
                    case ZonesPropertyChangedType.ZonesAdded:
                        Pair<int, int> pair = (Pair<int, int>)d;
                        List<Zone> remove = new List<Zone>();
                        // The range is inclusive, so first=2 and last=4 removes three zones; they
                        // are gathered first so that removing does not shift the indexes still to
                        // be read.
                        for (int i = pair.First; i <= pair.Second; i++)
                            remove.Add(Zones[i]);

                        zones.RemoveRange(remove);

                        break;
                    case ZonesPropertyChangedType.ZoneRemoved:
                        Zone z = (Zone)d;
                        // A removed zone is re-added at the end, not at its old position, so zone
                        // order can differ after undo.
                        zones.Add(z);
                        break;
                    case ZonesPropertyChangedType.ZonesRemoved:
                        Zone[] c = (Zone[])d;
                        zones.AddRange(c);
                        break;
                    case ZonesPropertyChangedType.ZoneNameChanged:
                        Pair<int, string> pairName = (Pair<int, string>)d;
                        // Setting the name back raises ZoneChanged again, so undo also adds a new
                        // history entry.
                        Zones[pairName.First].Name = pairName.Second;
                        break;
                    case ZonesPropertyChangedType.ZoneRegionChanged:
                        Pair<int, Rectangle> pairRegion = (Pair<int, Rectangle>)d;
                        Zones[pairRegion.First].SetRectangle(pairRegion.Second);
                        break;
                    // Cleared zones come back in the order they were recorded, after any zones
                    // added since.
                    case ZonesPropertyChangedType.ZonesCleared:
                        Zone[] zc = (Zone[])d;
                        zones.AddRange(zc);
                        break;
                }
            }
        }

        #endregion

        #region IZoneItem Members
        /// <summary>
        /// Gets the collection of zones.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual ZoneCollection Zones
        {
            get { return zones; }
        }

        /// <summary>
        /// Gets or sets the pages a paged zone process (one that is <see cref="IPageRange"/>)
        /// works on; it is kept in the session file after the zones.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual string PageRange
        {
            get { return pageRange; }
            set { pageRange = value; }
        }


        /// <summary>
        /// Generates a default name for the zone that will be added next.
        /// </summary>
        public virtual string SuggestNewZoneName()
        {
            // Tries names 1, 2, 3, ... and takes the first not in use, so a gap left by a deleted
            // zone is filled first.
            int index = 0;
            string name = string.Empty;
            bool bFake = true;
            while (bFake)
            {
                bFake = false;
                // The resource format string must contain a {0} slot; without one every try gives
                // the same name and the loop never ends.
                name = string.Format(Resources.ZoneProcess_DefaultZoneName, ++index);
                for (int i = 0; i < zones.Count; i++)
                    if (zones[i].Name == name)
                    {
                        bFake = true;
                        break;
                    }
            }

            return name;
        }

        /// <summary>
        /// Gets a value indicating whether the ZoneEditor should show zones onto the imagee or not.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ShowZones
        {
            get { return showZones; }
            protected set { showZones = value; }
        }
        /// <summary>
        /// Gets the minimum number of zones required to have.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int MinimumZones
        {
            get { return minZones; }
            protected set { minZones = value; }
        }

        /// <summary>
        /// Gets the maximum number of zones allowed
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int MaximumZones
        {
            get { return maxZones; }
            protected set { maxZones = value; }
        }
        #endregion

        #region XmlSerialize

        /// <summary>
        /// Writes the zones to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> to save the zones to.</param>
        protected override void OnPublishZones(XmlWriter writer)
        {
            // A process that does not support zones publishes none.
            if (!SupportsZones)
                return;
            IList<Zone> publishedZones = GetZonesToPublish();
            // Units is always written as the fixed value "4", whatever the zone's own size units.
            writer.WriteStartElement("ZoneManager");
            for (int i = 0; i < publishedZones.Count; i++)
            {
                Zone zone = publishedZones[i];
                writer.WriteStartElement("Zone");
                writer.WriteAttributeString("Name",
                    zone.Name);
                writer.WriteAttributeString("Left",
                    zone.Left.ToString());
                writer.WriteAttributeString("Top",
                    zone.Top.ToString());
                writer.WriteAttributeString("Width",
                    zone.Rectangle.Width.ToString());
                writer.WriteAttributeString("Height",
                    zone.Rectangle.Height.ToString());
                writer.WriteAttributeString("Units",
                    "4");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets whether the process publishes its zones; one that works on the whole page (or on
        /// zones of its own elsewhere) returns false.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected virtual bool SupportsZones
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the zones that are published, in order: a new list of the process's zones, which
        /// a derived process may add to.
        /// </summary>
        protected virtual IList<Zone> GetZonesToPublish()
        {
            List<Zone> published = new List<Zone>();
            for (int i = 0; i < zones.Count; i++)
                published.Add(zones[i]);
            return published;
        }
        #endregion

        #region Batch Properties
        /// <summary>
        /// With minZones and maxZones both 1, a new process starts with exactly one 100x100 zone at
        /// the origin.
        /// </summary>
        private int minZones = 1;
        private int maxZones = 1;
        private ZoneCollection zones = new ZoneCollection();
        bool showZones = true;
        private string pageRange;

        /// <summary>
        /// Adds the zone to the Zones collection.
        /// </summary>
        public void AddZone(Zone zone)
        {
            zones.Add(zone);
        }

        /// <summary>Creates the zone collection of the process; called once, by the constructor.</summary>
        protected virtual ZoneCollection CreateZoneCollection()
        {
            return CreateZoneCollectionObject();
        }

        /// <summary>Creates the zone collection object itself, which a process may give its own collection type.</summary>
        protected virtual ZoneCollection CreateZoneCollectionObject()
        {
            return new ZoneCollection(this, CreateZonePropertiesTemplate());
        }

        /// <summary>Creates the template new zones of this process take their defaults from.</summary>
        protected virtual ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            return new ZonePropertiesTemplate(GetType().Name);
        }

        /// <summary>Gets whether a copied zone can be pasted: while the process has room for another zone.</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool CanPasteZone
        {
            get { return zones.Count < maxZones; }
        }

        /// <summary>
        /// Clamps a region to the sample image the designer of this process shows (see
        /// <see cref="RegionProcessDesignerBase.ValidateRegion"/>); without that designer the region is kept.
        /// </summary>
        protected RectangleWithUnit ValidateRegion(RectangleWithUnit region)
        {
            RegionProcessDesignerBase designer = BPManager.Instance.CurrentItemDesigner as RegionProcessDesignerBase;
            if (designer == null || designer.Item != this)
                return region;
            return new RectangleWithUnit(region.Unit, designer.ValidateRegion(region));
        }

        /// <summary>Adds a copy of a copied zone under a new name.</summary>
        public virtual void PasteZone(Zone copiedZone)
        {
            if (!CanPasteZone)
                return;
            Zone zone = (Zone)copiedZone.Clone();
            zone.Name = SuggestNewZoneName();
            AddZone(zone);
        }
        /// <summary>
        /// Removes the specified zone
        /// </summary>
        public void RemoveZone(Zone zone)
        {
            zones.Remove(zone);
        }

        /// <summary>
        /// Loads the process property from the XmlReader.
        /// </summary>
        /// <param name="reader"><see cref="T:System.Xml.XmlReader"/> to load the property from.</param>
        /// <param name="version">The version of the Xml that is being loaded.</param>
        /// <param name="provider"> Optional parameter that may contain <c>null</c>
        /// or a <see cref="System.IServiceProvider"/> implementation that
        /// can be used depending on the property that allows serialization.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Order matters: base properties come before the zones, matching the write order in
            // OnWriteSessionXmlProperties.
            base.OnReadSessionXmlProperties(reader, version, provider);

            // read the Zones
            zones.Clear();
            // Clearing first drops the constructor's default zone so the loaded zones replace it
            // instead of adding to it; ZonesCleared also goes into the undo history here.
            zones.ReadXml(reader, provider, version, minZones, maxZones);

            // Written only by paged zone processes; a process converted from one reads it too.
            if (reader.IsStartElement("PageRange"))
                this.PageRange = reader.ReadElementString("PageRange");
        }

        /// <summary>
        /// Saves this process to the XmlWriter.
        /// </summary>
        /// <param name="writer"> <see cref="T:System.Xml.XmlWriter"/> to Write the process settings values to.</param>
        /// <param name="provider"> Optional parameter that may contain <c>null</c>
        /// or a <see cref="System.IServiceProvider"/> implementation that
        /// can be used depending on the property that allows serialization.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // store the Zones
            zones.WriteXml(writer, provider);

            if (this is IPageRange)
                writer.WriteElementString("PageRange", this.PageRange);
        }
        #endregion
    }

}
