/*
 * A GroupBox that tracks a right-to-left layout flag and keeps it in step with RightToLeft. Each
 * change of RightToLeft sets the flag. Each real change of the flag runs
 * RtlConverter.ConvertChildren on the box, unless a subclass turns RightToLeftAutoLayout off, and
 * then calls the OnRightToLeftLayoutChanged hook.
 */
using Obnevio.ComponentModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox"]/*'/>
    [NotLocalizable]
    public class RtlGroupBox : GroupBox, ICustomRtl
    {
        private bool rtlLayout;

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox.RightToLeftLayout"]/*'/>
        [Browsable(false)]
        public bool RightToLeftLayout
        {
            get
            {
                return rtlLayout;
            }

            set
            {
                // Setting the same value again does nothing, so the children are converted once
                // per actual change, in either direction.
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

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox.RightToLeftAutoLayout"]/*'/>
        protected virtual bool RightToLeftAutoLayout
        {
            get
            {
                return true;
            }
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox.OnRightToLeftLayoutChanged"]/*'/>
        protected virtual void OnRightToLeftLayoutChanged()
        {
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox.OnVisibleChanged(System.EventArgs)"]/*'/>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        /// <include file='EntDocs.xml' path='doc/members/member[@name="RtlGroupBox.OnRightToLeftChanged(System.EventArgs)"]/*'/>
        protected override void OnRightToLeftChanged(System.EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Only RightToLeft.Yes turns the layout on; No and Inherit both turn it off. This runs
            // after base, so the new RightToLeft value is already in place when it is read.
            RightToLeftLayout = RightToLeft == RightToLeft.Yes;
        }
    }
}
