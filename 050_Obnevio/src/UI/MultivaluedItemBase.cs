/*
 * A single row of a multi-valued editor: one value control, plus a drag grip and error, move-up,
 * move-down and delete buttons. The row must be placed inside a MultivaluedControlBase<T>, because
 * Host casts Parent to that type, and every move, delete, drag and error request is forwarded
 * there. Each state flag, such as IsNewRow, ReadOnly, AllowReordering or IsFrozen, is combined by
 * UpdateGripWidth, UpdateButtons and UpdateLayout, and setters call these after a change. Layout
 * reserves space on the right for visible buttons, or on the left under right-to-left, and
 * stretches the value control across the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// The Value shown here is read from the value control, so it is null while no control is set.
    /// </summary>
    [DebuggerDisplay("Value = {Value}, IsNewRow = {IsNewRow}, ValueControl = {ValueControl}")]
    public class MultivaluedItemBase<T> : RtlUserControl where T : class
    {
        #region Static Fields

        /// <summary>
        /// Hand cursors are shared by every item with the same T and are created on first use by
        /// OpenHand and ClosedHand.
        /// </summary>
        private static Cursor panToolCursor = null;
        private static Cursor panToolCursorInUse = null;

        /// <summary>
        /// The grip area is this many pixels plus GripIndent wide; for example, an indent of 4
        /// gives a 14-pixel grip.
        /// </summary>
        private static int baseGripWidth = 10;

        #endregion

        #region Fields

        private Control valueControl = null;

        private string error = string.Empty;

        /// <summary>
        /// Cached grip width, used by the mouse hit tests, painting and layout; UpdateGripWidth
        /// sets it to 0 when reordering is off or the row is read-only.
        /// </summary>
        private int gripWidth = 0;

        /// <summary>
        /// Items start as the new-row placeholder, which shows no grip, no delete button and no
        /// move buttons.
        /// </summary>
        private bool isNewRow = true;
        private bool canMoveUp = true;
        private bool canMoveDown = true;
        private bool allowReordering = true;
        private bool readOnly = false;
        /// <summary>
        /// When true, the delete button's width is reserved even while it is hidden, so value
        /// controls line up with rows that show it.
        /// </summary>
        private bool leaveSpaceForHiddenDeleteButton = false;
        private bool hasControlLeftMargin = true;
        private Color gripColor = Color.DarkGray;
        private int gripIndent = 0;

        private bool hideMoveButtons = false;
        /// <summary>
        /// A frozen row keeps its buttons visible but disabled and refuses drag starts.
        /// </summary>
        private bool isFrozen = false;

        private IContainer components = null;
        private FlatButton uxMoveUp;
        private FlatButton uxMoveDown;
        private FlatButton uxDelete;
        private FlatButton uxError;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the child buttons and loads their images; ValueControl is assigned later by the
        /// caller.
        /// </summary>
        public MultivaluedItemBase() : base()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();

            this.DoubleBuffered = true;
            // Same formula as UpdateGripWidth, valid here because reordering starts allowed and
            // the row starts editable.
            this.gripWidth = baseGripWidth + this.GripIndent;

            if (!this.DesignMode)
            {
                // At run time the buttons drop the ControlDark background set in
                // InitializeComponent.
                this.uxMoveDown.BackColor = Color.Transparent;
                this.uxMoveUp.BackColor = Color.Transparent;
                this.uxDelete.BackColor = Color.Transparent;
                this.uxError.BackColor = Color.Transparent;
            }

            // The icon is requested at 16x16 and converted to a bitmap, and the Icon object itself
            // is disposed right after.
            using (Icon icon = new Icon(Obnevio.Resource.DownArrowIcon, 16, 16))
            {
                this.uxMoveDown.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Obnevio.Resource.UpArrowIcon, 16, 16))
            {
                this.uxMoveUp.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Obnevio.Resource.RemoveItem, 16, 16))
            {
                this.uxDelete.Image = icon.ToBitmap();
            }

            this.uxError.Image = Obnevio.Resource.ValidationErrorMini;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The parent must be a MultivaluedControlBase&lt;T&gt;; another parent type makes this
        /// cast throw, and no parent yields null.
        /// </summary>
        public MultivaluedControlBase<T> Host
        {
            get { return (MultivaluedControlBase<T>)this.Parent; }
        }

        /// <summary>
        /// Replacing the control removes the old one from Controls without disposing it, lays out
        /// the new one, then adds it as the first tab stop, anchored to stretch with the row width.
        /// </summary>
        public Control ValueControl
        {
            get { return this.valueControl; }
            set
            {
                if (object.ReferenceEquals(this.valueControl, value) == false)
                {
                    if (this.valueControl != null)
                    {
                        this.Controls.Remove(this.valueControl);
                    }

                    this.valueControl = value;
                    this.UpdateLayout();

                    if (this.valueControl != null)
                    {
                        this.valueControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        this.valueControl.TabIndex = 0;
                        this.Controls.Add(this.valueControl);
                    }
                }
            }
        }

        /// <summary>
        /// The value control must implement IValueControl&lt;T&gt;; without a control the getter
        /// returns null and the setter does nothing.
        /// </summary>
        public T Value
        {
            get
            {
                if (this.valueControl != null)
                {
                    return ((MultivaluedControlBase<T>.IValueControl<T>)this.valueControl).Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (this.valueControl != null)
                {
                    ((MultivaluedControlBase<T>.IValueControl<T>)this.valueControl).Value = value;
                }
            }
        }

        /// <summary>
        /// Null or empty means valid. Changing validity shows or hides the error button and relays
        /// out, since that button takes width from the value control.
        /// </summary>
        public string ValidationError
        {
            get
            {
                return this.error;
            }
            set
            {
                if (this.error != value)
                {
                    this.error = value;
                    if (this.IsValid == true)
                    {
                        this.uxError.Visible = false;
                        this.UpdateLayout();
                    }
                    else
                    {
                        this.uxError.Visible = true;
                        this.UpdateLayout();
                    }
                }
            }
        }

        public bool IsValid
        {
            get { return string.IsNullOrEmpty(this.error); }
        }

        /// <summary>
        /// Switching out of new-row mode brings in the grip, buttons and layout space, so all three
        /// updates and a repaint are needed.
        /// </summary>
        public bool IsNewRow
        {
            get { return this.isNewRow; }
            set
            {
                if (this.isNewRow != value)
                {
                    this.isNewRow = value;
                    this.UpdateButtons();
                    this.UpdateLayout();
                    this.Invalidate();
                }
            }
        }

        public bool CanMoveUp
        {
            get { return this.canMoveUp; }
            set
            {
                if (this.canMoveUp != value)
                {
                    this.canMoveUp = value;
                    this.UpdateButtons();
                }
            }
        }

        public bool CanMoveDown
        {
            get { return this.canMoveDown; }
            set
            {
                if (this.canMoveDown != value)
                {
                    this.canMoveDown = value;
                    this.UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Subclasses may narrow when deletion is allowed; UpdateButtons reads this to enable the
        /// delete button.
        /// </summary>
        public virtual bool CanDelete
        {
            get { return !this.IsNewRow; }
        }

        public bool AllowReordering
        {
            get { return this.allowReordering; }
            set
            {
                if (this.allowReordering != value)
                {
                    this.allowReordering = value;
                    this.UpdateGripWidth();
                    this.UpdateButtons();
                    this.UpdateLayout();
                }
            }
        }

        public bool HideMoveButtons
        {
            get { return this.hideMoveButtons; }
            set
            {
                if (this.hideMoveButtons != value)
                {
                    this.hideMoveButtons = value;
                    this.UpdateButtons();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// No change check, so each set relays out.
        /// </summary>
        public bool LeaveSpaceForHiddenDeleteButton
        {
            get { return this.leaveSpaceForHiddenDeleteButton; }
            set
            {
                this.leaveSpaceForHiddenDeleteButton = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// When true and any button space is reserved, the value control's Margin.Right is added as
        /// a gap before the buttons.
        /// </summary>
        public bool HasControlLeftMargin
        {
            get { return this.hasControlLeftMargin; }
            set
            {
                this.hasControlLeftMargin = value;
                this.UpdateLayout();
            }
        }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    // Prefers a true read-only mode so the text stays selectable. Other controls
                    // are just disabled. Without a value control there is nothing to switch.
                    if (this.ValueControl is Obnevio.ComponentModel.IReadOnly)
                    {
                        var readOnlyValueControl = (Obnevio.ComponentModel.IReadOnly)this.ValueControl;
                        readOnlyValueControl.ReadOnly = value;
                    }
                    else if (this.ValueControl != null)
                    {
                        this.ValueControl.Enabled = !value;
                    }
                    // Read-only removes the grip and hides the move and delete buttons, so width,
                    // buttons and layout are all recomputed.
                    this.UpdateGripWidth();
                    this.UpdateButtons();
                    this.UpdateLayout();
                }
            }
        }

        public Color GripColor
        {
            get { return this.gripColor; }
            set {
                if (this.gripColor != value)
                {
                    this.gripColor = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The indent shifts where the grip is painted and widens the grip hit area by the same
        /// amount.
        /// </summary>
        public int GripIndent
        {
            get { return this.gripIndent; }
            set
            {
                if (this.gripIndent != value)
                {
                    this.gripIndent = value;
                    this.UpdateGripWidth();
                    this.UpdateButtons();
                    this.UpdateLayout();
                }
            }
        }

        public bool IsFrozen
        {
            get { return this.isFrozen; }
            set
            {
                if (this.isFrozen != value)
                {
                    this.isFrozen = value;
                    this.UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Subclasses can return a different cursor to show over a frozen row.
        /// </summary>
        public virtual Cursor IsFrozenCursor
        {
            get { return Cursors.Default; }
        }

        #endregion

        #region Non-Public Properties

        /// <summary>
        /// Loaded once from resource bytes and then reused by every item with the same T.
        /// </summary>
        protected static Cursor OpenHand
        {
            get
            {
                if (MultivaluedItemBase<T>.panToolCursor == null)
                {
                    using (var cursorStream = new MemoryStream(Resource.PanTool_Open))
                    {
                        MultivaluedItemBase<T>.panToolCursor = new Cursor(cursorStream);
                    }
                }

                return MultivaluedItemBase<T>.panToolCursor;
            }
        }

        protected static Cursor ClosedHand
        {
            get
            {
                if (MultivaluedItemBase<T>.panToolCursorInUse == null)
                {
                    using (var cursorStream = new MemoryStream(Resource.PanTool_Closed))
                    {
                        MultivaluedItemBase<T>.panToolCursorInUse = new Cursor(cursorStream);
                    }

                }

                return MultivaluedItemBase<T>.panToolCursorInUse;
            }
        }

        /// <summary>
        /// Subclasses reach the buttons through these accessors.
        /// </summary>
        protected FlatButton ErrorButton
        {
            get { return this.uxError; }
        }

        protected FlatButton MoveDownButton
        {
            get { return this.uxMoveDown; }
        }

        protected FlatButton MoveUpButton
        {
            get { return this.uxMoveUp; }
        }

        protected FlatButton DeleteButton
        {
            get { return this.uxDelete; }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The grip is on the left, or mirrored to the right edge under right-to-left; with width
        /// 253 and grip 10, that means x &gt; 243. Only a non-new, unfrozen row starts a drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            bool onGrip = this.RightToLeft == RightToLeft.No ? e.X < gripWidth : e.X > this.Width - gripWidth;

            if (this.IsNewRow == false && onGrip == true && this.IsFrozen == false)
            {
                this.Cursor = MultivaluedItemBase<T>.ClosedHand;
                this.Host.StartDragMove(this);
            }
            else
            {
                this.Cursor = this.IsFrozen == true ? this.IsFrozenCursor : Cursors.Default;
            }
        }

        /// <summary>
        /// Mouse coordinates are turned into host coordinates by adding the row's position; a click
        /// at (5,3) on a row at (0,42) becomes (5,45). The cursor is then reset for where the
        /// pointer now sits.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.Host.IsDragMoveInProgress() == true)
            {
                Point positionInHost = new Point(e.X + this.Left, e.Y + this.Top);
                this.Host.EndDragMove(positionInHost, false);
            }

            bool onGrip = this.RightToLeft == RightToLeft.No ? e.X < gripWidth : e.X > this.Width - gripWidth;

            this.Cursor = this.IsFrozen == true ? this.IsFrozenCursor :
                          IsNewRow == false && onGrip == true ? MultivaluedItemBase<T>.OpenHand : Cursors.Default;
        }

        /// <summary>
        /// Cursor updates pause during a drag so the closed hand stays shown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.Host.IsDragMoveInProgress() == false)
            {
                bool onGrip = this.RightToLeft == RightToLeft.No ? e.X < gripWidth : e.X > this.Width - gripWidth;

                this.Cursor = this.IsFrozen == true ? this.IsFrozenCursor :
                              IsNewRow == false && onGrip == true ? MultivaluedItemBase<T>.OpenHand : Cursors.Default;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The grip is centred vertically; for a height of 21, y = (21 - 17) / 2 + 1 = 3. Under
        /// right-to-left with width 253 and grip 10, x = 245.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.IsNewRow == false && gripWidth > 0)
            {
                int x = (this.RightToLeft == RightToLeft.No) ? this.GripIndent : this.Width - gripWidth + 2/*pixel offset*/;
                int y = ((this.Height - 17) / 2) + 1/*pixel offset*/;

                DrawingUtil.DrawGrip(e.Graphics, x, y, this.GripColor, 2, 4);
            }
        }

        /// <summary>
        /// Sizes can change while hidden, so the layout is redone when the row becomes visible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.UpdateLayout();
        }

        /// <summary>
        /// Assumes a value control is set, and keeps its direction in step with the row.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            this.ValueControl.RightToLeft = this.RightToLeft;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Event Raisers

        /// <summary>
        /// Virtual so subclasses can act before or instead of the host's delete.
        /// </summary>
        protected virtual void OnDeleteClicked()
        {
            this.Host.Delete(this);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Keep in step with the constructor's initial value; 0 disables both painting and grip hit
        /// testing.
        /// </summary>
        private void UpdateGripWidth()
        {
            this.gripWidth = this.AllowReordering == true && this.ReadOnly == false ? baseGripWidth + this.GripIndent : 0;
        }

        /// <summary>
        /// IsFrozen and CanMoveUp/CanMoveDown only affect Enabled, while visibility depends on
        /// new-row, read-only, reordering and HideMoveButtons. These visibility rules must match
        /// those in UpdateLayout, or space is reserved for hidden buttons.
        /// </summary>
        private void UpdateButtons()
        {
            this.uxMoveUp.Enabled = this.CanMoveUp == true && this.ReadOnly == false && this.AllowReordering == true && this.IsFrozen == false;
            this.uxMoveDown.Enabled = this.CanMoveDown == true && this.ReadOnly == false && this.AllowReordering == true && this.IsFrozen == false;
            this.uxDelete.Enabled = this.CanDelete == true && this.ReadOnly == false && this.IsFrozen == false;

            this.uxDelete.Visible = this.IsNewRow == false && this.ReadOnly == false;
            this.uxMoveUp.Visible = !this.IsNewRow && !this.ReadOnly && this.AllowReordering && this.HideMoveButtons == false;
            this.uxMoveDown.Visible = !this.IsNewRow && !this.ReadOnly && this.AllowReordering && this.HideMoveButtons == false;
        }

        /// <summary>
        /// Example: a valid existing row with reordering on, value-control margin 3 and grip 10
        /// reserves delete 18, up 18 and down 18, plus the margin, giving 57. The value control
        /// then gets 253 - 57 - 10 = 186 pixels, at x 10, or at x 57 under right-to-left.
        /// </summary>
        private void UpdateLayout()
        {
            if (this.valueControl != null)
            {
                bool errorVisible = this.IsValid == false;
                bool upDownVisible = this.IsNewRow == false && this.ReadOnly == false && this.AllowReordering == true && this.HideMoveButtons == false;
                bool downVisible = this.IsNewRow == false && this.ReadOnly == false && this.AllowReordering == true && this.HideMoveButtons == false;
                bool deleteVisible = this.IsNewRow == false && this.ReadOnly == false;

                // The error button counts only its left margin; the move buttons count both
                // horizontal margins.
                int errorWidth = errorVisible == true ? this.uxError.Size.Width + this.uxError.Margin.Left : 0;
                int upWidth = upDownVisible == true ? this.uxMoveUp.Margin.Horizontal + this.uxMoveUp.Width : 0;
                int downWidth = downVisible == true ? this.uxMoveDown.Margin.Horizontal + this.uxMoveDown.Width : 0;
                int deleteWidth = deleteVisible == true || this.LeaveSpaceForHiddenDeleteButton == true ? this.uxDelete.Size.Width + this.uxDelete.Margin.Left : 0;
                int controlRightMargin = deleteWidth + upWidth + downWidth + errorWidth > 0 && this.HasControlLeftMargin == true ? this.valueControl.Margin.Right : 0;
                int xRightOffset = deleteWidth + upWidth + downWidth + controlRightMargin + errorWidth;
                int valueControlWidth = this.Width - xRightOffset - gripWidth;

                int x = this.RightToLeft == RightToLeft.No ? gripWidth : xRightOffset;

                // Only the value control and the error button are positioned here; the move and
                // delete buttons keep their right-anchored designer locations.
                this.valueControl.Bounds = new Rectangle(x, 0, valueControlWidth, this.valueControl.Height);
                this.uxError.Left = this.RightToLeft == RightToLeft.No
                    ? this.valueControl.Right + controlRightMargin + this.uxError.Margin.Left
                    : this.valueControl.Left - controlRightMargin - this.uxError.Margin.Left - this.uxError.Size.Width;
            }
        }

        /// <summary>
        /// Designer-style setup: all four buttons start hidden and delete starts disabled until
        /// UpdateButtons runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxError = new FlatButton();
            this.uxDelete = new FlatButton();
            this.uxMoveDown = new FlatButton();
            this.uxMoveUp = new FlatButton();
            this.SuspendLayout();
            // 
            // uxError
            // 
            this.uxError.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxError.BackColor = SystemColors.ControlDark;
            this.uxError.DisabledAlpha = 200;
            this.uxError.Location = new Point(181, 1);
            this.uxError.Margin = new Padding(3, 1, 0, 2);
            this.uxError.Name = "uxError";
            this.uxError.RightToLeftLayout = false;
            this.uxError.Size = new Size(18, 18);
            this.uxError.TabIndex = 1;
            this.uxError.Visible = false;
            this.uxError.Click += new EventHandler(this.Error_Click);
            // 
            // uxDelete
            // 
            this.uxDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxDelete.BackColor = SystemColors.ControlDark;
            this.uxDelete.DisabledAlpha = 200;
            this.uxDelete.Enabled = false;
            this.uxDelete.Location = new Point(235, 1);
            this.uxDelete.Margin = new Padding(0, 1, 0, 2);
            this.uxDelete.Name = "uxDelete";
            this.uxDelete.RightToLeftLayout = false;
            this.uxDelete.Size = new Size(18, 18);
            this.uxDelete.TabIndex = 4;
            this.uxDelete.Visible = false;
            this.uxDelete.Click += new EventHandler(this.Delete_Click);
            // 
            // uxMoveDown
            // 
            this.uxMoveDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxMoveDown.BackColor = SystemColors.ControlDark;
            this.uxMoveDown.DisabledAlpha = 200;
            this.uxMoveDown.Location = new Point(199, 1);
            this.uxMoveDown.Margin = new Padding(0, 1, 0, 2);
            this.uxMoveDown.Name = "uxMoveDown";
            this.uxMoveDown.RightToLeftLayout = false;
            this.uxMoveDown.Size = new Size(18, 18);
            this.uxMoveDown.TabIndex = 2;
            this.uxMoveDown.Visible = false;
            this.uxMoveDown.Click += new EventHandler(this.MoveDown_Click);
            // 
            // uxMoveUp
            // 
            this.uxMoveUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.uxMoveUp.BackColor = SystemColors.ControlDark;
            this.uxMoveUp.DisabledAlpha = 200;
            this.uxMoveUp.Location = new Point(217, 1);
            this.uxMoveUp.Margin = new Padding(0, 1, 0, 2);
            this.uxMoveUp.Name = "uxMoveUp";
            this.uxMoveUp.RightToLeftLayout = false;
            this.uxMoveUp.Size = new Size(18, 18);
            this.uxMoveUp.TabIndex = 3;
            this.uxMoveUp.Visible = false;
            this.uxMoveUp.Click += new EventHandler(this.MoveUp_Click);
            // 
            // MultivaluedItem
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxError);
            this.Controls.Add(this.uxDelete);
            this.Controls.Add(this.uxMoveDown);
            this.Controls.Add(this.uxMoveUp);
            this.Name = "MultivaluedItem";
            this.Size = new Size(253, 21);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The error button bounds are given in row coordinates, so the host can place its error
        /// display next to the button.
        /// </summary>
        void Error_Click(object sender, EventArgs e)
        {
            this.Host.ShowError(this, this.uxError.Bounds);
        }

        /// <summary>
        /// Reordering is done by the host, which owns the list of rows.
        /// </summary>
        void MoveDown_Click(object sender, EventArgs e)
        {
            this.Host.MoveDown(this);
        }

        void MoveUp_Click(object sender, EventArgs e)
        {
            this.Host.MoveUp(this);
        }

        /// <summary>
        /// Routed through the virtual raiser so subclasses can override deletion.
        /// </summary>
        void Delete_Click(object sender, EventArgs e)
        {
            this.OnDeleteClicked();
        }
        #endregion
    }
}
