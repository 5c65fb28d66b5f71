namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    /// <summary>
    /// Specifies the protection level of an annotation.
    /// </summary>
    public enum AnnotationProtection
    {
        /// <summary>
        /// Default
        /// </summary>
        [SRDisplayNameAttribute("AnnotationProtectionPublic")]
        Public = 0,

        /// <summary>
        /// Protected
        /// </summary>
        [SRDisplayNameAttribute("AnnotationProtectionProtected")]
        Protected = 1,

        /// <summary>
        /// Private
        /// </summary>
        [SRDisplayNameAttribute("AnnotationProtectionPrivate")]
        Private = 2
    }
}
