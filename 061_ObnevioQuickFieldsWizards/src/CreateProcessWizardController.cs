using System;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;

namespace Obnevio.QuickFields.Wizards
{
    /// <summary>
    /// Creates a processing item by showing its properties in a modal dialog. It also acts as an
    /// IWin32Window, so the open dialog can serve as the owner for other windows.
    /// </summary>
    public class CreateProcessWizardController : IItemCreationWizard, IWin32Window
    {
        private CreateProcessWizardDialog wizardDlg;
        private WizardResult result;

        /// <summary>
        /// Creates a new CreateProcessWizardController.
        /// </summary>
        public CreateProcessWizardController()
        {
        }

        /// <summary>
        /// Returns the window handle.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Returns zero before ShowWizard runs, and again once the dialog has been disposed
                // and its handle destroyed.
                if (wizardDlg == null || !wizardDlg.IsHandleCreated)
                {
                    return IntPtr.Zero;
                }

                return wizardDlg.Handle;
            }
        }


        /// <summary>
        /// Shows the dialog
        /// </summary>
        /// <param name="data">The data describing how the wizard should appear within the host application.</param>
        /// <returns>The result that is returned.</returns>
        public WizardResult ShowWizard(ItemCreationWizardData data)
        {
            using (wizardDlg = new CreateProcessWizardDialog(data.CreatedItem))
            {
                // Only the exact value "ProfileMode" turns run mode off. Any other value,
                // including null, keeps the run mode the designer sets.
                if (data.SettingsXml != null && data.SettingsXml == "ProfileMode")
                {
                    wizardDlg.IsRunMode = false;
                }

                // Reset on every call, so a dialog closed any way other than EndWizard reports
                // Cancelled.
                result = WizardResult.Cancel;

                wizardDlg.StartPosition = FormStartPosition.CenterParent;
                wizardDlg.EndWizard += HandleEndWizard;

                wizardDlg.ShowDialog(data.ParentWindow);

                return result;
            }
        }

        /// <summary>
        /// Handler for the finish button on the wizard.
        /// </summary>
        protected virtual void HandleEndWizard(object sender, EventArgs e)
        {
            // The dialog only exits its modal loop after this handler returns, so setting the
            // result after Close still reaches ShowWizard.
            wizardDlg.EndWizard -= HandleEndWizard;
            wizardDlg.Close();
            result = WizardResult.Finish;
        }
    }  
}
