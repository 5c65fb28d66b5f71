/*
 * Base form that loads localized strings and mirrors its layout right to left when the thread
 * culture was Arabic at construction.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  public class FormWithLocalizer : Form
  {
    private bool rtl;

    protected FormWithLocalizer() => rtl = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "ar";

    protected virtual void LoadLocalizedStrings()
    {
    }

    protected virtual void SetRightToLeftLayout()
    {
      LoadLocalizedStrings();
      if (!rtl)
        return;
      RightToLeft = RightToLeft.Yes;
      RightToLeftLayout = true;
    }

    /// <summary>
    /// True if the point lies in the working area of any attached screen.
    /// </summary>
    protected bool IsOnScreen(Point location)
    {
      foreach (Screen allScreen in Screen.AllScreens)
      {
        if (allScreen.WorkingArea.Contains(location))
          return true;
      }
      return false;
    }
  }
}
