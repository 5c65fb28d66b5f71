/*
 * Designer for the unidentified documents container. Its Delete command is relabelled as delete
 * all documents, and deleting it deletes each contained document through the item processor. It
 * can only be deleted while it holds documents, and pasting into it is always refused.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using System.Runtime.CompilerServices;

namespace Obnevio.QuickFields.ComponentModel.Design;

public class UnidentifiedDocumentsDesigner : BPTypedItemDesigner<UnidentifiedDocuments>
{
	protected override string ConfirmDeleteMessage => Resources.DeleteAllUnidentifiedDocuments;

	protected override LfMenuItem CreateMenuItemFromCommand(Command cmd)
	{
		LfMenuItem lfMenuItem = base.CreateMenuItemFromCommand(cmd);
		if (cmd.ID == "Edit.Delete")
		{
			lfMenuItem.Text = Resources.DeleteAllDocuments;
		}
		return lfMenuItem;
	}

	protected override bool OnDeleteItem(DeleteItemOptions deleteOptions)
	{
		// Walks from the last index down so each deletion does not shift the indices still to
		// visit. Returns false in every case.
		for (int index = ((BaseRevisionItem<IDocument>)(object)base.Item).Count - 1; index >= 0; index--)
		{
			BPManager.Instance.ItemProcessor.DeleteItem((ISessionItem)(object)((BaseRevisionItem<IDocument>)(object)base.Item)[index], deleteOptions);
		}
		return false;
	}

	protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
	{
		if (((BaseRevisionItem<IDocument>)(object)base.Item).Count > 0)
		{
			// An empty container can never be deleted. Otherwise the DeleteContainers right or
			// MustAllow is needed.
			return QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteContainers) || deleteOptions.MustAllow;
		}
		return false;
	}

	protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
	{
		return false;
	}
}
