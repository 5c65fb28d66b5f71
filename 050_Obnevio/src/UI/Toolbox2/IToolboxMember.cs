using System;
using System.Drawing;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// A visible element in the Toolbox.
    /// </summary>
    public interface IToolboxMember : IDisposable
    {
        /// <summary>
        /// Gets or sets the name of the member displayed to the user.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the member displayed to the user.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }

        /// <summary>
        /// Gets the bounds of the member within the Control or a default Rectangle if the member is not visible.
        /// </summary>
        /// <value>The bounds of the member within the Control or a default Rectangle if the member is not visible.</value>
        Rectangle Bounds { get; }

        /// <summary>
        /// Gets the position of this item in the Toolbox.
        /// </summary>
        /// <value>The index.</value>
        int Index { get; }

        /// <summary>
        /// Gets a value indicating whether this member is visible.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Gets the index of the member among the visible members.
        /// </summary>
        int VisibleIndex { get; }

        /// <summary>
        /// Gets the toolbox containing this member.
        /// </summary>
        IToolbox Toolbox { get; }

        /// <summary>
        /// Gets a value indicating whether paste is available on the member, used for the UI
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can paste; otherwise, <c>false</c>.
        /// </value>
        bool CanPaste { get; }

        /// <summary>
        /// Gets a value indicating whether the member can be deleted
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        bool CanDelete { get; }

        /// <summary>
        /// Gets a value indicating whether the member can be renamed
        /// </summary>
        /// <value><c>true</c> if this instance can rename; otherwise, <c>false</c>.</value>
        bool CanRename { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can move up.
        /// </summary>
        /// <value><c>true</c> if this instance can move up; otherwise, <c>false</c>.</value>
        bool CanMoveUp { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can move down.
        /// </summary>
        /// <value><c>true</c> if this instance can move down; otherwise, <c>false</c>.</value>
        bool CanMoveDown { get; }

        /// <summary>
        /// Gets a value indicating whether this member is hot.
        /// </summary>
        bool IsHot { get; }

        /// <summary>
        /// Gets a value indicating whether this member is selected.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this member is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is in an label edit state
        /// </summary>
        /// <value><c>true</c> if this instance is editing; otherwise, <c>false</c>.</value>
        bool IsEditing { get; }

        /// <summary>
        /// Paste this instance with the clipboard data.
        /// </summary>
        void Paste();

        /// <summary>
        /// Delete this member.
        /// </summary>
        void Delete();

        /// <summary>
        /// Puts the member in an edit state (if it can be edited)
        /// </summary>
        void BeginEdit();

        /// <summary>
        /// Ends the edit.
        /// </summary>
        /// <param name="cancel">if set to <c>true</c> [cancel].</param>
        void EndEdit(bool cancel);

        /// <summary>
        /// moves this member up one place
        /// </summary>
        void MoveUp();

        /// <summary>
        /// moves this member down one place
        /// </summary>
        void MoveDown();

        /// <summary>
        /// Validates the new name.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="validationError">The validation error.</param>
        bool ValidateName(string newName, out string validationError);
    }
}
