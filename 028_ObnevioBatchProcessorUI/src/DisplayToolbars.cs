using System;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The toolbar at the top of the page viewer: the image commands.
    /// </summary>
    public class DisplayUpperToolbar : BPToolbar
    {
        public DisplayUpperToolbar()
            : base("DisplayUpperToolbar")
        {
        }

        /// <summary>
        /// Builds the toolbar's items from the commands registered now.
        /// </summary>
        public void Initialize(IServiceProvider provider)
        {
            Items.Clear();
            ConstructToolbar();
        }

        /// <summary>
        /// Adds the image rotate commands that are registered.
        /// </summary>
        protected virtual void ConstructToolbar()
        {
            AddRegisteredCommands(Items, "Image.Rotate270", "Image.Rotate90", "Image.Rotate180");
        }

        internal static void AddRegisteredCommands(LfToolbarItemCollection items, params string[] commandIds)
        {
            foreach (string id in commandIds)
            {
                if (BaseProject.CommandManager[id] != null)
                    items.Add(id);
            }
        }
    }

    /// <summary>
    /// The navigation toolbar at the bottom of the page viewer.
    /// </summary>
    public class DisplayLowerToolbar : BPToolbar
    {
        private readonly bool showDocumentNavigation;

        /// <param name="showDocumentNavigation">Whether the previous/next document commands are shown around the page commands.</param>
        public DisplayLowerToolbar(bool showDocumentNavigation)
            : base("DisplayLowerToolbar")
        {
            this.showDocumentNavigation = showDocumentNavigation;
        }

        /// <summary>
        /// Builds the toolbar's items from the commands registered now.
        /// </summary>
        public void Initialize(IServiceProvider provider)
        {
            Items.Clear();
            ConstructToolbar();
        }

        /// <summary>
        /// Adds the page navigation commands, with the document ones when they are shown.
        /// </summary>
        protected virtual void ConstructToolbar()
        {
            if (showDocumentNavigation)
                DisplayUpperToolbar.AddRegisteredCommands(Items, "Navigate.PrevDocument");
            DisplayUpperToolbar.AddRegisteredCommands(Items, "Navigate.FirstPage", "Navigate.PreviousPage", "Nagivate.NextPage", "Navigate.LastPage", "Navigate.GotoPage");
            if (showDocumentNavigation)
                DisplayUpperToolbar.AddRegisteredCommands(Items, "Navigate.NextDocument");
        }
    }
}
