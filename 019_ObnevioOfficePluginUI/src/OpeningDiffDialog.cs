/*
 * Shows a fixed-size dialog without icon or taskbar entry whose only content is a label, filled
 * from the RES_OpeningDiff resource whenever localized strings load.
 */
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public partial class OpeningDiffDialog : FormWithLocalizer
    {
        public OpeningDiffDialog()
        {
            InitializeComponent();
            SetRightToLeftLayout();
        }

        protected override void LoadLocalizedStrings()
        {
            lb_OpenDiffInfo.Text = Obnevio.OfficePlugin.Resource.Properties.Resources.RES_OpeningDiff;
            base.LoadLocalizedStrings();
        }
    }
}
