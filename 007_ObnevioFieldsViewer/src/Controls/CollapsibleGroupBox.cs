/*
 * Panel-like user control that draws a group box frame with a title and a plus or minus icon, and
 * collapses to a one-line strip or expands back to a stored size. The Collapsed setter drives each
 * state change: it resizes, hides or shows the children, raises CollapsedChanged and repaints.
 * imageRect and textRect are computed by UpdateImageRect and UpdateTextRect and shared by painting
 * and mouse hit testing, so they are rebuilt whenever the text, the reading direction or the width
 * in right-to-left layout changes. SingleClickExpandsMode chooses whether a single click on the
 * title toggles (with an underlined hover look) or a double click anywhere toggles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// This control is a GroupBox control with CollapsedChanged event.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    internal class CollapsibleGroupBox : RtlUserControl
    {
        /// <summary>
        /// True while only the title strip is shown; changed through the Collapsed setter so size
        /// and child visibility stay in step with it.
        /// </summary>
        private bool collapsed;
        /// <summary>
        /// Size restored on expand; setting it through ExpandedSize also recomputes collapsedSize.
        /// </summary>
        private Size expandedSize;
        /// <summary>
        /// Same width as expandedSize and one font line high.
        /// </summary>
        private Size collapsedSize;
        /// <summary>
        /// Where the plus or minus icon is drawn and where a click always toggles the state; placed
        /// 10 pixels in from the leading edge and 2 pixels down.
        /// </summary>
        private Rectangle imageRect;
        /// <summary>
        /// Bounds of the measured single-line title beside the icon, used for hover and click hit
        /// tests.
        /// </summary>
        private Rectangle textRect;

        /// <summary>
        /// True while the pointer is over the title in single-click mode; OnPaint then draws the
        /// title with hotFont.
        /// </summary>
        private bool textIsHot;

        /// <summary>
        /// Underlined copy of Font owned by this control; replaced in OnFontChanged and released in
        /// Dispose.
        /// </summary>
        private Font hotFont;
        private bool singleClickExpandsMode = true;

        private System.ComponentModel.IContainer components;

        public CollapsibleGroupBox()
        {
            this.InitializeComponent();
            // Takes the designer-set size as the expanded size, which also fixes the collapsed
            // height at the current font height.
            this.ExpandedSize = this.Size;
            // Bypasses the overridden setter, so textRect is first computed by the UpdateImageRect
            // call that follows.
            base.Text = string.Empty;
            this.UpdateImageRect();

            // Created after InitializeComponent so it copies the final Font; an OnFontChanged run
            // before this point finds hotFont null, which its null check allows.
            this.hotFont = new Font(Font, FontStyle.Underline);
        }

        #region Events

        public event EventHandler CollapsedChanged;

        #endregion

        /// <summary>
        /// When true, a single click on the title toggles and hovering it shows a hand cursor and
        /// underline; when false, a single click toggles only on the icon and a double click
        /// anywhere toggles.
        /// </summary>
        public bool SingleClickExpandsMode
        {
            get
            {
                return singleClickExpandsMode;
            }
            set
            {
                singleClickExpandsMode = value;
            }
        }

        #region Properties

        /// <summary>
        /// Specifies whether the control is collapsed.
        /// </summary>
        [Browsable(true),
        Category("Appearance")]
        public bool Collapsed
        {
            get
            {
                return this.collapsed;
            }
            set
            {
                // Nothing happens when the value is unchanged, so CollapsedChanged fires only on
                // real transitions.
                if (this.collapsed != value)
                {
                    this.collapsed = value;
                    if (this.collapsed)
                    {
                        // Shrinks to the one-line strip and hides every child control.
                        this.Size = this.CollapsedSize;
                        foreach (Control control in this.Controls)
                        {
                            control.Visible = false;
                        }
                    }
                    else
                    {
                        // Restores the stored expanded size and makes every child control visible.
                        this.Size = this.ExpandedSize;
                        foreach (Control control in this.Controls)
                        {
                            control.Visible = true;
                        }
                    }
                    // Listeners see the new size and child visibility already applied; Refresh
                    // then repaints at once with the other icon.
                    this.OnCollapsedChanged();
                    this.Refresh();
                }
            }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Size of the control when expanded.")]
        public Size ExpandedSize
        {
            get
            {
                return this.expandedSize;
            }
            set
            {
                this.expandedSize = value;
                // Example: with a 13-pixel font height, setting 300×150 gives a collapsed size of
                // 300×13.
                this.collapsedSize = new Size(expandedSize.Width, Font.Height);
            }
        }

        [Browsable(false)]
        public Size CollapsedSize
        {
            get
            {
                return this.collapsedSize;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Keeps the clickable title area matched to the new text width.
                this.UpdateTextRect();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Handler for the RightToLeftChanged event
        /// </summary>
        /// <param name="e">The event doing the raising</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // A change of reading direction moves the icon to the other edge, so both rectangles
            // are rebuilt.
            this.UpdateImageRect();
        }

        /// <summary>
        /// Handler for the Resize event.
        /// </summary>
        /// <param name="e">The event doing the raising</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only in right-to-left layout does the icon position depend on Width.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                this.UpdateImageRect();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Font paintFont = this.textIsHot ? this.hotFont : this.Font;
            
            // Same flags UpdateTextRect measures with, so the drawn title fits textRect.
            TextFormatFlags tff = TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

            if (RightToLeft == RightToLeft.Yes)
            {
                tff |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }

            if (Collapsed)
            {
                // Collapsed: only the title at textRect and the plus icon are drawn, with no
                // frame.
                TextRenderer.DrawText(e.Graphics, Text, paintFont, this.textRect, SystemColors.ControlText, BackColor,
                    tff);

                e.Graphics.DrawImageUnscaled(Properties.Resources.PlusBox, imageRect);
            }
            else
            {
                // Expanded: four leading spaces push the group box caption past the icon drawn
                // over its left end.
                string title = $"    {Text}"; // this adds some space to the left of where the rendered version of Text will be

                // This displays a groupbox that covers the outside border of the user control that's painted in a panel beneath
                GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), title, paintFont, SystemColors.ControlText, tff,
                    System.Windows.Forms.VisualStyles.GroupBoxState.Normal);
                // Erases the frame line under the icon with a rectangle two pixels larger on every
                // side; with the icon at (10, 2) and size w×h it covers from (8, 0) with size
                // (w+4)×(h+4).
                e.Graphics.FillRectangle(SystemBrushes.Control,
                    new Rectangle(this.imageRect.X - 2, this.imageRect.Y - 2, this.imageRect.Width + 4,
                        this.imageRect.Height + 4));

                e.Graphics.DrawImageUnscaled(Properties.Resources.MinusBox, this.imageRect);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // hotFont is null when this runs before the constructor creates it or after Dispose.
            if (this.hotFont != null)
            {
                this.hotFont.Dispose();
            }
            this.hotFont = new Font(Font, FontStyle.Underline);
        }

        /// <summary>
        /// Raises the CollapsedChanged event when the collapsed property changes
        /// </summary>
        protected virtual void OnCollapsedChanged()
        {
            if (CollapsedChanged != null)
            {
                CollapsedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handle the click - if it's on the image, or on the text in single click mode, toggle the collapsed state
        /// </summary>
        /// <param name="e">event args</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // The icon toggles in both modes; the title toggles only in single-click mode.
            if (imageRect.Contains(e.Location))
            {
                this.Collapsed = !this.Collapsed;
            }
            else if (this.SingleClickExpandsMode && textRect.Contains(e.Location))
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Cursor and repaint change only on entering or leaving the title, not on every move.
            if (this.SingleClickExpandsMode && textRect.Contains(e.Location))
            {
                if (!this.textIsHot)
                {
                    this.textIsHot = true;
                    Cursor = Cursors.Hand;
                    Invalidate();
                }
            }
            else
            {
                if (this.textIsHot)
                {
                    this.textIsHot = false;
                    Cursor = Cursors.Default;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover look when the pointer leaves the control without first moving off
            // the title inside it.
            if (this.textIsHot)
            {
                this.textIsHot = false;
                Cursor = Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // In double-click mode a double click anywhere in the control toggles it.
            if (!this.SingleClickExpandsMode)
            {
                this.Collapsed = !this.Collapsed;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update the placement of the image if needed
        /// </summary>
        private void UpdateImageRect()
        {
            // Left-to-right puts the icon at x 10; right-to-left puts it 10 pixels from the right
            // edge, e.g. width 200 and a 9-pixel-wide icon gives x 181. The PlusBox size also
            // serves for the minus icon.
            this.imageRect = new Rectangle(this.RightToLeft == RightToLeft.Yes ? this.Width - Properties.Resources.PlusBox.Width - 10 : 10, 2,
                Properties.Resources.PlusBox.Width, Properties.Resources.PlusBox.Height);

            // textRect is positioned from imageRect, so it is rebuilt after it.
            this.UpdateTextRect();
            this.Invalidate();
        }

        private void UpdateTextRect()
        {
            // The title starts one pixel inside the icon's right edge; an icon at x 10 that is 9
            // wide has Right 19, so the text starts at x 18.
            Point textPos = new Point(imageRect.Right - 1, 0);
            // Measured on one line with unlimited width, so the rectangle spans the whole title.
            Size textSize = TextRenderer.MeasureText(Text, Font, new Size(int.MaxValue, Font.Height),
                TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);

            if (this.RightToLeft == RightToLeft.Yes)
            {
                // In right-to-left layout the title instead ends one pixel past the icon's left
                // edge.
                textPos.X = this.imageRect.Left + 1 - textSize.Width;
            }

            this.textRect = new Rectangle(textPos, textSize);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                // hotFont is nulled after disposal so a second Dispose call skips it.
                if (this.hotFont != null)
                {
                    this.hotFont.Dispose();
                    this.hotFont = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Obnevio.FieldsViewer.Controls.CollapsibleGroupBox));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CollapsibleGroupBox";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
