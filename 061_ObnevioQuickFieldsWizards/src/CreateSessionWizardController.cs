using System;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI.Wizard;

namespace Obnevio.QuickFields.Wizards
{
	/// <summary>
	/// Controls the create wizard for QuickFields sessions.
	/// </summary>
	public class CreateSessionWizardController : IItemCreationWizard, IWin32Window
    {
        private CreateSessionWizardDialog wizardDlg;
        private CreateSessionWizardDriver driver;

        /// <summary>
        /// Creates a new instance of the <see cref="CreateSessionWizardController"/> class.
        /// </summary>
        public CreateSessionWizardController()
        {
        }

        /// <summary>
        /// Gets the window handle of the showing wizard.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Zero is returned before the dialog exists or after its handle is gone, so
                // callers can use this as an owner window without a live dialog.
                if (this.wizardDlg == null || !this.wizardDlg.IsHandleCreated)
                {
                    return IntPtr.Zero;
                }
                else
                {
                    return this.wizardDlg.Handle;
                }
            }
        }

        /// <summary>
        ///     Shows the wizard.
        /// </summary>
        /// <param name="data">The wizard data.</param>
        /// <returns>The result of executing the wizard.</returns>
        public WizardResult ShowWizard(ItemCreationWizardData data)
        {
            // The dialog is also stored in a field so that Handle and the EndWizard callback can
            // reach it; it is disposed when ShowWizard returns.
            using (CreateSessionWizardDialog dlg = this.wizardDlg = new CreateSessionWizardDialog())
            {
                wizardDlg.RightToLeftLayout = true;
                // Mirrors the parent control's right-to-left setting, falling back to the main
                // form when the parent is not a Control.
                wizardDlg.RightToLeft = ((data.ParentWindow is Control) ? ((Control)data.ParentWindow).RightToLeft : BPManager.Instance.MainForm.RightToLeft);
                this.wizardDlg.StartPosition = FormStartPosition.CenterParent;
                this.driver = new CreateSessionWizardDriver();
                this.driver.Initialize(data, this.wizardDlg.Wizard);
                // Finish and Cancel both raise EndWizard, so closing happens in one place and
                // ShowDialog returns.
                this.driver.EndWizard += new EventHandler(
                    delegate(object s, EventArgs e)
                    {
                        this.wizardDlg.Close();
                    });

                this.wizardDlg.ShowDialog(data.ParentWindow);
                    
                // Read after the modal loop ends; the driver sets Result before raising EndWizard.
                return this.driver.Result;
            }
        }
    }
}
