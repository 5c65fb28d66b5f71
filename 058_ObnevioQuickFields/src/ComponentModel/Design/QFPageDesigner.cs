/*
 * Page designer that adapts the viewer panels and the right-click menu for pages. Pages under an
 * electronic document switch to an image/text/edoc panel set when they have no image file or the
 * edoc viewer is showing a document. Before each menu build, the Run Process entry gets a fresh
 * submenu of runnable pre-processing processes, gated by the operator's RunProcesses right, and
 * SetRankings orders known commands before the base builds the strip. Page deletion also requires
 * the DeletePages right unless the delete options demand it.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.QuickFields.Runtime;
using System.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel.Design
{
	public class QFPageDesigner : PageDesigner
	{
		public QFPageDesigner() : base()
		{
		}

        /// <summary>
        /// Panel set returned by ViewerPanels for eDoc pages without a displayed image; one array
        /// serves all instances.
        /// </summary>
        private static string[] edocViewerPanels = new string[] { "Image", "Text", "Edoc" };

        public override string[] ViewerPanels
        {
            get
            {
                // See if parent is electronic document and we don't show an image (may be
                // showing a linked document instead)
                if (Item.Parent != null && Item.Parent is QFElectronicDocument)
                {
                    Obnevio.QuickFields.UI.IEDocViewer edocViewer = BPManager.Instance.ItemViewer.GetPanelService<UI.IEDocViewer>();
                    // Either the page has no image file or the edoc viewer currently has a
                    // document open; otherwise the base panels are kept.
                    if (string.IsNullOrEmpty(Item.ImageFile) ||
                        (edocViewer != null && edocViewer.IsViewingDocument))
                    {
                        return edocViewerPanels;
                    }
                }
                return base.ViewerPanels;
            }
        }

		#region SmartTags

        /// <summary>
        /// The menu is rebuilt on every request, since its Run Process submenu depends on the
        /// current classes, processes and operator rights.
        /// </summary>
        protected override bool CacheContextMenu
        {
            get { return false; }
        }

		protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
		{
            // When no Run Process choice command is registered, the menu is changed only by the
            // rankings.
            CommandChoice choices = BaseProject.CommandManager["Action.RunProcess"] as CommandChoice;
            if (choices != null)
            {
                LfMenu toolsContainer = null;
                foreach (LfMenuItem item in menu.Items)
                {
                    if (item.ID == "Action.RunProcess")
                    {
                        // Create a new menu to overwrite the default Run Process menu,
                        // creating a choice submenu
                        item.Menu = new LfMenu();
                        toolsContainer = item.Menu;
                        break;
                    }
                }
                // Without a Run Process entry in this menu there is no submenu to fill, so only
                // the rankings and base work apply.
                if (toolsContainer == null)
                {
                    SetRankings(menu);
                    base.OnBeforeGenerateContextMenuStrip(menu);
                    return;
                }

                LfMenu processMenu = new LfMenu();
                LfMenu profileMenu = new LfMenu();
                LfMenu organizationMenu = new LfMenu();
                LfMenu classMenu = new LfMenu();

                LfMenuItem runProcessMenu = new LfMenuItem();
                runProcessMenu.Name = choices.DisplayName;
                runProcessMenu.Menu = toolsContainer;

                LfMenuItem toolsMenu = new LfMenuItem();
                toolsMenu.Name = Resources.SelectProcessMenuItem;
                toolsMenu.Menu = processMenu;
                LfMenuItem profilesMenu = new LfMenuItem();
                profilesMenu.Name = Resources.SelectProcessProfileMenuItem;
                profilesMenu.Menu = profileMenu;
                LfMenuItem personalMenu = new LfMenuItem();
                personalMenu.Name = Resources.SelectPersonalProcessProfileMenuItem;
                personalMenu.Menu = organizationMenu;
                LfMenuItem classesMenu = new LfMenuItem();
                classesMenu.Name = Resources.SelDocClassMenuItem;
                classesMenu.Menu = classMenu;

                // Candidates come from the factory's pre-processing list in alphabetical order; a
                // process is left out only when it carries a ProcessSupportAttribute with
                // RunProcess false, so processes without that attribute are listed.
                foreach (Display<Type> process in DesignUtils.ProcessListAlphaSorted(new QFProcessFactory2("preprocess")))
                {
                    // Verify the process is allowed by the designer
                    ProcessSupportAttribute attr = AttributeHelper.GetAttribute<ProcessSupportAttribute>(process.Value);
                    if (attr == null || attr.RunProcess)
                    {
                        // Create a display for the process (add an ampersand so the user can select the process simply by doing Alt+numeric key)
                        LfMenuItem processItem = new LfMenuItem(choices, process.Value, "&" + process.DisplayValue);  //return the process type as key
                        // The first BitmapAttribute on the process type, inherited ones included,
                        // supplies the menu icon; a type without one gets no custom image.
                        Obnevio.ComponentModel.BitmapAttribute icon = null;
                        object[] attributes = process.Value.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);
                        if (attributes != null && attributes.Length > 0)
                        {
                            icon = (Obnevio.ComponentModel.BitmapAttribute)attributes[0];
                        }
                        if (icon != null)
                        {
                            processItem.CustomImage = icon.Image;
                        }
                        // Add the process as a choice item to the command
                        choices.Choices.Add(process.Value);
                        // Add the menu item to the folder
                        processMenu.Items.Add(processItem);
                    }
                }

                // Every document class of the current session is registered as a choice, keyed by
                // the class object, and placed in classMenu.
                foreach (QFDocumentClass docClass in QFManager.CurrentSession.ClassManager)
                {
                    // Create a display for the class
                    LfMenuItem processItem = new LfMenuItem(choices, docClass, "&" + docClass.Name);  //return the class as key
                    // Add the class as a choice item to the command
                    choices.Choices.Add(docClass);
                    // Add the menu item to the folder
                    classMenu.Items.Add(processItem);
                }

                // Offer the process menu only if the operator may run processes
                if (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.RunProcesses))
                {
                    toolsContainer.Items.Add(toolsMenu);
                }
            }

            // Rankings are applied after the submenu work, the same way as in the early-return
            // path.
            SetRankings(menu);

            // Let base do its work
            base.OnBeforeGenerateContextMenuStrip(menu);
		}
		#endregion

        /// <summary>
        /// Example: when the base allows deletion but the operator lacks DeletePages, the result is
        /// true only if MustAllow is set.
        /// </summary>
        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            return base.CanDeleteItem(deleteOptions) && 
                (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeletePages) || deleteOptions.MustAllow);
        }

        /// <summary>
        /// Gives known commands fixed ranks with gaps between groups, e.g. rescan 1, delete 2,
        /// split 5 and thumbnail mode 15; items with any other command ID keep their existing rank.
        /// </summary>
        private void SetRankings(LfMenu menu)
        {
            foreach (LfMenuItem item in menu.Items)
            {
                switch (item.Command.ID)
                {
                    case "Scan.Rescan":
                        item.Rank = 1;
                        break;
                    case "Edit.DeletePage":
                        item.Rank = 2;
                        break;
                    case "Action.SplitDocument":
                        item.Rank = 5;
                        break;
                    case "Action.CreateDocument":
                        item.Rank = 6;
                        break;
                    case "Action.RunProcess":
                        item.Rank = 7;
                        break;
                    case "Edit.ThumbnailRotateLeft":
                        item.Rank = 10;
                        break;
                    case "Edit.ThumbnailRotateRight":
                        item.Rank = 11;
                        break;
                    case "View.ZoomInThumbnails":
                        item.Rank = 12;
                        break;
                    case "View.ZoomOutThumbnails":
                        item.Rank = 13;
                        break;
                    case "View.ToggleThumbnailMode":
                        item.Rank = 15;
                        break;
                }
            }
        }
	}
}
