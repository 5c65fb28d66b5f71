using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// Represents the <see cref="CheckBox"/> that is used for displaying a boolean value.
    /// </summary>
    public class AutoSizingCheckBox : CheckBox, IResizableHeight
    {
        /// <summary>
        /// One hidden label, shared by all instances, measures the text. Each measurement sets its
        /// Font, Width and Text first, so nothing carries over between controls.
        /// </summary>
        private static AutoSizingLabel autoSizingLabel1 = new AutoSizingLabel();

        int IResizableHeight.Height
        {
            get => Height;
            set => Height = value;
        }

        private int prevWidth;
        private int previousHeight = 0;

        /// <summary>
        /// Height of this <see cref="AutoSizingCheckBox"/> has changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Leaves room for the check glyph and margins: Horizontal is 19 and Vertical is 4. At
        /// width 150 the text is measured at 131, and a 30-pixel text height gives a 34-pixel
        /// control.
        /// </summary>
        Padding indent = new Padding(16, 1, 3, 3);

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoSizingCheckBox"/> class.
        /// </summary>
        public AutoSizingCheckBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// AutoSize stays off so the heights set by UpdateSize are not replaced by the CheckBox's
        /// own preferred size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoSizingCheckBox
            // 
            this.AutoSize = false;
            this.Name = "AutoSizingCheckBox";
            this.Size = new Size(150, 15);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void UpdateSize()
        {
            autoSizingLabel1.Font = this.Font;
            autoSizingLabel1.Width = this.Width - this.indent.Horizontal;
            autoSizingLabel1.Text = this.Text;
            this.Height = autoSizingLabel1.Height + this.indent.Vertical;
            // The text counts as multi-line when it has an explicit line break or wraps taller
            // than a single line; the glyph then sits at the top instead of the middle.
            var isMultiLine = ((this.Text.Contains(Environment.NewLine)) || (this.Height > this.PreferredSize.Height));
            CheckAlign = isMultiLine ? ContentAlignment.TopLeft : ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Raises the <see cref="Control.TextChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            this.UpdateSize();
        }

        /// <summary>
        /// Raises the <see cref="Control.FontChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            this.UpdateSize();
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            if (this.previousHeight != this.Height)
            {
                if (this.HeightChanged != null)
                    this.HeightChanged(this, new ChangedEventArgs<int>(this.previousHeight, this.Height));

                this.previousHeight = this.Height;
            }

            if (this.prevWidth != this.Width)
            {
                // prevWidth is updated before UpdateSize because setting Height re-enters
                // OnResize. By then the width matches, so the nested call only raises
                // HeightChanged.
                this.prevWidth = this.Width;
                this.UpdateSize();
            }

            base.OnResize(e);
        }

        /// <summary>
        /// Raises the <see cref="Control.RightToLeftChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            if (base.RightToLeft == RightToLeft.Yes)
            {
                // Mirrors the indent. Horizontal and Vertical stay 19 and 4, so the size needs no
                // re-measure.
                this.indent = new Padding(3, 1, 16, 3);
            }

            base.OnRightToLeftChanged(e);
        }

        /// <summary>
        /// Gets the height of this control with the given width.
        /// </summary>
        /// <param name="width">The width to test with.</param>
        /// <returns>The height if this control were <paramref name="width"/> wide.</returns>
        public int GetHeight(int width)
        {
            // Measures without resizing this control, using the same formula as UpdateSize.
            autoSizingLabel1.Font = this.Font;
            autoSizingLabel1.Width = width - this.indent.Horizontal;
            autoSizingLabel1.Text = this.Text;
            return autoSizingLabel1.Height + this.indent.Vertical;
        }
    }
}
