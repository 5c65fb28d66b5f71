/*
 * Designer for a document revision that manages its UnidentifiedDocuments collection together with
 * the revision. When the root item is set, it adds that collection under the revision. A delete is
 * offered if the base allows it or the collection has any entries. The collection is deleted
 * before the revision itself.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFDocumentRevisionDesigner : DocumentRevisionDesigner, IRootNodeDesigner
    {
		void IRootNodeDesigner.OnRootItemSet(ISessionItem rootItem)
		{
			AddItemOptions addOptions = new AddItemOptions();
			addOptions.SuggestedIndex = -1;
			// The selection is not moved to the newly added collection.
			addOptions.SelectAfterAdd = false;
			BPManager.Instance.ItemProcessor.AddItem(Item, ((QFDocumentRevision) Item).UnidentifiedDocuments, addOptions);
		}

		protected override bool CanDeleteItem(DeleteItemOptions options)
		{
			// Either way, the operator also needs the DeleteContainers right, unless
			// options.MustAllow forces the delete.
			return (base.CanDeleteItem(options) || ((QFDocumentRevision) Item).UnidentifiedDocuments.Count > 0) && (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteContainers) || options.MustAllow);
		}

		protected override bool OnDeleteItem(DeleteItemOptions options)
		{
			// The collection goes first, with the same options, and the result of the base
			// deletion of the revision is returned.
			BPManager.Instance.ItemProcessor.DeleteItem(((QFDocumentRevision) Item).UnidentifiedDocuments, options);
			return base.OnDeleteItem(options);
		}
	}
}
