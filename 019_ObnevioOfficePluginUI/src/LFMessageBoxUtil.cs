/*
 * Shows an exception in a modal LFMessageBox, owned either by a given window or by the current
 * foreground window, with the standard error caption unless one is passed.
 */
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  /// <summary>
  /// Shared utility for showing error & warning message boxes
  /// </summary>
	public static class LFMessageBoxUtil
	{
	  private static void ShowMessage(bool isWarning, string caption, Exception e)
	  {
      using (var form = new LFMessageBox(isWarning, caption, e))
        form.ShowDialog(Base.Utility.SystemMethod.GetForegroundWin32Window());
    }

    public static void ShowException(IWin32Window hwnd, Exception e)
	  {
      using (var form = new LFMessageBox(false, Resources.ERROR_CAPTAIN, e))
        form.ShowDialog(hwnd);
    }

		public static void ShowException(string caption, Exception e)
		{
			// A BogusException shows nothing through this overload or the one without a caption,
			// but the overload that takes an owner window does not check for it.
			if (e is BogusException) return;
      ShowMessage(false, caption, e);
		}

    public static void ShowException(Exception e)
    {
      ShowException(Resources.ERROR_CAPTAIN, e);
    }

	}
}
