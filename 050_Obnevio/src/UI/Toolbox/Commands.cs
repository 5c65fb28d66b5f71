/*
 * Creates the toolbox's commands and registers them with BaseProject.CommandManager when
 * constructed, and unregisters them on Dispose. Each Create method builds one Command, sets its
 * fields, adds it to the manager and records it in commands, the list that Dispose walks. Fourteen
 * commands get a resource name and description and a SuggestedRank of 1. Only Cut, Copy, Paste and
 * Delete also get an icon, requested at size 16 with the rtl flag. The five selection and
 * activation commands set only an ID.
 */
using Obnevio.Project;
using Obnevio.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox
{
    /// <summary>
    /// Registers the toolbox commands with the command manager.
    /// </summary>
    public class Commands : IDisposable
    {
        /// <summary>
        /// Read only by the icon requests during construction, so each icon is fixed by the
        /// direction passed to the constructor.
        /// </summary>
        private bool rtl;

        /// <summary>
        /// Holds every command this instance registers, so Dispose removes exactly these and no
        /// commands added to the shared manager by other code.
        /// </summary>
        private List<Command> commands = new List<Command>();

        /// <summary>
        /// Initialize the resources.
        /// </summary>
        public Commands(RightToLeft rightToLeft)
        {
            // Only RightToLeft.Yes counts; No and Inherit both give false.
            rtl = rightToLeft == RightToLeft.Yes;
            // Add the commands to the command Manager
            CreateCut();
            // Commands reach the manager in this order, each registered as soon as its Create
            // method runs.
            CreateCopy();
            CreatePaste();
            CreateDelete();
            CreateRename();
            CreateChooseItems();
            CreateSortItemsAlphabetically();
            CreateResetToolbox();
            CreateSetToolboxAsDefault();
            CreateAddTab();
            CreateDeleteTab();
            CreateRenameTab();
            CreateMoveUp();
            CreateMoveDown();
            CreateSelectNext();
            CreateSelectPrev();
            CreateSelectFirst();
            CreateSelectLast();
            CreateActivate();
        }

        /// <summary>
        /// Name and Description share one localized resource string, while the ID string is fixed
        /// and does not depend on the localized text.
        /// </summary>
        private void CreateCut()
        {
            Command command = new Command();
            command.Description = ToolboxResources.CutItem;
            command.Name = ToolboxResources.CutItem;
            // Passes the icon name, size 16 and the rtl flag.
            command.Icon = IR.GetIconImage("Cut", 16, rtl);
            command.ID = "Toolbox.Cut";
            command.SuggestedRank = 1;
            // Registered with the shared manager first, then recorded locally so Dispose can find
            // it.
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateCopy()
        {
            Command command = new Command();
            command.Description = ToolboxResources.CopyItem;
            command.Name = ToolboxResources.CopyItem;
            command.Icon = IR.GetIconImage("Copy", 16, rtl);
            command.ID = "Toolbox.Copy";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreatePaste()
        {
            Command command = new Command();
            command.Description = ToolboxResources.PasteItem;
            command.Name = ToolboxResources.PasteItem;
            command.Icon = IR.GetIconImage("Paste", 16, rtl);
            command.ID = "Toolbox.Paste";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateDelete()
        {
            Command command = new Command();
            command.Description = ToolboxResources.DeleteItem;
            command.Name = ToolboxResources.DeleteItem;
            command.Icon = IR.GetIconImage("Delete", 16, rtl);
            command.ID = "Toolbox.Delete";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        /// <summary>
        /// Unlike the four edit commands above, this command and every later one have no icon.
        /// </summary>
        private void CreateRename()
        {
            Command command = new Command();
            command.Description = ToolboxResources.RenameItem;
            command.Name = ToolboxResources.RenameItem;
            command.ID = "Toolbox.Rename";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateChooseItems()
        {
            Command command = new Command();
            command.Description = ToolboxResources.ChooseItem;
            command.Name = ToolboxResources.ChooseItem;
            command.ID = "Toolbox.ChooseItems";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateSortItemsAlphabetically()
        {
            Command command = new Command();
            command.Description = ToolboxResources.SortItems;
            command.Name = ToolboxResources.SortItems;
            command.ID = "Toolbox.SortItemsAlphabetically";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateResetToolbox()
        {
            Command command = new Command();
            command.Description = ToolboxResources.ResetToolbox;
            command.Name = ToolboxResources.ResetToolbox;
            command.ID = "Toolbox.ResetToolbox";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateSetToolboxAsDefault()
        {
            Command command = new Command();
            command.Description = ToolboxResources.SetCurrentToolboxAsDefault;
            command.Name = ToolboxResources.SetCurrentToolboxAsDefault;
            command.ID = "Toolbox.SetToolboxAsDefault";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateAddTab()
        {
            Command command = new Command();
            command.Description = ToolboxResources.AddTab;
            command.Name = ToolboxResources.AddTab;
            command.ID = "Toolbox.AddTab";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateDeleteTab()
        {
            Command command = new Command();
            command.Description = ToolboxResources.DeleteTab;
            command.Name = ToolboxResources.DeleteTab;
            command.ID = "Toolbox.DeleteTab";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateRenameTab()
        {
            Command command = new Command();
            command.Description = ToolboxResources.RenameTab;
            command.Name = ToolboxResources.RenameTab;
            command.ID = "Toolbox.RenameTab";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateMoveUp()
        {
            Command command = new Command();
            command.Description = ToolboxResources.MoveItemUp;
            command.Name = ToolboxResources.MoveItemUp;
            command.ID = "Toolbox.MoveUp";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateMoveDown()
        {
            Command command = new Command();
            command.Description = ToolboxResources.MoveItemDown;
            command.Name = ToolboxResources.MoveItemDown;
            command.ID = "Toolbox.MoveDown";
            command.SuggestedRank = 1;
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        /// <summary>
        /// Only the ID is set; Name, Description and SuggestedRank keep their Command defaults.
        /// </summary>
        private void CreateSelectNext()
        {
            Command command = new Command();
            command.ID = "Toolbox.SelectNext";
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateSelectPrev()
        {
            Command command = new Command();
            command.ID = "Toolbox.SelectPrevious";
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateSelectFirst()
        {
            Command command = new Command();
            command.ID = "Toolbox.SelectFirst";
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateSelectLast()
        {
            Command command = new Command();
            command.ID = "Toolbox.SelectLast";
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        private void CreateActivate()
        {
            Command command = new Command();
            command.ID = "Toolbox.Activate";
            BaseProject.CommandManager.Add(command);
            commands.Add(command);
        }

        /// <summary>
        /// Free our command resources.
        /// </summary>
        public void Dispose()
        {
            // Walks every recorded command and removes it only if the manager still holds it, so a
            // command already removed elsewhere is skipped. The local list is not cleared, so a
            // second Dispose only repeats the Contains checks.
            foreach (Command command in commands)
            {
                if (BaseProject.CommandManager.Contains(command))
                {
                    BaseProject.CommandManager.Remove(command);
                }
            }
        }
    }
}
