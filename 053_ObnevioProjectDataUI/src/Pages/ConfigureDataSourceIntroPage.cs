/*
 * Wizard intro page where three radio buttons choose the data-source wizard type. WizardType maps
 * between the checked button and ConfigureDataSourceWizardType. The page-show hooks adjust the
 * z-order so the uxInfo panel stays behind the page's other top-level controls.
 */
using System.Windows.Forms;

namespace Obnevio.Project.Data.UI.Pages
{
    public partial class ConfigureDataSourceIntroPage : Obnevio.UI.Wizard.WizardPage
    {
        public ConfigureDataSourceIntroPage()
        {
            InitializeComponent();
            // Replaces the image the designer loaded with the wizard's resource image.
            uxInfo.Image = Resources.ConfigureDataSourceWizard;
            // Pushed back so the page's other top-level controls draw above the info panel.
            uxInfo.SendToBack();
        }

        public Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType WizardType
        {
            get { return GetWizardType(); }
            set { SetWizardType(value); }
        }

        /// <summary>
        /// Coming back only raises the other controls; unlike the Next path, uxInfo is not sent
        /// back here.
        /// </summary>
        public override void FireShowPageFromBack(Obnevio.UI.Wizard.Wizard wizard)
        {
            BringAllToFront();
            base.FireShowPageFromBack(wizard);
        }

        public override void FireShowPageFromNext(Obnevio.UI.Wizard.Wizard wiz)
        {
            this.BringAllToFront();
            // After the other controls are raised, uxInfo goes to the back again, as in the
            // constructor.
            uxInfo.SendToBack();
            base.FireShowPageFromNext(wiz);
        }

        protected virtual void BringAllToFront()
        {
            foreach(Control control in this.Controls)
            {
                // uxInfo is skipped so it is never raised above the rest.
                if (control != uxInfo)
                    control.BringToFront();
            }
        }

        /// <summary>
        /// Manual maps to uxStandardWizard; any unlisted value shares the Classic branch through
        /// default.
        /// </summary>
        protected virtual void SetWizardType(Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType value)
        {
            switch (value)
            {
                case Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Classic:
                default:
                    uxClassicWizard.Checked = true;
                    break;
                case Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Manual:
                    uxStandardWizard.Checked = true;
                    break;
                case Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Advanced:
                    uxAdvanced.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Checks Classic, Manual, then Advanced; with no button checked it falls back to Classic,
        /// so only these three values are returned.
        /// </summary>
        protected virtual Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType GetWizardType()
        {
            if (uxClassicWizard.Checked)
                return Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Classic;
            else if (uxStandardWizard.Checked)
                return Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Manual;
            else if (uxAdvanced.Checked)
                return Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Advanced;

            //fallback
            return Obnevio.Project.Data.UI.Wizards.ConfigureDataSourceWizardType.Classic;
        }
    }
}
