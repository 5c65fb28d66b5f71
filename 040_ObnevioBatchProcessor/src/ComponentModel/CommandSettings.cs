namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Values other than Automatic are the clockwise angle in degrees, so 90 means a quarter turn;
    /// Automatic is zero and takes the angle from the assigned Fields.
    /// </summary>
    public enum Rotation
    {
        /// <summary>
        /// The rotation is detemined by the Fields assigned to this setting.
        /// </summary>
        [SRDisplayName("RotationAutomaticDisplayName")]
        Automatic = 0,

        /// <summary>
        /// The image is rotated 90 degrees clockwise.
        /// </summary>
        [SRDisplayName("Rotation90DisplayName")]
        Clockwise90 = 90,

        /// <summary>
        /// The image is rotated 180 degrees clockwise.
        /// </summary>
        [SRDisplayName("Rotation180DisplayName")]
        Clockwise180 = 180,

        /// <summary>
        /// The image is rotated 270 degrees clockwise.
        /// </summary>
        [SRDisplayName("Rotation270DisplayName")]
        Clockwise270 = 270,

        // Names other versions of the callers give the same rotations.
        NoRotation = Automatic,
        Rotate90 = Clockwise90,
        Rotate180 = Clockwise180,
        Rotate270 = Clockwise270
    }

    /// <summary>
    /// Enumerates the possible stamp types that can be created by the Stamp command.
    /// </summary>
    public enum StampType
    {
        /// <summary>
        /// The stamp is a text stamp
        /// </summary>
        [SRDisplayName("StampTypeTextDisplayName")]
        Text,

        /// <summary>
        /// The stamp is a image stamp
        /// </summary>
        [SRDisplayName("StampTypeImageDisplayName")]
        Image,

        // The name the QuickFields session exporter gives Image.
        Graphic = Image
    }
}
