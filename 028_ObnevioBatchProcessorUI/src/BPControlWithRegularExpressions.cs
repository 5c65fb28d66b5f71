using System.Xml.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// This control allows regular expressions to be tested in a dialog whose layout is persisted.
    /// </summary>
    public class BPControlWithRegularExpressions : ControlWithRegularExpressions
    {
        /// <summary>
        /// This method loads the saved layout of a <see cref="RegexInputDialog"/> so that users
        /// keep their settings.
        /// </summary>
        protected override void LoadLayout(RegexInputDialog inputDialog)
        {
            // The saved layout is loaded only if one exists under this key, so a dialog opened for
            // the first time keeps its designer defaults.
            if (BPManager.Instance.LayoutManager.HasLayout("RegexTestSettings"))
            {
                BPManager.Instance.LayoutManager.LoadLayout("RegexTestSettings", (IXmlSerializable)inputDialog, LayoutCultureRequirement.None);
            }
        }

        /// <summary>
        /// This method saves the layout of a <see cref="RegexInputDialog"/> so that users
        /// can keep their settings.
        /// </summary>
        protected override void SaveLayout(RegexInputDialog inputDialog)
        {
            // Saves under the same key that LoadLayout reads, so the two keys must change together
            // or saved settings are lost.
            BPManager.Instance.LayoutManager.SaveLayout("RegexTestSettings", (IXmlSerializable)inputDialog);
        }
    }
}
