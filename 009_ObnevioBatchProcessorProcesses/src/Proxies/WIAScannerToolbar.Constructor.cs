namespace Obnevio.BatchProcessor.Processes.Proxies
{
  public partial class WIAScannerToolbar
  {
    /// <summary>
    /// Creates the WIA toolbar with the scanner commands under the given IDs (see <see cref="WIAProxy"/>).
    /// </summary>
    public WIAScannerToolbar(string toolbarID, string paperSizeCommandID, string paperSourceCommandID, string colorFormatCommandID)
      : base(toolbarID, paperSizeCommandID, paperSourceCommandID, colorFormatCommandID)
    {
    }
  }
}
