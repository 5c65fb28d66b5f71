using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
  # region RtlGroupBox

  /// <summary>
  /// Helpful when creating a custom lightweight version of a RTL enabled <see cref="GroupBox"/>.
  /// </summary>
  public class RtlGroupBox : GroupBox, ICustomRtl
  {
    #region Override Methods
    /// <summary>
    /// Raises the <see cref="GroupBox.VisibleChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data. </param>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
    }

    /// <summary>
    /// Raises the <see cref="GroupBox.RightToLeftChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data. </param>
    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      // Keeps RightToLeftLayout in step with RightToLeft; Inherit and No both turn it off.
      RightToLeftLayout = RightToLeft == RightToLeft.Yes;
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

    #endregion

    #region ICustomRtl Members

    /// <summary>
    /// Provides the ability to implement right to <see cref="ICustomRtl"/> (RTL) functionality 
    /// independently of <see cref="Control.RightToLeft"/>.
    /// </summary>
    [Browsable(false)]
    public bool RightToLeftLayout
    {
      get { return rtlLayout; } 
      set
      {
        // Children are converted only on a real change, so setting the same value twice does not
        // mirror them twice.
        if (rtlLayout != value)
        {
          rtlLayout = value;
          if (RightToLeftAutoLayout)
          {
            // Subclasses can override RightToLeftAutoLayout to stop children being rearranged.
            RtlConverter.ConvertChildren(this);          
          }
          OnRightToLeftLayoutChanged();
        }
      }
    }

    bool rtlLayout;

    /// <summary>
    /// Called after the protected virtual method <see cref="RightToLeftAutoLayout"/> has been called.
    /// </summary>
    protected virtual void OnRightToLeftLayoutChanged()
    {

    }
    #endregion

  }

  #endregion
}
