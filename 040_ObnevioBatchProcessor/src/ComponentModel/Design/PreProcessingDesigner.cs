/*
 * Designer for the pre-processing node. When selected it shows the node's sample image; it
 * relabels Delete to remove every process, builds an add-process submenu of the available process
 * types, and accepts only pasted processes.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class PreProcessingDesigner : BPTypedItemDesigner<PreProcessing>
    {
        protected override bool OnBeforeSelected()
        {
            return base.OnBeforeSelected();
        }

        protected override void OnAfterSelected()
        {
            base.OnAfterSelected();

            // The image viewer shows the node's sample image only when a viewer, the item and a
            // sample image all exist.
            if (BPManager.Instance.ImageViewer != null && Item != null && Item.SampleImage != null)
                BPManager.Instance.ImageViewer.CurrentImageFile = Item.SampleImage.ImageFile;
        }

        protected override void OnLostSelection()
        {
            base.OnLostSelection();
        }

        protected override Project.LfMenuItem CreateMenuItemFromCommand(Project.Command cmd)
        {
            Project.LfMenuItem item = base.CreateMenuItemFromCommand(cmd);
            // Delete on this node removes all its processes, so the menu text says so.
            if (cmd.ID == "Edit.Delete")
            {
                item.Text = Resources.DeleteAllProcesses;
            }
            return item;
        }

        protected override string ConfirmDeleteMessage
        {
            get { return Resources.ProcessesDeleteMessages; }
        }

        protected override void OnBeforeGenerateContextMenuStrip(Project.LfMenu menu)
        {
            // Builds an add-process submenu at the top of the context menu, followed by a
            // separator, before the base adds its own items. Nothing is added when the
            // Action.AddProcess command is not a CommandChoice.
            Project.LfMenu submenu = new Obnevio.Project.LfMenu();
            Obnevio.Project.CommandChoice choiceCmd = BaseProject.CommandManager["Action.AddProcess"] as Obnevio.Project.CommandChoice;
            if (choiceCmd != null)
            {
                Project.LfMenuItem rootItem = new Obnevio.Project.LfMenuItem();
                rootItem.Name = choiceCmd.DisplayName;
                rootItem.Menu = submenu;
                // One entry per process type from the item's factory, in alphabetical order, with
                // the first BitmapAttribute's image, if any, as its icon; each type is also
                // appended to the command's Choices.
                foreach (Obnevio.Collections.Display<Type> procType in DesignUtils.ProcessListAlphaSorted(Item.Factory))
                {
                    Project.LfMenuItem mi = new Obnevio.Project.LfMenuItem(choiceCmd, procType.Value, procType.DisplayValue);
                    Obnevio.ComponentModel.BitmapAttribute attr = null;
                    object[] attrs = procType.Value.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);
                    if (attrs != null && attrs.Length > 0)
                        attr = (Obnevio.ComponentModel.BitmapAttribute)attrs[0];
                    if (attr != null)
                        mi.CustomImage = attr.Image;
                    choiceCmd.Choices.Add(procType.Value);
                    submenu.Items.Add(mi);
                }
                menu.Items.Insert(0, rootItem);
                menu.Items.InsertSeparator(1);
            }
            base.OnBeforeGenerateContextMenuStrip(menu);
        }

        protected override bool CanDeleteItem()
        {
            // Delete is offered only while the node holds at least one process.
            return Item.Count > 0;
        }

        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            return clipboardItem != null && sessionItemType == SessionItemType.Process;
        }

        protected override bool OnDeleteItem()
        {
            // Deletes from the last index down, so removing an item does not shift the ones still
            // to be deleted.
            for (int i = Item.Count - 1; i >= 0; i--)
            {
                BPManager.Instance.ItemProcessor.DeleteItem(Item[i]);
            }
            return false;
        }

        public override string PropertyViewerTitle
        {
            get
            {
                return Resources.PreProcessing_Name;
            }
        }
    }
}
