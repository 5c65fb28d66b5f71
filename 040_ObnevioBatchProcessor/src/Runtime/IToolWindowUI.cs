using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Provides the functionality that should be implemented by the tool's UI frame.
    /// </summary>
    public interface IToolWindowUI
    {
        /// <summary>
        /// Gets a value indicating whether the tool window has any toolbars.
        /// </summary>
        bool HasCustomToolbars { get; }

        /// <summary>
        /// Gets the toolbars object.
        /// </summary>
        Project.LfToolbar[] Toolbars { get; }

        /// <summary>
        /// Gets a value indicating whether the tool window has a custom main menu.
        /// </summary>
        bool HasCustomMainMenu { get; }

        /// <summary>
        /// Gets the custom main menu.
        /// </summary>
        Project.LfMenu CustomMainMenu { get; }

        /// <summary>
        /// Gets a value indicating whether the tool window has custom action items.
        /// </summary>
        bool HasCustomActionItems { get; }

        /// <summary>
        /// Gets the tool's action items.
        /// </summary>
        Project.Command[] ActionItems { get; }

        /// <summary>
        /// Gets a value indicating whether the tool window has custom tools.
        /// </summary>
        bool HasCustomTools { get; }

        /// <summary>
        /// Gets the custom tools of the tool window.
        /// </summary>
        Project.Command[] ToolItems { get; }

        /// <summary>
        /// Gets a value indicating whether the tool window has any custom option pages.
        /// </summary>
        bool HasOptionPages { get; }

        /// <summary>
        /// Gets the option pages for this tool.
        /// </summary>
        OptionsPageBase[] OptionPages { get; }

        /// <summary>
        /// Gets a value indicating whether the tool should be displayed in the
        /// workspace/configuration tree.
        /// </summary>
        bool HasInterfaceOptions { get;}

        /// <summary>
        /// Gets the interface options object.
        /// </summary>
        IInterfaceOptions InterfaceOptions { get; }

        /// <summary>
        /// Indicates that this tools has been added to a back-end window.
        /// </summary>
        void NotifyAddedToBackend();

        /// <summary>
        /// Indicates that the tools has been removed from its container
        /// back-end window.
        /// </summary>
        void NotifyRemovedFromBackend();
    }

}
