using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib;

/// <summary>
/// An enumeration representing the unit of measurment.
/// </summary>
[Guid("BD6C04A3-0111-4E3F-A7D0-6AEACA8AA965")]
public enum ZoneExUnitEnum
{
    /// <summary>
    /// Zone location is set in millimeters
    /// </summary>
    bpZoneExUnitMillimeters = 1,

    /// <summary>
    /// Zone location is set in inches
    /// </summary>
    bpZoneExUnitInches,

    /// <summary>
    /// Zone location is set in pixels
    /// </summary>
    bpZoneExUnitPixels = 4,

    /// <summary>
    /// Zone location is set in characters
    /// </summary>
    bpZoneExUnitCharacters = 8,

    /// <summary>
    /// Zone location is set in percentages
    /// </summary>
    bpZoneExUnitPercent = 16,

    // The names other callers give the same units.
    UNIT_PIXELS = bpZoneExUnitPixels,
    ZONE_EX_UNIT_PIXEL = bpZoneExUnitPixels,
    UNIT_PERCENT = bpZoneExUnitPercent,
    ZONE_UNIT_PIXELS = bpZoneExUnitPixels,
    ZONE_UNIT_PERCENTAGE = bpZoneExUnitPercent,
    ZoneUnitPercent = bpZoneExUnitPercent
}
