using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// A UserControl that supports layout mirroring for right-to-left.
    /// </summary>
    [System.ComponentModel.Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    internal class RtlUserControl : UserControl, Obnevio.UI.ICustomRtl
    {
        #region Implements ICustomRtl

        private bool rtlLayout = false;

        /// <summary>
        /// Gets or sets whether to use right-to-left layout.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool RightToLeftLayout
        {
            // Mirrors the child layout only when the value actually changes. Assigning the current
            // value again does nothing.
            get { return this.rtlLayout; }
            set
            {
                if (this.rtlLayout != value)
                {
                    this.rtlLayout = value;
                    // Derived classes can turn off automatic mirroring. OnRightToLeftLayoutChanged
                    // still runs on every change either way.
                    if (RightToLeftAutoLayout)
                    {
                        // The hook runs before conversion so children added here are mirrored too.
                        OnBeforeRightToLeftAutoLayout();
                        // Controls in the ignore list keep their position.
                        RtlConverter.ConvertChildren(this, true, this.RightToLeftAutoLayoutIgnoreList);
                    }
                    OnRightToLeftLayoutChanged();
                }
            }
        }
        #endregion

        #region Layout Settings

        private List<Control> rightToLeftAutoLayoutIgnoreList = new List<Control>();

        // Indicates if RTL translation should be done automatically when RightToLeftLayout = true.
        protected virtual bool RightToLeftAutoLayout
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the collection of controls that will be ignored during automatic layout mirroring for right-to-left.
        /// </summary>
        protected virtual System.Collections.Generic.ICollection<Control> RightToLeftAutoLayoutIgnoreList
        {
            get { return this.rightToLeftAutoLayoutIgnoreList; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Applies right-to-left layout according to the RightToLeft setting when the control loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The layout is taken from RightToLeft once, at load. Because rtlLayout starts false,
            // a control loaded with RightToLeft.No triggers no conversion. Later RightToLeft
            // changes are not tracked here.
            this.RightToLeftLayout = (this.RightToLeft == RightToLeft.Yes);
            base.OnLoad(e);
        }

        #endregion

        #region Layout Methods

        /// <summary>
        /// Allows derived classes to add to the control's children collection before the collection is mirrored.
        /// </summary>
        protected virtual void OnBeforeRightToLeftAutoLayout()
        {
        }

        /// <summary>
        /// Allows derived classes to act in response to the RightToLeftLayout change.
        /// </summary>
        protected virtual void OnRightToLeftLayoutChanged()
        {
        }

        #endregion
    }
}
