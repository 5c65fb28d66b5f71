using System;
using System.Collections.Generic;
using System.Windows.Forms;
using L = Obnevio.BatchProcessor.ComponentModel.Conditions;
using System.Drawing;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// Displays a hierarchical representation of a compound condition expression.
    /// </summary>
    public class ConditionExViewer : UserControl, Obnevio.UI.ICustomRtl
    {
        /// <summary>
        /// The virtual size is the full extent of the laid-out labels in pixels. The scroll bar
        /// maximums are set from it.
        /// </summary>
        private int virtualWidth;
        private int virtualHeight;
        private int spacing = 6;
        private List<ConditionLabel> labels = new List<ConditionLabel>();
        private L.CompositeConditionEx condition;
        private bool hotTracking;
        private string nullConditionText;
        /// <summary>
        /// This stays true until NullConditionText is set, so HotTracking may put in or clear the
        /// default placeholder. After that the caller's text is kept.
        /// </summary>
        private bool useDefaultNullConditionText = true;

        /// <summary>
        /// Occurs when the viewer is clicked, i.e. when the viewer region is clicked that is not the scroll bars.
        /// </summary>
        public event MouseEventHandler ViewerClicked;

        /// <summary>
        /// Initialiazes a ConditionExViewer.
        /// </summary>
        public ConditionExViewer()
        {
            this.InitializeComponent();

            // Enable double buffering to avoid flickering when updating the scroll bars.
            this.DoubleBuffered = true;

            // Make the virtual size equal to the actual size until labels are assigned.
            this.virtualHeight = this.Height;
            this.virtualWidth = this.Width;

            // Update scroll bars
            this.UpdateScrollBars();
        }

        /// <summary>
        /// Gets or sets a string that is rendered when this viewer is empty, i.e. no conditions have been added.
        /// </summary>
        public string NullConditionText
        {
            get { return this.nullConditionText; }
            set
            {
                if (this.nullConditionText != value)
                {
                    this.nullConditionText = value;

                    // Redraw control to show string.
                    if (this.Condition == null)
                        this.Invalidate();

                    // Prevent attempts to set the string as a default value.
                    this.useDefaultNullConditionText = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cursor is changed to a hand and a string is rendered in place of a null condition expression when the mouse cursor is over the control area.
        /// </summary>
        public bool HotTracking
        {
            get { return this.hotTracking; }
            set
            {
                if (this.hotTracking != value)
                {
                    this.hotTracking = value;

                    if (this.hotTracking)
                    {
                        // Turn on Hot Tracking
                        this.Cursor = Cursors.Hand;
                        this.VerticalScroll.Cursor = Cursors.Default;// subscribers can overrule.
                        this.HorizontalScroll.Cursor = Cursors.Default;// subscribers can overrule.

                        // Only the default placeholder is replaced here, so text set through
                        // NullConditionText survives toggling.
                        if (this.useDefaultNullConditionText)
                            this.nullConditionText = Resources.NullConditionTextHot;

                        // Handlers are attached only when the value actually changes, so at most
                        // one is attached. Removal with a new delegate works because delegates
                        // compare by target and method.
                        this.MouseEnter += new EventHandler(this.ConditionExViewer_MouseEnterOrLeave);
                        this.MouseLeave += new EventHandler(this.ConditionExViewer_MouseEnterOrLeave);
                    }
                    else
                    {
                        // Turn off Hot Tracking
                        this.Cursor = Cursors.Default;

                        if (this.useDefaultNullConditionText)
                            this.nullConditionText = string.Empty;

                        this.MouseEnter -= new EventHandler(this.ConditionExViewer_MouseEnterOrLeave);
                        this.MouseLeave -= new EventHandler(this.ConditionExViewer_MouseEnterOrLeave);
                    }
                }
            }
        }

        /// <summary>
        /// Enter and Leave carry no coordinates, so the screen cursor position is tested against
        /// the control area minus any visible scroll bars.
        /// </summary>
        private void ConditionExViewer_MouseEnterOrLeave(object sender, EventArgs e)
        {
            if (this.HotTracking)
            {
                Point p = MousePosition;
                Rectangle r = this.RectangleToScreen(new Rectangle(0, 0, this.Width, this.Height));

                // Remove scroll bar regions from the control area, because scroll bars should not trigger highlighting.
                if (this.HorizontalScroll.Visible)
                    r.Height -= this.HorizontalScroll.Height;
                if (this.VerticalScroll.Visible)
                    r.Width -= this.VerticalScroll.Width;

                // Alpha 75 of 255 keeps the highlight translucent over whatever lies behind the
                // control.
                if (r.Contains(p))
                    this.BackColor = Color.FromArgb(75, Color.CornflowerBlue);
                else
                    this.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Gets the flags used to draw rendered strings.
        /// </summary>
        public TextFormatFlags FormatFlags
        {
            get
            {
                // NoPrefix keeps an '&' in condition text from being drawn as a mnemonic
                // underline.
                TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

                if (this.RightToLeft == RightToLeft.Yes)
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

                return flags;
            }
        }

        /// <summary>
        /// Raises the CursorChanged event and assigns cursors to scroll bars.
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            // This runs on every change of the control's cursor, including the one inside
            // HotTracking, which then assigns both scroll bar cursors again.
            base.OnCursorChanged(e);

            this.vScrollBar1.Cursor = Cursors.Default;
            this.hScrollBar1.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Raises the RightToLeftChanged event and updates the position of the vertical scroll bar.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Move the vertical scroll bar to the appropriate side.
            switch (this.RightToLeft)
            {
                case RightToLeft.No:
                    this.vScrollBar1.Left = this.Width - this.vScrollBar1.Width;
                    this.vScrollBar1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                    break;

                default:
                    this.vScrollBar1.Left = 0;
                    this.vScrollBar1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                    break;
            }
        }

        /// <summary>
        /// Raises the Resize event and updates scroll bars and invalidates the viewer.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            this.UpdateScrollBars();

            this.Invalidate();
        }

        /// <summary>
        /// Raises the MouseClick event and raises the ViewerClicked event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Every click on the viewer area raises ViewerClicked, including clicks on labels,
            // because labels are painted rather than being child controls.
            this.OnViewerClicked(e);
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw null condition text.
            if ((this.Condition == null) && this.HotTracking && !string.IsNullOrEmpty(this.nullConditionText))
            {
                // The placeholder shows only with HotTracking on and no condition. It ignores
                // scroll offsets and wraps within the whole control.
                TextRenderer.DrawText(
                    e.Graphics,
                    this.nullConditionText,
                    this.Font,
                    new Rectangle(
                        Point.Empty,
                        this.Size),
                    Color.Black,
                    TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }

            // Draw labels.
            foreach (ConditionLabel l in this.labels)
            {
                // Draw labels relative to the top left corner.
                switch(this.RightToLeft)
                {
                    // Subtracting the scroll values moves content up and left. Example: X 40 with
                    // horizontal scroll 10 draws at 30.
                    case RightToLeft.No:
                        TextRenderer.DrawText(
                            e.Graphics,
                            l.Text,
                            this.Font,
                            new Rectangle(
                                l.X - this.HorizontalScroll.Value,
                                l.Y - this.VerticalScroll.Value,
                                l.Width,
                                l.Height),
                            Color.Black,
                            this.FormatFlags);
                        break;

                    default:
                        // The label's right edge sits X pixels from the control's right edge.
                        // Example: Width 150, X 20, label width 60 and scroll 0 give a left edge
                        // of 70.
                        TextRenderer.DrawText(
                                e.Graphics,
                                l.Text,
                                this.Font,
                                new Rectangle(
                                    this.Width - l.X - l.Width + this.HorizontalScroll.Value,
                                    l.Y - this.VerticalScroll.Value,
                                    l.Width,
                                    l.Height),
                                Color.Black,
                                this.FormatFlags);
                        break;
                }
            }

            // Draw nondefault background over scroll bars.
            if (this.HorizontalScroll.Visible && this.VerticalScroll.Visible)
            {
                // When both bars show, the square between them belongs to neither and is painted
                // over.
                Rectangle intersection = new Rectangle(this.VerticalScroll.Left, this.HorizontalScroll.Top, this.VerticalScroll.Width, this.HorizontalScroll.Height);
                Color backgroudColor = Color.Transparent;

                Control parent = this.Parent;
                // This starts at the direct parent and stops at the first ancestor whose BackColor
                // is not transparent. With no parent, or only transparent ancestors, the fill
                // stays transparent.
                for (; backgroudColor == Color.Transparent && parent != null; backgroudColor = parent.BackColor, parent = parent.Parent) { }

                using (Brush overlay = new SolidBrush(backgroudColor))
                    e.Graphics.FillRectangle(overlay, intersection);
            }
        }

        /// <summary>
        /// Gets or sets the composite condition expression that is rendered in this viewer.
        /// </summary>
        public L.CompositeConditionEx Condition
        {
            get { return this.condition; }
            set
            {
                if (this.condition != value)
                {
                    this.condition = value;
                    // Labels are rebuilt from scratch for each new expression. An unchanged value
                    // skips all of this. The old labels stop listening to the host's font first.
                    foreach (ConditionLabel l in this.labels)
                        this.FontChanged -= new EventHandler(l.Host_FontChanged);
                    this.labels.Clear();

                    // Determine virtual width and height of this viewer.
                    int width = 0;
                    // Half the spacing goes above the first label and half after the last.
                    // Example: font height 13 and three labels give 3 + 3 × (13 + 6) + 3 = 63.
                    int height = this.spacing / 2;

                    // Draw a label for each token.
                    if (this.condition != null)
                    {
                        // This is a depth-first preorder walk with an explicit stack. Children are
                        // pushed in reverse so the first child is popped, and listed, first.
                        // Nesting is shown only through X, taken from each node's Depth.
                        Stack<L.IConditionNode> stack = new Stack<L.IConditionNode>();
                        stack.Push(this.condition);

                        // Determine placement of labels.
                        while (stack.Count > 0)
                        {
                            L.IConditionNode node = stack.Pop();

                            ConditionLabel label = new ConditionLabel(this);
                            label.Y = height;
                            label.ConditionNode = node;
                            this.labels.Add(label);

                            // Update virtual width.
                            width = Math.Max(width, label.X + label.Width);

                            // Move y up to give next label enough space to render itself.
                            height += label.Height + this.spacing;

                            // Add children to stack to process.
                            if (node.SupportsChildren)
                            {
                                // The children are copied to a list so they can be walked
                                // backwards by index.
                                List<L.IConditionNode> children = new List<L.IConditionNode>(node.Children);
                                for (int i = children.Count - 1; i >= 0; i--)
                                {
                                    stack.Push(children[i]);
                                }
                            }
                        }

                        // Add a small buffer after the last condition.
                        height += this.spacing/2;
                    }

                    // Update virtual width and height to accommodate for scrolling reach.
                    this.virtualWidth = width;
                    this.virtualHeight = height;

                    // Update scroll bars to update the ranges they can scroll through.
                    this.UpdateScrollBars();

                    // Redraw the control.
                    this.Invalidate();
                }
            }
        }

        #region Scrolling
        private HScrollBar HorizontalScroll
        {
            get
            {
                return this.hScrollBar1;
            }
        }

        private VScrollBar VerticalScroll
        {
            get
            {
                return this.vScrollBar1;
            }
        }

        // Update scroll bars after a size change or after a virtual size change.
        private void UpdateScrollBars()
        {
            // Predict whether each scroll bar will be visible.
            bool showVertical = this.virtualWidth > this.Width;
            bool showHorizontal = this.virtualHeight > this.Height;
            // showVertical is true for content wider than the control and drives hScrollBar1.
            // showHorizontal is true for taller content and drives vScrollBar1. A shown bar takes
            // room from the other axis, so the test is repeated with that room removed. Example: a
            // 150×150 control with content 140 wide and 200 tall gets the vertical bar, which
            // leaves 133 width, and 140 > 133 then needs the horizontal bar too.
            if (showVertical)
                showHorizontal = this.virtualHeight > this.Height - this.hScrollBar1.Height;
            if (showHorizontal)
                showVertical = this.virtualWidth > this.Width - this.vScrollBar1.Width;

            // Store old large change values.
            int oldVerticalLarge = this.vScrollBar1.LargeChange;
            int oldHorizontalLarge = this.hScrollBar1.LargeChange;

            // Determine each scroll bar's large change.
            this.hScrollBar1.LargeChange = this.Width - (showHorizontal ? this.vScrollBar1.Width : 0);
            // LargeChange is the visible page length. With Maximum at the virtual size, the
            // highest reachable Value is Maximum − LargeChange + 1. Example: content 300 wide and
            // a page 133 wide let Value run from 0 to 168.
            this.vScrollBar1.LargeChange = this.Height - (showVertical ? this.hScrollBar1.Height : 0);

            // Set each scroll bar's maximum value.
            this.hScrollBar1.Maximum = this.virtualWidth;
            this.vScrollBar1.Maximum = this.virtualHeight;

            // Suspend scroll bar drawing and set dimensions and visible flags.
            this.SuspendLayout();

            this.hScrollBar1.Width = this.Width - (showHorizontal ? this.vScrollBar1.Width : 0);
            this.vScrollBar1.Height = this.Height - (showVertical ? this.hScrollBar1.Height : 0);

            // Each flag is named for the other bar, as computed above.
            this.hScrollBar1.Visible = showVertical;
            this.vScrollBar1.Visible = showHorizontal;

            this.ResumeLayout();

            // Update scroll bar values now that it is known that the scroll bars are visible.

            // Vertical followup code.
            int reductionVertical = this.vScrollBar1.LargeChange - oldVerticalLarge;
            // When the page grew, Value is pulled back by the same amount, never below Minimum.
            // Example: LargeChange going from 100 to 133 with Value 150 gives 117.
            if (reductionVertical > 0)
                this.vScrollBar1.Value = Math.Max(this.vScrollBar1.Value - reductionVertical, this.vScrollBar1.Minimum);

            // Horizontal followup code.
            int reductionHorizontal = this.hScrollBar1.LargeChange - oldHorizontalLarge;
            if (reductionHorizontal > 0)
                this.hScrollBar1.Value = Math.Max(this.hScrollBar1.Value - reductionHorizontal, this.hScrollBar1.Minimum);
        }

        /// <summary>
        /// Labels are painted with the scroll offsets, so every scroll needs a repaint.
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Raises the ViewerClicked event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnViewerClicked(MouseEventArgs e)
        {
            // Raise event.
            if (this.ViewerClicked != null)
                this.ViewerClicked(this, e);

            // Update highlighting.
            if (this.HotTracking)
                this.ConditionExViewer_MouseEnterOrLeave(this, e);
        }

        #endregion
        #region Label
        /// <summary>
        /// This is a painted line of text for one node, not a control. The viewer sets Y and does
        /// all drawing.
        /// </summary>
        private class ConditionLabel
        {
            private const int indent = 20;
            private int y;
            private int width;
            private string text;
            private L.ConditionEx condition;
            private L.CompositeConditionEx compositeCondition;
            private ConditionExViewer host;

            public ConditionLabel(ConditionExViewer host)
            {
                this.host = host;
                // Width is measured again when the host font changes. Height always follows the
                // host font directly.
                this.host.FontChanged += new EventHandler(this.Host_FontChanged);
            }

            public void Host_FontChanged(object sender, EventArgs e)
            {
                this.UpdateWidth();
            }

            public int X
            {
                // Each depth level indents by 20 pixels. Example: Depth 2 starts at X 40.
                get { return this.ConditionNode.Depth * ConditionLabel.indent; }
            }

            public int Y
            {
                get { return this.y; }
                set { this.y = value; }
            }

            public int Width
            {
                get { return this.width; }
            }

            public int Height
            {
                get { return this.host.Font.Height; }
            }

            public string Text
            {
                get { return this.text; }
                set
                {
                    if (this.Text != value)
                    {
                        this.text = value;
                        this.UpdateWidth();
                    }
                }
            }

            private void UpdateWidth()
            {
                // The width is unbounded so single-line text is measured at full length. The
                // host's flags are used so the measurement matches drawing in either direction.
                this.width = TextRenderer.MeasureText(
                                            this.Text,
                                            this.host.Font,
                                            new Size(int.MaxValue, this.host.Font.Height),
                                            this.host.FormatFlags).Width;
            }

            public L.IConditionNode ConditionNode
            {
                get
                {
                    return this.condition == null
                        ? (L.IConditionNode)this.compositeCondition
                        : (L.IConditionNode)this.condition;
                }
                set
                {
                    // Null and other node types leave the label unchanged. The other field is
                    // cleared first because the getter returns condition whenever it is set.
                    if (value != null)
                    {
                        if (value is L.ConditionEx)
                        {
                            this.CompositeCondition = null;
                            this.Condition = (L.ConditionEx)value;
                        }
                        else if (value is L.CompositeConditionEx)
                        {
                            this.Condition = null;
                            this.CompositeCondition = (L.CompositeConditionEx)value;
                        }
                    }
                }
            }

            private L.ConditionEx Condition
            {
                get { return this.condition; }
                set
                {
                    if (this.condition != value)
                    {
                        this.condition = value;
                        this.Text = this.condition.ToString();
                    }
                }
            }

            private L.CompositeConditionEx CompositeCondition
            {
                get { return this.compositeCondition; }
                set
                {
                    if (this.compositeCondition != value)
                    {
                        this.compositeCondition = value;
                        this.Text = this.compositeCondition.ToString();
                    }
                }
            }
        }

        #endregion
        #region private.design
        private IContainer components = null;
        private HScrollBar hScrollBar1;
        private VScrollBar vScrollBar1;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.hScrollBar1.LargeChange = 150;
            this.hScrollBar1.Location = new System.Drawing.Point(0, 133);
            this.hScrollBar1.Maximum = 150;
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(133, 17);
            this.hScrollBar1.TabIndex = 1;
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.vScrollBar1.LargeChange = 150;
            this.vScrollBar1.Location = new System.Drawing.Point(133, 0);
            this.vScrollBar1.Maximum = 150;
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 133);
            this.vScrollBar1.TabIndex = 2;
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
            // 
            // ConditionExViewer
            // 
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.hScrollBar1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ConditionExViewer";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
