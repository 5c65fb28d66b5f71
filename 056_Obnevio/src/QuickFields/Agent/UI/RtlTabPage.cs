using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// A tab page that mirrors its children for right-to-left layout, as RtlPanel does.
    /// </summary>
    [NotLocalizable]
    public class RtlTabPage : TabPage, ICustomRtl
    {
        private bool rtlLayout;

        [Browsable(false)]
        public bool RightToLeftLayout
        {
            get
            {
                return rtlLayout;
            }

            set
            {
                // Children are converted only on a real change, so setting the same value again
                // does not mirror them a second time.
                if (rtlLayout != value)
                {
                    rtlLayout = value;
                    RtlConverter.ConvertChildren(this);
                }
            }
        }

        protected override void OnRightToLeftChanged(System.EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Keeps the layout flag in step with RightToLeft, so a change of direction mirrors the
            // children.
            RightToLeftLayout = RightToLeft == RightToLeft.Yes;
        }
    }
}
