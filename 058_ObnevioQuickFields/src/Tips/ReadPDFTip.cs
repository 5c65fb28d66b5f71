/*
 * Tip rule for the PDF-reading process that checks the current session engine and picks one of two
 * messages. CheckTip stores engineSupportsPDFs and the process name, and GetTipMessage reads them,
 * so the message reflects the last CheckTip call.
 */
using System;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    internal class ReadPDFTip : BPTipRule
    {
        private string currentProcessName;
        private bool engineSupportsPDFs;

        public ReadPDFTip()
            : base("ReadPDFTip")
        {
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            // If this is a ReadPDFProcessProxy object
            if (item is ProcessProxy && item.GetType().Name == "ReadPDFProcessProxy")
            {
                // Any exception while reading the engine chain is swallowed, and the rule reports
                // false.
                try
                {
                    // Get the engine settings
                    EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;

                    engineSupportsPDFs = engine.SupportsPDFImport;

                    // An engine without PDF import support always warns, and GetTipMessage then
                    // returns the no-support message.
                    if (engineSupportsPDFs == false)
                    {
                        return true;
                    }

                    // If the engine object is set to import PDF's
                    if (engine.ImportPDF)
                    {
                        // If this isn't a presort engine or the engine doesn't keep the electronic document
                        if (!engine.Presort || !engine.ImportPDFKeepEdoc)
                        {
                            // With PDF import on, only a presort engine that keeps the electronic
                            // document stays silent; with import off there is no tip.
                            currentProcessName = ((ProcessProxy)item).Name;
                            return true;
                        }
                    }
                }
                catch
                {
                }
            }

            return false;
        }

        public override string GetTipMessage()
        {
            if (engineSupportsPDFs)
            {
                return Resources.TipCheckPDFEngineSettings;
            }
            else
            {
                return String.Format(Resources.TipEngineNoPDFSupport, currentProcessName);
            }
        }
    }
}
