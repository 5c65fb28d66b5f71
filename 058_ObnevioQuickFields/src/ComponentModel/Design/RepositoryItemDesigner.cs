/*
 * Item designer that adds an operator-rights gate to deletion: the base must allow it, and the
 * operator needs the DeleteContainers right unless MustAllow is set.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class RepositoryItemDesigner : BPItemDesigner
    {
		protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
		{
			return base.CanDeleteItem (deleteOptions) && (QFManager.HasOperatorRight (QFSettings.OperatorRightsSetting.DeleteContainers) || deleteOptions.MustAllow);
		}
	}
}
