/*
 * An item that owns zones, with a range for the zone count, visibility and a suggestion for new
 * zone names.
 */
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor;

public interface IZoneItem
{
    ZoneCollection Zones { get; }
    string SuggestNewZoneName();
    bool ShowZones { get; }
    int MinimumZones { get; }
    int MaximumZones { get; }
}
