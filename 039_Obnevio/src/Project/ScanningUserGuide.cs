namespace Obnevio.Project
{
    /// <summary>
    /// Defines entries into the User Guide.
    /// </summary>
    public enum ScanningUserGuide
    {
        /// <summary>
        /// Overview section for documentation
        /// </summary>
        Overview,
        /// <summary>
        /// Signature section for documentation
        /// </summary>
        Signatures,
        /// <summary>
        /// ScanSource section for documentation
        /// </summary>
        ScanSources,
        /// <summary>
        /// PrepareScanBasic section for documentation
        /// </summary>
        PrepareScanBasic,
        /// <summary>
        /// Option section for documentation
        /// </summary>
        Option,
        /// <summary>
        /// Scanstandard section for documentation
        /// </summary>
        ScanStandard,
        /// <summary>
        /// CustomizeKeyboard section for documentation
        /// </summary>
        CustomizeKeyboard,
        /// <summary>
        /// Web access connection options section for documentation
        /// </summary>
        WebAccessOptions,
        /// <summary>
        /// Administrator section for documentation
        /// </summary>
        Administrator,
        /// <summary>
        /// SelectingSigningCertificate section for documentation
        /// </summary>
        SelectingSigningCertificate
    }
}
