using Obnevio.Metadata.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// ComboBox with support for edit menu events
    /// </summary>
    public class EditMenuComboBox : ComboBox, ISupportEditMenu
    {
        #region ISupportEditMenu Members

        /// <summary>
        /// Fires when Undo, Redo, Cut, Copy, Paste, Delete, SelectAll enabled state needs to be determined
        /// </summary>
        public event System.EventHandler<EditMenuUpdateEventArgs> EditEventUpdateRequested;

        /// <summary>
        /// Fires when Undo, Redo, Cut, Copy, Paste, Delete, SelectAll events needed to be performed
        /// </summary>
        public event System.EventHandler<EditMenuEventArgs> EditEventRequested;


        /// <summary>
        /// True if Undo enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanUndo() => this.CanPerformEditEvent(EditMenuEventType.Undo);

        /// <summary>
        /// True if Redo enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanRedo() => this.CanPerformEditEvent(EditMenuEventType.Redo);

        /// <summary>
        /// True if Cut enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanCut() => this.CanPerformEditEvent(EditMenuEventType.Cut);

        /// <summary>
        /// True if Copy enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanCopy() => this.CanPerformEditEvent(EditMenuEventType.Copy);

        /// <summary>
        /// True if Paste enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanPaste() => this.CanPerformEditEvent(EditMenuEventType.Paste);

        /// <summary>
        /// True if Delete enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanDelete() => this.CanPerformEditEvent(EditMenuEventType.Delete);

        /// <summary>
        /// True if SelectAll enabled, false if disabled
        /// </summary>
        bool ISupportEditMenu.CanSelectAll() => this.CanPerformEditEvent(EditMenuEventType.SelectAll);

        /// <summary>
        /// Undo
        /// </summary>
        void ISupportEditMenu.Undo() => PerformEditEvent(EditMenuEventType.Undo);

        /// <summary>
        /// Redo
        /// </summary>
        void ISupportEditMenu.Redo() => PerformEditEvent(EditMenuEventType.Redo);

        /// <summary>
        /// Cut
        /// </summary>
        void ISupportEditMenu.Cut() => PerformEditEvent(EditMenuEventType.Cut);

        /// <summary>
        /// Copy
        /// </summary>
        void ISupportEditMenu.Copy() => PerformEditEvent(EditMenuEventType.Copy);

        /// <summary>
        /// Paste
        /// </summary>
        void ISupportEditMenu.Paste() => PerformEditEvent(EditMenuEventType.Paste);

        /// <summary>
        /// Delete
        /// </summary>
        void ISupportEditMenu.Delete() => PerformEditEvent(EditMenuEventType.Delete);

        /// <summary>
        /// SelectAll
        /// </summary>
        void ISupportEditMenu.SelectAll() => PerformEditEvent(EditMenuEventType.SelectAll);


        #endregion

        /// <summary>
        /// Fires <see cref="EditEventUpdateRequested"/> and returns true if Undo, Redo, Cut, Copy, Paste, Delete, SelectAll enabled, false otherwise
        /// </summary>
        /// <param name="args">type of event to determine if enabled</param>
        /// <returns>True if event type argument is enabled or handled, false otherwise</returns>
        protected virtual bool OnCanPerformEditEvent(EditMenuUpdateEventArgs args)
        {
            // Handlers report through args.Handled and args.CanPerformEvent.
            if (EditEventUpdateRequested != null)
                EditEventUpdateRequested(this, args);

            // Copy provides a default
            if (!args.Handled && args.Value == EditMenuEventType.Copy)
                args.CanPerformEvent = true;

            // This returns Handled, not CanPerformEvent. The Copy default sets only
            // CanPerformEvent, and CanPerformEditEvent needs both to be true.
            return args.Handled;
        }

        /// <summary>
        /// Fires <see cref="EditEventRequested"/> and returns true if Undo, Redo, Cut, Copy, Paste, Delete, SelectAll event handled, false otherwise
        /// </summary>
        /// <param name="args">the type of event that needs to be  performed</param>
        /// <returns>True if event type argument was handled, false otherwise</returns>
        protected virtual bool OnPerformEditEvent(EditMenuEventArgs args)
        {
            if (EditEventRequested != null)
                EditEventRequested(this, args);

            // Copy provides a default
            if (!args.Handled && args.Value == EditMenuEventType.Copy)
                OnCopy();

            // OnCopy does not touch args, so the default copy still returns false.
            return args.Handled;
        }

        /// <summary>
        /// Copies the current selection in the combo box to the Clipboard. 
        /// </summary>
        protected virtual void OnCopy()
        {
            // SelectedText covers only the selected part of the edit text. When it is empty, the
            // selected item's text is used instead.
            string copyText = this.SelectedText; // if user is only selecting some items in the combobox
            
            if (string.IsNullOrEmpty(copyText) && this.SelectedItem != null)
                copyText = this.SelectedItem.ToString();

            // Clipboard.SetText rejects null or empty text, so the clipboard is left as it was
            // when there is nothing to copy.
            if (!string.IsNullOrEmpty(copyText))
                Clipboard.SetText(copyText);
        }

        /// <summary>
        /// True if the event type argument is enabled, false otherwise
        /// </summary>
        /// <param name="evt">The event type used to determine if the event is enabled</param>
        /// <returns>True if the event type argument is enabled, false otherwise</returns>
        public bool CanPerformEditEvent(EditMenuEventType evt)
        {
            // This is true only when a handler or override reports Handled and also allows the
            // event.
            var args = new EditMenuUpdateEventArgs(evt);
            return this.OnCanPerformEditEvent(args) && args.CanPerformEvent;
        }

         /// <summary>
        /// Performs the event specified the the argument and returns true if event was handled, false otherwise
        /// </summary>
        /// <param name="evt">The event type to perform</param>
        /// <returns>True if the event is handled, false otherwise</returns>
        public bool PerformEditEvent(EditMenuEventType evt)
        {
            // The explicit ISupportEditMenu methods call this and drop the result.
            return OnPerformEditEvent(new EditMenuEventArgs(evt));
        }
    }
}
