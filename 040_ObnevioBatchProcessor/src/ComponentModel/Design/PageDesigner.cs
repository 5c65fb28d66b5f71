/*
 * Ties a page's selection to the viewers. Selecting a page selects its parent document, loads its
 * image and text files, and highlights its thumbnail unless scanning is under way. The context
 * menu is reordered by item rank.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class PageDesigner : BPTypedItemDesigner<Page>
	{
		#region Events
		protected override void OnAfterSelected()
		{
			//if user select a page, we want to make sure it's parent
			//document is selected as well
			if (BPManager.Instance.CurrentItem != Item.Parent)
				BPManager.Instance.ItemProcessor.SelectItem(Item.Parent);

			if (BPManager.Instance.ImageViewer != null)
				BPManager.Instance.ImageViewer.CurrentImageFile = ((IImageItem)Item).FileName;
			if (BPManager.Instance.TextViewer != null)
				BPManager.Instance.TextViewer.CurrentTextFile = Item.TextFile;

			if (BPManager.Instance.ThumbnailViewer != null && BPManager.IsScanning == false)
				BPManager.Instance.ThumbnailViewer.Select(Item);

			if (BPManager.Instance.ImageViewer != null)
				BPManager.Instance.ImageViewer.CurrentImageFile = ((IImageItem)Item).FileName;
		}

		protected override void OnSelectItem()
		{
			BPManager.Instance.CurrentPage = Item;
		}

		protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
		{
			try
			{
				SortedList<int, LfMenuItem> sortedList = new SortedList<int, LfMenuItem>();
				foreach (LfMenuItem item in menu.Items)
				{
					int i = item.Rank;
					// Items with equal rank are bumped to the next free key, so ranks 10, 10 and 5
					// become keys 10, 11 and 5 and appear as 5, 10, 11.
					while (sortedList.ContainsKey(i))
						i++;

					sortedList.Add(i, item);
				}
				menu.Items.Clear();
				foreach (KeyValuePair<int, LfMenuItem> pair in sortedList)
				{
					menu.Items.Add(pair.Value);
				}
				// Two empty items are inserted, five and then three places from the end. With 8
				// items the first goes at index 3, and the second, counted after it, at index 6.
				menu.Items.Insert(menu.Items.Count - 5, new LfMenuItem());
				menu.Items.Insert(menu.Items.Count - 3, new LfMenuItem());
			}
			catch(Exception ex)
			{
				// Any exception while rebuilding is shown to the user, and the menu keeps whatever
				// state it had reached.
				BaseProject.ShowErrorMessage(ex);
			}
					
		}
		#endregion
	}
}
