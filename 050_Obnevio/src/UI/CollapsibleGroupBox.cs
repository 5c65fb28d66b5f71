/*
 * Implements a group box whose header holds a plus/minus image and a caption that toggle between a
 * full-height expanded state and a one-text-line collapsed state. Collapsing saves each child's
 * Visible flag and then hides the child. Expanding restores the saved flags and the remembered
 * ExpandedSize. Resizing keeps the children's width tied to the control's width, and records the
 * new width into ExpandedSize. The image and caption rectangles are computed in UpdateImageRect
 * and UpdateTextRect, and the mouse handlers and OnPaint use them for hit-testing and drawing.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.UI
{
    [Obsolete("Use CollapsibleGroupBox2")]
    [Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner))]
    public class CollapsibleGroupBox : RtlUserControl
    {
        /// <summary>
        /// Current state. Change it only through the Collapsed property, which also resizes the
        /// control and hides or restores the children.
        /// </summary>
        bool collapsed = false;
        /// <summary>
        /// When true, a single click on the caption toggles the state and the caption shows a hover
        /// effect. When false, only a click on the image or a double click anywhere toggles it.
        /// </summary>
        bool singleClickExpandsMode = true;
        Size expandedSize;
        Size collapsedSize;
        bool hasBorderWhileExpanded = true;
        /// <summary>
        /// Each child's Visible flag at the moment of collapsing, keyed by the child's Name.
        /// Children that share a Name share one entry, and the last one recorded wins.
        /// </summary>
        Dictionary<string, bool> visibleStates = new Dictionary<string, bool>();
        /// <summary>
        /// Hit and draw area of the plus/minus image. It sits 10 pixels in from the leading edge
        /// and 2 pixels down.
        /// </summary>
        Rectangle imageRect;
        /// <summary>
        /// Hit and draw area of the caption, placed next to imageRect and sized to the measured
        /// single-line text.
        /// </summary>
        Rectangle textRect;
        /// <summary>
        /// True while the mouse is over textRect in single-click mode. OnPaint then draws the
        /// caption with hotFont.
        /// </summary>
        bool textIsHot;
        /// <summary>
        /// Underlined copy of Font used for the hover effect. OnFontChanged recreates it and
        /// Dispose releases it.
        /// </summary>
        Font hotFont;
        private System.ComponentModel.IContainer components;

        public CollapsibleGroupBox()
        {
            InitializeComponent();
            // Setting ExpandedSize also derives CollapsedSize. The control's starting size
            // therefore becomes the expanded size, and the collapsed height is one Font.Height.
            this.ExpandedSize = base.Size;
            base.Text = string.Empty;
            // Computes imageRect and then textRect from it, so both are ready before the first
            // paint or click.
            this.UpdateImageRect();
            this.hotFont = new Font(this.Font, FontStyle.Underline);
            // Double buffering together with ResizeRedraw gives a flicker-free full repaint on
            // every size change, which the header drawing relies on.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler CollapsedChanged;

        public bool SingleClickExpandsMode
        {
            get { return singleClickExpandsMode; }
            set { singleClickExpandsMode = value; }
        }
        [Browsable(true)]
        [Category("Appearance")]
        public bool Collapsed
        {
            get { return collapsed; }
            // Does nothing when the value is unchanged, so CollapsedChanged fires only on a real
            // transition.
            set
            {
                if (collapsed != value)
                {
                    collapsed = value;
                    if (collapsed)
                    {
                        base.Size = CollapsedSize;
                        foreach (Control child in this.Controls)
                        {
                            // The flag is saved before hiding. Without it, expanding could not
                            // tell children the user had hidden themselves from ones hidden by
                            // collapsing.
                            this.visibleStates[child.Name] = child.Visible;
                            child.Visible = false;
                        }
                    }
                    else
                    {
                        base.Size = this.ExpandedSize;
                        foreach (Control child in this.Controls)
                        {
                            bool childVisible;
                            // A child with no saved entry, for example one added while the control
                            // was collapsed, is shown on expand.
                            if (!this.visibleStates.TryGetValue(child.Name, out childVisible))
                            {
                                childVisible = true;
                            }
                            child.Visible = childVisible;
                            // Caps each child 4 pixels narrower than the expanded width. Example:
                            // an expanded width of 200 limits children to 196 pixels wide.
                            child.MaximumSize = new Size(this.ExpandedSize.Width - 4, this.ExpandedSize.Height);
                        }
                    }

                    this.OnCollapsedChanged();
                    // Refresh paints right away, so the header switches between the plus and minus
                    // images in the same step.
                    this.Refresh();
                }
            }
        }
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Size of the control when expanded.")]
        public Size ExpandedSize
        {
            get { return this.expandedSize; }
            // The width comes from the expanded size and the height from one line of the current
            // font. Example: 200x150 with a Font.Height of 13 gives a collapsed size of 200x13.
            set
            {
                this.expandedSize = value;
                this.collapsedSize = new Size(this.expandedSize.Width, this.Font.Height);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public Size CollapsedSize
        {
            get { return this.collapsedSize; }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // textRect depends on the measured caption, so it is recomputed whenever the text
                // changes.
                this.UpdateTextRect();
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HasBorderWhileExpanded
        {
            get { return this.hasBorderWhileExpanded; }
            set
            {
                this.hasBorderWhileExpanded = value;
            }
        }

        /// <summary>
        /// imageRect switches sides with the reading direction, so both rectangles are recomputed.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            this.UpdateImageRect();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // In left-to-right layout imageRect does not depend on Width. Only the right-anchored
            // layout needs recomputing on resize.
            if (RightToLeft == RightToLeft.Yes)
            {
                this.UpdateImageRect();
            }
            foreach (Control child in Controls)
            {
                // Fixes each child's width to the control width minus the child's horizontal
                // margins, so children stretch with the box. Example: width 300 with margins 3 and
                // 3 gives children exactly 294 wide, up to ExpandedSize.Height tall.
                child.MaximumSize = new Size(this.Size.Width - child.Margin.Left - child.Margin.Right, this.ExpandedSize.Height);
                child.MinimumSize = new Size(this.Size.Width - child.Margin.Left - child.Margin.Right, 0);
            }
            // Only the width is taken from the current size. The collapsed height set by the
            // Collapsed setter therefore never overwrites the remembered expanded height.
            this.ExpandedSize = new Size(this.Size.Width, this.ExpandedSize.Height); //expanded size is to keep track of height of group box
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Font font = this.textIsHot ? this.hotFont : this.Font;
            TextFormatFlags textFlags = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // Right-to-left drawing aligns the caption with the right-anchored textRect.
                textFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }
            if (this.Collapsed)
            {
                TextRenderer.DrawText(e.Graphics, this.Text, font, this.textRect, SystemColors.ControlText, this.BackColor, textFlags);

                e.Graphics.DrawImageUnscaled(global::Obnevio.Resource.PlusBox, this.imageRect);
            }
            else
            {
                // The four leading spaces leave room in the group box caption for the minus image,
                // which is drawn over the start of the caption.
                string headerText = string.Format("    {0}", this.Text);
                if (this.HasBorderWhileExpanded)
                {
                    GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0, Width, Height), headerText,
                       font, SystemColors.ControlText, textFlags, System.Windows.Forms.VisualStyles.GroupBoxState.Normal);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, this.Text, font, this.textRect, SystemColors.ControlText, this.BackColor, textFlags);
                }
                // Paints a 2-pixel padded background patch behind the image. This blanks out the
                // group box border line that runs under it before the minus image is drawn.
                e.Graphics.FillRectangle(SystemBrushes.Control,
                    new Rectangle(imageRect.X - 2, imageRect.Y - 2, imageRect.Width + 4, imageRect.Height + 4));
                e.Graphics.DrawImageUnscaled(global::Obnevio.Resource.MinusBox, this.imageRect);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The old underlined font is released before it is replaced, so each font change
            // leaves only one hotFont alive.
            if (this.hotFont != null)
            {
                this.hotFont.Dispose();
            }
            this.hotFont = new Font(this.Font, FontStyle.Underline);
        }

        protected virtual void OnCollapsedChanged()
        {
            if (this.CollapsedChanged != null)
            {
                this.CollapsedChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // A click on the image always toggles. A click on the caption toggles only in
            // single-click mode.
            if (this.imageRect.Contains(e.Location))
            {
                this.Collapsed = !this.Collapsed;
            }
            else if (this.SingleClickExpandsMode && this.textRect.Contains(e.Location))
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Cursor and repaint change only on entering or leaving textRect, not on every mouse
            // move inside it.
            if (this.SingleClickExpandsMode && this.textRect.Contains(e.Location))
            {
                if (!this.textIsHot)
                {
                    this.textIsHot = true;
                    this.Cursor = Cursors.Hand;
                    this.Invalidate();
                }
            }
            else if (this.textIsHot)
            {
                this.textIsHot = false;
                this.Cursor = Cursors.Default;
                this.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover state when the pointer leaves the control, because no further mouse
            // move arrives to clear it.
            if (this.textIsHot)
            {
                this.textIsHot = false;
                this.Cursor = Cursors.Default;
                this.Invalidate();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // A double click toggles only when single-click mode is off. It is not tied to a
            // location, so a double click anywhere on the control counts.
            if (!this.SingleClickExpandsMode)
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        private void UpdateImageRect()
        {
            // Left-to-right layout places the image at x = 10. Right-to-left places it at Width -
            // image width - 10. Example: Width 200 with a 9-pixel image gives x = 181. The y
            // position is always 2.
            this.imageRect = new Rectangle(
                this.RightToLeft == System.Windows.Forms.RightToLeft.Yes ?
                                Width - global::Obnevio.Resource.PlusBox.Width - 10 :
                                10, 2,
                Obnevio.Resource.PlusBox.Width,
                global::Obnevio.Resource.PlusBox.Height);
            // textRect is positioned from imageRect, so it must be recomputed after imageRect.
            this.UpdateTextRect();
            this.Invalidate();
        }

        private void UpdateTextRect()
        {
            // Left-to-right text starts one pixel inside the image's right edge. Example:
            // imageRect at x 10 with width 9 has Right 19, so the text starts at 18.
            Point pos = new Point(this.imageRect.Right - 1, 0);
            // The measurement uses an unbounded width and one font line with the same flags as
            // OnPaint, so textRect matches the drawn caption.
            Size size = TextRenderer.MeasureText(this.Text, this.Font, new Size(int.MaxValue, this.Font.Height),
                TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // Right-to-left text ends one pixel past the image's left edge: x = imageRect.Left
                // + 1 - text width.
                pos.X = this.imageRect.Left + 1 - size.Width;
            }
            this.textRect = new Rectangle(pos, size);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this.hotFont != null)
                {
                    this.hotFont.Dispose();
                    // Setting the field to null keeps a later OnFontChanged or repeated Dispose
                    // from disposing the same font twice.
                    this.hotFont = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsibleGroupBox));
            this.SuspendLayout();
            // 
            // CollapsibleGroupBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CollapsibleGroupBox";
            this.ResumeLayout(false);

        }
    }
}
