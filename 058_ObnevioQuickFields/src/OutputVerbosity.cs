namespace Obnevio.QuickFields
{
    /// <summary>
    /// How much the output pane shows (QFSettings.OutputPaneVerbosity): nothing, the main messages, or all.
    /// </summary>
    public enum OutputVerbosity
    {
        None,
        High,
        Full
    }
}
