/*
 * Manages the node holding image processes, titled with the image processing resource name.
 * Right-clicking it offers a submenu listing each process type from Item's factory alphabetically.
 * Each entry is bound to the add-process command with its type as the choice. Edit.Delete is
 * relabelled to delete all processes and removes every child.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class ImageProcessesDesigner : BPTypedItemDesigner<ImageProcesses>
	{
		protected override LfMenuItem CreateMenuItemFromCommand(Command cmd)
		{
			LfMenuItem item = base.CreateMenuItemFromCommand(cmd);
			if (cmd.ID == "Edit.Delete")
				item.Text = Resources.DeleteAllProcesses;

			return item;
		}

		protected override string ConfirmDeleteMessage
		{
			get
			{
				return Resources.ProcessesDeleteMessages;
			}
		}

		protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
		{
			LfMenu newSubMenu = new LfMenu();
			// If the add-process command is missing or is not a choice command, nothing is
			// inserted and only the base class builds the menu.
			CommandChoice cmd = BaseProject.CommandManager["Action.AddProcess"] as CommandChoice;
			if (cmd != null)
			{
				LfMenuItem item = new LfMenuItem();
				item.Name = cmd.DisplayName;
				item.Menu = newSubMenu;

				IEnumerable<Display<Type>> types = DesignUtils.ProcessListAlphaSorted(Item.Factory);
				foreach (Display<Type> type in types)
				{
					LfMenuItem menuItem = new LfMenuItem(cmd, type.Value, type.DisplayValue);
					Obnevio.ComponentModel.BitmapAttribute image = null;
					object[] attributes = type.Value.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);
					if (attributes != null && attributes.Length > 0)
						image = (Obnevio.ComponentModel.BitmapAttribute)attributes[0];

					if (image != null)
						menuItem.CustomImage = image.Image;
					// The type is also registered as a choice of the command that the entry
					// invokes.
					cmd.Choices.Add(type.Value);

					newSubMenu.Items.Add(menuItem);
				}

				menu.Items.Insert(0, item);
				menu.Items.InsertSeparator(1);
			}

			base.OnBeforeGenerateContextMenuStrip(menu);
		}

		protected override bool CanDeleteItem()
		{
			return Item.Count > 0;
		}

		protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
		{
			// Only process items can be pasted, and only when a clipboard item exists.
			return clipboardItem != null && sessionItemType == SessionItemType.Process;
		}

		protected override bool OnDeleteItem()
		{
			// Children are deleted from last to first, so the indexes still to visit stay valid if
			// each deletion removes the child.
			for (int i = Item.Count - 1; i >= 0; --i)
				BPManager.Instance.ItemProcessor.DeleteItem(Item[i]);
			return false;
		}

		public override string PropertyViewerTitle
		{
			get
			{
				return Resources.ImageProcessing_Name;
			}
		}
	}
}
