// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole.Advanced and .Internal): message box parameters and
// the console command that ends a modal dialog loop. Written from the Agent console snap-in's use; MMC is not served.
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Advanced
{
    /// <summary>What the console's message box shows.</summary>
    public sealed class MessageBoxParameters
    {
        public MessageBoxParameters()
        {
            this.Buttons = MessageBoxButtons.OK;
            this.Icon = MessageBoxIcon.None;
            this.DefaultButton = MessageBoxDefaultButton.Button1;
        }

        public string Caption { get; set; }
        public string Text { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public MessageBoxDefaultButton DefaultButton { get; set; }
        public MessageBoxOptions Options { get; set; }
    }
}

namespace Microsoft.ManagementConsole.Internal
{
    /// <summary>A command a snap-in sends to the console platform.</summary>
    public abstract class Command
    {
    }

    /// <summary>Asks the console to end the modal loop of the dialogs it shows; OwnerId -1 means any owner.</summary>
    public sealed class EndModalLoopConsoleDialogCommand : Command
    {
        public int OwnerId { get; set; }
    }

    /// <summary>The console platform that carries out a snap-in's commands.</summary>
    public interface ISnapInPlatform
    {
        void ProcessCommand(Command command);
    }
}
