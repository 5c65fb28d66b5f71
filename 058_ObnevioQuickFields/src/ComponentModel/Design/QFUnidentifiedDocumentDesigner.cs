/*
 * Designer for unidentified documents. It hides the change template dialog and limits deletion by
 * operator rights. It also rebuilds the context menu so the plain assign command is removed and
 * the assign-to-class item gets a submenu with one entry per enabled document class.
 */
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Obnevio.QuickFields.ComponentModel.Design;

public class QFUnidentifiedDocumentDesigner : QFDocumentDesigner
{
	public override bool CanShowChangeTemplateDialog => false;

	/// <summary>
	/// The base rules decide first. When they allow deletion, an operator without the
	/// DeleteDocuments right can still delete only when deleteOptions.MustAllow is set.
	/// </summary>
	protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
	{
		if (base.CanDeleteItem(deleteOptions))
		{
			if (!QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteDocuments))
			{
				return deleteOptions.MustAllow;
			}
			return true;
		}
		return false;
	}

	protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
	{
		base.OnBeforeGenerateContextMenuStrip(menu);
		if (BaseProject.CommandManager["Action.AssignDocumentToDocumentClass"] is CommandChoice commandChoice)
		{
			// Stays null when the menu has no assign-to-class item. In that case the class entries
			// are still built and added to the command's choices, but none are shown.
			LfMenu assignMenu = null;
			menu.Items.Remove("Action.AssignDocument");
			foreach (LfMenuItem item in menu.Items)
			{
				if (item.ID == "Action.AssignDocumentToDocumentClass")
				{
					item.Menu = new LfMenu();
					assignMenu = item.Menu;
					break;
				}
			}
			foreach (QFDocumentClass documentClass in QFManager.CurrentSession.ClassManager)
			{
				if (!documentClass.Enabled)
				{
					continue;
				}
				LfMenuItem lfMenuItem = new LfMenuItem((Command)commandChoice, documentClass, "&" + documentClass.Name);
				((NoisyList<object>)commandChoice.Choices).Add(documentClass);
				if (assignMenu != null)
				{
					assignMenu.Items.Add(lfMenuItem);
				}
			}
		}
	}
}
