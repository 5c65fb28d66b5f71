using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides zone viewing features for an image viewer.
    /// </summary>
    public interface IZoneViewer
    {
        /// <summary>
        /// Sets the zones in the viewer.
        /// </summary>
        /// <param name="zones">The zones to set.</param>
        /// <param name="designer">The designer to associate the zones with.</param>
        void SetZones(IEnumerable<Zone> zones, object designer);

        /// <summary>
        /// Adds a zone to the viewer.
        /// </summary>
        /// <param name="zone">The zone to add.</param>
        void AddZone(Zone zone);

        /// <summary>
        /// Removes a zone from the viewer.
        /// </summary>
        /// <param name="zone">The zone to remove.</param>
        void RemoveZone(Zone zone);

        /// <summary>
        /// Updates the corresponding zone.
        /// </summary>
        /// <param name="zone">The zone.</param>
        void UpdateZone(Zone zone);

        /// <summary>
        /// Clears all zones from the viewer.
        /// </summary>
        void ClearAllZones();
        
        /// <summary>
        /// Renders all the zones.
        /// </summary>
        void Update();  

        /// <summary>
        /// Highlights/Selects a zone.
        /// </summary>
        void SelectZone(Zone zone);

        /// <summary>
        /// Gets the zones being viewed.
        /// </summary>
        IEnumerable<Zone> Zones {get;}
    }
}
