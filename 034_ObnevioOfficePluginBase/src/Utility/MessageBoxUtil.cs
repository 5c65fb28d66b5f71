using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// The message boxes the add-ins show, owned by the window in front (the Office window that
    /// called the add-in) so they come up over it.
    /// </summary>
    public static class MessageBoxUtil
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            IWin32Window owner = SystemMethod.GetForegroundWin32Window();
            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon)
                : MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult ShowMessage(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowWarning(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowError(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Shows the exception's message (the innermost one's when it has inner exceptions) and logs the exception.</summary>
        public static DialogResult ShowException(string caption, Exception ex)
        {
            EventLogger.LogException(ex);
            Exception inner = ex;
            while (inner.InnerException != null)
                inner = inner.InnerException;
            return ShowError(inner.Message, caption);
        }

        public static DialogResult ShowException(Exception ex)
        {
            return ShowException(Obnevio.OfficePlugin.Resource.Properties.Resources.ERROR_CAPTAIN, ex);
        }
    }
}
