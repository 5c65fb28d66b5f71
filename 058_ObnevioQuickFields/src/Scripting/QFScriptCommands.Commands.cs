using Obnevio.Project;

namespace Obnevio.QuickFields.Scripting
{
    public partial class QFScriptCommands
    {
        /// <summary>Edit.GenerateEntryPoint: inserts the handler stub of a chosen event at the caret.</summary>
        protected virtual void CreateGenerateEntryPoint()
        {
            Command command = new Command();
            command.ID = "Edit.GenerateEntryPoint";
            command.DisplayName = "Insert Event Handler...";
            command.Description = "Inserts the method stub of a scripting event into the current script.";
            // This command is wired to the Edit handlers. Set Default Event below uses the Other
            // handlers.
            command.Clicked += new CommandClickHandler(EditItemClicked);
            command.Update += new CommandUpdateHandler(EditItemUpdate);
            AddCommand(command);
        }

        /// <summary>Other.SetDefaultEvent: chooses the event preselected for new scripts of the selected folder.</summary>
        protected virtual void CreateSetDefaultEvent()
        {
            Command command = new Command();
            command.ID = "Other.SetDefaultEvent";
            command.DisplayName = "Set Default Event...";
            command.Description = "Chooses the event new scripts in this folder handle.";
            // Update decides when the command is available. Click is handled with the other
            // commands of the Other group.
            command.Clicked += new CommandClickHandler(OtherItemClicked);
            command.Update += new CommandUpdateHandler(OtherItemUpdate);
            AddCommand(command);
        }
    }
}
