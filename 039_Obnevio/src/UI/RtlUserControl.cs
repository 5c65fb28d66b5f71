using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
  /// <summary>
  /// A sample implementaion of a custom RTL UserControl.
  /// </summary>
  [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  public class RtlUserControl : UserControl, ICustomRtl
  {
    #region Override

    /// <summary>
    /// Raises the <see cref="UserControl.Load"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      // Set before base.OnLoad, so Load handlers already see the converted layout. Later
      // RightToLeft changes are not followed.
      RightToLeftLayout = RightToLeft == RightToLeft.Yes;
      base.OnLoad(e);
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// Gets whether <see cref="RightToLeftLayout"/> should be altered automatically
    /// to better convert to a RightToLeft layout.
    /// </summary>
    protected virtual bool RightToLeftAutoLayout
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a <see cref="ICollection{Control}"/> of controls that will be ignored when
    /// converting RTL.
    /// </summary>
    protected virtual ICollection<Control> RightToLeftAutoLayoutIgnoreList
    {
      get { return rightToLeftAutoLayoutIgnoreList; }
    }

    /// <summary>
    /// Subclasses add controls here to keep them out of the RTL conversion.
    /// </summary>
    private List<Control> rightToLeftAutoLayoutIgnoreList = new List<Control>();
    #endregion

    #region ICustomRtl Members

    /// <summary>
    /// Gets or sets whether the <see cref="Control"/> is right to left with respect to controls
    /// that are not right to left by default (<see cref="DateTimePicker"/>).
    /// </summary>
    [Browsable(false)]
    public bool RightToLeftLayout
    {
      get { return rtlLayout; }
      set
      {
        // Only a real change converts children; both the before-layout hook and the conversion are
        // skipped when the value stays the same.
        if (rtlLayout != value)
        {
          rtlLayout = value;
          if (RightToLeftAutoLayout)
          {
            // Runs before conversion, so subclasses can fill the ignore list or adjust children
            // first.
            OnBeforeRightToLeftAutoLayout();
            RtlConverter.ConvertChildren(this, true, RightToLeftAutoLayoutIgnoreList);
          }
          OnRightToLeftLayoutChanged();
        }
      }
    }

    bool rtlLayout;

    /// <summary>
    /// Called before the protected virtual method <see cref="RightToLeftAutoLayout"/>.  This method
    /// allows for a hook in so customers may prepare the control for the <see cref="RightToLeftAutoLayout"/> metho.
    /// </summary>
    protected virtual void OnBeforeRightToLeftAutoLayout()
    {
    }

    /// <summary>
    /// Called after the protected virtual method <see cref="RightToLeftAutoLayout"/> has been called.
    /// </summary>
    protected virtual void OnRightToLeftLayoutChanged()
    {

    }
    #endregion
  }
}
