namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Zone actions that occur on a single zone
/// </summary>
public enum ZoneChangedType
{
    /// <summary>
    /// A change on a single zone; collection-level changes use ZonesPropertyChangedType.
    /// </summary>
    Name,
    Region
}
