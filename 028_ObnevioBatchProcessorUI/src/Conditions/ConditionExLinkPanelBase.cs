using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// This control is provided as a base class for any control that will display an
    /// <see cref="IConditionNode"/> in the actions workflow tree.
    /// </summary>
    public abstract class ConditionExLinkPanelBase : FlowLayoutPanel, IInitialize
    {
        private IServiceProvider provider;

        /// <summary>
        /// Editor panels are indented by 32 pixels.
        /// </summary>
        internal const int Indent = 32;

        private IConditionExFactory factory;
        private ConditionExLinkPanelContainer host;
        private bool selected;
        private Image selectionIndicator;
        private Image validationIndicator;
        /// <summary>
        /// The <see cref="IConditionNode"/> this panel is associated with.
        /// </summary>
        protected IConditionNode condition;

        private int previousHeight;
        private int previousWidth;
        private Pen borderPen;
        private bool cursorOverSelection;
        private bool cursorOverValidation;
        private Rectangle validationRect;
        private Rectangle selectionRect;
        private List<ConditionValidationError> validationErrors = new List<ConditionValidationError>();
        private bool valid = true;
        private bool suppressContextMenu;

        /// <summary>
        /// Gets and sets the <see cref="IConditionNode"/> for this control.
        /// </summary>
        public abstract IConditionNode ConditionNode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionExLinkPanelBase"/> class.
        /// </summary>
        public ConditionExLinkPanelBase()
            : base()
        {
            AllowDrop = true;
            // The panel sizes itself to its content in both directions. The 16-pixel minimum
            // height keeps room for the 16-pixel indicators, and disabling wrapping keeps the
            // content on one row.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MinimumSize = new Size(0, 16);
            WrapContents = false;
            DoubleBuffered = true;

            Size iconSize = new Size(16, 16);
            // The size picks the 16 × 16 frame from the icon. It is copied to a bitmap so the icon
            // can be disposed at once.
            using (Icon icon = new Icon(Resources.SelectionIndicator, iconSize))
            {
                selectionIndicator = icon.ToBitmap();
            }

            // This is called before any layout, so the rectangles start from the constructor-time
            // size and are corrected on the first resize.
            SetRects();
            validationIndicator = Resources.ValidationErrorMini;
        }

        /// <summary>
        /// Releases the pen and indicator images used by this panel.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (borderPen != null)
                {
                    borderPen.Dispose();
                    borderPen = null;
                }
                if (selectionIndicator != null)
                {
                    selectionIndicator.Dispose();
                    selectionIndicator = null;
                }
                if (validationIndicator != null)
                {
                    validationIndicator.Dispose();
                    validationIndicator = null;
                }
                // After this, ValidationErrors returns null and building an error menu would fail.
                validationErrors = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the two 16-pixel hit columns that together fill the Indent. Left to right,
        /// validation is x 0–15 and selection x 16–31. Right to left, they mirror: at Width 200,
        /// validation is x 184–199 and selection is x 168–183. Because the rectangles use the
        /// current Height and Width, this must run again after every resize.
        /// </summary>
        private void SetRects()
        {
            if (RightToLeft == RightToLeft.Yes)
            {
                validationRect = new Rectangle(Width - 16, 0, 16, Height);
                selectionRect = new Rectangle(Width - Indent, 0, 16, Height);
            }
            else
            {
                validationRect = new Rectangle(0, 0, 16, Height);
                selectionRect = new Rectangle(16, 0, 16, Height);
            }
        }

        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;

        /// <summary>
        /// Resets the mouse pointer tracking for a potential drag and drop operation.
        /// </summary>
        public void ResetDragBox()
        {
            dragBoxFromMouseDown = Rectangle.Empty;
        }

        /// <summary>
        /// Provides internal access to the Selected property.
        /// </summary>
        internal bool InternalSelected
        {
            get
            {
                return selected;
            }
            set
            {
                // Callbacks run only on a real change. The rectangles are rebuilt before the
                // repaint so the repaint uses current bounds.
                if (selected != value)
                {
                    selected = value;
                    OnSelectedChanged();
                    SetRects();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the panel is selected.
        /// </summary>
        /// <value><c>True</c> if selected, <c>false</c> otherwise.</value>
        public bool Selected
        {
            get
            {
                return selected;
            }
            // This setter never writes the field itself. It only asks the host to change the
            // selection, so without a host, setting Selected has no effect. The field only changes
            // through InternalSelected.
            set
            {
                if (selected != value)
                {
                    if (value)
                    {
                        if (host != null)
                        {
                            host.SetSelectedPanel(this);
                        }
                    }
                    else
                    {
                        if (host != null)
                        {
                            host.SetSelectedPanel(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IConditionExFactory"/> instance that may be optionally supplied when this control is dynamically created.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConditionExFactory Factory
        {
            get
            {
                return factory;
            }
            set
            {
                factory = value;
                OnFactorySet();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IServiceProvider"/> instance required for some associated configurations.
        /// </summary>
        public IServiceProvider Provider
        {
            get
            {
                return provider;
            }
            set
            {
                provider = value;
                OnProviderChanged();
            }
        }

        /// <summary>
        /// Indicates whether this control is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Without a host, the panel is never read-only.
                return Host != null && Host.ReadOnly;
            }
        }

        /// <summary>
        /// Override this method to receive notifications when the <see cref="Provider"/> is set.
        /// </summary>
        protected virtual void OnProviderChanged()
        {
        }

        /// <summary>
        /// Gets or sets whether the provided settings are valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return valid;
            }
            set
            {
                if (valid != value)
                {
                    valid = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Forces the refresh of context menus.
        /// </summary>
        public void RefreshMenus()
        {
            OnRuleTriggerTypeSet();
        }

        /// <summary>
        /// Gets and sets the list of <see cref="ConditionValidationError"/> objects for the validation errors
        /// being reported by this panel.
        /// </summary>
        public IEnumerable<ConditionValidationError> ValidationErrors
        {
            get
            {
                return validationErrors;
            }
            set
            {
                // A copy is stored so later changes to the caller's sequence have no effect. A
                // null value throws from the List constructor. The getter returns the stored list
                // itself, or null after Dispose.
                validationErrors = new List<ConditionValidationError>(value);
            }
        }

        /// <summary>
        /// Indicates whether the context menu should be suppressed.  This may be desirable if a
        /// <see cref="ContextMenuStrip"/> is associated with the entire <see cref="ConditionExTreeView"/>.
        /// </summary>
        protected internal virtual bool SuppressContextMenu
        {
            get
            {
                return suppressContextMenu;
            }
            set
            {
                suppressContextMenu = value;
            }
        }

        /// <summary>
        /// Call this method to suspend the layout of the containing host panel.
        /// </summary>
        public void RequestSuspendLayout()
        {
            if (Host != null)
            {
                Host.RequestSuspendLayout();
            }
        }

        /// <summary>
        /// Call this method to resume the layout of the containing host panel.
        /// </summary>
        public void RequestResumeLayout()
        {
            if (Host != null)
            {
                Host.RequestResumeLayout();
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs additional steps when the factory is set.
        /// </summary>
        /// <remarks>When overriding this method, be sure to still call the OnFactorySet method in this base class.</remarks>
        protected virtual void OnFactorySet()
        {
            // do nothing in base panel
        }

        /// <summary>
        /// When overridden in a derived class, responds to the Selected property changing value.
        /// </summary>
        protected virtual void OnSelectedChanged()
        {
            // do nothing in base panel
        }

        /// <summary>
        /// When overridden in a derived class, responds to the rule trigger type being set.
        /// </summary>
        protected virtual void OnRuleTriggerTypeSet()
        {
            // do nothing in base panel
        }

        /// <summary>
        /// Overrides the base OnResize method in order to raise the HeightChanged and WidthChanged events.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/></param>
        protected override void OnResize(EventArgs e)
        {
            // Each size is compared before the stored value is updated, so the event arguments
            // carry the old and new sizes. Both stored values start at 0, so the first resize with
            // a non-zero size raises both events with 0 as the old value.
            if (previousHeight != Height)
            {
                OnHeightChanged(new ChangedEventArgs<int>(previousHeight, Height));
            }
            previousHeight = Height;

            if (previousWidth != Width)
            {
                OnWidthChanged(new ChangedEventArgs<int>(previousWidth, Width));
            }
            previousWidth = Width;
            base.OnResize(e);
        }

        /// <summary>
        /// Raises the <see cref="HeightChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnHeightChanged(ChangedEventArgs<int> e)
        {
            // The rectangles are rebuilt after subscribers run, so handlers of this event still
            // see the previous hit areas.
            if (HeightChanged != null)
                HeightChanged(this, e);
            // Update regions
            SetRects();
        }

        /// <summary>
        /// Raises the <see cref="WidthChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnWidthChanged(ChangedEventArgs<int> e)
        {
            if (WidthChanged != null)
                WidthChanged(this, e);
            // Update regions
            SetRects();
        }

        /// <summary>
        /// Reports when the height of this panel has been changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Reports when the width of this panel has been changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> WidthChanged;

        /// <summary>
        /// Gets the host panel.
        /// </summary>
        protected ConditionExLinkPanelContainer Host
        {
            get
            {
                return host;
            }
        }

        /// <summary>
        /// Allows derived classes to make a call to trigger validation.
        /// </summary>
        protected internal void CheckValidation()
        {
            if (host != null)
            {
                host.CheckValidation(this);
            }
        }

        /// <summary>
        /// Overrides the OnRightToLeftChanged method in order to flip the selection indicator.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // The bitmap is mirrored in place, so each change of RightToLeft toggles it. It stays
            // correct only if it starts in left-to-right orientation, which the constructor
            // guarantees.
            selectionIndicator.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>
        /// Overrides the OnPaint method in order to display the selection or validation indicators.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderPen == null)
            {
                borderPen = new Pen(SystemColors.WindowFrame, 1);
            }
            if (Selected)
            {
                // Right to left, the arrow sits just inside the validation column. At Width 200
                // with a 16-pixel image, x is 168. The vertical offset centres it: at Height 24, y
                // is 4.
                int location = RightToLeft == RightToLeft.Yes ? Width - 16 - selectionIndicator.Width : 16;
                Rectangle selectionRect = new Rectangle(new Point(location, (Height - selectionIndicator.Height) / 2), selectionIndicator.Size);

                if (cursorOverSelection)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(selectionIndicator, selectionRect);
                }
                else
                {
                    e.Graphics.DrawImageUnscaledAndClipped(selectionIndicator, selectionRect);
                }
            }

            // The error marker is hidden while the host is read-only, even if the panel is
            // invalid.
            if (!IsValid && !ReadOnly)
            {
                // This centres the validation image in its 16-pixel column. A 10-pixel image gives
                // x 3 left to right and Width − 13 right to left.
                int leftPoint = (16 - validationIndicator.Width) / 2;

                if (RightToLeft == RightToLeft.Yes)
                {
                    leftPoint = Width - (16) + (16 - validationIndicator.Width) / 2;
                }
                Rectangle errorRect = new Rectangle(new Point(leftPoint, (Height - validationIndicator.Height) / 2), validationIndicator.Size);

                if (cursorOverValidation)
                {
                    Pen pen = borderPen;
                    // Width and Height are reduced by 1 so the one-pixel frame falls inside the
                    // column rather than being clipped at its far edge.
                    e.Graphics.FillRectangle(SystemBrushes.ControlLight, validationRect.X, validationRect.Y, validationRect.Width - 1, validationRect.Height - 1);
                    e.Graphics.DrawImageUnscaledAndClipped(validationIndicator, errorRect);
                    e.Graphics.DrawRectangle(pen, validationRect.X, validationRect.Y, validationRect.Width - 1, validationRect.Height - 1);
                }
                else
                {
                    e.Graphics.DrawImageUnscaledAndClipped(validationIndicator, errorRect);
                }
            }
        }

        /// <summary>
        /// Sets the host control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The host is updated only when the new parent is a container. Moving to any other
            // parent keeps the previous host.
            if (Parent != null && Parent is ConditionExLinkPanelContainer)
            {
                host = (ConditionExLinkPanelContainer)Parent;
            }
        }

        /// <summary>
        /// Overrides the ProcessDialogKey method in order to provide keyboard navigation through condition panels.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Up)
            {
                Host.SelectNextCondition(false);
                return true;
            }
            else if (keyData == Keys.Down)
            {
                Host.SelectNextCondition(true);
                return true;
            }
            else if (keyData == (Keys.E | Keys.Control) && !IsValid)
            {
                ShowErrorContext();
                return true;
            }
            else if (keyData == Keys.Apps && !SuppressContextMenu && host != null && host.ConditionContextMenu != null && !ReadOnly)
            {
                // The menu appears below the panel, aligned with the end of the indent.
                host.ConditionContextMenu.Show(this, new Point(Indent, this.Height));
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// Overrides the OnMouseDown method in order to handle showing the right-click context menu.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Always set the panel as selected when the mouse is pressed.
            Selected = true;

            if (host != null && host.ConditionContextMenu != null && !ReadOnly)
            {
                if (e.Button == MouseButtons.Right)
                {
                    host.ConditionContextMenu.Show(this, e.Location);
                }
                else if (e.Button == MouseButtons.Left)
                {
                    // The drag handle is the indent strip minus the validation column when that
                    // column is shown. The bounds are exclusive. Left to right and invalid, only x
                    // 17–31 starts a drag; when valid, x 1–31 does. Right to left at Width 200 and
                    // invalid, x 169–183 does.
                    int rectLeft = IsValid ? 0 : 16;
                    int rectRight = Indent;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        rectLeft = Width - Indent;
                        rectRight = Width - (IsValid ? 0 : 16);
                    }

                    if (e.X > rectLeft && e.X < rectRight)
                    {
                        // This horizontal constraint fixes a bug caused when 
                        // the lower part of drop down menu overlaps with this condition.
                        // Initiate a drag for the panel
                        Size dragSize = SystemInformation.DragSize;
                        // The drag box is centred on the press point and sized by the system drag
                        // threshold. A drag starts only after the pointer leaves it, so an
                        // ordinary click never starts one.
                        dragBoxFromMouseDown = new Rectangle(
                            new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
                    }

                    if (!IsValid)
                    {
                        // The error menu opens only for a press inside the 16-pixel validation
                        // column on the side that matches the reading direction.
                        if ((RightToLeft == RightToLeft.No && e.X < 16)
                            || (RightToLeft == RightToLeft.Yes && e.X > Width - 16))
                        {
                            ShowErrorContext();
                        }
                    }
                }
            }
        }

        private void ShowErrorContext()
        {
            GenerateErrorContext();
            errorContextMenuStrip.RightToLeft = RightToLeft;
            if (RightToLeft == RightToLeft.Yes)
            {
                // Right to left, the menu is anchored at the panel's right edge so it opens toward
                // the content.
                errorContextMenuStrip.Show(this, Width, Height);
            }
            else
            {
                errorContextMenuStrip.Show(this, 0, Height);
            }
            errorContextMenuStrip = null;
        }

        private ContextMenuStrip errorContextMenuStrip;
        private void GenerateErrorContext()
        {
            errorContextMenuStrip = new ContextMenuStrip();
            errorContextMenuStrip.ShowImageMargin = false;
            // An empty error list yields a menu with no items.
            foreach (ConditionValidationError error in validationErrors)
            {
                // The nulls are here to guarantee that the method called is
                // the method string, Image, and EventHandler.
                errorContextMenuStrip.Items.Add(error.Message, null, null).DisplayStyle = ToolStripItemDisplayStyle.Text;
            }
        }

        /// <summary>
        /// Overrides the the OnMouseMove method in order to handle redrawing of the Exclamation mark boundary rectangle
        /// on mouse hover/exit over it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Handle mouse hovering over validation/selection rectangles
            bool temp = cursorOverValidation;
            // An Empty rectangle means no hit area, so hovering does not count.
            cursorOverValidation = validationRect != Rectangle.Empty && validationRect.Contains(e.X, e.Y);
            bool temp2 = cursorOverSelection;
            cursorOverSelection = selectionRect != Rectangle.Empty && selectionRect.Contains(e.X, e.Y);

            if (temp2 != cursorOverSelection || temp != cursorOverValidation)
            {
                // Only need to check left or right edge and not the entire panel.
                // Plus the borders of the rectangles must be redrawn in order to
                // extend over the left or right edge of the panel.
                Invalidate(new Rectangle(RightToLeft == RightToLeft.Yes ? Width - Indent : 0, 0, Indent, Height));
            }

            #region DragAndDrop handling
            // The box is cleared before the drag starts. Otherwise later move events during the
            // same press would start the drag again.
            if (dragBoxFromMouseDown != Rectangle.Empty &&
                        !dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                ResetDragBox();
                // Initiate drag and drop
                host.InitiateDragDrop(ConditionNode);
            }
            #endregion

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Overrides the OnMouseUp method in order to handle dismissing a drag operation.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ResetDragBox();
        }

        /// <summary>
        /// Overrides the OnMouseLeave method in order to handle clearing when mouse leaves control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            cursorOverValidation = false;
            cursorOverSelection = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Overrides the OnDragEnter method in order to handle fly-over drag/drop operations.
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            host.HandleDragEnter(drgevent);
        }

        /// <summary>
        /// Overrides the OnDragOver method in order to handle fly-over drag/drop operations.
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            host.HandleDragOver(drgevent);
        }

        /// <summary>
        /// Overrides the OnDragLeave method in order to handle fly-over drag/drop operations.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            host.HandleDragLeave();
        }

        /// <summary>
        /// Overrides the OnDragDrop method in order to handle fly-over drag/drop operations.
        /// </summary>
        /// <param name="drgevent"></param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            host.HandleDragDrop(drgevent);
        }

        /// <summary>
        /// Override the OnControlAdded method in order to forward MouseDown and GotFocus
        /// events to this parent panel.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Children are removed from tab order so focus stays on the panel, which keeps the
            // arrow-key navigation. If a child still gets focus, Control_GotFocus selects the
            // panel.
            e.Control.TabStop = false;
            e.Control.MouseDown += new MouseEventHandler(Control_MouseDown);
            e.Control.GotFocus += new EventHandler(Control_GotFocus);
        }

        /// <summary>
        /// Overrides the OnControlRemoved method in order to remove the MouseDown forwarding.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Unsubscribing with a new delegate works because delegates compare by target and
            // method. This keeps a removed child from still forwarding to this panel.
            e.Control.MouseDown -= new MouseEventHandler(Control_MouseDown);
            e.Control.GotFocus -= new EventHandler(Control_GotFocus);
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // Child coordinates are converted through screen space into this panel's client space.
            // A click on a child therefore goes through the same hit tests as a click on the
            // panel.
            System.Drawing.Point p = ((System.Windows.Forms.Control)
                            (sender)).PointToScreen(e.Location);
            System.Drawing.Point newP = this.PointToClient(p);

            //Create a new mouse event and replace old one
            MouseEventArgs me = new MouseEventArgs(
                                       e.Button, e.Clicks, newP.X, newP.Y, e.Delta);
            OnMouseDown(me);
        }

        private void Control_GotFocus(object sender, EventArgs e)
        {
            Selected = true;
        }

        /// <summary>
        /// Gets the string representation of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A missing node is shown with the Empty resource text instead of failing.
            return string.Format("{0}: {1}, Selected: {2}", this.GetType().Name, ConditionNode != null ? ConditionNode.ToString() : Resources.Empty, Selected.ToString());
        }

        internal virtual void InvalidateText()
        {
        }

        void IInitialize.Initialize(IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                Provider = provider;
            }
            // Every direct child that implements IInitialize receives the same provider and value.
            // Deeper descendants are reached only if a child forwards the call.
            foreach (Control child in Controls)
            {
                IInitialize initializer = child as IInitialize;
                if (initializer != null)
                {
                    initializer.Initialize(provider, value);
                }
            }
        }
    }
}
