/*
 * Scanner engine proxy that hands ScannerProxy its engine identifier and builds a ScannerToolbar
 * whose paper size, paper source and color format commands use this proxy's own ID strings, which
 * match SR's command ID constants.
 */
using Obnevio.BatchProcessor.ComponentModel;
using static Obnevio.BatchProcessor.ComponentModel.EngineProxy;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("Kofax")]
    [EngineInstalled("KSCAN.KscanCtrl.1")]
	public class KofaxProxy : ScannerProxy
	{
        public KofaxProxy() : base("LFKofaxClient91.BPEngineEx.1") { }

        protected override BPToolbar CreateEngineToolbar() {
            return new ScannerToolbar("Kofax Toolbar", "Kofax.PaperSizes", "Kofax.PaperSources", "Kofax.ColorFormat");
        }
	}
}
