using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.UI.Wizard;

namespace Obnevio.Project.Data.UI.Wizards
{
    /// <summary>
    /// Represents the various styles of configure data sources wizard
    /// </summary>
    public enum ConfigureDataSourceWizardType
    {
        /// <summary>
        /// The styles a configure data source wizard can take.
        /// </summary>
        Classic,
        Manual,
        Advanced
    }
}
