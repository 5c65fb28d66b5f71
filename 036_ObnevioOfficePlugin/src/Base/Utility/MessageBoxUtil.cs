// Plain message boxes of the add-ins: an information or a warning with a caption.
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public static class MessageBoxUtil
    {
        public static void ShowMessage(string text, string caption)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowWarning(string text, string caption)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
