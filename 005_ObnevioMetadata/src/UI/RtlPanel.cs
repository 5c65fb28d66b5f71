using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.Metadata.UI
{
  #region RtlPanel

  /// <summary>
  /// Helpful when creating a custom lightweight version of a RTL enabled <see cref="Panel"/>.
  /// </summary>
  public class RtlPanel : Panel, ICustomRtl
  {
    #region Override Methods
    /// <summary>
    /// Raises the <see cref="Panel.RightToLeftChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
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
