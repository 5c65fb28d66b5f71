using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// For process designers that support the ability to edit the templates assigned
    /// to documents.
    /// </summary>
    public interface ISupportChangeTemplateDialog
    {
        /// <summary>
        /// Gets a value indicating whether the designer currently can show the 
        /// change template dialog.
        /// </summary>
        bool CanShowChangeTemplateDialog { get; }

        /// <summary>
        /// Shows the Change Template dialog, allowing the user to select
        /// a new document class and template for the running process.
        /// </summary>
        /// <returns>The value from the dialog.</returns>
        DialogResult ShowChangeTemplateDialog();

        /// <summary>
        /// Shows the Change Template dialog, allowing the user to select
        /// a new document class and template for the running process.
        /// </summary>
        /// <returns>The value from the dialog.</returns>
        DialogResult ShowChangeTemplateDialog(string tabName);
    }
}
