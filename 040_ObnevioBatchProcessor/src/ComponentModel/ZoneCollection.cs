using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// The zones of a zone process. Every add, remove, clear and zone edit is raised as an event, so the
    /// owning process can record it for undo and mark the session modified.
    /// </summary>
    public class ZoneCollection : BPAnnotationCollection
    {
        bool inRange;

        public event EventHandler<Obnevio.EventArgs<Zone>> ZoneAdded;
        public event EventHandler<Obnevio.EventArgs<Zone[]>> ZonesAdded;
        public event EventHandler<Obnevio.EventArgs<Zone>> ZoneRemoved;
        public event EventHandler<Obnevio.EventArgs<Zone[]>> ZonesRemoved;
        public event EventHandler<ZoneChangedEventArgs> ZoneChanged;
        public event EventHandler<Obnevio.EventArgs<Zone[]>> ZonesCleared;
        /// <summary>Raised when another zone is selected (NewValue null when none is).</summary>
        public event EventHandler<Obnevio.ChangedEventArgs<Zone>> SelectedZoneChanged;

        int selectedIndex = -1;

        /// <summary>
        /// The index of the selected zone, -1 when none is selected.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= Count)
                    value = -1;
                if (value == selectedIndex) return;
                Zone old = selectedIndex >= 0 ? this[selectedIndex] : null;
                selectedIndex = value;
                SelectedZoneChanged?.Invoke(this, new Obnevio.ChangedEventArgs<Zone>(old, value >= 0 ? this[value] : null));
            }
        }

        /// <summary>
        /// The selected zone, null when none is selected.
        /// </summary>
        public Zone SelectedZone
        {
            get { return selectedIndex >= 0 ? this[selectedIndex] : null; }
        }

        public ZoneCollection()
            : base(null)
        {
        }

        public ZoneCollection(object owner)
            : base(owner)
        {
        }

        public ZoneCollection(object owner, ZonePropertiesTemplate propertiesTemplate)
            : base(owner, propertiesTemplate)
        {
        }

        /// <summary>
        /// Gets or sets the template the zones of the collection take their defaults and limits
        /// from; null when the collection has none or it is not a zone template.
        /// </summary>
        public new ZonePropertiesTemplate Template
        {
            get { return base.Template as ZonePropertiesTemplate; }
            set { base.Template = value; }
        }

        /// <summary>
        /// Creates a new zone from the template (not yet added), with a name no zone of the
        /// collection has.
        /// </summary>
        public Zone CreateNewZone()
        {
            return Template.CreateNewZone(this);
        }

        /// <summary>
        /// Suggests a name for the zone to add next from the template's default zone name.
        /// </summary>
        public string SuggestNewZoneName()
        {
            return Template.SuggestNewName(Template.DefaultZoneName, this);
        }

        /// <summary>
        /// Writes the zones as a Zones element: one Zone per zone with its name, unit, rectangle and settings.
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Zones");
            foreach (Zone zone in this)
                zone.WriteXml(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads what <see cref="WriteXml"/> wrote into zones of the template's kind, keeping at most
        /// <paramref name="maxZones"/> zones and adding default zones up to <paramref name="minZones"/>.
        /// </summary>
        public void ReadXml(XmlReader reader, IServiceProvider provider, Version version, int minZones, int maxZones)
        {
            List<Zone> read = new List<Zone>();
            if (reader.Name == "Zones")
            {
                bool empty = reader.IsEmptyElement;
                reader.Read();
                if (!empty)
                {
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "Zone")
                    {
                        Zone zone = Template != null ? (Zone)Activator.CreateInstance(Template.ZoneType) : new Zone();
                        zone.IsPersistent = true;
                        zone.ReadXml(reader, version, provider);
                        if (maxZones <= 0 || read.Count < maxZones)
                            read.Add(zone);
                    }
                    reader.ReadEndElement();
                }
            }
            for (int i = read.Count; i < minZones; i++)
                read.Add(new Zone(Point.Empty, new Size(100, 100), "Zone " + (i + 1)));
            if (read.Count > 0)
                AddRange(read);
        }

        public new Zone this[int index]
        {
            get { return (Zone)base[index]; }
            set { base[index] = value; }
        }

        public void AddRange(IEnumerable<Zone> zones)
        {
            List<Zone> added = new List<Zone>(zones);
            inRange = true;
            try
            {
                foreach (Zone zone in added)
                    Add(zone);
            }
            finally { inRange = false; }
            if (added.Count > 0)
                ZonesAdded?.Invoke(this, new Obnevio.EventArgs<Zone[]>(added.ToArray()));
        }

        /// <summary>
        /// Inserts the zones in order from the index given, as one addition.
        /// </summary>
        public void InsertRange(IEnumerable<Annotation> zones, int index)
        {
            List<Zone> added = new List<Zone>();
            foreach (Annotation zone in zones)
                added.Add((Zone)zone);
            inRange = true;
            try
            {
                for (int i = 0; i < added.Count; i++)
                    Insert(index + i, added[i]);
            }
            finally { inRange = false; }
            if (added.Count > 0)
                ZonesAdded?.Invoke(this, new Obnevio.EventArgs<Zone[]>(added.ToArray()));
        }

        public void RemoveRange(IEnumerable<Zone> zones)
        {
            List<Zone> removed = new List<Zone>();
            inRange = true;
            try
            {
                foreach (Zone zone in new List<Zone>(zones))
                    if (Remove(zone)) removed.Add(zone);
            }
            finally { inRange = false; }
            if (removed.Count > 0)
                ZonesRemoved?.Invoke(this, new Obnevio.EventArgs<Zone[]>(removed.ToArray()));
        }

        protected override void InsertItem(int index, Annotation item)
        {
            Zone zone = (Zone)item;
            if (selectedIndex >= 0 && index <= selectedIndex)
                selectedIndex++;
            base.InsertItem(index, zone);

            zone.Changed += OnZoneChanged;
            if (!inRange)
                ZoneAdded?.Invoke(this, new Obnevio.EventArgs<Zone>(zone));
        }

        protected override void RemoveItem(int index)
        {
            Zone zone = this[index];
            if (index == selectedIndex)
                SelectedIndex = -1;
            else if (index < selectedIndex)
                selectedIndex--;
            base.RemoveItem(index);
            zone.Changed -= OnZoneChanged;
            if (!inRange)
                ZoneRemoved?.Invoke(this, new Obnevio.EventArgs<Zone>(zone));
        }

        protected override void SetItem(int index, Annotation item)
        {
            this[index].Changed -= OnZoneChanged;
            base.SetItem(index, (Zone)item);
            ((Zone)item).Changed += OnZoneChanged;
        }

        protected override void ClearItems()
        {
            Zone[] zones = new Zone[Count];
            for (int i = 0; i < zones.Length; i++)
            {
                zones[i] = this[i];
                zones[i].Changed -= OnZoneChanged;
            }
            SelectedIndex = -1;
            base.ClearItems();
            ZonesCleared
?.Invoke(this, new Obnevio.EventArgs<Zone[]>(zones));
        }

        void OnZoneChanged(object sender, ZoneChangedEventArgs e)
        {
            ZoneChanged?.Invoke(this, e);
        }
    }
}
