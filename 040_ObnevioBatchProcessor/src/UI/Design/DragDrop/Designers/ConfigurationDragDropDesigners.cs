using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.UI.Design.DragDrop.Designers
{
	/// <summary>
	/// Designer for <see cref="ClassManager"/>.
	/// </summary>
	public class ClassManagerDragDropDesigner : ConfigurationItemDragDropDesigner<ClassManager>
	{
		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public override bool AllowDragDrop(object sourceItem)
		{
			ISessionItem item = sourceItem as ISessionItem;

			return item != null && item.ItemType == SessionItemType.DocumentClass;
		}
		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public override void HandleDragDrop(object draggedItem, bool copyItem)
		{
			ISessionItem item = draggedItem as ISessionItem;

			if (item != null && item.ItemType == SessionItemType.DocumentClass)
			{
				// -1 lets the paste pick the insert position, because the drop target is the
				// manager and not a sibling class.
				int indexOf = -1;
				HandleDrag(item, indexOf, copyItem);
			}
		}

		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public ClassManagerDragDropDesigner()
		{
		}

	}

	/// <summary>
	/// Designer for <see cref="DocumentClass"/>.
	/// </summary>
	public class DocumentClassDragDropDesigner : ConfigurationItemDragDropDesigner<DocumentClass>
	{
		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public override bool AllowDrag
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public override bool AllowDragDrop(object sourceItem)
		{
			ISessionItem item = sourceItem as ISessionItem;

			return item != null && item.ItemType == SessionItemType.DocumentClass;
		}
		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public override void HandleDragDrop(object draggedItem, bool copyItem)
		{
			ISessionItem item = draggedItem as ISessionItem;

			if (item != null && item.ItemType == SessionItemType.DocumentClass)
			{
				ClassManager classManager = DragDropSessionItem.Parent as ClassManager;

				if (classManager != null)
				{
					// Dropping on a class inserts at that class's index within its manager, so the
					// dragged class lands at the target's position.
					int indexOf = classManager.IndexOf(DragDropSessionItem);

					HandleDrag(item, classManager, indexOf, copyItem);
				}
			}
		}

		/// <summary>
		/// Refer to <see cref="DocumentClass"/>.
		/// </summary>
		public DocumentClassDragDropDesigner()
		{
		}
	}
}
