namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>The rich output view (tokens highlighted) that the program's UI gives.</summary>
    public interface IOutputView2 : IOutputView
    {
        bool HighlightTokens { get; set; }
    }
}
