/*
 * Connects the WIA scanner engine to the batch processor and gives it a toolbar built with three
 * WIA command IDs, for paper size, paper source and color format.
 */
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  [SRDisplayName("WIAScanEngine")]
  public class WIAProxy : ScannerProxy
  {
    public WIAProxy()
      : base("WIAScanClient91.BPEngineEx.1")
    {
    }

    protected override BPToolbar CreateEngineToolbar()
    {
      return new WIAScannerToolbar("WIA Toolbar",
        "WIA.PaperSizes",
        "WIA.PaperSources",
        "WIA.ColorFormat");
    }

    public override ReadOnlyCollection<string> PaperSizes
    {
      get
      {
        // Each list property runs its Create method on every read before returning the base class
        // list.
        CreatePaperSizeList();
        return base.PaperSizes;
      }
    }

    public override ReadOnlyCollection<string> PaperSources
    {
      get
      {
        CreatePaperSourceList();
        return base.PaperSources;
      }
    }

    public override ReadOnlyCollection<string> ColorFormats
    {
      get
      {
        CreateColorFormatList();
        return base.ColorFormats;
      }
    }
  }
}
