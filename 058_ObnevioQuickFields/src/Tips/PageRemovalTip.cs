/*
 * Tip rule that fires for a page-removal process placed in a process list together with at least
 * one process of another type.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Tips
{
    class PageRemovalTip : BPTipRule
    {
        public PageRemovalTip()
            : base("PageRemovalTip")
        {
        }

        public override bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            if (!IsProcess(item))
            {
                return false;
            }

            if (IsProcessType(item, "PageRemovalProcessProxy"))
            {
                ProcessList procList = parent as ProcessList;

                if (procList != null)
                {
                    // The item itself is in the list and matches the type, so only a different
                    // process type gives true; a list holding page-removal processes alone gives
                    // false.
                    foreach (ProcessProxy process in procList)
                    {
                        if (!IsProcessType(process, "PageRemovalProcessProxy"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        public override string GetTipMessage()
        {
            return Resources.TipPageRemoval;
        }
    }
}
