using System;
using System.Windows.Forms;

namespace Obnevio.UI.ControlHost
{
    /// <summary>
    /// Base of a control that edits a value in a drop-down like a small dialog: its accept and cancel buttons (and
    /// Enter and Escape) ask the host to close with OK or Cancel; while it shows a dialog of its own, the host keeps
    /// the drop-down open.
    /// </summary>
    public class GenericControlBase : UserControl
    {
        private Button acceptButton;
        private Button cancelButton;
        private bool readOnly;

        /// <summary>Raised when the control asks to be closed, with the result it closes with.</summary>
        public event EventHandler<EventArgs<DialogResult>> CloseRequested;

        /// <summary>The button that closes with OK.</summary>
        public Button AcceptButton
        {
            get { return this.acceptButton; }
            set
            {
                if (this.acceptButton != null)
                    this.acceptButton.Click -= this.AcceptButton_Click;
                this.acceptButton = value;
                if (value != null)
                    value.Click += this.AcceptButton_Click;
            }
        }

        /// <summary>The button that closes with Cancel.</summary>
        public Button CancelButton
        {
            get { return this.cancelButton; }
            set
            {
                if (this.cancelButton != null)
                    this.cancelButton.Click -= this.CancelButton_Click;
                this.cancelButton = value;
                if (value != null)
                    value.Click += this.CancelButton_Click;
            }
        }

        /// <summary>Whether the control shows a dialog or menu of its own, so the host must stay open.</summary>
        public bool IsShowingDialog { get; protected set; }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.OnReadOnlyChanged();
                }
            }
        }

        /// <summary>Prepares the control each time it is shown (selection, focus).</summary>
        public virtual void Initialize()
        {
        }

        /// <summary>Asks the host to close with the given result.</summary>
        protected void RequestClose(DialogResult result)
        {
            if (this.CloseRequested != null)
                this.CloseRequested(this, new EventArgs<DialogResult>(result));
        }

        protected virtual void OnReadOnlyChanged()
        {
            if (this.acceptButton != null)
                this.acceptButton.Enabled = !this.readOnly;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.RequestClose(DialogResult.Cancel);
                return true;
            }
            if (keyData == Keys.Enter && this.acceptButton != null && this.acceptButton.Enabled)
            {
                this.RequestClose(DialogResult.OK);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            this.RequestClose(DialogResult.OK);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.RequestClose(DialogResult.Cancel);
        }
    }

    /// <summary>
    /// Hosts a value control of type <typeparamref name="T"/> as an item of a drop-down menu: passes the value and
    /// Initialize on, and closes the menu when the control asks to close (unless it shows a dialog of its own).
    /// </summary>
    public class GenericControlHost<T, Y> : ToolStripControlHost
        where T : Control, IControlHostControl<T, Y>, new()
    {
        private ToolStripDropDown menu;

        public GenericControlHost()
            : base(new T())
        {
            this.AutoSize = false;
            this.Size = this.Control.Size;
            this.Control.SizeChanged += (sender, e) => this.Size = this.Control.Size;
            ((T)this.Control).CloseRequested += this.Control_CloseRequested;
        }

        /// <summary>Raised before the menu closes at the control's request; the value is the result.</summary>
        public event EventHandler<EventArgs<DialogResult>> OnBeforeCloseByRequest;

        public Y Value
        {
            get { return ((T)this.Control).Value; }
            set { ((T)this.Control).Value = value; }
        }

        public void Initialize()
        {
            ((T)this.Control).Initialize();
        }

        /// <summary>Gives the host the menu it closes, and puts itself in it.</summary>
        public void SetContextMenu(ToolStripDropDown menu)
        {
            this.menu = menu;
            if (!menu.Items.Contains(this))
                menu.Items.Add(this);
        }

        private void Control_CloseRequested(object sender, EventArgs<DialogResult> e)
        {
            if (((T)this.Control).IsShowingDialog)
                return;
            if (this.OnBeforeCloseByRequest != null)
                this.OnBeforeCloseByRequest(this, e);
            if (this.menu != null)
                this.menu.Close(e.Value == DialogResult.OK ? ToolStripDropDownCloseReason.ItemClicked : ToolStripDropDownCloseReason.Keyboard);
        }
    }
}
