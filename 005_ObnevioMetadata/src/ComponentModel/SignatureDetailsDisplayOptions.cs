namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the display options of signature details.
    /// </summary>
    public enum SignatureDetailsDisplayOptions //published enum
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Show counter signatures.
        /// </summary>
        CounterSignatures = 1,
    } //SignatureDetailsDisplayOptions
} //Obnevio.Metadata.ComponentModel
