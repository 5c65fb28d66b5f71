namespace Obnevio.QuickFields
{
    /// <summary>
    /// When a document class's post-processing runs (QFPostProcesses.PostProcessingType, stored as
    /// QFDocumentClass.RunAtStore): when the document is stored, or as soon as its processing finishes.
    /// </summary>
    public enum PostProcessingType
    {
        RunOnStore,
        RunOnDocFinished
    }
}
