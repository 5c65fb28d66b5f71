using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The template list of the set-template post-processing action: a <see cref="ComboBoxEx"/>
    /// (instruction text, delayed loading) that its control fills and reads.
    /// </summary>
    public class CancelableComboBox : ComboBoxEx
    {
    }
}
