/*
 * Sizes a transparent label's height to fit its word-wrapped text at the current width. Changes to
 * text, font or size call UpdateSize, which assigns the height GetHeight measures with
 * TextRenderer, using flags derived from TextAlign, RightToLeft and AutoEllipsis. OnResize raises
 * HeightChanged with the old and new height before recomputing, and keeps previousHeight as the
 * last height it saw. MaximumHeight caps the result, and zero means no cap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.Metadata.UI
{
    public class AutoSizingLabel : Label, IResizableHeight
    {
        /// <summary>
        /// Effectively unbounded box, so measuring without WordBreak gives the text's full
        /// single-line width.
        /// </summary>
        private static readonly Size MaxSize = new Size(int.MaxValue, int.MaxValue);

        /// <summary>
        /// Each mask ORs the three alignments of one row or column, so a bitwise AND with TextAlign
        /// tests only the vertical or only the horizontal placement.
        /// </summary>
        private static readonly ContentAlignment AnyTopAlign = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
        private static readonly ContentAlignment AnyMiddleAlign = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
        private static readonly ContentAlignment AnyCenterAlign = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
        private static readonly ContentAlignment AnyRightAlign = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        private static readonly ContentAlignment AnyBottomAlign = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;

        #region IResizableHeight Members

        int IResizableHeight.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        #endregion

        /// <summary>
        /// Height at the previous OnResize, passed as the old value in HeightChanged.
        /// </summary>
        private int previousHeight;

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        [System.ComponentModel.Browsable(false)]
        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;
            }
        }

        private int maxHeight;

        [System.ComponentModel.Category("Layout")]
        public int MaximumHeight
        {
            get
            {
                return maxHeight;
            }
            set
            {
                // Recomputes only on a real change; setting zero removes the cap.
                if (maxHeight != value)
                {
                    maxHeight = value;

                    UpdateSize();
                }
            }
        }

        public AutoSizingLabel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoSizingLabel
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "AutoSizingLabel";
            this.ResumeLayout(false);

        }

        private void UpdateSize()
        {
            this.Height = GetHeight(this.Width);
        }

        private Size GetUnconstrainedSize( string text, Font font, TextFormatFlags flags )
        {
            // Without WordBreak, the measured width is the unwrapped line width that GetHeight
            // compares against the available width.
            flags &= ~TextFormatFlags.WordBreak;
            return TextRenderer.MeasureText( text, font, MaxSize, flags );
        }

        protected override void OnResize( EventArgs e )
        {
            // Fires before base.OnResize and UpdateSize. If UpdateSize then changes Height, the
            // resize that follows raises the event again, with this height as the old value.
            if( previousHeight != Height && HeightChanged != null )
            {
                HeightChanged.Invoke( this, new ChangedEventArgs<int>( previousHeight, Height ) );
            }
            previousHeight = Height;

            base.OnResize( e );
            UpdateSize();
        }

        protected override void OnFontChanged( EventArgs e )
        {
            base.OnFontChanged( e );
            UpdateSize();
        }

        protected override void OnTextChanged( EventArgs e )
        {
            base.OnTextChanged( e );
            UpdateSize();
        }

        protected override void OnRightToLeftChanged( EventArgs e )
        {
            base.OnRightToLeftChanged( e );

            // Only switching to Yes mirrors alignment: the Left and Right variants of each row
            // swap, and center alignments stay. Switching back to No leaves TextAlign unchanged.
            if( RightToLeft.Yes == RightToLeft )
            {
                if( ( TextAlign & AnyTopAlign ) != 0 )
                {
                    if( TextAlign == ContentAlignment.TopLeft )
                        TextAlign = ContentAlignment.TopRight;
                    else if( TextAlign == ContentAlignment.TopRight )
                        TextAlign = ContentAlignment.TopLeft;
                }
                if( ( TextAlign & AnyMiddleAlign ) != 0 )
                {
                    if( TextAlign == ContentAlignment.MiddleLeft )
                        TextAlign = ContentAlignment.MiddleRight;
                    else if( TextAlign == ContentAlignment.MiddleRight )
                        TextAlign = ContentAlignment.MiddleLeft;
                }
                if( ( TextAlign & AnyBottomAlign ) != 0 )
                {
                    if( TextAlign == ContentAlignment.BottomLeft )
                        TextAlign = ContentAlignment.BottomRight;
                    else if( TextAlign == ContentAlignment.BottomRight )
                        TextAlign = ContentAlignment.BottomLeft;
                }
            }
        }

        public int GetHeight( int width )
        {
            TextFormatFlags formatFlags = TextFormatFlags.Default;
            // Bottom is checked before Middle; top alignments keep Default, which lays the text
            // out from the top.
            if( ( TextAlign & AnyBottomAlign ) != 0 )
                formatFlags = TextFormatFlags.Bottom;
            else if( ( TextAlign & AnyMiddleAlign ) != 0 )
                formatFlags = TextFormatFlags.VerticalCenter;

            if( ( TextAlign & AnyRightAlign ) != 0 )
                formatFlags |= TextFormatFlags.Right;
            else if( ( TextAlign & AnyCenterAlign ) != 0 )
                formatFlags |= TextFormatFlags.HorizontalCenter;

            // NoPrefix keeps '&' literal, so the measurement matches text shown without mnemonics.
            formatFlags |= TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;

            if( RightToLeft == RightToLeft.Yes )
                formatFlags |= TextFormatFlags.RightToLeft;
            if( AutoEllipsis )
                formatFlags |= TextFormatFlags.EndEllipsis;

            // Example: at width 200, text measuring 150 pixels on one line drops WordBreak and is
            // measured as a single line. At 250 pixels WordBreak stays, and the text wraps within
            // 200.
            if( GetUnconstrainedSize( Text, Font, formatFlags ).Width <= width )
                formatFlags &= ~TextFormatFlags.WordBreak;

            // A zero MaximumHeight gives measurement no vertical bound.
            int height = MaximumHeight == 0 ? int.MaxValue : MaximumHeight;
            Size size = TextRenderer.MeasureText( Text, Font, new Size( width, height ), formatFlags );

            // Clamps explicitly instead of relying on the proposed size to limit the measured
            // height.
            if( MaximumHeight > 0 )
                return Math.Min( size.Height, MaximumHeight );
            else
                return size.Height;
        }
    }
}
