/*
 * Scanner engine proxy that adds engine-backed paper size handling: the current size and the list
 * of sizes are read through the base indexer by engine property name. The list is cached in a
 * field the first time it is read after the engine is initialized.
 */
using System;
using static Obnevio.BatchProcessor.ComponentModel.EngineProxy;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("ScanConnect")]
    [ScanConnectEngineInstalled("ScanConnectClient91.BPEngineEx.1")]
    public class ScanConnectProxy : ScannerProxy {
        const string Prop_PaperSizes = "PAPERSIZESSTRINGS";
        const string Prop_PaperSize = "PAPERSIZESTRING";

        List<string> paperSizes = new List<string>();

        public ScanConnectProxy() : base("ScanConnectClient91.BPEngineEx.1") { }

        protected override BPToolbar CreateEngineToolbar() {
            return new ScannerToolbar("ScanConnect Toolbar", "SC.PaperSizes", "SC.PaperSources", "SC.ColorFormat");
        }


        public override string PaperSize {
            get {
                if (IsEngineInitialized) {
                    if (paperSizes.Count == 0)
                        CreatePaperSizeList();
                    return this[Prop_PaperSize] as String;
                } else {
                    return string.Empty;
                }
            }
            set {
                // string.Compare treats two nulls as equal, so the engine property is written only
                // when the value actually changes.
                if (string.Compare(this[Prop_PaperSize] as string, value) != 0) {
                    this[Prop_PaperSize] = value;
                }
            }
        }

        public override ReadOnlyCollection<string> PaperSizes {
            get {
                // Before the engine is initialized this returns an empty collection and the next
                // read tries again; once filled, the list is not read from the engine again.
                if (paperSizes.Count == 0)
                    CreatePaperSizeList();
                return paperSizes.AsReadOnly();
            }
        }

        private void CreatePaperSizeList() {
            if (!IsEngineInitialized)
                return;

            Array tempArray = this[Prop_PaperSizes] as Array;
            if (tempArray != null) {
                paperSizes.Clear();
                // Each element must be a string, or the cast throws.
                foreach (object paperSize in tempArray) {
                    paperSizes.Add((String)paperSize);
                }
            }
        }
    }
}
