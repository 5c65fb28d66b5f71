/*
 * Shows CreateDocumentClassWizard modally for an item-creation request, hands setup to a driver
 * and returns the driver's result.
 */
using System;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Wizards
{
    public class CreateDocumentClassWizardController : IItemCreationWizard, IWin32Window
    {
        private CreateDocumentClassWizard wizardDlg;
        private CreateDocumentClassWizardDriver driver;

        public CreateDocumentClassWizardController()
        {
        }

        public IntPtr Handle
        {
            get
            {
                // Returns zero before ShowWizard, before the dialog's handle exists, and after the
                // using block has disposed the dialog.
                if (wizardDlg == null || !wizardDlg.IsHandleCreated)
                {
                    return IntPtr.Zero;
                }
                return wizardDlg.Handle;
            }
        }

        public WizardResult ShowWizard(ItemCreationWizardData data)
        {
            using (wizardDlg = new CreateDocumentClassWizard())
            {
                wizardDlg.RightToLeftLayout = true;
                // Copies RightToLeft from the parent window when it is a Control, and otherwise
                // from the main form.
                wizardDlg.RightToLeft = (data.ParentWindow is Control)
                    ? ((Control)data.ParentWindow).RightToLeft
                    : BPManager.Instance.MainForm.RightToLeft;

                wizardDlg.StartPosition = FormStartPosition.CenterParent;

                driver = new CreateDocumentClassWizardDriver();
                driver.Initialize(data, wizardDlg);
                // Closing the dialog ends ShowDialog, so driver.Result is read only after the
                // wizard finishes or is closed.
                driver.EndWizard += (object d, EventArgs e) => { wizardDlg.Close(); };

                wizardDlg.ShowDialog(data.ParentWindow);

                return driver.Result;
            }
        }
    }
}
