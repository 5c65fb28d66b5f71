using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// a ToolstripLabel and ToolstripImage in the same ToolstripItem that automatically handles
    /// showing elipses in text
    /// </summary>
    [NotLocalizable]
    public class AutoEllipsisToolStripLabel : ToolStripItem
    {
        #region Fields

        private Image image;
        /// <summary>
        /// Remembers that the tooltip was filled in here, so it is cleared only if it was not set
        /// by the caller.
        /// </summary>
        bool autoToolTipUsed;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoEllipsisToolStripLabel"/> class.
        /// </summary>
        public AutoEllipsisToolStripLabel()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance has elipses.
        /// </summary>
        /// <value><c>true</c> if this instance has elipses; otherwise, <c>false</c>.</value>
        public bool HasElipses
        {
            get
            {
                // The 16 matches the fixed icon width used in OnPaint, plus the gap of
                // Padding.Left placed after the icon.
                var sizeWithElipses = Width - Padding.Horizontal - (TextImage != null ? 16 + Padding.Left : 0);
                int maxWidthWithElipses = TextRenderer.MeasureText(Text, Font, new Size(sizeWithElipses, Font.Height),
                                                                   Flags).Width;
                int maxWidth = TextRenderer.MeasureText(Text, Font, new Size(int.MaxValue, Font.Height),
                                                        Flags).Width;

                // Text is truncated when measuring inside the available width comes out narrower
                // than measuring with no width limit.
                return maxWidthWithElipses < maxWidth;
            }
        }

        /// <summary>
        /// Gets or sets the text image.
        /// </summary>
        /// <value>The text image.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image TextImage
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        /// <summary>
        /// Gets the text image relation.
        /// </summary>
        /// <value>The text image relation.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new TextImageRelation TextImageRelation
        {
            get
            {
                return base.TextImageRelation;
            }
        }

        /// <summary>
        /// Gets the text formatting flags
        /// </summary>
        /// <value>The flags.</value>
        TextFormatFlags Flags
        {
            get
            {
                // NoPrefix makes an ampersand draw literally instead of marking an access key.
                TextFormatFlags flags = TextFormatFlags.EndEllipsis |
                                        TextFormatFlags.SingleLine |
                                        TextFormatFlags.VerticalCenter |
                                        TextFormatFlags.NoPrefix;

                if (RightToLeft == RightToLeft.Yes)
                {
                    // In right-to-left mode the text is right-aligned, so it sits next to the icon
                    // drawn at the right edge.
                    flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                return flags;
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Raises the <see cref="E:Paint"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int XText = Padding.Left;
            int txtWidth = Width - Padding.Horizontal;

            if (TextImage != null)
            {
                // LTR
                if (RightToLeft == RightToLeft.No)
                {
                    // The icon is 16 by 16, vertically centered inside the padded area, and drawn
                    // without scaling.
                    Rectangle iconBounds = new Rectangle(Padding.Left,
                                                         Padding.Top + (Height - Padding.Vertical - 16) / 2,
                                                         16,
                                                         16);
                    e.Graphics.DrawImageUnscaledAndClipped(TextImage, iconBounds);

                    XText = iconBounds.Left + iconBounds.Width + Padding.Left;
                    // Example: Width 100, padding 2 all round: text starts at 20 and is 62 wide.
                    txtWidth = Width - Padding.Horizontal - iconBounds.Width - Padding.Left;
                }
                // RTL
                else
                {
                    Rectangle iconBounds = new Rectangle(Width - 16 - Padding.Right,
                                                         Padding.Top + (Height - Padding.Vertical - 16) / 2,
                                                         16,
                                                         16);
                    e.Graphics.DrawImageUnscaledAndClipped(TextImage, iconBounds);

                    XText = Padding.Left;
                    // Text starts at the left padding and stops before the icon on the right, so
                    // the same width is used as in left-to-right mode.
                    txtWidth = Width - Padding.Horizontal - iconBounds.Width - Padding.Left;
                }
            }

            TextRenderer.DrawText(e.Graphics,
                                  Text,
                                  Font,
                                  new Rectangle(XText, Padding.Top, txtWidth, Height - Padding.Vertical),
                                  ForeColor,
                                  Flags);
        }

        /// <summary>
        /// Raises the <see cref="E:BoundsChanged"/> event.
        /// </summary>
        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
            // A bounds change alters the available width, so both the drawing and the truncated
            // state must be refreshed.
            this.Invalidate();
            UpdateToolTip();
        }

        /// <summary>
        /// Raises the <see cref="E:TextChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateToolTip();
        }

        /// <summary>
        /// Raises the <see cref="E:FontChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateToolTip();
        }


        /// <summary>
        /// Updates the tool tip.
        /// </summary>
        void UpdateToolTip()
        {
            if (HasElipses)
            {
                // A tooltip set by the caller is never replaced.
                if (autoToolTipUsed || string.IsNullOrEmpty(ToolTipText))
                {
                    ToolTipText = Text;
                    autoToolTipUsed = true;
                }
            }
            else if (autoToolTipUsed)
            {
                autoToolTipUsed = false;
                // Only a tooltip filled in here is cleared, once the text fits again.
                ToolTipText = null;
            }
        }

        #endregion Methods


        #region Component Designer generated code

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoEllipsisToolStripLabel));
            resources.ApplyResources(this, "$this");
            this.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.Margin = new Padding(0, 2, 0, 2);
            this.Overflow = ToolStripItemOverflow.Never;
        }

        #endregion
    }
}
