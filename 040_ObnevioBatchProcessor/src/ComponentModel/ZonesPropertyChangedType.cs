namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Zone actions that occur on a zone collection
/// </summary>
public enum ZonesPropertyChangedType
{
    /// <summary>
    /// Singular and plural members tell one zone apart from several zones in one change.
    /// </summary>
    ZoneAdded,
    ZonesAdded,
    ZoneRemoved,
    ZonesRemoved,
    ZoneNameChanged,
    ZoneRegionChanged,
    ZonesCleared
}
