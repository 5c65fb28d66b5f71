/*
 * Sizes a radio button's height to fit its wrapped text by measuring that text on one
 * AutoSizingLabel shared by all instances, then adding a fixed indent. A change of width or of
 * text re-measures through UpdateSize. Each height change raises HeightChanged with the old and
 * new values. GetHeight runs the same measurement for any width without resizing this control.
 */
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using System.ComponentModel.Design;

namespace Obnevio.UI
{
    public class AutoSizingRadioButton : RadioButton, IHeightDependsOnWidth, IResizableHeight
    {
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        public AutoSizingRadioButton()
        {
            InitializeComponent();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateSize();
        }

        /// <summary>
        /// Static, so every instance overwrites its Font, Width and Text before reading Height; all
        /// three must be set before Height is read.
        /// </summary>
        private static AutoSizingLabel autoSizingLabel1 = new AutoSizingLabel();

        /// <summary>
        /// Horizontal is 18 and Vertical is 4: with Width 150 the text is measured at 132 pixels,
        /// and a measured label height of 30 gives 34.
        /// </summary>
        private Padding indent = new Padding(16, 2, 2, 2);

        private int prevWidth;

        private int previousHeight;

        protected override void OnResize(EventArgs e)
        {
            if (previousHeight != Height)
            {
                if (HeightChanged != null) HeightChanged(this, new ChangedEventArgs<int>(previousHeight, Height));
                previousHeight = Height;
            }

            // Only a width change re-measures; a height change on its own is just reported above.
            if (prevWidth != Width)
            {
                prevWidth = Width;
                UpdateSize();
            }
            
            base.OnResize(e);
        }

        private void UpdateSize()
        {
            autoSizingLabel1.Font = Font;
            autoSizingLabel1.Width = Width - indent.Horizontal;
            autoSizingLabel1.Text = Text;
            Height = autoSizingLabel1.Height + indent.Vertical;
        }

        /// <summary>
        /// Returns the height of this control when its width is set to width.
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        public int GetHeight(int width)
        {
            autoSizingLabel1.Font = Font;
            autoSizingLabel1.Width = width - indent.Horizontal;
            autoSizingLabel1.Text = Text;
            return autoSizingLabel1.Height + indent.Vertical;
        }

        /// <summary>
        /// Turns AutoSize off so the Height set by UpdateSize is kept rather than replaced by the
        /// base class's own sizing.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoSizingRadioButton
            // 
            this.AutoSize = false;
            this.Name = "AutoSizingCheckBox";
            this.Size = new System.Drawing.Size(150, 15);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region IResizableHeight Members

        int IResizableHeight.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }

        #endregion

    }
}
