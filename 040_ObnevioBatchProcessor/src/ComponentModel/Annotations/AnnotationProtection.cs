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
        Private = 2,
        // The name the annotation processes of Obnevio.QuickFields.Processes give no protection; not offered as a choice of its own.
        [System.ComponentModel.Browsable(false)]
        None = Public
    }
}
