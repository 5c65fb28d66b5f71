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
        /// <summary>
        /// Shows the signatures that countersign the selected one.
        /// </summary>
        CountersignedBy = 2
    } //SignatureDetailsDisplayOptions
} //Obnevio.Metadata.ComponentModel
