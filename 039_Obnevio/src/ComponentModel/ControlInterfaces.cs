using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by objects that contain a <see cref="System.Windows.Forms.ComboBox"/> object
    /// publically with the <see cref="Obnevio.ComponentModel.IComboBoxContainer.ComboBox"/> property.
    /// <para>Objects that implement this interface should set <see cref="EditorAttributesAttribute.EditMask.GraphicalCreateInstance"/> to <c>true</c>
    /// in <see cref="System.ComponentModel.EditorAttribute"/>.</para>
    /// </summary>
    public interface IComboBoxContainer
    {
        /// <summary>Gets an accessor for the underlying combo box object. This object may be <c>null</c>.</summary>
        ComboBox ComboBox { get; }
    }

    /// <summary>
    /// Implemented by objects that contain a <see cref="Obnevio.UI.SelneDorBox"/> object publically 
    /// with the <see cref="Obnevio.ComponentModel.ITextBoxContainer.TextBox"/> property. 
    /// <para>Objects that implement this interface should set <see cref="EditorAttributesAttribute.EditMask.GraphicalCreateInstance"/> to <c>true</c>
    /// in <see cref="System.ComponentModel.EditorAttribute"/>.</para>
    /// </summary>
    public interface ITextBoxContainer
    {
        /// <summary>Gets an accessor for the underlying SelneDorBox object. This object may be <c>null</c>.</summary>
        Obnevio.UI.SelneDorBox TextBox { get; }
    }

    /// <summary>
    /// Implemented by <see cref="T:System.Windows.Forms.Control"/> objects that allow temporarily squelching events during some painting action.
    /// </summary>
    public interface ISquelchable
    {
        /// <summary>
        /// Gets whether this object is squelched at the moment.
        /// </summary>
        bool IsSquelched { get; }

        /// <summary>
        /// Temporarily squelches all events.
        /// </summary>
        void Squelch();
        /// <summary>
        /// Unsquelches is all events if they have been disabled. If they are already enabled, this function does nothing.
        /// </summary>
        void Unsquelch();
    }

    /// <summary>
    /// Implemented by objects that handle the events of a context menu.
    /// </summary>
    public interface IContextMenuHandler
    {
        /// <summary>
        /// Called when the context menu is opening.
        /// </summary>
        void HandleMenuOpening(object sender, CancelEventArgs e);
        /// <summary>
        /// Called when an item of the context menu is clicked.
        /// </summary>
        void HandleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e);
    }

    /// <summary>
    /// Implemented by objects that own other controls.
    /// </summary>
    public interface IOwnControls
    {
        /// <summary>Gets the controls owned by this object.</summary>
        Control[] OwnedControls { get; }
    }

    /// <summary>
    /// Implemented by objects that are notified when they gain or lose the focus.
    /// </summary>
    public interface INotifyOnFocusChanges
    {
        /// <summary>Called when the object receives the focus.</summary>
        void OnGotFocus();
        /// <summary>Called when the object loses the focus.</summary>
        void OnLostFocus();
    }
}
