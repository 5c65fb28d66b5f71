/*
 * Declares a tag's editable name and description, a secure flag, watermark settings for text,
 * size, intensity, rotation and position, and access control read and written through
 * TagEntrySecurity.
 */
namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a tag info.
/// </summary>
public interface ITagInfo : ISecureObnevioObject
{
    string Description { get; set; }

    int Id { get; }

    bool IsSecure { get; set; }

    bool IsWatermarkMandatory { get; set; }

    string Name { get; set; }

    int WatermarkIntensity { get; set; }

    WatermarkPosition WatermarkPosition { get; set; }

    int WatermarkRotationAngle { get; set; }

    string WatermarkText { get; set; }

    int WatermarkTextSize { get; set; }

    void Delete();

    TagEntrySecurity GetAccessControl();

    void SetAccessControl(TagEntrySecurity newRights);
}
