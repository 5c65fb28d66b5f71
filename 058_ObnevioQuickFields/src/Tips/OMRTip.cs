/*
 * Tip rule that fires for every process whose runtime type name is exactly one of the three simple
 * OMR proxy names. The parent list and the index play no part, so the tip shows wherever such a
 * process appears.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    class OMRTip : BPTipRule
    {
        public OMRTip()
            : base("OMRTip")
        {
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            if (item != null && item is ProcessProxy)
            {
                string type = ((ProcessProxy)item).GetType().Name;
                if (type == "SimpleOMRProcessProxy" || type == "SimpleOMRPagedProcessProxy" || type == "SimpleOMRIdentificationProcessProxy")
                {
                    return true;
                }
            }

            return false;
        }

        public override string GetTipMessage()
        {
            return Resources.TipOMR;
        }
    }
}
