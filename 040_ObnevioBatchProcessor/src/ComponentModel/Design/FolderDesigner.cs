/*
 * Folder tree node whose property title and delete prompt come from resources.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class FolderDesigner : BPTypedItemDesigner<Folder>
	{
		public override string PropertyViewerTitle
		{
			get
			{
				return Resources.FolderProperties;
			}
		}

		protected override void OnRenameTreeNode(string newName)
		{
			// A new name gets the folder path separator in front unless it already starts with it;
			// an empty or null name becomes just the separator.
			if (String.IsNullOrEmpty(newName) || 
				!newName.StartsWith(Resources.FolderPathSeparator))
			{
				newName = Resources.FolderPathSeparator + newName;
			}
			base.OnRenameTreeNode(newName);
		}
		protected override string ConfirmDeleteMessage
		{
			get
			{
				return Resources.FolderDeleteMessage;
			}
		}

	}
}
