/*
 * A checkbox that sets its own height to fit its wrapped text at the current width. One shared
 * AutoSizingLabel measures Text at the width minus the check indent, and UpdateSize or GetHeight
 * adds the vertical indent back. Text, font and width changes re-measure. Every height change
 * raises HeightChanged with the old and new heights.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class AutoSizingCheckBox : CheckBox, IHeightDependsOnWidth, IResizableHeight
    {
        #region Static fields

        /// <summary>
        /// One static label is shared by every instance as a measuring tool; each use sets Font,
        /// Width and Text before reading Height.
        /// </summary>
        static AutoSizingLabel autoSizingLabel1 = new AutoSizingLabel();

        #endregion

        #region Instance fields

        /// <summary>
        /// Starts at 0, so the first resize to a nonzero width triggers a measurement.
        /// </summary>
        private int prevWidth;
        private int previousHeight;

        #endregion

        #region Public Events

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        #endregion

        #region Constructor

        public AutoSizingCheckBox()
        {
            InitializeComponent();
        }
        #endregion

        #region Protected methods

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateSize();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateSize();
        }

        protected override void OnResize(EventArgs e)
        {
            // HeightChanged receives the previous height before previousHeight is overwritten.
            if (previousHeight != Height)
            {
                if (HeightChanged != null)
                    HeightChanged(this, new ChangedEventArgs<int>(previousHeight, Height));

                previousHeight = Height;
            }

            // prevWidth is updated before UpdateSize sets Height; the nested OnResize then sees an
            // unchanged width and does not re-measure again.
            if (prevWidth != Width)
            {
                prevWidth = Width;
                UpdateSize();
            }
            base.OnResize(e);
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            // In right-to-left layout the 16-pixel check space moves to the right side; the
            // horizontal total stays 19.
            if (RightToLeft == RightToLeft.Yes) indent = new Padding(3, 1, 16, 3);
            base.OnRightToLeftChanged(e);
        }

        #endregion

        #region Private Methods

        private void UpdateSize()
        {
            autoSizingLabel1.Font = Font;
            // Example: Width 150 with the default indent (16 + 3) measures text at 131, and Height
            // becomes label height + 4 (1 + 3).
            autoSizingLabel1.Width = (Width - indent.Horizontal);
            autoSizingLabel1.Text = Text;
            Height = (autoSizingLabel1.Height + indent.Vertical);
            // Text counts as multiline when it contains a newline or its measured height exceeds
            // PreferredSize.Height; the check glyph then aligns to the top.
            var multiLine = Text.Contains(Environment.NewLine) || Height > PreferredSize.Height;
            CheckAlign = (multiLine) ? ContentAlignment.TopLeft : ContentAlignment.MiddleLeft;
        }
        #endregion

        #region IHeightDependsOnWidth Members

        /// <summary>
        /// Same measurement as UpdateSize for an arbitrary width, but the control's own size is
        /// left untouched.
        /// </summary>
        public int GetHeight(int width)
        {
            autoSizingLabel1.Font = Font;
            autoSizingLabel1.Width = width - indent.Horizontal;
            autoSizingLabel1.Text = Text;
            return autoSizingLabel1.Height + indent.Vertical;
        }

        #endregion

        #region IResizableHeight Members

        int IResizableHeight.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion

        #region Designer code

        /// <summary>
        /// Reserves 16 pixels on the left for the check glyph, plus small margins on the other
        /// sides.
        /// </summary>
        private Padding indent = new System.Windows.Forms.Padding(16, 1, 3, 3);
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoSizingCheckBox
            // 
            this.AutoSize = false;
            this.Name = "AutoSizingCheckBox";
            this.Size = new System.Drawing.Size(150, 15);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
