/*
 * Builds the drop-down behind the sample images toolbar button. It lists sample pages, an
 * electronic document sample, first pages of document classes, recently tested images and the
 * scan, import, OCR and update commands that fit the current designer. The constructor wires one
 * dynamic submenu item. Its command update handler enables and labels the button from the current
 * item designer. Its opening handler rebuilds the whole menu through CreateSampleImageMenu every
 * time it opens. The click handlers are static and act on BPManager.Instance's current item and
 * designer at click time. Viewing a sample stores the user's choice in
 * BPItemDesigner.UserSelectedSampleImage, keyed by document class or pre-processing item.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.UI;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace Obnevio.QuickFields.ComponentModel.Design;

public class SampleImagesToolbarButton
{
	/// <summary>
	/// One submenu item shared by every toolbar item this instance creates. Its Menu is replaced
	/// each time it opens.
	/// </summary>
	private LfDynamicSubMenuItem menuItem;

	public SampleImagesToolbarButton()
	{
		menuItem = new LfDynamicSubMenuItem();
		((LfMenuItem)menuItem).Command.Update += HandleCommandUpdate;
		menuItem.MenuOpening += HandleMenuOpening;
	}

	/// <summary>
	/// Builds a new menu from the context item and designer. A context item with no owning document
	/// class counts as session level. At session level the pre-processing sample gets its own
	/// label, document class first pages may be listed, and update commands replace the create-new
	/// commands. The sections come in this order: available samples by category, the eDoc sample,
	/// document class first pages, recent tests, then commands.
	/// </summary>
	public static LfMenu CreateSampleImageMenu(ISessionItem contextItem, BPItemDesigner itemDesigner)
	{
		LfMenu menu = new LfMenu();
		bool isSessionLevel = BPManager.Instance.FindDocumentClass(contextItem) == null;
		ISession session = BPManager.Instance.FindSession(contextItem);
		PreProcessing preProcessing = session?.PreProcessing;
		// True only at session level while the designer shows the pre-processing sample. It
		// enables the update image and update text submenus further down.
		bool isSessionSampleCurrent = false;
		if (isSessionLevel && preProcessing != null)
		{
			isSessionSampleCurrent = itemDesigner.CurrentSampleImage == preProcessing.SampleImage;
		}
		List<SampleImageInfo> availableSampleImages = new List<SampleImageInfo>(itemDesigner.AvailableSampleImages);
		// Adjacent entries with the same Category form a group, and a separator goes before each
		// new group except the first. For categories A, A, B, A the menu reads A, A, separator, B,
		// separator, A.
		string lastCategory = string.Empty;
		bool isFirstCategory = true;
		foreach (SampleImageInfo sampleImageInfo in availableSampleImages)
		{
			string category = sampleImageInfo.Category;
			if (category != lastCategory)
			{
				if (!isFirstCategory)
				{
					menu.Items.AddSeparator();
				}
				lastCategory = category;
				isFirstCategory = false;
			}
			// At session level the pre-processing sample is labelled with the generic sample page
			// text instead of its own display text. preProcessing is only dereferenced when
			// isSessionLevel is true and it exists.
			LfMenuItem sampleMenuItem = LfMenuItem.CreateDynamicMenuItem(isSessionLevel && preProcessing != null && preProcessing.SampleImage == sampleImageInfo.SampleImage ? Resources.SamplePage : sampleImageInfo.DisplayText, string.Empty, Resources.SampleImages, sampleImageInfo.SampleImage, string.Empty, HandleViewSampleImage, null);
			if (sampleMenuItem != null)
			{
				// At session level every sample is enabled. Below a document class, only entries
				// whose IsValid is true are enabled.
				sampleMenuItem.Enabled = isSessionLevel || sampleImageInfo.IsValid;
				// Checked when this is the current sample, or when the current sample's parent is
				// this entry.
				sampleMenuItem.Checked = sampleImageInfo.SampleImage == itemDesigner.CurrentSampleImage || (itemDesigner.CurrentSampleImage != null && ((ISessionItem)itemDesigner.CurrentSampleImage).Parent == sampleImageInfo.SampleImage);
				menu.Items.Add(sampleMenuItem);
			}
		}
		bool hasSampleEDoc = false;
		ISampleEDocDesigner sampleEDocDesigner = itemDesigner as ISampleEDocDesigner;
		// The eDoc entry is checked when no sample image is current, which is the state
		// HandleViewSampleEDoc leaves behind. hasSampleEDoc later relabels the import eDoc
		// command.
		if (sampleEDocDesigner != null && !string.IsNullOrEmpty(sampleEDocDesigner.SampleEDocPath))
		{
			LfMenuItem eDocMenuItem = LfMenuItem.CreateDynamicMenuItem(Resources.SampleEDoc, string.Empty, FileIcon.ExtractIcon(sampleEDocDesigner.SampleEDocPath, false, Resources.ElectronicDocumentImage), sampleEDocDesigner.SampleEDoc, string.Empty, HandleViewSampleEDoc, null);
			eDocMenuItem.Checked = itemDesigner.CurrentSampleImage == null;
			menu.Items.Add(eDocMenuItem);
			hasSampleEDoc = true;
		}
		// Document class first pages appear only at session level. For designers that handle eDoc
		// samples, they appear only when the context item is the pre-processing item itself.
		if (isSessionLevel && (!(itemDesigner is ISampleEDocDesigner) || contextItem == preProcessing))
		{
			bool separatorAdded = false;
			foreach (DocumentClass documentClass in BPManager.Instance.CurrentSession.ClassManager)
			{
				// Page 1 of each class. Classes without one are skipped.
				SampleImage sampleImage = documentClass.SampleImages.FindPage(1);
				if (sampleImage != null)
				{
					LfMenuItem docClassMenuItem = LfMenuItem.CreateDynamicMenuItem(string.Format(Resources.SamplePages_FirstPageOfDocClass, documentClass.Name, sampleImage.Name), string.Empty, Resources.SampleImages, sampleImage, string.Empty, HandleViewSampleImage, null);
					if (docClassMenuItem != null)
					{
						// The separator is added just before the first class entry, so none
						// appears when no class has a first page.
						if (!separatorAdded)
						{
							separatorAdded = true;
							menu.Items.AddSeparator();
						}
						docClassMenuItem.Enabled = true;
						docClassMenuItem.Checked = sampleImage == itemDesigner.CurrentSampleImage || (itemDesigner.CurrentSampleImage != null && ((ISessionItem)itemDesigner.CurrentSampleImage).Parent == sampleImage);
						menu.Items.Add(docClassMenuItem);
					}
				}
			}
		}
		List<SampleImage> recentlyTestedSampleImages = itemDesigner.GetRecentlyTestedSampleImages();
		// Recent tests go into their own submenu, placed after a separator.
		if (recentlyTestedSampleImages.Count > 0)
		{
			menu.Items.AddSeparator();
			bool recentChecked = false;
			LfMenu recentMenu = new LfMenu();
			foreach (SampleImage recentImage in recentlyTestedSampleImages)
			{
				LfMenuItem recentMenuItem = LfMenuItem.CreateDynamicMenuItem(recentImage.Name, null, Resources.RecentSampleImage, recentImage, null, HandleViewSampleImage, null);
				recentMenuItem.Checked = recentImage == itemDesigner.CurrentSampleImage;
				recentMenu.Items.Add(recentMenuItem);
				recentChecked |= recentMenuItem.Checked;
			}
			// Convert to sample is offered only below a document class, and only when one of the
			// recent images is the current sample.
			if (recentChecked && !isSessionLevel)
			{
				recentMenu.Items.Insert(0, "Action.ConvertToSample");
			}
			LfMenuItem recentTestsMenuItem = new LfMenuItem();
			recentTestsMenuItem.Text = Resources.RecentTestsMenuName;
			recentTestsMenuItem.Menu = recentMenu;
			menu.Items.Add(recentTestsMenuItem);
		}
		menu.Items.AddSeparator();
		// Below a document class the menu offers new sample pages and the class sample settings.
		// At session level it offers updates to the existing sample instead.
		if (!isSessionLevel)
		{
			LfMenu newSampleMenu = new LfMenu();
			newSampleMenu.Items.Add("Action.ScanSampleImage");
			newSampleMenu.Items.Add("Action.ScanAndOCRSampleImage");
			newSampleMenu.Items.AddSeparator();
			newSampleMenu.Items.Add("Action.ImportSampleImage");
			newSampleMenu.Items.Add("Action.ImportAndOCRSampleImage");
			newSampleMenu.Items.AddSeparator();
			newSampleMenu.Items.Add("Action.ImportSampleText");
			LfMenuItem newSampleMenuItem = new LfMenuItem();
			newSampleMenuItem.Text = Resources.SamplePages_CreateNewSamplePage;
			newSampleMenuItem.Menu = newSampleMenu;
			menu.Items.Add(newSampleMenuItem);
			menu.Items.AddSeparator();
			menu.Items.Add("Tools.DocClassSampleImageSettings");
		}
		else
		{
			bool showImageCommands = true;
			bool showTextCommands = true;
			bool showEDocCommands = true;
			// For a process proxy, only the sample kinds it reports as relevant get commands. If
			// it reports none, the image commands are shown anyway, so the update section is not
			// empty.
			if (contextItem is ProcessProxy)
			{
				showImageCommands = ((ProcessProxy)(object)contextItem).IsImageRelevant;
				showTextCommands = ((ProcessProxy)(object)contextItem).IsTextRelevant;
				showEDocCommands = ((ProcessProxy)(object)contextItem).IsEDocRelevant;
				if (!showImageCommands && !showTextCommands && !showEDocCommands)
				{
					showImageCommands = true;
				}
			}
			if (showImageCommands)
			{
				LfMenu updateImageMenu = new LfMenu();
				updateImageMenu.Items.Add("Action.ScanSampleImage");
				updateImageMenu.Items.Add("Action.ScanAndOCRSampleImage");
				updateImageMenu.Items.AddSeparator();
				updateImageMenu.Items.Add("Action.ImportSampleImage");
				updateImageMenu.Items.Add("Action.ImportAndOCRSampleImage");
				LfMenuItem updateImageMenuItem = new LfMenuItem(new Command
				{
					ID = "Action.UpdateSampleImage"
				});
				updateImageMenuItem.Text = Resources.SamplePages_UpdateSamplePage;
				updateImageMenuItem.Menu = updateImageMenu;
				// Disabled unless the pre-processing sample is the one currently shown.
				updateImageMenuItem.Enabled = isSessionSampleCurrent;
				menu.Items.Add(updateImageMenuItem);
			}
			if (showTextCommands)
			{
				LfMenu updateTextMenu = new LfMenu();
				int importTextIndex = updateTextMenu.Items.Add("Action.ImportSampleText");
				updateTextMenu.Items[importTextIndex].Text = Resources.SamplePages_ImportTextFile;
				updateTextMenu.Items.Add(LfMenuItem.CreateDynamicMenuItem(Resources.Command_OCRSampleImage, HandleOCRSampleImageClicked));
				// Clear text is offered only when the context is the pre-processing item, which is
				// the only case HandleClearSampleTextClicked acts on.
				if (contextItem is PreProcessing)
				{
					updateTextMenu.Items.Add(LfMenuItem.CreateDynamicMenuItem(Resources.Command_ClearSampleText, HandleClearSampleTextClicked));
				}
				LfMenuItem updateTextMenuItem = new LfMenuItem(new Command
				{
					ID = "Action.UpdateSampleText"
				});
				updateTextMenuItem.Text = Resources.SamplePages_UpdateSampleText;
				updateTextMenuItem.Menu = updateTextMenu;
				updateTextMenuItem.Enabled = isSessionSampleCurrent;
				menu.Items.Add(updateTextMenuItem);
			}
			if (showEDocCommands)
			{
				int importEDocIndex = menu.Items.Add("Action.ImportSampleEDoc");
				// When an eDoc sample already exists, the import command is labelled as an update.
				if (hasSampleEDoc)
				{
					menu.Items[importEDocIndex].Text = Resources.SamplePages_UpdateEDocSample;
				}
			}
		}
		return menu;
	}

	/// <summary>
	/// Each call wraps the same shared submenu item. Every toolbar item made here therefore shows
	/// the menu built on opening and the text set by HandleCommandUpdate.
	/// </summary>
	public virtual LfToolbarItem CreateToolbarItem()
	{
		LfDynamicDropDownToolbarItem toolbarItem = new LfDynamicDropDownToolbarItem(menuItem);
		((LfToolbarItem)toolbarItem).ShowText = true;
		((LfToolbarItem)toolbarItem).Command.ID = "SampleImagesDropDown";
		return toolbarItem;
	}

	/// <summary>
	/// Clears the current sample image so the eDoc entry is the checked one when the menu is next
	/// built, then views the eDoc like any other sample.
	/// </summary>
	private static void HandleViewSampleEDoc(object sender, CommandClickedArgs args)
	{
		BPManager.Instance.CurrentItemDesigner.CurrentSampleImage = null;
		HandleViewSampleImage(sender, args);
	}

	/// <summary>
	/// Views the clicked item, then reads CurrentItem and records the choice. Below a document
	/// class, a sample image is stored under that class. Otherwise, under a process proxy, a sample
	/// image or other session item is stored under the session's pre-processing item. Elsewhere
	/// nothing is recorded.
	/// </summary>
	private static void HandleViewSampleImage(object sender, CommandClickedArgs args)
	{
		BPManager.Instance.CurrentItemDesigner.ViewItem(((CommandArgs)args).UserData as ISessionItem);
		ISessionItem currentItem = BPManager.Instance.CurrentItem;
		DocumentClass documentClass = BPManager.Instance.FindDocumentClass(currentItem);
		if (documentClass != null && ((CommandArgs)args).UserData is ISampleImage)
		{
			BPItemDesigner.UserSelectedSampleImage[(ISessionItem)(object)documentClass] = (ISessionItem)(object)(ISampleImage)((CommandArgs)args).UserData;
		}
		else if (currentItem.ItemType == SessionItemType.ProcessProxy || BPManager.Instance.HasAncestorOfType(currentItem, SessionItemType.ProcessProxy))
		{
			ISession session = BPManager.Instance.FindSession(currentItem);
			PreProcessing preProcessing = session?.PreProcessing;
			if (((CommandArgs)args).UserData is ISampleImage)
			{
				BPItemDesigner.UserSelectedSampleImage[(ISessionItem)preProcessing] = (ISessionItem)(object)(ISampleImage)((CommandArgs)args).UserData;
			}
			else if (((CommandArgs)args).UserData is ISessionItem)
			{
				BPItemDesigner.UserSelectedSampleImage[(ISessionItem)preProcessing] = (ISessionItem)((CommandArgs)args).UserData;
			}
		}
	}

	/// <summary>
	/// Uses the current item if it is the pre-processing item. Otherwise, when the current item is
	/// outside any document class, it takes the pre-processing item from its session. OCR runs only
	/// if the options dialog returns OK. The sample is then shown again with RefreshDisplay set, so
	/// the new text appears.
	/// </summary>
	private static void HandleOCRSampleImageClicked(object sender, CommandClickedArgs args)
	{
		PreProcessing preProcessing = BPManager.Instance.CurrentItem as PreProcessing;
		if (preProcessing == null)
		{
			ISessionItem currentItem = BPManager.Instance.CurrentItem;
			if (BPManager.Instance.FindDocumentClass(currentItem) == null)
			{
				ISession session = BPManager.Instance.FindSession(currentItem);
				preProcessing = session?.PreProcessing;
			}
		}
		if (preProcessing != null)
		{
			SampleImage sampleImage = preProcessing.SampleImage;
			if (sampleImage != null)
			{
				using (SampleImageOCROptionsDialog sampleImageOCROptionsDialog = new SampleImageOCROptionsDialog())
				{
					if (sampleImageOCROptionsDialog.ShowDialogRtl() != DialogResult.OK)
					{
						return;
					}
				}
				using (QFSampleImageImporter qFSampleImageImporter = new QFSampleImageImporter())
				{
					qFSampleImageImporter.DoOCR(sampleImage, true);
					BPViewerOptions bPViewerOptions = BPViewerOptions.CreateItemOptions((ISessionItem)(object)sampleImage);
					bPViewerOptions.ImageOptions.RefreshDisplay = true;
					BPManager.Instance.CurrentItemDesigner.ViewItem((ISessionItem)(object)sampleImage, bPViewerOptions);
				}
			}
		}
	}

	/// <summary>
	/// Only acts when the current item is the pre-processing item with a sample. It deletes the
	/// text, redraws the sample and marks the item modified in the current session.
	/// </summary>
	private static void HandleClearSampleTextClicked(object sender, CommandClickedArgs args)
	{
		if (BPManager.Instance.CurrentItem is PreProcessing)
		{
			SampleImage sampleImage = ((PreProcessing)BPManager.Instance.CurrentItem).SampleImage;
			if (sampleImage != null)
			{
				sampleImage.DeleteText();
				BPViewerOptions bPViewerOptions = BPViewerOptions.CreateItemOptions((ISessionItem)(object)sampleImage);
				bPViewerOptions.ImageOptions.RefreshDisplay = true;
				BPManager.Instance.CurrentItemDesigner.ViewItem((ISessionItem)(object)sampleImage, bPViewerOptions);
				BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItem);
			}
		}
	}

	/// <summary>
	/// With no current designer the button is disabled and its text cleared. Otherwise the designer
	/// decides both.
	/// </summary>
	private void HandleCommandUpdate(object source, CommandUpdateArgs e)
	{
		BPItemDesigner currentItemDesigner = BPManager.Instance.CurrentItemDesigner;
		if (currentItemDesigner != null)
		{
			e.Enabled = currentItemDesigner.SupportsSampleImageViewing;
			((CommandArgs)e).Command.Text = currentItemDesigner.SampleImageToolbarText;
		}
		else
		{
			e.Enabled = false;
			((CommandArgs)e).Command.Text = string.Empty;
		}
	}

	/// <summary>
	/// Rebuilds the menu on every opening, so it reflects the current item and designer at that
	/// moment.
	/// </summary>
	private void HandleMenuOpening(object sender, CancelEventArgs e)
	{
		LfMenu lfMenu = CreateSampleImageMenu(BPManager.Instance.CurrentItem, BPManager.Instance.CurrentItemDesigner);
		((LfMenuItem)menuItem).Menu = lfMenu;
	}
}
