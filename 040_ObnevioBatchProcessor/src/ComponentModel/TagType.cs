namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>The kind of a repository tag: one that only informs, or one that restricts who sees the document.</summary>
    public enum TagType
    {
        Informational,
        Secure
    }
}
