using System.ComponentModel;
using System.Xml;
using Obnevio;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides the base class for paged processes with its own zone collection.
    /// </summary>
    public class PagedZoneProcessProxy : PagedProcessProxy, IZoneItem, IZoneEditor
    {

        #region Paged Zone Process Member Variables
        // Member variables
        /// <summary>
        /// Zone Collection
        /// </summary>
        protected ZoneCollection zones = new ZoneCollection();
        /// <summary>
        /// ShowZones
        /// </summary>
        protected bool showZones = true;
        /// <summary>
        /// Minimum Zones
        /// </summary>
        protected int minZones = 1;
        /// <summary>
        /// Maximum Zones
        /// </summary>
        protected int maxZones = 1;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PagedZoneProcessProxy"/> class.
        /// </summary>
        public PagedZoneProcessProxy(string progID) : base(progID)
        {
        }

        #region IZoneItem Members

        /// <summary>
        /// Gets the collection of zones.
        /// </summary>
        [Browsable(false)]
        public virtual ZoneCollection Zones
        {
            get { return zones; }
        }


        /// <summary>
        /// Generates a default name for the zone that will be added next.
        /// </summary>
        /// <returns>The name for the zone that will be added next</returns>
        public virtual string SuggestNewZoneName()
        {
            // Every suggested name is the process Name, so names are not made unique here, unlike
            // in ZoneProcessProxy.
            return Name;
        }
        /// <summary>
        /// Gets a value indicating whether the ZoneEditor should show zones onto the imagee or not.
        /// </summary>
        [Browsable(false)]
        public bool ShowZones
        {
            get { return showZones; }
        }
        /// <summary>
        /// Gets the minimum number of zones required to have.
        /// </summary>
        [Browsable(false)]
        public int MinimumZones
        {
            get { return minZones; }
        }

        /// <summary>
        /// Gets the maximum number of zones allowed
        /// </summary>
        [Browsable(false)]
        public int MaximumZones
        {
            get { return maxZones; }
        }


        /// <summary>
        /// Writes the zones to the specified <see cref="System.Xml.XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> to save the zones to.</param>
        protected override void OnPublishZones(XmlWriter writer)
        {
            // Same layout as ZoneProcessProxy.OnPublishZones; change both together so published
            // zones keep one format.
            writer.WriteStartElement("ZoneManager");
            for (int i = 0; i < zones.Count; i++)
            {
                Zone zone = zones[i];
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

        #endregion

        #region Batch Properties
        /// <summary>
        /// Reads the process property from the XmlReader.
        /// </summary>
        /// <param name="reader">The source XmlReader to load the process from</param>
        /// <param name="version">The version of the Xml that is being loaded</param>
        /// <param name="provider">Optional parameter that may contain <c>null</c>
        /// or a <see cref="T:System.IServiceProvider"/> implementation that
        /// can be used depending on the property that allows serialization.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, System.Version version, System.IServiceProvider provider)
        {
            // The collection is not cleared first, so loaded zones are appended to any already
            // present; no default zone is made in this class, and zone edits here raise no undo
            // notifications.
            base.OnReadSessionXmlProperties(reader, version, provider);
            // read the Zones
            zones.ReadXml(reader, provider, version, minZones, maxZones);
        }
        /// <summary>
        /// Serializes the process to the specified XmlWriter.
        /// </summary>
        /// <param name="writer">The destination XmlWriter to save the process to</param>
        /// <param name="provider">Optional parameter that may contain <c>null</c>
        /// or a <see cref="T:System.IServiceProvider"/> implementation that
        /// can be used depending on the property that allows serialization.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, System.IServiceProvider provider)
        {
            // Zones are written after the base properties, the same order the reader expects.
            base.OnWriteSessionXmlProperties(writer, provider);
            // store the Zones
            zones.WriteXml(writer, provider);
        }

        /// <summary>
        /// Adds the zone to the Zones collection.
        /// </summary>
        /// <param name="zone">The Zone to add to the collection</param>
        public void AddZone(Zone zone)
        {
            zones.Add(zone);
        }
        /// <summary>
        /// Removes the specified zone
        /// </summary>
        /// <param name="zone">The zone to remove</param>
        public void RemoveZone(Zone zone)
        {
            zones.Remove(zone);
        }

        #endregion
    }
}
