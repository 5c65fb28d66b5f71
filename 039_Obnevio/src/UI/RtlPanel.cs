/*
 * The same right-to-left layout flag as RtlGroupBox, on a Panel. A change of RightToLeft sets
 * RightToLeftLayout. A real change of that flag converts the children through RtlConverter when
 * RightToLeftAutoLayout allows it, then calls OnRightToLeftLayoutChanged.
 */
using Obnevio.ComponentModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlPanel"]/*'/>
    [NotLocalizable]
    public class RtlPanel : Panel, ICustomRtl
    {
        private bool rtlLayout;

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlPanel.RightToLeftLayout"]/*'/>
        [Browsable(false)]
        public bool RightToLeftLayout
        {
            get
            {
                return rtlLayout;
            }

            set
            {
                // Repeated values are ignored, so the children are not converted twice for one
                // setting.
                if (rtlLayout != value)
                {
                    rtlLayout = value;
                    
                    // Subclasses return false from RightToLeftAutoLayout to keep the flag change
                    // without touching child controls.
                    if (RightToLeftAutoLayout)
                    {
                        RtlConverter.ConvertChildren(this);
                    }
                    
                    OnRightToLeftLayoutChanged();
                }
            }
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlPanel.RightToLeftAutoLayout"]/*'/>
        protected virtual bool RightToLeftAutoLayout
        {
            get
            {
                return true;
            }
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlPanel.OnRightToLeftChanged(System.EventArgs)"]/*'/>
        protected override void OnRightToLeftChanged(System.EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // RightToLeft.Yes maps to true; No and Inherit both map to false.
            RightToLeftLayout = RightToLeft == RightToLeft.Yes;
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlPanel.OnRightToLeftLayoutChanged"]/*'/>
        protected virtual void OnRightToLeftLayoutChanged()
        {
        }
    }
}
