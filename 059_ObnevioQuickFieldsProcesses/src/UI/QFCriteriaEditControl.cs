/*
 * Records a modification only when the current designer is a BPItemDesigner, marking its item in
 * the current session; otherwise nothing happens.
 */
using Obnevio.BatchProcessor;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;

namespace Obnevio.QuickFields.Processes.UI
{
    internal class QFCriteriaEditControl : CriteriaEditControl
    {
        protected override void MarkModified()
        {
            if (CurrentDesigner != null && CurrentDesigner is BPItemDesigner)
            {
                BPManager.Instance.CurrentSession.MarkModified(((BPItemDesigner)CurrentDesigner).Item);
            }
        }
    }
}
