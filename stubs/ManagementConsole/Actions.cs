// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): the items of the actions pane. Written from the
// Agent console snap-in's use; MMC is not served.
namespace Microsoft.ManagementConsole
{
    /// <summary>An entry of the actions pane.</summary>
    public abstract class ActionsPaneItem
    {
        internal ActionsPaneItem()
        {
        }
    }

    /// <summary>An action run through OnAction (the console may run it in the background).</summary>
    public class Action : ActionsPaneItem
    {
        public Action()
        {
        }

        public Action(string displayName, string description, int imageIndex, object tag)
        {
            this.DisplayName = displayName;
            this.Description = description;
            this.ImageIndex = imageIndex;
            this.Tag = tag;
            this.Enabled = true;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>An action run through OnSyncAction, on the console's thread.</summary>
    public class SyncAction : ActionsPaneItem
    {
        public SyncAction()
        {
        }

        public SyncAction(string displayName, string description, int imageIndex, object tag)
        {
            this.DisplayName = displayName;
            this.Description = description;
            this.ImageIndex = imageIndex;
            this.Tag = tag;
            this.Enabled = true;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>A titled group of actions.</summary>
    public class ActionGroup : ActionsPaneItem
    {
        private readonly ActionsPaneItemCollection items = new ActionsPaneItemCollection();

        public ActionGroup(string displayName, string description)
        {
            this.DisplayName = displayName;
            this.Description = description;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }

        public ActionsPaneItemCollection Items
        {
            get { return this.items; }
        }
    }

    /// <summary>A line between actions.</summary>
    public class ActionSeparator : ActionsPaneItem
    {
    }
}
