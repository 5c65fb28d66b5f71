using System;
using System.Windows.Forms;


namespace Obnevio.QuickFields.UI.SamplePages
{
    /// <summary>
    /// Represents a single item in a <see cref="PagesControl"/>.
    /// </summary>
    public class PageItem : Obnevio.UI.MultivaluedItemBase<SamplePage>
    {
        /// <summary>
        /// The <see cref="FlatButton"/> for toggling the error popup.
        /// </summary>
        public new Obnevio.UI.FlatButton ErrorButton
        {
            get
            {
                return base.ErrorButton;
            }
        }

        /// <summary>
        /// The <see cref="FlatButton"/> for moving the value down.
        /// </summary>
        public new Obnevio.UI.FlatButton MoveDownButton
        {
            get
            {
                return base.MoveDownButton;
            }
        }

        /// <summary>
        /// The <see cref="FlatButton"/> for moving the value up.
        /// </summary>
        public new Obnevio.UI.FlatButton MoveUpButton
        {
            get
            {
                return base.MoveUpButton;
            }
        }

        /// <summary>
        /// The <see cref="FlatButton"/> for deleting the value.
        /// </summary>
        public new Obnevio.UI.FlatButton DeleteButton
        {
            get
            {
                return base.DeleteButton;
            }
        }

        /// <summary>
        /// The value control contained within this <see cref="MultivaluedItemBase{TValue}"/>.
        /// </summary>
        public new PageControl ValueControl
        {
            get
            {
                // The cast holds because the host's CreateValueControl always returns a
                // PageControl.
                return (PageControl)base.ValueControl;
            }
        }

        /// <summary>
        /// Determines whether or not this item can be deleted.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                // The last remaining page can never be deleted, so a template always keeps at
                // least one sample page. The host's Delete menu item checks this too.
                return base.CanDelete && Host.Controls.Count > 1;
            }
        }

        /// <summary>
        /// Gets the cursor to use when the item is frozen.
        /// </summary>
        public override Cursor IsFrozenCursor
        {
            get
            {
                return Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Handles removing the specified value from the list if the user clicks on the delete button.
        /// </summary>
        public void Delete()
        {
            // Lets the host's context menu delete through the same path as the delete button,
            // including the confirmation rule.
            OnDeleteClicked();
        }

        /// <summary>
        /// Handles removing the specified item from the list if the user clicks on the delete button.
        /// </summary>
        protected override void OnDeleteClicked()
        {
            // Only a page holding an image or text asks for confirmation. An empty page is removed
            // without a prompt.
            bool hasValue = ValueControl.HasImage || ValueControl.HasText;
            ((PagesControl)Host).Delete(this, hasValue);
        }

        /// <summary>
        /// Perform additional processing after <see cref="OnParentChanged"/> is called.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // Runs on every attach, including the re-add after the host sorts its pages. It is
            // skipped while the item is detached.
            if (Parent != null)
            {
                ValueControl.InitializeToolTips();
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageItem));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "PageItem";
            this.ResumeLayout(false);

        }
    }
}
