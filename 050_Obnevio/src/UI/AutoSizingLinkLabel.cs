/*
 * Keeps the label's Height equal to the height its text needs at the current width. It re-measures
 * whenever the size, font or text changes. GetHeight does the measuring for any width, so a parent
 * can ask for the height at a width it has not applied yet. UpdateSize applies that measurement to
 * the current Width. Each resize first compares Height with previousHeight and raises
 * HeightChanged with the old and new values before re-measuring.
 */
using System.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// This class extends the base class <see cref="EvsaTroLabel"/> and has an auto-size behavior.
    /// The MaximumSize property of the LinkLabel will limit how the .Height is adjusted.
    /// </summary>
    public class AutoSizingLinkLabel : EvsaTroLabel, Obnevio.ComponentModel.IHeightDependsOnWidth, Obnevio.ComponentModel.IResizableHeight
    {
        public event System.EventHandler<Obnevio.ChangedEventArgs<int>> HeightChanged;
        protected virtual void OnHeightChanged(int oldHeight, int newHeight)
        {
            if (HeightChanged != null) HeightChanged(this, new Obnevio.ChangedEventArgs<int>(oldHeight, newHeight));
        }

        /// <summary>
        /// Height seen at the last resize; it starts at 0, so the first resize with a nonzero
        /// height reports a change from 0.
        /// </summary>
        private int previousHeight;
        protected override void OnResize(System.EventArgs e)
        {
            if (previousHeight != Height) OnHeightChanged(previousHeight, Height);
            previousHeight = Height;
            base.OnResize(e);
            // This sets Height again; when the measured value equals the current one the
            // assignment changes nothing, which ends the chain of resizes.
            UpdateSize();
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateSize();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateSize();
        }

        private void UpdateSize()
        {
            Height = GetHeight(this.Width);
        }

        /// <summary>
        /// Returns the height of this control when its width is set to width.
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        public int GetHeight(int width)
        {
            System.Windows.Forms.TextFormatFlags flags = System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.WordBreak;
            if (AutoEllipsis)
                flags |= System.Windows.Forms.TextFormatFlags.EndEllipsis;

            // A zero MaximumSize.Height means no limit, so the measuring box gets the largest
            // possible height instead of 0.
            int maxheight = MaximumSize.Height == 0 ? int.MaxValue : MaximumSize.Height;
            var size = System.Windows.Forms.TextRenderer.MeasureText(Text, Font, new System.Drawing.Size(width, maxheight), flags);
            // Example: text measuring 30 pixels high at this width, with Padding top 2 and bottom
            // 2, gives 34.
            size.Height += Padding.Vertical;
            return size.Height;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSizingLinkLabel));
            SuspendLayout();
            //
            // AutoSizingLinkLabel
            //
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            Font = null;
            ResumeLayout(false);

        }
        #region IResizableHeight Members

        /// <summary>
        /// Setting Height through this interface resizes the control, and that resize re-measures,
        /// so the stored height ends up as the measured one for the current width.
        /// </summary>
        int Obnevio.ComponentModel.IResizableHeight.Height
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
