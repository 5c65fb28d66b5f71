/*
 * Provides one row of a multi-valued editor. The row holds a single value control, a drag grip on
 * its leading edge, and move up, move down, delete and error buttons on its trailing edge. Each
 * state change (new row, read-only, reordering, move permissions, error text) is pushed through
 * UpdateGripWidth, UpdateButtons and UpdateLayout. Layout reads both the grip width and the
 * buttons' visibility, so those two must be settled first. User actions on the grip and buttons
 * are forwarded to the parent, taken as a MultivaluedControl, which carries out the move, delete
 * or error display. Hit-testing, painting and layout are all mirrored when RightToLeft is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class MultivaluedItem : RtlUserControl
    {
        #region Members

        /// <summary>
        /// The editor hosted in this row. The Value property casts it to
        /// MultivaluedControl.IValueControl, so a control that does not implement that interface
        /// makes Value throw InvalidCastException.
        /// </summary>
        private Control valueControl;

        /// <summary>
        /// The string containing the error for the item or an empty string if there is no error.
        /// </summary>
        private string error = string.Empty;

        /// <summary>
        /// Flag specifies the new row value.
        /// </summary>
        private bool isNewRow = true;

        /// <summary>
        /// Flag specifies the can move up value.
        /// </summary>
        private bool canMoveUp = true;

        /// <summary>
        /// Flag specifies the can move down value.
        /// </summary>
        private bool canMoveDown = true;

        /// <summary>
        /// Flag specifies the allow reordering value.
        /// </summary>
        private bool allowReordering = true;

        /// <summary>
        /// Flag indicates whether this control has margin to his left.
        /// </summary>
        private bool hasControlLeftMargin = true;

        /// <summary>
        /// Width in pixels of the strip that both paints the grip and reacts to drag clicks. It is
        /// baseGripWidth + GripIndent while reordering is allowed and the row is not read-only, and
        /// 0 otherwise. For example, an indent of 4 gives 14.
        /// </summary>
        private int gripWidth;
        /// <summary>
        /// Grip width before the indent is added, shared by every instance.
        /// </summary>
        private static int baseGripWidth = 10;
        private bool readOnly;
        private bool leaveSpaceForHiddenDeleteButton;
        private Color gripColor = Color.DarkGray;

        /// <summary>
        /// These hand cursors are built on first use by OpenHand and ClosedHand and then shared by
        /// all rows.
        /// </summary>
        private static Cursor panToolCursor = null;
        private static Cursor panToolCursorInUse = null;
        private int gripIndent;

        private IContainer components;
        private FlatButton uxMoveUp;
        private FlatButton uxMoveDown;
        private FlatButton uxDelete;
        private FlatButton uxError;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MultivaluedItem class.
        /// </summary>
        public MultivaluedItem()
        {
            // Must run first, because it creates the four buttons that the lines below configure.
            InitializeComponent();

            // gripIndent is still 0 here, so the grip starts at baseGripWidth (10). This matches
            // what UpdateGripWidth gives for the default flags, where reordering is on and
            // read-only is off.
            gripWidth = baseGripWidth + GripIndent;

            // Outside design mode, the ControlDark backgrounds set by InitializeComponent are
            // replaced with transparent ones.
            if (!DesignMode)
            {
                uxMoveDown.BackColor = Color.Transparent;
                uxMoveUp.BackColor = Color.Transparent;
                uxDelete.BackColor = Color.Transparent;
                uxError.BackColor = Color.Transparent;
            }

            // Each icon is loaded at 16x16 and copied into a bitmap, so the Icon itself can be
            // disposed when the using block ends.
            using (Icon arrowDownIcon = new Icon(Resource.DownArrowIcon, 16, 16))
            {
                uxMoveDown.Image = arrowDownIcon.ToBitmap();
            }

            using (Icon arrowUpIcon = new Icon(Resource.UpArrowIcon, 16, 16))
            {
                uxMoveUp.Image = arrowUpIcon.ToBitmap();
            }

            using (Icon crossIcon = new Icon(Resource.RemoveItem, 16, 16))
            {
                uxDelete.Image = crossIcon.ToBitmap();
            }

            uxError.Image = Resource.ValidationErrorMini;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Throws if the parent is some other control type, and is null before the row is added to
        /// a parent. Every click and drag handler below relies on it.
        /// </summary>
        public MultivaluedControl Host
        {
            get { return (MultivaluedControl)this.Parent; }
        }

        /// <summary>
        /// The old control is removed before the new one is stored. The new control is anchored to
        /// stretch with the row's width and gets tab index 0, ahead of the buttons' 1 to 4.
        /// </summary>
        public Control ValueControl
        {
            get { return valueControl; }
            set
            {
                if (valueControl != value)
                {
                    if (valueControl != null)
                        Controls.Remove(valueControl);

                    valueControl = value;

                    UpdateLayout();

                    if (valueControl != null)
                    {
                        valueControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                        valueControl.TabIndex = 0;
                        Controls.Add(valueControl);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no value control; a set with no value control is ignored.
        /// </summary>
        public string Value
        {
            get
            {
                if (valueControl != null)
                    return ((MultivaluedControl.IValueControl)valueControl).Value;

                return null;
            }
            set
            {
                if (valueControl != null)
                    ((MultivaluedControl.IValueControl)valueControl).Value = value;
            }
        }

        /// <summary>
        /// A non-empty message shows the error button and null or empty hides it. The layout is
        /// then redone so the value control gives up or takes back that button's width. Switching
        /// between null and empty still counts as a change, but IsValid stays true.
        /// </summary>
        public string ValidationError
        {
            get { return this.error; }
            set
            {
                if (this.error != value)
                {
                    this.error = value;

                    if (this.IsValid)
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

        /// <summary>
        /// Gets IsValid property value.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return string.IsNullOrEmpty(this.error);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the row is a new row.
        /// </summary>
        public bool IsNewRow
        {
            get { return this.isNewRow; }
            // A new row has no grip painted or draggable, and no delete or move buttons.
            // Invalidate repaints so the grip appears or vanishes.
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

        /// <summary>
        /// Gets or sets a value indicating whether an item can be moved up.
        /// </summary>
        public bool CanMoveUp
        {
            get { return this.canMoveUp; }
            // Only the button's enabled state depends on this, not its visibility, so no re-layout
            // is needed.
            set
            {
                if (this.canMoveUp != value)
                {
                    this.canMoveUp = value;

                    this.UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an item can be moved down.
        /// </summary>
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
        /// Gets or sets a value indicating whether rows can be reordered.
        /// </summary>
        public bool AllowReordering
        {
            get { return this.allowReordering; }
            // Grip width and buttons are updated before the layout, because UpdateLayout reads
            // both.
            set
            {
                if (this.allowReordering != value)
                {
                    this.allowReordering = value;
                    UpdateGripWidth();
                    UpdateButtons();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the amount of right space required
        /// for the entire control should reserve space even when a delete button is
        /// not visible.  This is specifically about the delete button which is the 
        /// far right button and may not be visible for certain rows, but other rows
        /// may show the delete button.  We utilize this property to keep the value
        /// controls all lined up vertically when the delete button is not visible.
        /// </summary>
        public bool LeaveSpaceForHiddenDeleteButton
        {
            get { return this.leaveSpaceForHiddenDeleteButton; }
            // Has no equality check, so every assignment re-runs the layout.
            set
            {
                this.leaveSpaceForHiddenDeleteButton = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this row has margin to his left.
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

        /// <summary>
        /// The flag is forwarded to the value control as IReadOnly.ReadOnly when it implements that
        /// interface. Otherwise the control is disabled instead.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    this.readOnly = value;

                    IReadOnly readOnlyControl = ValueControl as IReadOnly;
                    if (readOnlyControl != null)
                        readOnlyControl.ReadOnly = value;
                    else if (ValueControl != null)
                        ValueControl.Enabled = !value;

                    this.UpdateGripWidth();

                    this.UpdateButtons();

                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating color of drag-explore-move "grip" visible to left of control.
        /// Alpha-level of this color is ignored.
        /// </summary>
        public Color GripColor
        {
            // Affects only painting, so a repaint is enough.
            get { return gripColor; }
            set
            {
                if (gripColor != value)
                {
                    gripColor = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating number of pixels between the grip
        /// and the edge of the control.
        /// </summary>
        public int GripIndent
        {
            get { return gripIndent; }
            // Widens the grip strip and, through the layout, shifts the value control by the same
            // amount.
            set
            {
                if (gripIndent != value)
                {
                    gripIndent = value;
                    UpdateGripWidth();
                    UpdateButtons();
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Built once from the embedded cursor bytes and cached in a static field.
        /// </summary>
        protected static Cursor OpenHand
        {
            get
            {
                if (panToolCursor == null)
                {
                    using (MemoryStream stream = new MemoryStream(Resource.PanTool_Open))
                    {
                        panToolCursor = new Cursor(stream);
                    }
                }

                return panToolCursor;
            }
        }

        protected static Cursor ClosedHand
        {
            get
            {
                if (panToolCursorInUse == null)
                {
                    using (MemoryStream stream = new MemoryStream(Resource.PanTool_Closed))
                    {
                        panToolCursorInUse = new Cursor(stream);
                    }
                }

                return panToolCursorInUse;
            }
        }

        #endregion

        #region Mouse and Drag Events

        /// <summary>
        /// The grip region is x &lt; gripWidth in left-to-right mode and x &gt; Width - gripWidth
        /// in right-to-left mode. With Width 253 and gripWidth 10, that means x 0–9 or x 244–252.
        /// When gripWidth is 0, neither test can match inside the row. New rows never start a drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            bool inGripRegion = this.RightToLeft == RightToLeft.No ?
                e.X < gripWidth :
                e.X > this.Width - gripWidth;

            if (!IsNewRow && inGripRegion)
            {
                Cursor = ClosedHand;
                Host.StartDragMove(this);
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Any drag in progress is ended here. The mouse point is converted to the host's
        /// coordinates by adding this row's Left and Top, which are relative to the parent.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (Host.IsDragMoveInProgress())
            {
                Point adjCoords = new Point(e.X + Left, e.Y + Top);
                Host.EndDragMove(adjCoords, false);
            }

            bool inGripRegion = this.RightToLeft == RightToLeft.No ?
                e.X < gripWidth :
                e.X > this.Width - gripWidth;

            Cursor = !IsNewRow && inGripRegion ?
                OpenHand :
                Cursors.Default;
        }

        /// <summary>
        /// The cursor is left alone during a drag, so the closed hand set in OnMouseDown stays
        /// until the button is released.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!Host.IsDragMoveInProgress())
            {
                bool inGripRegion = this.RightToLeft == RightToLeft.No ?
                    e.X < gripWidth :
                    e.X > this.Width - gripWidth;

                Cursor = !IsNewRow && inGripRegion ?
                    OpenHand :
                    Cursors.Default;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// gripTop centres a 17-pixel-tall band: with Height 21 it is (21 - 17) / 2 + 1 = 3. In
        /// right-to-left mode, gripLeft is Width - gripWidth + 2, so 245 for Width 253 and
        /// gripWidth 10.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!this.IsNewRow && gripWidth > 0)
            {
                int gripTop = (this.Height - 17) / 2 + 1;
                int gripLeft = this.RightToLeft == RightToLeft.No ?
                    GripIndent :
                    this.Width - gripWidth + 2;

                DrawingUtil.DrawGrip(e.Graphics, gripLeft, gripTop, GripColor, 2, 4);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Control.Visible reports false while the control or one of its parents is hidden, so a
        /// layout done then counts no buttons. Laying out again on a visibility change restores the
        /// correct widths.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// Virtual so that a derived row can change what a delete click does before or instead of
        /// asking the host.
        /// </summary>
        protected virtual void OnDeleteClicked()
        {
            this.Host.Delete(this);
        }

        private void UpdateGripWidth()
        {
            gripWidth = AllowReordering && !ReadOnly ?
                baseGripWidth + GripIndent :
                0;
        }

        /// <summary>
        /// The move buttons stay visible even when CanMoveUp or CanMoveDown is false; they are only
        /// disabled. A new row or a read-only row shows neither delete nor move buttons.
        /// </summary>
        private void UpdateButtons()
        {
            uxMoveUp.Enabled = this.CanMoveUp && !ReadOnly && AllowReordering;
            uxMoveDown.Enabled = this.CanMoveDown && !ReadOnly && AllowReordering;

            uxDelete.Enabled = !IsNewRow && !ReadOnly;
            uxDelete.Visible = !IsNewRow && !ReadOnly;
            uxMoveUp.Visible = !IsNewRow && !ReadOnly && AllowReordering;
            uxMoveDown.Visible = !IsNewRow && !ReadOnly && AllowReordering;
        }

        /// <summary>
        /// Only the value control is resized; the buttons keep their right-anchored places.
        /// Example: Width 253, gripWidth 10, no error, delete, up and down visible at 18 each with
        /// zero margins, and a value-control right margin of 3. That gives buttonsWidth 54 + 3 =
        /// 57, a control width of 253 - 57 - 10 = 186, and a left edge of 10, or 57 in
        /// right-to-left mode. A visible error button adds 18 + 3 more.
        /// </summary>
        private void UpdateLayout()
        {
            if (valueControl != null)
            {
                int errorButtonWidth = uxError.Visible ? uxError.Width + uxError.Margin.Left : 0;
                int moveUpWidth = uxMoveUp.Visible ? uxMoveUp.Margin.Horizontal + uxMoveUp.Width : 0;
                int moveDownWidth = uxMoveDown.Visible ? uxMoveDown.Margin.Horizontal + uxMoveDown.Width : 0;

                // With LeaveSpaceForHiddenDeleteButton on, the delete slot is reserved even when
                // the button is hidden.
                int deleteWidth = uxDelete.Visible || LeaveSpaceForHiddenDeleteButton ? uxDelete.Width + uxDelete.Margin.Left : 0;
                // The extra gap is taken from the value control's right margin, and only when at
                // least one button takes space and HasControlLeftMargin is set.
                int controlMargin = ((deleteWidth + moveUpWidth + moveDownWidth) + errorButtonWidth) > 0 &&
                    this.hasControlLeftMargin ?
                    valueControl.Margin.Right :
                    0;
                int buttonsWidth = (deleteWidth + moveUpWidth + moveDownWidth) + controlMargin + errorButtonWidth;
                int controlWidth = Width - buttonsWidth - gripWidth;
                int controlLeft = this.RightToLeft == RightToLeft.No ? gripWidth : buttonsWidth;
                valueControl.Bounds = new Rectangle(controlLeft, 0, controlWidth, valueControl.Height);
            }
        }

        /// <summary>
        /// Passes the error button's bounds in this row's coordinates along with the row itself.
        /// </summary>
        private void Error_Click(object sender, EventArgs e)
        {
            this.Host.ShowError(this, this.uxError.Bounds);
        }

        private void MoveDown_Click(object sender, EventArgs e)
        {
            this.Host.MoveDown(this);
        }

        private void MoveUp_Click(object sender, EventArgs e)
        {
            this.Host.MoveUp(this);
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            this.OnDeleteClicked();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container when present, then lets the base class release the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All four buttons start hidden and delete starts disabled. This matches what
        /// UpdateButtons would give for the initial new-row state, which the constructor does not
        /// recompute. Anchored right at x 181, 199, 217 and 235 in a 253-wide row, they line up as
        /// error, move down, move up, delete, from left to right.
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
    }
}
