using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// A settings class that allows you to customize the appearance and some behavior of a type of nested item.
    /// </summary>
    public interface IToolboxMemberSettings : IDisposable
    {
        /// <summary>
        /// Gets the drawing information associated with this class of item.
        /// </summary>
        IToolboxDrawingInfo DrawingInfo { get; }

        /// <summary>
        /// Gets the drawing information for when this class of item is selected.
        /// </summary>
        IToolboxDrawingInfo SelectedDrawingInfo { get; }

        /// <summary>
        /// Gets the drawing information for when the mouse is positioned over an item of this class.
        /// </summary>
        IToolboxDrawingInfo HotDrawingInfo { get; }

        /// <summary>
        /// Gets the drawing information for when this class is selected and the mouse is positioned over it.
        /// </summary>
        IToolboxDrawingInfo SelectedAndHotDrawingInfo { get; }

        /// <summary>
        /// Gets or sets the padding between this class of item and the items above and below it.
        /// </summary>
        Padding Padding { get; set; }

        /// <summary>
        /// Gets or sets a value indicating an amount of space to put between an items image and text.
        /// </summary>
        int ImageTextSpace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether new items can be created at the ToolBox or this type of item level.
        /// </summary>
        bool AllowCreation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether items of this class can be deleted.
        /// </summary>
        bool AllowDeletion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether items of this class can be renamed.
        /// </summary>
        bool AllowRenaming { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether users can manually reorder the items of this class.
        /// </summary>
        bool AllowReordering { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the items at the ToolBox or this class level are laid out from right to left.
        /// </summary>
        bool RightToLeft { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a message box will confirm the delete operation when a user tries to delete an item of this class.
        /// </summary>
        bool ConfirmDelete { get; set; }

        /// <summary>
        /// Gets or sets the delete operation confirmation message box message.
        /// </summary>
        string ConfirmDeleteMessage { get; set; }

        /// <summary>
        /// Called when the Font changes to fix visual look.
        /// </summary>
        /// <param name="font">The font.</param>
        void OnFontChanged(Font font);
    }
}
