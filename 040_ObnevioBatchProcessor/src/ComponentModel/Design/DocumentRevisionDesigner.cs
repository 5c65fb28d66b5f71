/*
 * Shows a document revision as a container whose delete command removes every document in it, and
 * is enabled only when it holds at least one.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class DocumentRevisionDesigner : BPTypedItemDesigner<DocumentRevision>
	{
		protected override LfMenuItem CreateMenuItemFromCommand(Command cmd)
		{
			LfMenuItem item = base.CreateMenuItemFromCommand(cmd);
			if (cmd.ID == "Edit.Delete")
				item.Text = Resources.DeleteAllDocuments;

			return item;
		}

		protected override bool OnDeleteItem()
		{
			// Deleting from the last child down keeps the indexes still to visit valid if each
			// deletion removes the child from Item.
			for (int i = Item.Count - 1; i >= 0; --i)
				BPManager.Instance.ItemProcessor.DeleteItem(Item[i]);
			return false;
		}

		protected override bool CanDeleteItem()
		{
			return Item.Count > 0;
		}

		public override string PropertyViewerTitle
		{
			get
			{
				return Resources.DocumentManager;
			}
		}

		protected override string ConfirmDeleteMessage
		{
			get
			{
				return Resources.DeleteAllRevision;
			}
		}
	}
}
