/*
 * Scanner engine proxy that gives ScannerProxy its engine identifier and a ScannerToolbar whose
 * three combo box command IDs match SR's constants for this proxy.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("TWAIN")]
	public class TWAINProxy : ScannerProxy
	{
        public TWAINProxy() : base("LFTwainClient91.BPEngineEx.1") { }

        protected override BPToolbar CreateEngineToolbar() {
            return new ScannerToolbar("TWAIN Toolbar", "TWAIN.PaperSizes", "TWAIN.PaperSources", "TWAIN.ColorFormat");
        }
	}
}
