namespace Obnevio.UI
{
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Obnevio;
    using System;

    /// <summary>
    /// Provides methods used to display progress information.
    /// </summary>
    public class ProgressEvent : IDisposable
    {
        #region Fields (2)

        private Form dialog;
        /// <summary>
        /// Every instance gets a unique key unless one is assigned; the constructor's key argument
        /// sets it and also names the dialog.
        /// </summary>
        private string key = Guid.NewGuid().ToString();

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instances of the <see cref="ProgressEvent"/> class.
        /// </summary>
        /// <param name="key">The Key to associate with the ProgressEvent</param>
        /// <param name="canCancel">Whether to include a disabled cancel button.</param>
        /// <param name="caption">The ProgressEvent caption.</param>
        /// <param name="items">The items to display on the ProgressBar dialog.</param>
        public ProgressEvent(string key, bool canCancel, string caption, ProgressBarItem[] items)
        {
            this.key = key;
            // Reading Dialog creates the form on first use through the virtual
            // CreateProgressDialog.
            this.Dialog.Name = key;
            this.Dialog.Text = caption;
            this.InternalDialog.ShowCancel = canCancel;
            // A null items array throws here.
            foreach (ProgressBarItem item in items)
            {
                this.InternalDialog.AddItem(item);
            }
        }

        protected ProgressEvent()
        {
        }

        #endregion Constructors

        #region Properties (7)

        /// <summary>
        /// Gets or sets the ProgressEvent key.
        /// </summary>
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Gets the ProgressEvent dialog.
        /// </summary>
        public virtual Form Dialog
        {
            get
            {
                if (this.dialog == null)
                {
                    this.dialog = this.CreateProgressDialog();
                }
                return this.dialog;
            }
        }

        /// <summary>
        /// Gets or sets the ProgressEvent caption.
        /// </summary>
        public virtual string Caption
        {
            get { return this.Dialog.Text; }
            set { this.Dialog.Text = value; }
        }

        /// <summary>
        /// Gets a list of the <see cref="ProgressEvent"/> items.
        /// </summary>
        public virtual List<ProgressBarItem> Items
        {
            // Returns a copy, so adding to or removing from the list does not change the dialog.
            get { return new List<ProgressBarItem>(this.InternalDialog.Items); }
        }

        /// <summary>
        /// Gets or sets a bool value, true if the user has requested a cancellation.
        /// </summary>
        public virtual bool IsCancelled
        {
            get { return this.InternalDialog.IsCancelled; }
            set { this.InternalDialog.IsCancelled = value; }
        }

        /// <summary>
        /// Gets whether the progress dialog is visible.
        /// </summary>
        public bool IsProgressShowing
        {
            get { return Dialog.Visible; }
        }

        /// <summary>
        /// Gets the dialog as a <see cref="ProgressBarDialog"/>.
        /// </summary>
        protected ProgressBarDialog InternalDialog
        {
            // Throws if an override of CreateProgressDialog returns a form that is not a
            // ProgressBarDialog.
            get { return (ProgressBarDialog)this.Dialog; }
        }

        #endregion Properties

        #region Methods (8)


        /// <summary>
        /// Shows the <see cref="ProgressEvent"/>.
        /// </summary>
        /// <param name="parent">The parent window that will own this dialog.</param>
        /// <param name="modal">Whether to wait for this dialog to close.</param>
        public void Show(IWin32Window parent, bool modal)
        {
            if (modal)
            {
                this.Dialog.ShowDialogRtl(parent);
            }
            else
            {
                this.Dialog.ShowRtl(parent);
                // Pumps messages once so a modeless dialog paints before the caller resumes its
                // long work on the same thread.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Performs an incremental step for the sub ProgressEvent specified by <paramref name="subItemKey"/>.
        /// </summary>
        /// <param name="subItemKey">The key of the sub ProgressEvent to step.</param>
        public void PerformStep(string subItemKey) { this.UpdateStatus(subItemKey, -1, null); }

        /// <summary>
        /// Performs an incremental step for the sub ProgressEvent specified by <paramref name="subItemKey"/>.
        /// </summary>
        /// <param name="subItemKey">The key of the sub ProgressEvent whose value will be updated.</param>
        /// <param name="statusText">The text to display in the sub-ProgressEvent's text box.</param>
        public void PerformStep(string subItemKey, string statusText) { this.UpdateStatus(subItemKey, -1, statusText); }

        /// <summary>
        /// Updates the value for the sub ProgressEvent specified by <paramref name="subItemKey"/>.
        /// </summary>
        /// <param name="subItemKey">The key of the sub ProgressEvent whose value will be updated.</param>
        /// <param name="value">The new value of the sub ProgressEvent's progress bar.</param>
        public void UpdateStatus(string subItemKey, int value) { this.UpdateStatus(subItemKey, value, null); }

        /// <summary>
        /// Updates the value and text for the sub ProgressEvent specified by <paramref name="subItemKey"/>.
        /// </summary>
        /// <param name="subItemKey">The key of the sub ProgressEvent whose value will be updated.</param>
        /// <param name="value">The new value of the sub ProgressEvent's progress bar.</param>
        /// <param name="caption">The new text of the sub ProgressEvent's text box.</param>
        public void UpdateStatus(string subItemKey, int value, string caption)
        {
            this.InternalDialog.UpdateStatus(subItemKey, value, caption);
        }

        /// <summary>
        /// Updates the range and step of the sub ProgressEvent specified by <paramref name="subItemKey"/>.
        /// </summary>
        public void UpdateProgressSize(string subItemKey, int minimum, int maximumum, int step)
        {
            // Unknown keys are ignored.
            ProgressBarItem item = this.GetItem(subItemKey);
            if (item != null)
            {
                item.Minimum = minimum;
                item.Maximum = maximumum;
                item.Step = step;
                this.InternalDialog.UpdateItem(item);
            }
        }

        /// <summary>
        /// Gets the <see cref="ProgressBarItem"/> associated with <paramref name="subItemKey"/>
        /// </summary>
        /// <param name="subItemKey">The key of the sub ProgressEvent to update.</param>
        public ProgressBarItem GetItem(string subItemKey)
        {
            return InternalDialog.GetItem(subItemKey);
        }

        /// <summary>
        /// Closes the <see cref="ProgressEvent"/> window.
        /// </summary>
        public void Close()
        {
            // Close before creation does nothing and does not create the form.
            if (this.dialog != null)
            {
                this.dialog.Close();
            }
        }

        /// <summary>
        /// Disposes of resources.
        /// </summary>
        public void Dispose() { this.Dispose(true); }

        /// <summary>
        /// Creates the System.Windows.Forms.Form used to display the progress elements.
        /// </summary>
        /// <returns>The Form to display.</returns>
        protected virtual Form CreateProgressDialog()
        {
            return new ProgressBarDialog();
        }

        /// <summary>
        /// Disposes of resources.
        /// </summary>
        /// <param name="dispose">Whether to dispose the object</param>
        protected virtual void Dispose(bool dispose)
        {
            // Clearing the field means Dialog would build a new form if it is used after disposal.
            if (this.dialog != null)
            {
                this.dialog.Dispose();
                this.dialog = null;
            }
        }

        #endregion Methods
    }
}
