/*
 * Dialog that warns before scripts run. OK comes from the enable button and Cancel from the
 * disable button. DoNotShowAgain reads and sets the checkbox.
 */
using System.Windows.Forms;
using System.Resources;

namespace Obnevio.QuickFields.Scripting
{
    public partial class ScriptSecurityWarning : Form
    {
        public ScriptSecurityWarning()
        {
            InitializeComponent();
        }

        public ScriptSecurityWarning(string path)
        {
            InitializeComponent();
            // The message text from the resources serves as a format string, with the path filled
            // into its {0} placeholder.
            uxMessage.Text = string.Format(uxMessage.Text, path);
        }

        public bool DoNotShowAgain
        {
            get { return uxDoNotShowAgain.Checked; }
            set { uxDoNotShowAgain.Checked = value; }
        }
    }
}
