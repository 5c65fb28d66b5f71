using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib;

/// <summary>
/// An enumeration representing the unit of measurment.
/// </summary>
[Guid("BD6C04A3-0111-4E3F-A7D0-6AEACA8AA965")]
[TypeIdentifier("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.ZoneExUnitEnum")]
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
    bpZoneExUnitPercent = 16
}
