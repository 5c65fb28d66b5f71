using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Indicates how the user closed a item creation wizard.
    /// </summary>
    public enum WizardResult
    {
        /// <summary>
        /// No result was returned.
        /// </summary>
        None = 0,

        /// <summary>
        /// The user clicked the Finish button.
        /// </summary>
        Finish,

        /// <summary>
        /// The user clicked the Cancel button or closed the wizard.
        /// </summary>
        Cancel
    }

    /// <summary>
    /// Provides the interface to Item Creation Wizards.
    /// </summary>
    public interface IItemCreationWizard : IWin32Window
    {
        /// <summary>
        /// Shows the wizard.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        WizardResult ShowWizard(ItemCreationWizardData data);
    }
}
