/*
 * Designs the PostProcesses list. Its context menu gains an Add submenu of process types, and its
 * delete command empties the list of child processes while keeping the list itself. Child add,
 * remove and move notifications go to ProcessListDesigner with one of three action names. Undo
 * handlers for those names are registered in OnInitialize and unregistered in Dispose, so the two
 * calls must use the same set. The sample image is remembered per parent, and the property viewer
 * is saved on lost selection and shutdown.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Design-time interface for PostProcesses
    /// </summary>
    public class PostProcessDesigner : BPTypedItemDesigner<PostProcesses>, ICompositeItemDesigner
    {

        #region Private Constants
        /// <summary>
        /// These names are used both when child changes are reported to ProcessListDesigner and
        /// when its undo handlers are registered, so they must stay in step.
        /// </summary>
        private const string PostProcessAdded = "Post Process Added";
        private const string PostProcessRemoved = "Post Process Removed";
        private const string PostProcessMoved = "Post Process Moved";
        #endregion

        #region BPItemDesigner overrides

        public override string PropertyViewerTitle
        {
            get
            {
                return Resources.PostProcessing_Name;
            }

        }

        /// <summary>
        /// PostProcessDesigner supports sample image viewing
        /// </summary>
        public override bool SupportsSampleImageViewing
        {
            get { return true; }
        }

        /// <summary>
        /// Theme support and theme both come from ProcessListDesigner rather than from this
        /// designer.
        /// </summary>
        public override bool SupportCustomTheme
        {
            get
            {
                return ProcessListDesigner.SupportCustomTheme;
            }
        }

        public override BPTheme CustomTheme
        {
            get
            {
                return ProcessListDesigner.CustomTheme;
            }
        }

        /// <summary>
        /// With a parent, the default image goes through SampleCheck and is stored for the parent
        /// only when nothing is stored yet, so an earlier entry wins. For example, parent P already
        /// holding S returns S even though default D was found. Without a parent, the default is
        /// returned uncached.
        /// </summary>
        protected override ISessionItem DefaultViewerItem
        {
            get
            {
                ISessionItem parent = Item.Parent;
                if (parent != null)
                {
                    ISampleImage sampleImage = FindDefaultSampleImage();
                    SampleCheck(parent, (ISessionItem)sampleImage);
                    if (!UserSelectedSampleImage.ContainsKey(parent))
                    {
                        UserSelectedSampleImage[parent] = (ISessionItem)sampleImage;
                    }
                    return UserSelectedSampleImage[parent];

                }
                return FindDefaultSampleImage();
            }
        }

        protected override string ConfirmDeleteMessage
        {
            get { return Resources.PostProcessesDeleteMessage; }
        }

        /// <summary>
        /// Edit.Delete is relabeled because OnDeleteItem clears the children instead of removing
        /// this list; other commands are left unchanged.
        /// </summary>
        protected override Obnevio.Project.LfMenuItem CreateMenuItemFromCommand(Obnevio.Project.Command cmd)
        {
            Obnevio.Project.LfMenuItem menuItem = base.CreateMenuItemFromCommand(cmd);
            if (cmd.ID == "Edit.Delete")
            {
                menuItem.Text = Resources.DeleteAllProcesses;
            }
            return menuItem;
        }

        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            // Create a sub-menu with all the available proceses for this process list and attach it under parent menu item: Add
            LfMenu choices = new LfMenu();
            // If the Action.AddProcess command is absent or is not a CommandChoice, the menu gets
            // no Add submenu and no separator.
            Obnevio.Project.CommandChoice add = Obnevio.Project.BaseProject.CommandManager["Action.AddProcess"] as Obnevio.Project.CommandChoice;
            if (add != null)
            {
                Obnevio.Project.LfMenuItem addmenu = new Obnevio.Project.LfMenuItem();
                addmenu.Name = add.DisplayName;
                addmenu.Menu = choices;
                // The command's state is refreshed, with this designer as sender, before its
                // Enabled flag is copied onto the submenu.
                add.RequestUpdate(this, null, CommandSource.Unknown);
                addmenu.Enabled = add.Enabled;

                // Entries follow the alphabetical order of the factory's process types; each type
                // also goes into the command's Choices.
                foreach (Display<Type> d in DesignUtils.ProcessListAlphaSorted(this.Item.Factory))
                {
                    LfMenuItem item = new LfMenuItem(add, d.Value, "&" + d.DisplayValue);
                    Obnevio.ComponentModel.BitmapAttribute bitmapAttribute = null;
                    // The first BitmapAttribute, searched with inheritance, provides the icon; a
                    // type without one shows no custom image.
                    object[] attributes = d.Value.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);

                    if (attributes != null && attributes.Length > 0) bitmapAttribute = attributes[0] as Obnevio.ComponentModel.BitmapAttribute;

                    if (bitmapAttribute != null)
                    {
                        item.CustomImage = bitmapAttribute.Image;
                    }
                    add.Choices.Add(d.Value);
                    choices.Items.Add(item);
                }

                // Insert 'Add' submenu into top the main menu with separator
                menu.Items.Insert(0, addmenu);
                // The separator at index 1 follows Add at index 0, and both are placed before the
                // base hook runs.
                menu.Items.InsertSeparator(1);
            }
            base.OnBeforeGenerateContextMenuStrip(menu);
        }

        /// <summary>
        /// Delete is offered only when the list holds at least one child.
        /// </summary>
        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {        
            return Item.Count > 0;
        }

        protected override bool CanPasteItem(Obnevio.BatchProcessor.SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            // Pasting is judged against the Processes category.
            return CanPasteProcess(sessionItemType, clipboardItem, ProcessCategoryTypes.Processes);
        }

        protected override bool OnDeleteItem(DeleteItemOptions deleteOptions)
        {
            // Delete all BPProcess children.
            if (this.UndoManager != null)
            {
                // The undo transaction is opened only when the session has an undo manager; the
                // ProcessListDesigner transaction nests inside it and ends first.
                UndoManager.BeginTransaction();
            }
            ProcessListDesigner.BeginTransaction();
            // Deleting from the highest index down avoids skipping children as the list shrinks:
            // with three children, indices 2, 1 and then 0 are removed.
            for (int index = Item.Count - 1; index >= 0; index--)
            {
                // Call the ProcessManager.DeleteProcess to block user from deleting anything reserved (such as QuickFill process).
                BPManager.Instance.ItemProcessor.DeleteItem(Item[index]);
            }
            ProcessListDesigner.EndTransaction();
            if (this.UndoManager != null)
            {
                UndoManager.EndTransaction();
            }
            return false; // Return false because this item should not be removed, we delete its children
        }

        /// <summary>
        /// Nab this object's instance of Undo
        /// </summary>
        IUndo<string> UndoManager
        {
            get
            {
                // Re-read on each access and null without a session or undo manager, so callers
                // test it before use.
                if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
                {
                    return BPManager.Instance.CurrentSession.UndoManager.GlobalUndo;
                }
                return null;
            }
        }

        protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            base.OnLostSelection(newSelection, selectOptions);
            // The property viewer is saved once the base has handled the lost selection, and on
            // shutdown before the base result is returned.
            BPManager.Instance.PropertyViewer.Save();
        }

        protected override bool OnShutdown(CloseReason reason)
        {
            BPManager.Instance.PropertyViewer.Save();
            return base.OnShutdown(reason);
        }

        #endregion

        #region ICompositeItemDesigner Members

        public virtual void OnChildAdded(ISessionItem child)
        {
            ProcessListDesigner.HandleOnChildAdded(this.Item, child, PostProcessDesigner.PostProcessAdded);
        }

        public virtual void OnChildRemoved(ISessionItem child, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildRemoved(this.Item, child, previousIndex, PostProcessDesigner.PostProcessRemoved);
        }

        public virtual void OnChildMoved(ISessionItem child, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildMoved(this.Item, child, previousIndex, PostProcessDesigner.PostProcessMoved);
        }

        /// <summary>
        /// Overload for a child moved in from another parent, passing the previous parent on as
        /// well.
        /// </summary>
        public virtual void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {
            ProcessListDesigner.HandleOnChildMoved(this.Item, child, previousParent, previousIndex, PostProcessDesigner.PostProcessMoved);
        }
        #endregion

        #region Protected methods

        protected override void OnInitialize(ISessionItem value)
        {
            base.OnInitialize(value);
            ProcessListDesigner.RegisterUndoHandlers(
                PostProcessAdded,
                PostProcessMoved,
                PostProcessRemoved);
        }

        protected override void Dispose(bool disposing)
        {
            ProcessListDesigner.UnregisterUndoHandlers(
                PostProcessAdded,
                PostProcessMoved,
                PostProcessRemoved);
            base.Dispose(disposing);
        }

        #endregion
    }
}
