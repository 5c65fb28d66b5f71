namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Processed document disposition options.
/// </summary>
public enum SendingDocumentOptions
{
    /// <summary>
    /// SRInstructions gives each option a resource key for instruction text rather than a display
    /// name.
    /// </summary>
    [SRInstructions( "SendingDocument_CreateInstr" )]
    Create,
    [SRInstructions( "SendingDocument_AppendInstr" )]
    Append,
    [SRInstructions( "SendingDocument_ReplaceInstr" )]
    Replace,
    [SRInstructions( "SendingDocument_PrependInstr" )]
    Prepend
}
