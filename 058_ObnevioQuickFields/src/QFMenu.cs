/*
 * Builds the main menu bar from seven menus, added in this order: File, Edit, View, Action, Scan,
 * Tools and Help. Most items refer to commands by their string ID. Each submenu is attached
 * through an LfMenuItem whose Menu property holds the child LfMenu. The toolbar submenu is
 * generated from the frame toolbars and sorted by ranks read from each toolbar's Sortable
 * attribute. Once the menus are added, image and text context menus are registered globally with
 * the item designer.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.Project;

namespace Obnevio.QuickFields
{
	/// <summary>
	/// <para>This initializes the main menu.</para>
	/// </summary>
	public class QFMenu : BPMainMenu
	{
		/// <summary>
		/// The limit on how many recent files are remembered.
		/// </summary>
		public const int MaxRecentFiles = 10;

        /// <summary>
        /// Adds one item per frame toolbar, named by prefixing the toolbar ID with View.Toolbar.,
        /// so toolbar ID X yields View.Toolbar.X.
        /// </summary>
        internal static void GenerateToolbarMenu(LfMenu toolbarMenu)
        {
            foreach (string id in BaseProject.ToolbarSystem.GetFrameToolbarIDs())
            {
                int index = toolbarMenu.Items.Add("View.Toolbar." + id);
                // When Add returns -1, no item was added, so a rank is set only on items that were
                // added.
                if (index != -1)
                {
                    toolbarMenu.Items[index].Rank = GetToolbarRank(id);
                }
            }
        }

        /// <summary>
        /// Returns the Rank of the toolbar's Sortable attribute. A toolbar that is not found, or
        /// that has no such attribute, gets int.MaxValue, the largest possible rank.
        /// </summary>
        internal static int GetToolbarRank(string id)
        {
            LfToolbar tb = BaseProject.ToolbarSystem.GetFrameToolbar(id);
            if (tb != null)
            {
                Obnevio.ComponentModel.SortableAttribute rankAttribute = tb.GetAttribute<Obnevio.ComponentModel.SortableAttribute>();

                if (rankAttribute != null)
                {
                    return rankAttribute.Rank;
                }
            }

            return int.MaxValue;
        }

		/// <summary>
		/// <para>Builds the menu system and binds the <see cref="T:Obnevio.Project.CommandItem"/>s to the specialized QuickFields <see cref="T:Obnevio.BatchProcessor.MainMenu"/> commands.</para>
		/// </summary>
		protected override void ConstructMenus ()
		{
			// File menu: New and Open submenus and recent files come first, then groups for
			// closing and saving, sessions, import/export and exit, split by separators.
			LfMenu fileMenu = new LfMenu ();
			fileMenu.Name = Resources.FileMenu_Name;

			LfMenu newMenu = new LfMenu ();
			LfMenuItem newMenuItem = new LfMenuItem ();
			newMenuItem.Menu = newMenu;
			// The New, Open, recent files and toolbar submenus all carry the Key "ToolbarMenu";
			// the panes and display submenus set no Key.
			newMenu.Key = "ToolbarMenu";
			newMenuItem.Name = Resources.NewMenu;
			newMenu.Items.Add ("File.New");
			newMenu.Items.Add ("File.New.Wizard");
			fileMenu.Items.Add (newMenuItem);

			LfMenu openMenu = new LfMenu ();
			LfMenuItem openMenuItem = new LfMenuItem ();
			openMenuItem.Menu = openMenu;
			openMenu.Key = "ToolbarMenu";
			openMenuItem.Name = Resources.OpenMenu;
			openMenu.Items.Add ("File.OpenFromComputer");
			openMenu.Items.Add ("File.OpenFromServer");
			fileMenu.Items.Add (openMenuItem);

			LfMenu recentFilesMenu = new LfMenu ();
			LfMenuItem recentFilesMenuItem = new LfMenuItem ();
			recentFilesMenuItem.Menu = recentFilesMenu;
			recentFilesMenu.Key = "ToolbarMenu";
			recentFilesMenuItem.Name = Resources.OpenRecentMenu;
			// Adds MaxRecentFiles items; with 10, this looks up File.OpenRecent0 through
			// File.OpenRecent9. Unlike the string-ID adds, each command is fetched from the
			// command manager here and wrapped in a new LfMenuItem.
			for (int i = 0; i < MaxRecentFiles; i++)
			{
				recentFilesMenu.Items.Add (new LfMenuItem (BaseProject.CommandManager ["File.OpenRecent" + i.ToString ()]));
			}

			fileMenu.Items.Add (recentFilesMenuItem);
			fileMenu.Items.Add ("File.Close");
			fileMenu.Items.AddSeparator ();
			fileMenu.Items.Add ("File.Save");
			fileMenu.Items.Add ("File.SaveAs");
            fileMenu.Items.Add ("File.Publish");
			fileMenu.Items.AddSeparator ();
			fileMenu.Items.Add ("Tools.DeleteSessions");
			fileMenu.Items.AddSeparator ();
			fileMenu.Items.Add ("File.Import");
			fileMenu.Items.Add ("File.Export");
			fileMenu.Items.AddSeparator ();
			fileMenu.Items.Add ("File.Exit");

			// Each top-level menu is added to MainMenu.Menus right after it is filled, and that
			// order sets the order of the menu bar.
			MainMenu.Menus.Add (fileMenu);

			LfMenu editMenu = new LfMenu ();
			editMenu.Name = Resources.EditMenu_Name;
			// Local undo and redo come before their global versions, and all four come before the
			// clipboard group.
			editMenu.Items.Add ("Edit.Undo");
            editMenu.Items.Add ("Edit.Redo");
			editMenu.Items.Add ("Edit.Undo.Global");
			editMenu.Items.Add ("Edit.Redo.Global");
            editMenu.Items.AddSeparator ();
			editMenu.Items.Add ("Edit.Cut");
			editMenu.Items.Add ("Edit.Copy");
			editMenu.Items.Add ("Edit.Paste");
			editMenu.Items.Add ("Edit.Delete");
			editMenu.Items.AddSeparator ();
			editMenu.Items.Add ("Edit.Rename");
			editMenu.Items.Add ("Edit.Enable");

			MainMenu.Menus.Add (editMenu);

			LfMenu viewMenu = new LfMenu ();
			viewMenu.Name = Resources.ViewMenu_Name;
            viewMenu.Key = "ViewMenu";

            // The toolbar submenu lists only the frame toolbars that the toolbar system reports at
            // the moment this menu is built.
            LfMenu toolbarMenu = new LfMenu();
            LfMenuItem toolBarMenuItem = new LfMenuItem();
            toolBarMenuItem.Menu = toolbarMenu;
            toolbarMenu.Key = "ToolbarMenu";
            toolBarMenuItem.Name = Resources.ToolbarMenu;
            GenerateToolbarMenu(toolbarMenu);
            // The menu is sorted once, after GenerateToolbarMenu has set every rank, so the ranks
            // are in place before ordering.
            toolbarMenu.Items.Sort();
            viewMenu.Items.Add(toolBarMenuItem);

            viewMenu.Items.Add("View.StatusBar");
            viewMenu.Items.AddSeparator();

            // Panes submenu: the pane toggles come first, then restore-default and the error log
            // after a separator.
            LfMenu panesMenu = new LfMenu();
            LfMenuItem panesMenuItem = new LfMenuItem();
            panesMenuItem.Menu = panesMenu;
            panesMenuItem.Name = Resources.PaneMenu;
            panesMenu.Items.Add("View.Output");
            panesMenu.Items.Add("View.Properties");
            panesMenu.Items.Add("View.ProcessResults");
            panesMenu.Items.Add("View.Session");
            panesMenu.Items.Add("View.Revision");
            panesMenu.Items.Add("View.Thumbnails");
            panesMenu.Items.Add("View.FindDocuments");
            panesMenu.Items.AddSeparator();
            panesMenu.Items.Add("View.RestoreDefault");
            panesMenu.Items.Add("View.ErrorLog");

            viewMenu.Items.Add (panesMenuItem);

			// Display submenu: the pan tool, then the two panel toggles, then panel rotate and
			// flip, in groups split by separators.
			LfMenu viewPanelMenu = new LfMenu ();
			LfMenuItem viewPanelMenuItem = new LfMenuItem ();
			viewPanelMenuItem.Name = Resources.DisplayMenu;
			viewPanelMenuItem.Menu = viewPanelMenu;
            viewPanelMenu.Items.Add("Image.PanTool");
            viewPanelMenu.Items.AddSeparator();
            viewPanelMenu.Items.Add("View.Panel1");
            viewPanelMenu.Items.Add("View.Panel2");
            viewPanelMenu.Items.AddSeparator();
            viewPanelMenu.Items.Add("View.RotatePanels");
            viewPanelMenu.Items.Add("View.FlipPanels");

			viewMenu.Items.Add (viewPanelMenuItem);
            viewMenu.Items.AddSeparator();

			// Navigation submenu: document, error and page movement, in three groups split by
			// separators.
			LfMenu navigationMenu = new LfMenu ();
			LfMenuItem navigationMenuItem = new LfMenuItem ();
			navigationMenuItem.Menu = navigationMenu;

			navigationMenuItem.Name = Resources.NavigationMenu;

			navigationMenu.Items.Add ("Navigate.PrevDocument");
			navigationMenu.Items.Add ("Navigate.NextDocument");
			navigationMenu.Items.AddSeparator ();
			navigationMenu.Items.Add ("Navigate.PrevError");
			navigationMenu.Items.Add ("Navigate.NextError");
			navigationMenu.Items.AddSeparator ();
			navigationMenu.Items.Add ("Navigate.FirstPage");
			navigationMenu.Items.Add ("Navigate.PreviousPage");
			navigationMenu.Items.Add ("Nagivate.NextPage");
			navigationMenu.Items.Add ("Navigate.LastPage");
			navigationMenu.Items.Add ("Navigate.GotoPage");

			viewMenu.Items.Add (navigationMenuItem);

			// Bookmark submenu: add and clear come first, then previous and next; the add and
			// go-to commands have default shortcuts in the key map.
			LfMenu bookmarkMenu = new LfMenu ();
			LfMenuItem bookmarkMenuItem = new LfMenuItem ();
			bookmarkMenuItem.Menu = bookmarkMenu;

			bookmarkMenuItem.Name = Resources.BookmarkMenu;
			bookmarkMenu.Items.Add ("View.AddBookmark");
			bookmarkMenu.Items.Add ("View.ClearBookmarks");
			bookmarkMenu.Items.AddSeparator ();
			bookmarkMenu.Items.Add ("View.GotoPrevBookmark");
			bookmarkMenu.Items.Add ("View.GotoNextBookmark");

			viewMenu.Items.Add (bookmarkMenuItem);

			// Zoom submenu: zoom in and out come first, then the three fit modes.
			LfMenu imageScaleMenu = new LfMenu ();
			LfMenuItem imageScaleMenuItem = new LfMenuItem ();
			imageScaleMenuItem.Menu = imageScaleMenu;

			imageScaleMenuItem.Name = Resources.ImageScaleMenu;
			imageScaleMenu.Items.Add ("Image.ZoomIn");
			imageScaleMenu.Items.Add ("Image.ZoomOut");
			imageScaleMenu.Items.AddSeparator ();
			imageScaleMenu.Items.Add ("Image.ZoomFitHeight");
			imageScaleMenu.Items.Add ("Image.ZoomFitWidth");
			imageScaleMenu.Items.Add ("Image.ZoomFitWindow");

			viewMenu.Items.Add (imageScaleMenuItem);
            viewMenu.Items.AddSeparator();

            viewMenu.Items.Add("View.Administration");

            MainMenu.Menus.Add(viewMenu);

			// Action menu: document class and template actions, output text, document actions,
			// store all, and slide show, in groups split by separators.
			LfMenu actionMenu = new LfMenu ();
			actionMenu.Name = Resources.ActionMenu_Name;
			actionMenu.Items.Add ("Action.AddDocumentClass");
			actionMenu.Items.Add ("Action.ImportSampleImage");
            actionMenu.Items.Add("Action.ChangeTemplate");
            actionMenu.Items.AddSeparator();
            actionMenu.Items.Add("Action.SaveOutputText");
            actionMenu.Items.AddSeparator();
			actionMenu.Items.Add ("Action.CreateDocument");
			actionMenu.Items.Add ("Action.SplitDocument");
			actionMenu.Items.Add ("Action.MoveToNewFolder");
			actionMenu.Items.Add ("Action.AssignDocument");
			actionMenu.Items.AddSeparator ();
			actionMenu.Items.Add ("Action.StoreAll");
			actionMenu.Items.AddSeparator ();
			// The slide show commands close the Action menu; SlideShowEnd is bound to plain Escape
			// in the default key map.
			actionMenu.Items.Add ("SlideShowStart");
			actionMenu.Items.Add ("SlideShowEnd");

			MainMenu.Menus.Add (actionMenu);

			// Scan menu: start and stop, then resume and rescan, then engine, setup, options and
			// settings.
			LfMenu scanMenu = new LfMenu ();
			scanMenu.Name = Resources.ScanMenu_Name;
			scanMenu.Items.Add ("Scan.Start");
			scanMenu.Items.Add ("Scan.Stop");
            scanMenu.Items.AddSeparator();
            scanMenu.Items.Add ("Scan.Resume");
			scanMenu.Items.Add ("Scan.Rescan");
			scanMenu.Items.AddSeparator ();
			scanMenu.Items.Add ("Scan.ChooseEngine");
			scanMenu.Items.Add ("Scan.ShowSetup");
			scanMenu.Items.Add ("Scan.ShowOptions");
			scanMenu.Items.Add ("Scan.ShowSettings");
			
			MainMenu.Menus.Add (scanMenu);

			// Tools menu: options and keyboard customization, then scripts, then server setup;
			// options and scripts have default F-key shortcuts.
			LfMenu toolsMenu = new LfMenu ();
			toolsMenu.Name = Resources.ToolsMenu_Name;
			toolsMenu.Items.Add ("Tools.Options");
			toolsMenu.Items.Add ("Tools.CustomizeKeyboard");
			toolsMenu.Items.AddSeparator ();
			toolsMenu.Items.Add ("Tools.ViewScripts");
            toolsMenu.Items.AddSeparator();
            toolsMenu.Items.Add("Tools.SetupServer");

			MainMenu.Menus.Add (toolsMenu);

			LfMenu helpMenu = new LfMenu ();
			helpMenu.Name = Resources.HelpMenu_Name;
			helpMenu.Items.Add ("Help.Contents");
			helpMenu.Items.Add ("Help.About");
			helpMenu.Items.AddSeparator ();
			helpMenu.Items.Add ("Help.Reactivate");

			MainMenu.Menus.Add (helpMenu);

			// After all menus are built, the image and text context menus are registered through
			// static calls on BPItemDesigner, so their registration is not tied to this menu
			// instance.
			BPItemDesigner.RegisterGlobalSubContextMenu (new ComponentModel.Design.ImageContextMenu ());
			BPItemDesigner.RegisterGlobalSubContextMenu (new ComponentModel.Design.TextContextMenu ());
		}
	}
}
